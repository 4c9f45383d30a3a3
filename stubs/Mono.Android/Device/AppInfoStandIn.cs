// Stand-in for Essentials' AppInfo on Android: the installed app's package name, label and version
// (versionName from LORLARA_APP_VERSION, versionCode 1).
using Microsoft.Maui.ApplicationModel;

namespace Android.Device;

internal sealed class AppInfoStandIn : IAppInfo
{
    public string PackageName => "lorlara.client";

    public string Name => "LorlaRa";

    public string VersionString => DeviceSettings.AppVersion;

    public Version Version => Version.TryParse(VersionString, out var version) ? version : new Version(1, 0);

    public string BuildString => "1";

    public void ShowSettingsUI() => Console.WriteLine($"AppInfo: settings of {PackageName}");

    public AppTheme RequestedTheme => AppTheme.Light;

    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

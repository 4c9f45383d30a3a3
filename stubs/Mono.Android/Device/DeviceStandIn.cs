// Stand-in for the Android build of MAUI Essentials: on plain net10.0 Essentials throws for what a
// phone supplies, so Install hands it this device's parts through Essentials' own internal
// SetCurrent/SetDefault hooks (by reflection), as its Android build does for itself. Permissions
// has no hook; PermissionsStandIn patches it (see there).
// Settings (environment): LORLARA_DATA (data folder, default ".data"), LORLARA_LOCATION ("lat,lng"),
// LORLARA_APP_PACKAGE (the app package files, default the program's folder), LORLARA_APP_VERSION,
// LORLARA_NETWORK ("none": no network).
using System.Reflection;
using Android.Device;

namespace Android.App;

public static class DeviceStandIn
{
    static bool installed;

    /// <summary>
    /// Makes Essentials answer as an Android phone. Call it once, on the app's main thread (after
    /// that thread's SynchronizationContext is set, if it has one), before the app starts.
    /// </summary>
    public static void Install()
    {
        if (installed)
            return;
        installed = true;

        Hook(typeof(Microsoft.Maui.ApplicationModel.AppInfo), "SetCurrent", new AppInfoStandIn());
        Hook(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", new DeviceInfoStandIn());
        Hook(typeof(Microsoft.Maui.Devices.DeviceDisplay), "SetCurrent", new DeviceDisplayStandIn());
        Hook(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", new PreferencesStandIn());
        Hook(typeof(Microsoft.Maui.Storage.SecureStorage), "SetDefault", new SecureStorageStandIn());
        Hook(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", new ConnectivityStandIn());
        Hook(typeof(Microsoft.Maui.Devices.Sensors.Geolocation), "SetDefault", new GeolocationStandIn());
        Hook(typeof(Microsoft.Maui.ApplicationModel.Launcher), "SetDefault", new LauncherStandIn());
        Hook(typeof(Microsoft.Maui.Storage.FileSystem), "SetCurrent", new FileSystemStandIn());
        MainThreadStandIn.Install();
        PermissionsStandIn.Install();
    }

    /// <summary>Calls Essentials' internal static hook, e.g. AppInfo.SetCurrent(IAppInfo).</summary>
    internal static void Hook(Type essentials, string name, params object[] implementations)
    {
        var method = essentials.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(essentials.FullName, name);
        method.Invoke(null, implementations);
    }
}

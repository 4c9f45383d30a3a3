// Stand-in for Essentials' DeviceInfo and DeviceDisplay on Android: a physical phone, Xiaomi Redmi
// Note 13 on Android 14, whose screen is 1080x2400 pixels at density 2.75 (440 dpi), upright.
using Microsoft.Maui.Devices;

namespace Android.Device;

internal sealed class DeviceInfoStandIn : IDeviceInfo
{
    public string Model => "Redmi Note 13";

    public string Manufacturer => "Xiaomi";

    public string Name => "Redmi Note 13";

    public string VersionString => "14";

    public Version Version => new(14, 0);

    public DevicePlatform Platform => DevicePlatform.Android;

    public DeviceIdiom Idiom => DeviceIdiom.Phone;

    public DeviceType DeviceType => DeviceType.Physical;
}

internal sealed class DeviceDisplayStandIn : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }

    public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

    // The screen never turns: nothing is raised.
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

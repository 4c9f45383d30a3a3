// Stand-in for Mono.Android's Android.Content.PM enums used by [Activity] (values as on Android).
namespace Android.Content.PM;

public enum LaunchMode
{
    SingleTask = 2,
}

[Flags]
public enum ConfigChanges
{
    Orientation = 0x80,
    ScreenLayout = 0x100,
    UiMode = 0x200,
    ScreenSize = 0x400,
    SmallestScreenSize = 0x800,
    Density = 0x1000,
}

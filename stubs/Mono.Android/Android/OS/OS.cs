// Stand-in for Mono.Android's Android.OS.Bundle (saved state, always empty here) and
// Android.OS.Build.VERSION.SdkInt (this stand-in device runs Android 14, API 34).
namespace Android.OS;

public class Bundle
{
}

public static class Build
{
    public static class VERSION
    {
        public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
    }
}

public enum BuildVersionCodes
{
    Q = 29,
    UpsideDownCake = 34,
}

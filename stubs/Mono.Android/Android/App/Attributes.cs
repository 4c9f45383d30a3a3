// Stand-in for Mono.Android's manifest attributes in Android.App ([Activity], [IntentFilter],
// [Application]): they only carry what MainActivity and MainApplication write; no manifest is made.
using Android.Content.PM;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public string? Theme { get; set; }
    public bool MainLauncher { get; set; }
    public LaunchMode LaunchMode { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class IntentFilterAttribute : Attribute
{
    public IntentFilterAttribute(string[] actions) => Actions = actions;

    public string[] Actions { get; }
    public string[]? Categories { get; set; }
    public string? DataScheme { get; set; }
    public string? DataHost { get; set; }
    public bool AutoVerify { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ApplicationAttribute : Attribute
{
}

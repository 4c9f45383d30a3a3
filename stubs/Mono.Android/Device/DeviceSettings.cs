// Stand-in for what a phone is and holds: its settings from the environment, and its folders
// under the data folder (LORLARA_DATA, as Android.Content.Context uses).
using System.Globalization;
using Android.Content;

namespace Android.Device;

internal static class DeviceSettings
{
    /// <summary>The data folder, as the rest of the Android stand-in uses it.</summary>
    public static string Data => DeviceFolders.Data;

    /// <summary>A folder under the data folder, created if missing.</summary>
    public static string Folder(string name)
    {
        var path = Path.Combine(Data, name);
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>The app package's files (LORLARA_APP_PACKAGE, default the program's folder, where the host copies wwwroot).</summary>
    public static string AppPackage => Path.GetFullPath(Setting("LORLARA_APP_PACKAGE") ?? AppContext.BaseDirectory);

    /// <summary>The app's version name (LORLARA_APP_VERSION, default "1.0.0").</summary>
    public static string AppVersion => Setting("LORLARA_APP_VERSION") ?? "1.0.0";

    /// <summary>Where the phone is (LORLARA_LOCATION "lat,lng", default the centre of Prague).</summary>
    public static (double Latitude, double Longitude) Location
    {
        get
        {
            var parts = (Setting("LORLARA_LOCATION") ?? "50.0875,14.4213").Split(',');
            if (parts.Length != 2)
                throw new FormatException("LORLARA_LOCATION is \"lat,lng\", e.g. \"50.0875,14.4213\".");
            return (double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture), double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Whether the phone is on a network (LORLARA_NETWORK "none" for none, default Wi-Fi with internet).</summary>
    public static bool Offline => Setting("LORLARA_NETWORK") == "none";

    static string? Setting(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } value ? value : null;
}

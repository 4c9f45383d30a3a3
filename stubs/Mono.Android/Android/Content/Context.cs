// Stand-in for Mono.Android's Android.Content.Context: its content resolver and the app's
// external files folder, which here is "files" under the data folder (LORLARA_DATA, default
// ".data" in the current directory).
namespace Android.Content;

public class Context
{
    public ContentResolver? ContentResolver { get; } = new ContentResolver();

    public Java.IO.File? GetExternalFilesDir(string? type)
    {
        var path = Path.Combine(DeviceFolders.Data, "files");
        if (!string.IsNullOrEmpty(type))
            path = Path.Combine(path, type);
        Directory.CreateDirectory(path);
        return new Java.IO.File(path);
    }
}

/// <summary>
/// The folders that stand in for the phone's storage: the data folder (LORLARA_DATA, default
/// ".data") and the photo gallery (LORLARA_GALLERY, default "gallery" under the data folder).
/// </summary>
internal static class DeviceFolders
{
    public static string Data => Path.GetFullPath(Setting("LORLARA_DATA") ?? ".data");

    public static string Gallery => Setting("LORLARA_GALLERY") is { } gallery ? Path.GetFullPath(gallery) : Path.Combine(Data, "gallery");

    static string? Setting(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } value ? value : null;
}

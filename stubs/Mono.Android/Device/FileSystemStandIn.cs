// Stand-in for Essentials' FileSystem on Android: the app package's files (its raw resources,
// Android's assets) are those in LORLARA_APP_PACKAGE (default the program's folder, where the host
// copies the app's wwwroot); the app's data and cache folders are "appdata" and "cache" under the
// data folder.
using Microsoft.Maui.Storage;

namespace Android.Device;

internal sealed class FileSystemStandIn : IFileSystem
{
    public string CacheDirectory => DeviceSettings.Folder("cache");

    public string AppDataDirectory => DeviceSettings.Folder("appdata");

    public Task<Stream> OpenAppPackageFileAsync(string filename)
        => PackageFile(filename) is { } path
            ? Task.FromResult<Stream>(File.OpenRead(path))
            : throw new FileNotFoundException($"The app package has no file '{filename}'.", filename);

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(PackageFile(filename) is not null);

    /// <summary>A package file's path, if it is there: names are relative to the package, with '/' or '\' between folders.</summary>
    static string? PackageFile(string filename)
    {
        ArgumentNullException.ThrowIfNull(filename);
        var root = Path.TrimEndingDirectorySeparator(DeviceSettings.AppPackage) + Path.DirectorySeparatorChar;
        var path = Path.GetFullPath(Path.Combine(root, filename.Replace('\\', '/').TrimStart('/')));
        return path.StartsWith(root, StringComparison.Ordinal) && File.Exists(path) ? path : null;
    }
}

// Stand-in for Mono.Android's Java.IO.File: a path, as Context.GetExternalFilesDir returns it.
namespace Java.IO;

public class File
{
    public File(string path) => Path = path;

    public string Path { get; }
}

// Stand-in for Mono.Android's Android.Util.Size (a thumbnail size for ContentResolver.LoadThumbnail).
namespace Android.Util;

public class Size
{
    public Size(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public int Width { get; }

    public int Height { get; }
}

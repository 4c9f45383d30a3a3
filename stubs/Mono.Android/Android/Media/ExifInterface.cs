// Stand-in for Mono.Android's Android.Media.ExifInterface and Orientation: the orientation tag,
// read with SkiaSharp (SKCodec.EncodedOrigin, whose values are EXIF's).
using SkiaSharp;

namespace Android.Media;

public class ExifInterface : IDisposable
{
    public const string TagOrientation = "Orientation";

    readonly int orientation;

    public ExifInterface(string filename)
    {
        using var codec = SKCodec.Create(filename) ?? throw new IOException($"Cannot read {filename}");
        orientation = (int)codec.EncodedOrigin;
    }

    public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation ? orientation : defaultValue;

    public void Dispose() { }
}

public enum Orientation
{
    Undefined = 0,
    Normal = 1,
    FlipHorizontal = 2,
    Rotate180 = 3,
    FlipVertical = 4,
    Transpose = 5,
    Rotate90 = 6,
    Transverse = 7,
    Rotate270 = 8,
}

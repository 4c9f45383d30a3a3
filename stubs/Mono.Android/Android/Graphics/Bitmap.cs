// Stand-in for Mono.Android's Android.Graphics.Bitmap over a SkiaSharp SKBitmap: size, alpha,
// compress to PNG/JPEG, and the scaled and transformed copies the app makes.
using SkiaSharp;

namespace Android.Graphics;

public sealed class Bitmap : IDisposable
{
    internal Bitmap(SKBitmap pixels)
    {
        Pixels = pixels;
        HasAlpha = pixels.AlphaType != SKAlphaType.Opaque;
    }

    internal SKBitmap Pixels { get; }

    public int Width => Pixels.Width;

    public int Height => Pixels.Height;

    public bool HasAlpha { get; set; }

    public enum CompressFormat { Jpeg, Png }

    public enum Config { Argb8888 }

    public bool Compress(CompressFormat format, int quality, Stream stream)
        => Pixels.Encode(stream, format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);

    public void Recycle() => Pixels.Dispose();

    public void Dispose() => Pixels.Dispose();

    /// <summary>
    /// The (x, y, width, height) part of source, transformed by m; like Android, the result is
    /// the bounding box of the transformed part (a 90° rotation swaps width and height).
    /// </summary>
    public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix? m, bool filter)
    {
        var matrix = m?.Value ?? SKMatrix.Identity;
        var bounds = matrix.MapRect(SKRect.Create(width, height));
        var result = new SKBitmap(new SKImageInfo((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), source.Pixels.ColorType, source.Pixels.AlphaType));
        using (var canvas = new SKCanvas(result))
        using (var image = SKImage.FromBitmap(source.Pixels))
        {
            canvas.SetMatrix(SKMatrix.CreateTranslation(-bounds.Left, -bounds.Top).PreConcat(matrix));
            canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height), Sampling(filter));
        }
        return new Bitmap(result);
    }

    public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        => new(src.Pixels.Resize(src.Pixels.Info.WithSize(dstWidth, dstHeight), Sampling(filter)));

    internal static SKSamplingOptions Sampling(bool filter)
        => filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);
}

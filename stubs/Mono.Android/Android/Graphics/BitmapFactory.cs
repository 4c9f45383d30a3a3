// Stand-in for Mono.Android's Android.Graphics.BitmapFactory over SkiaSharp: decodes files and
// streams (bounds only, or whole and sampled down); pixels stay as stored, as on Android, where the
// caller applies the EXIF orientation.
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics;

public static class BitmapFactory
{
    public class Options : IDisposable
    {
        public bool InJustDecodeBounds { get; set; }
        public int InSampleSize { get; set; }
        public bool InPurgeable { get; set; }
        public bool InInputShareable { get; set; }
        public Bitmap.Config? InPreferredConfig { get; set; }
        public int OutWidth { get; set; }
        public int OutHeight { get; set; }

        public void Dispose() { }
    }

    public static Bitmap? DecodeFile(string pathName, Options? opts)
    {
        using var stream = File.OpenRead(pathName);
        return DecodeStream(stream, null, opts);
    }

    /// <summary>The second parameter is Android's outPadding Rect, not used here.</summary>
    public static Bitmap? DecodeStream(Stream stream, object? outPadding, Options? opts)
    {
        using var codec = SKCodec.Create(new SKManagedStream(stream, false));
        if (opts != null)
            opts.OutWidth = opts.OutHeight = -1;
        if (codec == null)
            return null;
        if (opts?.InJustDecodeBounds == true)
        {
            opts.OutWidth = codec.Info.Width;
            opts.OutHeight = codec.Info.Height;
            return null;
        }
        var pixels = SKBitmap.Decode(codec, codec.Info.WithColorType(SKColorType.Rgba8888));
        var sample = Math.Max(1, opts?.InSampleSize ?? 1);
        if (sample > 1)
        {
            using var full = pixels;
            pixels = full.Resize(full.Info.WithSize(Math.Max(1, full.Width / sample), Math.Max(1, full.Height / sample)), Bitmap.Sampling(true));
        }
        if (opts != null)
        {
            opts.OutWidth = pixels.Width;
            opts.OutHeight = pixels.Height;
        }
        return new Bitmap(pixels);
    }

    /// <summary>No app resources exist here: nothing is decoded.</summary>
    public static Bitmap? DecodeResource(Resources res, int id, Options? opts) => null;

    /// <summary>
    /// A thumbnail as the media store gives one: turned upright by the EXIF orientation and
    /// fitted into width x height (never enlarged).
    /// </summary>
    internal static Bitmap? DecodeThumbnail(string path, int width, int height)
    {
        using var codec = SKCodec.Create(path);
        if (codec == null)
            return null;
        using var decoded = SKBitmap.Decode(codec, codec.Info.WithColorType(SKColorType.Rgba8888));
        var turned = codec.EncodedOrigin >= SKEncodedOrigin.LeftTop;
        var (uprightWidth, uprightHeight) = turned ? (decoded.Height, decoded.Width) : (decoded.Width, decoded.Height);
        var scale = Math.Min(1f, Math.Min((float)width / uprightWidth, (float)height / uprightHeight));
        var result = new SKBitmap(new SKImageInfo(Math.Max(1, (int)(uprightWidth * scale)), Math.Max(1, (int)(uprightHeight * scale)), SKColorType.Rgba8888, decoded.AlphaType));
        using (var canvas = new SKCanvas(result))
        using (var image = SKImage.FromBitmap(decoded))
        {
            canvas.SetMatrix(SKMatrix.CreateScale(scale, scale).PreConcat(Upright(codec.EncodedOrigin, decoded.Width, decoded.Height)));
            canvas.DrawImage(image, 0, 0, Bitmap.Sampling(true));
        }
        return new Bitmap(result);
    }

    /// <summary>Maps stored pixels (w x h) to the upright picture for an EXIF orientation.</summary>
    static SKMatrix Upright(SKEncodedOrigin origin, int w, int h) => origin switch
    {
        SKEncodedOrigin.TopRight => new SKMatrix(-1, 0, w, 0, 1, 0, 0, 0, 1),
        SKEncodedOrigin.BottomRight => new SKMatrix(-1, 0, w, 0, -1, h, 0, 0, 1),
        SKEncodedOrigin.BottomLeft => new SKMatrix(1, 0, 0, 0, -1, h, 0, 0, 1),
        SKEncodedOrigin.LeftTop => new SKMatrix(0, 1, 0, 1, 0, 0, 0, 0, 1),
        SKEncodedOrigin.RightTop => new SKMatrix(0, -1, h, 1, 0, 0, 0, 0, 1),
        SKEncodedOrigin.RightBottom => new SKMatrix(0, -1, h, -1, 0, w, 0, 0, 1),
        SKEncodedOrigin.LeftBottom => new SKMatrix(0, 1, 0, -1, 0, w, 0, 0, 1),
        _ => SKMatrix.Identity,
    };
}

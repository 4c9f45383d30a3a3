// Stand-in for Mono.Android's Android.Provider.MediaStore (image thumbnails by id) over the
// gallery folder (LORLARA_GALLERY, default "gallery" under LORLARA_DATA). The pictures in it and
// its subfolders, in ordinal order of their relative paths, have the ids 1, 2, 3...; the URI of a
// picture is content://media/external/images/media/<id>.
using Android.Content;
using Android.Graphics;

namespace Android.Provider;

public static class MediaStore
{
    public static class Images
    {
        public static class Thumbnails
        {
            /// <summary>Upright and fitted into 96x96 (MicroKind) or 512x384 (MiniKind).</summary>
            public static Bitmap? GetThumbnail(ContentResolver cr, long origId, ThumbnailKind kind, BitmapFactory.Options? options)
                => FileOf(origId) is { } path
                    ? BitmapFactory.DecodeThumbnail(path, kind == ThumbnailKind.MicroKind ? 96 : 512, kind == ThumbnailKind.MicroKind ? 96 : 384)
                    : null;
        }
    }

    static readonly string[] pictureExtensions = [".jpg", ".jpeg", ".png", ".webp", ".gif", ".bmp"];

    static string? FileOf(long id)
    {
        if (!Directory.Exists(DeviceFolders.Gallery))
            return null;
        var files = Directory.EnumerateFiles(DeviceFolders.Gallery, "*", SearchOption.AllDirectories)
            .Where(f => pictureExtensions.Contains(System.IO.Path.GetExtension(f).ToLowerInvariant()))
            .OrderBy(f => System.IO.Path.GetRelativePath(DeviceFolders.Gallery, f), StringComparer.Ordinal)
            .ToList();
        return id >= 1 && id <= files.Count ? files[(int)id - 1] : null;
    }

    /// <summary>The file a content, file or plain-path URI names.</summary>
    internal static string PathOf(Android.Net.Uri uri)
    {
        const string mediaPrefix = "content://media/external/images/media/";
        var text = uri.ToString();
        if (text.StartsWith(mediaPrefix, StringComparison.Ordinal))
            return long.TryParse(text[mediaPrefix.Length..], out var id) && FileOf(id) is { } path
                ? path
                : throw new FileNotFoundException($"No picture at {text}");
        return text.StartsWith("file:", StringComparison.Ordinal) ? new System.Uri(text).LocalPath : text;
    }
}

public enum ThumbnailKind
{
    MiniKind = 1,
    MicroKind = 3,
}

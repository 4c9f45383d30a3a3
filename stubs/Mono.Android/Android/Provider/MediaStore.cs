// Stand-in for Mono.Android's Android.Provider.MediaStore (the images table and its columns,
// image thumbnails by id) over the gallery folder (LORLARA_GALLERY, default "gallery" under
// LORLARA_DATA). The pictures in it and its subfolders, in ordinal order of their relative paths,
// have the ids 1, 2, 3...; the URI of a picture is content://media/external/images/media/<id>;
// its bucket (album) is the folder that holds it.
using System.Text.RegularExpressions;
using Android.Content;
using Android.Database;
using Android.Graphics;
using SkiaSharp;

namespace Android.Provider;

public static class MediaStore
{
    public static class Images
    {
        public static class Media
        {
            public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse(MediaPrefix.TrimEnd('/'));

            /// <summary>The columns of the images table.</summary>
            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string Data = "_data";
                public const string DisplayName = "_display_name";
                public const string Size = "_size";
                public const string DateModified = "date_modified";
                public const string DateTaken = "datetaken";
                public const string Orientation = "orientation";
                public const string BucketId = "bucket_id";
                public const string BucketDisplayName = "bucket_display_name";
            }
        }

        public static class Thumbnails
        {
            /// <summary>Upright and fitted into 96x96 (MicroKind) or 512x384 (MiniKind).</summary>
            public static Bitmap? GetThumbnail(ContentResolver cr, long origId, ThumbnailKind kind, BitmapFactory.Options? options)
                => FileOf(origId) is { } path
                    ? BitmapFactory.DecodeThumbnail(path, kind == ThumbnailKind.MicroKind ? 96 : 512, kind == ThumbnailKind.MicroKind ? 96 : 384)
                    : null;
        }
    }

    const string MediaPrefix = "content://media/external/images/media/";

    static readonly string[] pictureExtensions = [".jpg", ".jpeg", ".png", ".webp", ".gif", ".bmp"];

    /// <summary>The pictures of the gallery folder; the picture at index i has the id i + 1.</summary>
    static List<string> Pictures()
    {
        if (!Directory.Exists(DeviceFolders.Gallery))
            return [];
        return Directory.EnumerateFiles(DeviceFolders.Gallery, "*", SearchOption.AllDirectories)
            .Where(f => pictureExtensions.Contains(System.IO.Path.GetExtension(f).ToLowerInvariant()))
            .OrderBy(f => System.IO.Path.GetRelativePath(DeviceFolders.Gallery, f), StringComparer.Ordinal)
            .ToList();
    }

    static string? FileOf(long id)
    {
        var files = Pictures();
        return id >= 1 && id <= files.Count ? files[(int)id - 1] : null;
    }

    static readonly string[] imageColumns =
    [
        Images.Media.InterfaceConsts.Id, Images.Media.InterfaceConsts.Data, Images.Media.InterfaceConsts.DisplayName,
        Images.Media.InterfaceConsts.Size, Images.Media.InterfaceConsts.DateModified, Images.Media.InterfaceConsts.DateTaken,
        Images.Media.InterfaceConsts.Orientation, Images.Media.InterfaceConsts.BucketId, Images.Media.InterfaceConsts.BucketDisplayName,
    ];

    /// <summary>
    /// A query of the images table. The selection may be empty or one "column = ?" test, the sort
    /// order empty or "column [ASC|DESC]"; other SQL is not understood here and is refused.
    /// </summary>
    internal static ICursor QueryImages(string[]? projection, string? selection, string[]? selectionArgs, string? sortOrder)
    {
        var columns = projection ?? imageColumns;
        foreach (var column in columns.Where(c => !imageColumns.Contains(c)))
            throw new ArgumentException($"no such column: {column}");
        var rows = Pictures().Select((path, index) => new Picture(index + 1, path)).ToList();

        if (!string.IsNullOrWhiteSpace(selection))
        {
            var test = Regex.Match(selection, @"^\s*(\w+)\s*=\s*\?\s*$");
            if (!test.Success || !imageColumns.Contains(test.Groups[1].Value) || selectionArgs is not { Length: 1 })
                throw new ArgumentException($"selection not understood here: {selection}");
            rows = rows.Where(r => Convert.ToString(ColumnValue(r, test.Groups[1].Value), System.Globalization.CultureInfo.InvariantCulture) == selectionArgs[0]).ToList();
        }

        if (!string.IsNullOrWhiteSpace(sortOrder))
        {
            var order = Regex.Match(sortOrder, @"^\s*(\w+)(?:\s+(ASC|DESC))?\s*$", RegexOptions.IgnoreCase);
            if (!order.Success || !imageColumns.Contains(order.Groups[1].Value))
                throw new ArgumentException($"sort order not understood here: {sortOrder}");
            var column = order.Groups[1].Value;
            var values = rows.ToDictionary(r => r, r => ColumnValue(r, column));
            rows = order.Groups[2].Value.Equals("DESC", StringComparison.OrdinalIgnoreCase)
                ? rows.OrderByDescending(r => values[r]).ThenBy(r => r.Id).ToList()
                : rows.OrderBy(r => values[r]).ThenBy(r => r.Id).ToList();
        }

        return new RowCursor<Picture>(columns, rows, ColumnValue);
    }

    sealed record Picture(long Id, string Path);

    /// <summary>
    /// A column of a picture as Android fills it: dates from the file's time (datetaken in
    /// milliseconds, date_modified in seconds), orientation in degrees from the EXIF tag, the
    /// bucket id as Java's hashCode of the lower-cased folder path.
    /// </summary>
    static object ColumnValue(Picture picture, string column)
    {
        var folder = System.IO.Path.GetDirectoryName(picture.Path)!;
        return column switch
        {
            Images.Media.InterfaceConsts.Id => picture.Id,
            Images.Media.InterfaceConsts.Data => picture.Path,
            Images.Media.InterfaceConsts.DisplayName => System.IO.Path.GetFileName(picture.Path),
            Images.Media.InterfaceConsts.Size => new FileInfo(picture.Path).Length,
            Images.Media.InterfaceConsts.DateModified => new DateTimeOffset(File.GetLastWriteTimeUtc(picture.Path)).ToUnixTimeSeconds(),
            Images.Media.InterfaceConsts.DateTaken => new DateTimeOffset(File.GetLastWriteTimeUtc(picture.Path)).ToUnixTimeMilliseconds(),
            Images.Media.InterfaceConsts.Orientation => OrientationDegrees(picture.Path),
            Images.Media.InterfaceConsts.BucketId => (long)JavaHashCode(folder.ToLowerInvariant()),
            Images.Media.InterfaceConsts.BucketDisplayName => System.IO.Path.GetFileName(folder),
            _ => throw new ArgumentException($"no such column: {column}"),
        };
    }

    static long OrientationDegrees(string path)
    {
        using var codec = SKCodec.Create(path);
        return codec?.EncodedOrigin switch
        {
            SKEncodedOrigin.RightTop => 90,
            SKEncodedOrigin.BottomRight => 180,
            SKEncodedOrigin.LeftBottom => 270,
            _ => 0,
        };
    }

    static int JavaHashCode(string text)
    {
        var hash = 0;
        foreach (var c in text)
            hash = unchecked(31 * hash + c);
        return hash;
    }

    /// <summary>The file a content, file or plain-path URI names.</summary>
    internal static string PathOf(Android.Net.Uri uri)
    {
        var text = uri.ToString();
        if (text.StartsWith(MediaPrefix, StringComparison.Ordinal))
            return long.TryParse(text[MediaPrefix.Length..], out var id) && FileOf(id) is { } path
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

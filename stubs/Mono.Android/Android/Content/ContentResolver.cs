// Stand-in for Mono.Android's Android.Content.ContentResolver over the gallery folder: it queries
// the images table (MediaStore.Images.Media.ExternalContentUri), and opens and thumbnails the
// picture a URI names (content://media/external/images/media/<id>, file:// or a plain path; see
// MediaStore for the ids).
using Android.Database;
using Android.Graphics;
using Android.Provider;

namespace Android.Content;

public class ContentResolver
{
    /// <summary>Only the images table is here; a query of another URI finds nothing (null), as on Android.</summary>
    public ICursor? Query(Android.Net.Uri uri, string[]? projection, string? selection, string[]? selectionArgs, string? sortOrder)
        => uri.ToString() == MediaStore.Images.Media.ExternalContentUri.ToString()
            ? MediaStore.QueryImages(projection, selection, selectionArgs, sortOrder)
            : null;

    public Stream? OpenInputStream(Android.Net.Uri uri) => File.OpenRead(MediaStore.PathOf(uri));

    /// <summary>
    /// Upright (EXIF orientation applied) and fitted into size. The last parameter is Android's
    /// CancellationSignal, which is not used here.
    /// </summary>
    public Bitmap LoadThumbnail(Android.Net.Uri uri, Android.Util.Size size, object? signal)
        => BitmapFactory.DecodeThumbnail(MediaStore.PathOf(uri), size.Width, size.Height)
           ?? throw new IOException($"No picture at {uri}");
}

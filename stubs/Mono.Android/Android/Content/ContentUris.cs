// Stand-in for Mono.Android's Android.Content.ContentUris: a content URI with an id appended.
namespace Android.Content;

public static class ContentUris
{
    public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
        => Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
}

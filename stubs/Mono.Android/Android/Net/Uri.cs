// Stand-in for Mono.Android's Android.Net.Uri: the URI text, as Android keeps it.
namespace Android.Net;

public sealed class Uri
{
    readonly string text;

    Uri(string text) => this.text = text;

    public static Uri Parse(string uriString) => new(uriString);

    public override string ToString() => text;
}

// Stand-in for Mono.Android's Android.Webkit.WebChromeClient and GeolocationPermissions.ICallback:
// the geolocation prompt that MauiProgram's MyWebChromeClient answers.
namespace Android.Webkit;

public class WebChromeClient
{
    public virtual void OnGeolocationPermissionsShowPrompt(string? origin, GeolocationPermissions.ICallback? callback)
    {
    }
}

public class GeolocationPermissions
{
    public interface ICallback
    {
        void Invoke(string? origin, bool allow, bool retain);
    }
}

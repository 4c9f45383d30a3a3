// Stand-in for Mono.Android's Android.Content.Intent: an action and a data URI, and the
// constants the app's intent filter and app-link handling name.
namespace Android.Content;

public class Intent
{
    public const string ActionView = "android.intent.action.VIEW";
    public const string CategoryDefault = "android.intent.category.DEFAULT";
    public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

    public Intent(string? action, Android.Net.Uri? uri)
    {
        Action = action;
        Data = uri;
    }

    public string? Action { get; set; }

    public Android.Net.Uri? Data { get; set; }

    public string? DataString => Data?.ToString();
}

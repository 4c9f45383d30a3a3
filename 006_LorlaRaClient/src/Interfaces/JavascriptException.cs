/*
 * Browser-side error details returned by JavaScript calls: the page URL, local storage contents,
 * user agent, calling function, and the exception's name, message and stack, read from lowercase
 * JSON keys.
 */
using System.Text.Json.Serialization;

namespace LorlaRa.Client.Interfaces;

public class JavascriptException
{
    public JavascriptException()
    {
    }

    [JsonPropertyName("browserurl")]
    public string BrowserUrl { get; set; }

    [JsonPropertyName("browserlocalstorage")]
    public string BrowserLocalStorage { get; set; }

    [JsonPropertyName("browseruseragent")]
    public string BrowserUserAgent { get; set; }

    [JsonPropertyName("callername")]
    public string CallerName { get; set; }

    [JsonPropertyName("exname")]
    public string ExName { get; set; }

    [JsonPropertyName("exmessage")]
    public string ExMessage { get; set; }

    [JsonPropertyName("exstack")]
    public string ExStack { get; set; }
}

/*
 * Wraps browser JavaScript interop for language, user agent, URL changes, history steps and
 * geolocation behind async methods. Each method calls a named JavaScript function through the
 * injected IJSRuntime, and those functions must exist on the page. Any exception is swallowed.
 * String getters then return an empty string, GetLanguages returns null, and void actions do
 * nothing. Geolocation instead returns a failure result that carries the exception text, so
 * callers can tell a failure apart from empty data only there.
 */
using Microsoft.JSInterop;
using System.Text.Json.Serialization;

namespace LorlaRa.Client.Services;

public class BrowserHelperService(IJSRuntime jsRuntime)
{
    /// <summary>
    /// The primary-constructor parameter is copied into a readonly field that every method below
    /// uses.
    /// </summary>
    private readonly IJSRuntime jsRuntime = jsRuntime;

    public async Task<string> GetLanguage()
    {
        try
        {
            var language = await jsRuntime.InvokeAsync<string>("getBrowserLanguage");
            return language;
        }
        catch (Exception)
        {
        }

        // Reached only when interop throws, so a failed call looks the same as an empty language
        // string.
        return string.Empty;
    }

    public async Task<string[]> GetLanguages()
    {
        try
        {
            var language = await jsRuntime.InvokeAsync<string[]>("getBrowserLanguages");
            return language;
        }
        catch (Exception)
        {
        }

        // Unlike the string getters, a failure here yields null rather than an empty value, so
        // callers must check for null.
        return null;
    }

    public async Task SetDocumentLanguage(string language)
    {
        try
        {
            await jsRuntime.InvokeVoidAsync("setDocumentLanguage", language);
        }
        catch (Exception)
        {
        }
    }

    public async Task<string> GetUserAgent()
    {
        try
        {
            var language = await jsRuntime.InvokeAsync<string>("getUserAgent");
            return language;
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    public async Task ChangeUrl(string url)
    {
        try
        {
            await jsRuntime.InvokeVoidAsync("changeUrl", url);
        }
        catch (Exception)
        {
        }
    }

    public async Task<string> GetCurrentUrl()
    {
        try
        {
            string url = await jsRuntime.InvokeAsync<string>("getCurrentURL");
            return url;
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    public async Task Redirect(string url)
    {
        try
        {
            await jsRuntime.InvokeVoidAsync("redirect", url);
        }
        catch (Exception)
        {
        }
    }


    public async Task GoBack()
    {
        try
        {
            await jsRuntime.InvokeVoidAsync("browserGoBack");
        }
        catch (Exception)
        {
        }
    }

    public async Task GoBack(int steps)
    {
        try
        {
            // Negates the count before passing it, so GoBack(2) sends -2 to the JavaScript
            // function.
            await jsRuntime.InvokeVoidAsync("browserGoBackSteps", (steps * -1));
        }
        catch (Exception)
        {
        }
    }

    public async Task<JsGeolocationResult> GetGeolocation()
    {
        try
        {
            // The JavaScript result is deserialized into JsGeolocationResult through the
            // JsonPropertyName mappings below.
            var operation = await jsRuntime.InvokeAsync<JsGeolocationResult>(
                "LorlaRaFunctions.GetGeolocationPosition");

            return operation;
        }
        catch (Exception ex)
        {
            // Status false marks the failure. Latitude, Longitude and ErrorCode stay null, and
            // Message carries both the exception message and the stack trace.
            return new JsGeolocationResult()
            {
                Status = false,
                Message = "C# -> Unexpected Exception. \r\nMessage: " + ex?.Message + " \r\nStackTrace: " + ex?.StackTrace,
            };
        }
    }

    /// <summary>
    /// Shape of the geolocation reply. Every property is nullable, so fields missing from the JSON
    /// stay null; the "code" field maps to ErrorCode.
    /// </summary>
    public class JsGeolocationResult
    {
        [JsonPropertyName("status")]
        public bool? Status { get; set; }

        [JsonPropertyName("message")]
        public string? Message { get; set; }

        [JsonPropertyName("code")]
        public string? ErrorCode { get; set; }

        [JsonPropertyName("latitude")]
        public double? Latitude { get; set; }

        [JsonPropertyName("longitude")]
        public double? Longitude { get; set; }
    }
}

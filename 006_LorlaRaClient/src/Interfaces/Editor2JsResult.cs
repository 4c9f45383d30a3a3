/*
 * Results of JavaScript image-editor calls, read with System.Text.Json, where the image variant
 * adds the editor data under the "object" key.
 */
using System.Text.Json.Serialization;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Interfaces;

public class Editor2JsResult
{
    [JsonPropertyName("status")]
    public bool? Status { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; }

    [JsonPropertyName("exception")]
    public JavascriptException Exception { get; set; }
}

/// <summary>
/// Redeclares Status, Message and Exception with new, so code reaching this through an
/// Editor2JsResult reference reads the base properties instead.
/// </summary>
public class Editor2JsImageResult : Editor2JsResult
{
    [JsonPropertyName("status")]
    public new bool? Status { get; set; }

    [JsonPropertyName("message")]
    public new string Message { get; set; }

    [JsonPropertyName("exception")]
    public new JavascriptException Exception { get; set; }

    [JsonPropertyName("object")]
    public Editors2JsService.ImageEditorData Object { get; set; }
}

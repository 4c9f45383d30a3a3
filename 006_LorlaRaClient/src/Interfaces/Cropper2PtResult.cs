/*
 * Typed results for JavaScript cropper calls. A shared base carries the nullable status, the
 * message and the browser-side exception details, and each subclass adds its payload under the
 * JSON key "object", read with System.Text.Json.
 */
using System.Text.Json.Serialization;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

/// <summary>
/// Status stays null when the JSON has no status key.
/// </summary>
public class Cropper2PtResult
{
    [JsonPropertyName("status")]
    public bool? Status { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; }

    [JsonPropertyName("exception")]
    public JavascriptException Exception { get; set; }
}

public class Cropper2CreateResult : Cropper2PtResult
{
    [JsonPropertyName("object")]
    public CropperImage Object { get; set; }
}

public class Cropper2ImageResult : Cropper2PtResult
{
    [JsonPropertyName("object")]
    public CropperImage Object { get; set; }
}

public class Cropper2DataResult : Cropper2PtResult
{
    [JsonPropertyName("object")]
    public CropperData Object { get; set; }
}

public class Cropper2CropInfoResult : Cropper2PtResult
{
    [JsonPropertyName("object")]
    public CropInfo Object { get; set; }
}

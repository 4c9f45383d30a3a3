/*
 * Wraps an OrderResource with client-side upload state for a photo: a States value, a cancellation
 * source, the browser file handle and a state-change handler. IsUploading, IsUploadError,
 * IsUploadCancelled and CanEdit are derived from State. All the client state except CanEdit is
 * ignored by both Newtonsoft and System.Text.Json serialization.
 */
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Interfaces;

public class PhotoPresenterModel : OrderResource, IDisposable
{
    /// <summary>
    /// OnServer is the zero value, so any instance whose State was never set counts as already on
    /// the server.
    /// </summary>
    public enum States
    {
        OnServer,
        UploadPrepare,
        UploadThumbnail,
        UploadServer,
        SuccessUploadThumbnail,
        ErrorGeneral,
        ErrorUploadThumbnail,
        ErrorUploadServer,
        Cancelled,
        FileToBig,
        Deleted
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public Guid Id { get; set; } = Guid.NewGuid();

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsUploading
    {
        get
        {
            return State == States.UploadPrepare
                || State == States.UploadThumbnail
                || State == States.UploadServer
                || State == States.SuccessUploadThumbnail;
        }
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsUploadError
    {
        get
        {
            return State == States.ErrorUploadThumbnail
                || State == States.ErrorUploadServer
                || State == States.ErrorGeneral;
        }
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsUploadCancelled
    {
        get
        {
            // Also reports cancelled as soon as the token source has been cancelled, even before
            // State is updated. A null source counts as not cancelled.
            if (
                State == States.FileToBig
                || State == States.Cancelled
                || (CancellationTokenSource?.IsCancellationRequested ?? false)
            )
            {
                return true;
            }
            return false;
        }
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool NeedConvert { get; set; }

    public bool CanEdit
    {
        get
        {
            // Editable when already on the server, or when a thumbnail exists with a nonzero
            // original width and height and a URL. Either way, it is not editable if the state is
            // cancelled, deleted, too big or any error.
            if (
                State == States.OnServer
                || (
                    FileThumbnailOrgWidth != 0
                    && FileThumbnailOrgHeight != 0
                    && !string.IsNullOrEmpty(FileThumbnailBlobUrl)
                )
            )
            {
                if (
                    State != States.Cancelled
                    && State != States.Deleted
                    && State != States.FileToBig
                    && State != States.ErrorGeneral
                    && State != States.ErrorUploadThumbnail
                    && State != States.ErrorUploadServer
                )
                {
                    return true;
                }
            }

            return false;
        }
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public CancellationTokenSource CancellationTokenSource { get; set; } = new();

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public States State { get; set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public string ContentType { get; set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public IBrowserFile WebFileHandle { get; set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EventHandler<States> OnChangeState { get; set; }

    /// <summary>
    /// Copies the resource by a Newtonsoft JSON round trip. Ignored members are not carried over,
    /// so the copy gets a new Id, a fresh token source and State OnServer.
    /// </summary>
    public static PhotoPresenterModel Create(OrderResource resource)
    {
        var serialize = JsonConvert.SerializeObject(resource);
        var obj = JsonConvert.DeserializeObject<PhotoPresenterModel>(serialize);
        return obj;
    }

    public void Dispose()
    {
        CancellationTokenSource?.Dispose();
    }
}

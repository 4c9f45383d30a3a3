/*
 * Extends OrderResource with client-only upload state. That state is a one-slot semaphore guarding
 * stream access, a cancellation source, and a browser or native file handle that supplies the file
 * size. Flags derived from the base State decide whether the photo counts as uploading, failed,
 * cancelled or editable, and which delete or cancel actions apply. These members are marked
 * ignored for JSON. Create therefore builds a copy through a Newtonsoft round trip in which they
 * start at their defaults. The static link helpers choose between the thumbnail URL and a storage
 * file URL in opposite orders, and the Log methods record the photo's state in an upload log.
 */
using Microsoft.AspNetCore.Components.Forms;
using LorlaRa.Client.PlatformsBase;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LorlaRa.Client.Interfaces;

public class EditorPhoto : OrderResource
{
    /// <summary>
    /// The count is 1 with a maximum of 1, so only one caller holds the stream at a time. Each wait
    /// must be matched by exactly one release, and an extra release throws SemaphoreFullException.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public SemaphoreSlim StreamSemaphore = new SemaphoreSlim(1,1);

    public async Task StreamSemaphoreWaitAsync( )
    {
        await StreamSemaphore.WaitAsync();
    }

    /// <summary>
    /// Returns the count the semaphore had before this release.
    /// </summary>
    public int StreamSemaphoreRelease()
    {
        return StreamSemaphore.Release();
    }

    /// <summary>
    /// SuccessUploadThumbnail still counts as uploading, because the server and storage steps
    /// follow it.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsUploading => base.State is OrderResourcePhotoStates.UploadPrepare or OrderResourcePhotoStates.UploadThumbnail or OrderResourcePhotoStates.UploadServerProcessing or OrderResourcePhotoStates.UploadStorage or OrderResourcePhotoStates.SuccessUploadThumbnail;

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsUploadError => base.State is OrderResourcePhotoStates.ErrorUploadThumbnail or OrderResourcePhotoStates.ErrorUploadServerProcessing or OrderResourcePhotoStates.ErrorUploadStorage or OrderResourcePhotoStates.ErrorGeneral or OrderResourcePhotoStates.ErrorCropper;

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsDeleteVisible => base.State is OrderResourcePhotoStates.OnServer or OrderResourcePhotoStates.FileToBig or OrderResourcePhotoStates.Cancelled or OrderResourcePhotoStates.ErrorUploadServerProcessing or OrderResourcePhotoStates.ErrorUploadStorage;

    /// <summary>
    /// A photo in OnStorage can still be cancelled, even though it no longer counts as uploading.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsCancelVisible => IsUploading || base.State is OrderResourcePhotoStates.OnStorage;

    /// <summary>
    /// Quantity editing follows exactly the same rule as CanEdit.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsQuantityNumericEnable => CanEdit;

    /// <summary>
    /// True after a token cancel even when State has not yet moved to Cancelled.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsUploadCancelled => base.State is OrderResourcePhotoStates.FileToBig or OrderResourcePhotoStates.Cancelled || CancellationTokenSource?.IsCancellationRequested == true;

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool NeedConvert { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool CanEdit
    { 
        get
        {
            // Error, cancelled, deleted and too-big states are never editable, whatever thumbnail
            // data exists.
            if ( base.State is OrderResourcePhotoStates.FileToBig or OrderResourcePhotoStates.Deleted or OrderResourcePhotoStates.Cancelled or OrderResourcePhotoStates.ErrorGeneral or OrderResourcePhotoStates.ErrorUploadThumbnail or OrderResourcePhotoStates.ErrorUploadServerProcessing or OrderResourcePhotoStates.ErrorUploadStorage or OrderResourcePhotoStates.ErrorCropper )
            {
                return false;
            }

            // Any other state needs full thumbnail data. For example, UploadThumbnail with a width
            // of 0 gives false, while OnServer gives true even without a thumbnail URL.
            if ( base.State is not OrderResourcePhotoStates.OnServer && ( base.FileThumbnailOrgWidth == 0 || base.FileThumbnailOrgHeight == 0 || string.IsNullOrEmpty( base.FileThumbnailBlobUrl ) ) )
            {
                return false;
            }

            return true;
        }
    }



    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public string ContentType { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public IBrowserFile WebFileHandle { get; set; } = null;

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public Photo NativeFileHandle { get; set; } = null;

    public void ClearNativeBlob()
    {
    }



    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsFileHandleExists => NativeFileHandle != null || WebFileHandle != null;



    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool FileHandleExists => WebFileHandle is not null || NativeFileHandle is not null;

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public long? FileSize
    {
        get
        {
            // The native handle wins when both are set, and null means neither handle is set.
            return NativeFileHandle is not null
                ? NativeFileHandle.Size
                : WebFileHandle is not null
                    ? WebFileHandle.Size
                    : (long?)null;
        }
    }

    /// <summary>
    /// Each instance gets its own source. Because it is ignored in JSON, a copy made by Create
    /// starts with a fresh, uncancelled source.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public CancellationTokenSource CancellationTokenSource { get; set; } = new ();

    public static EditorPhoto Create(OrderResource resource)
    {
        if (resource == null)
        {
            return null;
        }


        // Only members that Newtonsoft serializes are carried over. Handles, the semaphore, flags
        // and ContentType take their initial values.
        var str = JsonConvert.SerializeObject(resource);
        return JsonConvert.DeserializeObject<EditorPhoto>(str);
    }

    private static bool IsThumbnailEnabled(EditorPhoto photoPresenterModel)
    {
        // A thumbnail counts as available whenever its URL is non-empty; its dimensions are not
        // checked.
        return photoPresenterModel is not null && !string.IsNullOrEmpty(photoPresenterModel.FileThumbnailBlobUrl);
    }

    public static string GetLinkBlobPriority(EditorPhoto photoPresenterModel, string storageUri, OrderResourceSize resourceSize, bool enablePlaceholders = false)
    {
        // Prefers the thumbnail, then the best storage file for the requested size joined to
        // storageUri with "/". Otherwise it returns an empty string, and a null photo also gives
        // the empty string.
        if (photoPresenterModel is not null)
        {
            if (IsThumbnailEnabled(photoPresenterModel))
            {
                return photoPresenterModel.FileThumbnailBlobUrl;
            }
            else if (photoPresenterModel.CanDownload)
            {
                var uri = photoPresenterModel.GetBestStorageFile(resourceSize);
                return storageUri + "/" + uri;
            }
            else if (enablePlaceholders && !string.IsNullOrEmpty(photoPresenterModel.FileThumbnailBlobUrl))
            {
                return photoPresenterModel.FileThumbnailBlobUrl;
            }

        }

        return string.Empty;
    }

    public static string GetLinkResourcePriority(EditorPhoto photoPresenterModel, string storageUri, OrderResourceSize resourceSize)
    {
        // The reverse priority of GetLinkBlobPriority. For a photo with a thumbnail URL that can
        // be downloaded, this returns storageUri + "/" + the best file, while the other method
        // returns the thumbnail.
        if (photoPresenterModel is not null)
        {
            if (photoPresenterModel.CanDownload)
            {
                var uri = photoPresenterModel.GetBestStorageFile(resourceSize);
                return storageUri + "/" + uri;
            }
            else if (IsThumbnailEnabled(photoPresenterModel))
            {
                return photoPresenterModel.FileThumbnailBlobUrl;
            }

        }

        return string.Empty;
    }


    /// <summary>
    /// Adds an entry about this photo (its name, UId and state) to the upload log; fill sets the
    /// entry's level, exception and the like. Nothing is logged without an upload log.
    /// </summary>
    public void Log(Func<PtLogItem, PtLogItem> fill, PtMpkLoggerBase uploadLog, string title = null)
    {
        if (uploadLog == null)
            return;

        // Without a title, the entry is titled "Photo " followed by the name.
        var item = new PtLogItem(title ?? $"Photo {Name}")
            .AddParam("Photo name", Name)
            .AddParam("Photo Uid", UId.ToString())
            .AddParam("Photo state", State.ToString());

        // Whatever fill returns is what gets added, so fill must return the item it was given or a
        // replacement.
        uploadLog.AddInnerItem(fill(item));
    }

    /// <summary>
    /// Adds a fatal entry about this photo to the upload log.
    /// </summary>
    public void LogFatal(string title, PtMpkLoggerBase uploadLog)
    {
        Log(x => x.SetLevel(PtLogLevel.Fatal), uploadLog, title);
    }

    /// <summary>
    /// Adds a fatal entry about this photo with its exception to the upload log.
    /// </summary>
    public void LogFatal(Exception exception, string title, PtMpkLoggerBase uploadLog)
    {
        Log(x => x.SetException(exception).SetLevel(PtLogLevel.Fatal), uploadLog, title);
    }

}

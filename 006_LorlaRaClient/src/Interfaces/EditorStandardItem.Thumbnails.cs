// Ignore Spelling: UId deserialized

using CommunityToolkit.Maui.Core;
using MelnoLia.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using DorroLor.Communication;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Pages;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using NodaTime;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorlaRa.Client.Interfaces;

#region Platforms

public partial class EditorStandardItem
{
    /// <summary>
    /// The CSS classes of the icon that shows how the thumbnail load of the photo ended.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [System.Runtime.Serialization.IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public string IconClass { get; private set; }

    /// <summary>
    /// IconClass holds the Font Awesome classes for the photo's status icon. Both thumbnail methods
    /// below set it only to the check-mark class.
    /// </summary>
    private void SetClassForIcon(string iconClass)
    {
        IconClass = iconClass;
    }

    /// <summary>
    /// Stores the effect and asks the given display item, if there is one, to redraw. Nothing is
    /// awaited, so the method finishes synchronously. Any exception is logged with the editor type
    /// and then rethrown, so the caller still sees the failure.
    /// </summary>
    async Task OperationEffect(MelnoLia.CosmosDb.Model.Mpk.Effect effect, DisplayItem? displayItem)
    {
        try
        {
            Effect = effect;
            if (displayItem != null)
            {
                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"{nameof(EditorStandardItem)}({this.EditorType}).{nameof(OperationEffect)} -> throw an unexpected exception.",
               ex, PtLogLevel.Error, nameof(OperationEffect));
            throw;
        }
    }

    /// <summary>
    /// Produces a thumbnail URL for a photo picked through the native file API. Work is serialized
    /// per photo by its stream semaphore and only starts when the photo is still in UploadPrepare.
    /// Every path that reaches the catch block reports through the display items and calls
    /// onUploadFinish once.
    /// </summary>
    async Task SetNativeThumbnailPhoto(Photo photo, PtMpkLogger uploadLog,
        int maxFileSize, Action onUploadFinish)
    {
        // This check runs before the semaphore is taken, so returning here needs no release.
        if (Photo == null)
        {
            uploadLog?.Fatal("Photo is null");
            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
            return;
        }

        await Photo.StreamSemaphoreWaitAsync();
        // This flag keeps onUploadFinish to a single call. The final cancellation check can throw
        // after the callback has already run, and the catch block must not run the callback a
        // second time.
        bool uploadFinishInvoked = false;

        try
        {
            // The state is checked and changed while the semaphore is held. A second call queued
            // on the same photo will see UploadThumbnail instead of UploadPrepare and skip all the
            // work.
            if (Photo.State == OrderResourcePhotoStates.UploadPrepare)
            {
                Photo.State = OrderResourcePhotoStates.UploadThumbnail;
                DisplayItemsChange(OrderResourcePhotoStates.UploadThumbnail);

                // The linked token is cancelled when either the editor's source or the photo's own
                // source is cancelled. It is disposed when this block ends.
                using var linkTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancellationTokenSource.Token, Photo.CancellationTokenSource.Token);
                var cancelToken = linkTokenSource.Token;

                // Checking here before any I/O means a cancelled photo goes straight to the
                // Cancelled state in the catch block.
                cancelToken.ThrowIfCancellationRequested();

                if (Photo.NativeFileHandle == null)
                {
                    uploadLog?.Fatal("Photo.NativeFileHandle is null")
                        .AddParams("Photo name", Photo?.Name)
                        .AddParams("Photo Uid", Photo?.UId.ToString())
                        .AddParams("Photo state", Photo?.State.ToString());

                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
                    return;
                }

                if (Gallery.Instance == null)
                {
                    uploadLog?.Fatal("Gallery.Instance is null")
                        .AddParams("Photo name", Photo?.Name)
                        .AddParams("Photo Uid", Photo?.UId.ToString())
                        .AddParams("Photo state", Photo?.State.ToString());

                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
                    return;
                }

                // A URL already stored on the photo parameter is reused, so the file is read and
                // handed to JavaScript at most once.
                if (string.IsNullOrEmpty(photo.BlobUrl))
                {
                    await using var imageReadStream = new ImageReadStream();
                    Exception? exception = null;
                    string resultUrl = "";
                    try
                    {
                        // The whole image is read into memory and passed to JavaScript as Base64.
                        // Base64 turns every 3 bytes into 4 characters, so a 3,000,000-byte file
                        // becomes a 4,000,000-character string.
                        imageReadStream.Initialize(Photo.NativeFileHandle, Gallery.Instance, true);

                        var bytes = new byte[imageReadStream.Length];

                        imageReadStream.Seek(0, System.IO.SeekOrigin.Begin);

                        await imageReadStream.ReadAsync(bytes, 0, bytes.Length);

                        var data = Convert.ToBase64String(bytes, 0, bytes.Length);

                        resultUrl = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrlFromBase64", data);
                    }
                    catch (Exception ex)
                    {
                        // The exception is kept rather than rethrown so that the streaming
                        // fallback below gets a chance to produce the URL.
                        exception = ex;
                    }

                    if (exception != null)
                    {
                        // The first attempt may have moved the stream, so it is rewound before
                        // JavaScript reads it through a DotNetStreamReference. With leaveOpen
                        // false, disposing the reference also disposes the stream.
                        imageReadStream.Seek(0, System.IO.SeekOrigin.Begin);


                        using DotNetStreamReference dnsr = new(stream: imageReadStream, leaveOpen: false);
                        resultUrl = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrl", dnsr);
                    }

                    // Storing the URL on the photo parameter lets later calls take the shortcut
                    // above. An exception in the fallback skips this line and is handled by the
                    // outer catch.
                    photo.BlobUrl = resultUrl;
                }

                Photo.FileThumbnailBlobUrl = photo.BlobUrl;

                SetClassForIcon("fa fa-check text-success");
                // The URL is also cached in the session under the photo's UId.
                SessionService.CacheOrderPhotoWithUrlBol.TryAdd(Photo.UId, photo.BlobUrl);

                // maxFileSize is given in megabytes and converted to bytes for the comparison. The
                // size check runs after the thumbnail is built, so an oversized photo still has a
                // preview. It takes precedence over the corrupted check, and dropping the native
                // handle leaves later steps without the file.
                if (Photo.FileSize > ConverterExtension.ConvertMegabytesToBytes(maxFileSize))
                {
                    DisplayItemsChange(OrderResourcePhotoStates.FileToBig);
                    Photo.NativeFileHandle = null;
                }
                else if (photo.Corrupted)
                {
                    uploadLog?.Warn("File Corrupted", parameters: [
                        "PhotoUid",$"{Photo.UId}",
                    "PhotoName", Photo.Name
                    ]);
                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
                }
                else
                {
                    // Only this branch calls DisplayItemsInitBlob before the success state is
                    // reported.
                    DisplayItemsInitBlob();
                    DisplayItemsChange(OrderResourcePhotoStates.SuccessUploadThumbnail);
                }

                // The flag is set before the callback, so an exception thrown inside
                // onUploadFinish will not invoke it again from the catch block.
                uploadFinishInvoked = true;
                onUploadFinish();

                // A cancellation that arrives after completion still switches the display items to
                // Cancelled, replacing the state that was set above.
                cancelToken.ThrowIfCancellationRequested();
            }
        }
        catch (Exception ex)
        {
            // HasFileAccessError is only set here. The exception then goes on to the non-cancel
            // branch, where it is logged and shown as ErrorUploadThumbnail.
            if (ex is UnauthorizedAccessException)
            {
                HasFileAccessError = true;
            }

            if (ex is OperationCanceledException)
            {
                DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            }
            else
            {
                uploadLog?.Warn("Unexpected exception", ex, parameters: [
                    "PhotoUid",$"{Photo.UId}",
                    "PhotoName", Photo.Name
                ]);
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
            }
            if (!uploadFinishInvoked) onUploadFinish();
        }
        finally
        {
            // The finally block runs on every path after the wait, including the early returns
            // inside the try, so the photo's semaphore is never left held.
            Photo.StreamSemaphoreRelease();
        }
    }

    /// <summary>
    /// This is the browser counterpart of the native method. When Photo.NeedConvert is set, the
    /// JavaScript service decodes and scales the image, using thumbnailMaxFileSize and quality. It
    /// returns without logging or changing the display when there is no photo or web file handle.
    /// </summary>
    async Task SetWebThumbnailPhoto(Editors2JsService editorsJsService,
        InputFile inputFile, int thumbnailMaxFileSize,
        float quality,
        PtMpkLogger? uploadLog, int maxFileSize,
        Action onUploadFinish)
    {
        if (Photo == null || Photo?.WebFileHandle == null)
        {
            return;
        }
        // Taking the semaphore and gating on UploadPrepare below work the same way as in the
        // native method. A concurrent call for the same photo skips the work.
        await Photo.StreamSemaphoreWaitAsync();
        bool uploadFinishInvoked = false;

        try
        {
            if (Photo.State == OrderResourcePhotoStates.UploadPrepare)
            {
                Photo.State = OrderResourcePhotoStates.UploadThumbnail;
                DisplayItemsChange(OrderResourcePhotoStates.UploadThumbnail);

                using var linkTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancellationTokenSource.Token, Photo.CancellationTokenSource.Token);
                var cancelToken = linkTokenSource.Token;

                cancelToken.ThrowIfCancellationRequested();

                // Without NeedConvert no thumbnail URL or original dimensions are set. Only the
                // size limit is checked.
                if (Photo.NeedConvert)
                {
                    Editor2JsImageResult? editor2JsImageResult = await editorsJsService.GetImageData(inputFile,
                        Photo.WebFileHandle, thumbnailMaxFileSize, quality, cancelToken);

                    if (editor2JsImageResult != null && editor2JsImageResult.Status == false)
                    {
                        // JS nacetl blob, ale jeho interni ukladani souboru se (jeste) neucnilo. Tento blob nelez pouzit
                        // Zkusime znovu nacist js blob
                        uploadLog?.Warn("JavaScript read ImageData return false - try load again after 150ms");
                        // There is exactly one retry after a 150 ms delay. This delay does not
                        // take the cancel token, and a null result is not retried.
                        await Task.Delay(150);

                        editor2JsImageResult = await editorsJsService.GetImageData(inputFile,
                            Photo.WebFileHandle, thumbnailMaxFileSize, quality, cancelToken);
                    }

                    // There are three outcomes: a successful status with data, a successful status
                    // without data, and a failed or missing result. The last two both end in
                    // ErrorUploadThumbnail.
                    if (editor2JsImageResult != null && editor2JsImageResult.Status == true)
                    {
                        var imageEditorData = editor2JsImageResult.Object;
                        if (imageEditorData != null)
                        {
                            Photo.FileThumbnailBlobUrl = imageEditorData.ThumbnailUrl;
                            // The original height and width come from the JavaScript result, so
                            // they are only known on this conversion path.
                            Photo.FileThumbnailOrgHeight = imageEditorData.OriginalHeight;
                            Photo.FileThumbnailOrgWidth = imageEditorData.OriginalWidth;

                            SessionService.CacheOrderPhotoWithUrlBol.TryAdd(Photo.UId, imageEditorData.ThumbnailUrl);

                            // As in the native method, the size limit is applied after the
                            // thumbnail exists. Oversized files lose their web handle.
                            if (Photo.FileSize > ConverterExtension.ConvertMegabytesToBytes(maxFileSize))
                            {
                                DisplayItemsChange(OrderResourcePhotoStates.FileToBig);
                                Photo.WebFileHandle = null;

                            }
                            else
                            {
                                DisplayItemsInitBlob();
                                DisplayItemsChange(OrderResourcePhotoStates.SuccessUploadThumbnail);
                            }
                        }
                        else
                        {
                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
                            // A null image object is logged only when the token is not cancelled.
                            // A cancellation can empty the result without being a real error.
                            if (!cancelToken.IsCancellationRequested && uploadLog != null)
                            {
                                uploadLog.Warn("JavaScript return null ImageData",
                                    parameters: ["PhotoUid", $"{Photo.UId}",
                                    "PhotoName", Photo.Name
                                    ]);
                            }
                        }
                    }
                    else
                    {
                        //error
                        if (uploadLog != null)
                        {
                            uploadLog.Warn("Javascript status is not true", "EditorStandardItem.SetWebThumbnailPhoto.GetImageData",
                                parameters: ["JavaScript",$"JsMessage: {editor2JsImageResult?.Message} \r\n Js Exception: {editor2JsImageResult?.Exception?.GetStringLog(true)}",
                                "PhotoUid", $"{Photo.UId}",
                                "PhotoName", Photo.Name
                            ]);
                        }
                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
                    }
                    SetClassForIcon("fa fa-check text-success");
                    // The flag is set before the callback so that the cancellation check further
                    // down cannot cause a second call from the catch block.
                    uploadFinishInvoked = true;
                    onUploadFinish();
                }
                else
                {
                    if (Photo.FileSize > ConverterExtension.ConvertMegabytesToBytes(maxFileSize))
                    {
                        DisplayItemsChange(OrderResourcePhotoStates.FileToBig);
                        Photo.WebFileHandle = null;

                    }
                    else
                    {
                        DisplayItemsChange(OrderResourcePhotoStates.SuccessUploadThumbnail);
                    }
                    uploadFinishInvoked = true;
                    onUploadFinish();
                }

                // Cancellation after the work is done still overrides the reported state with
                // Cancelled.
                cancelToken.ThrowIfCancellationRequested();
            }
        }
        catch (Exception ex)
        {
            // Unlike the native method, this catch block does not set HasFileAccessError. Every
            // exception other than a cancellation is logged and shown as ErrorUploadThumbnail.
            if (ex is OperationCanceledException)
            {
                DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            }
            else
            {
                if (uploadLog != null)
                {
                    uploadLog.Warn("Unexpected exception", ex, parameters: ["Uid", $"{Photo.UId}",
                    "PhotoName", Photo.Name]);
                }
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadThumbnail);
            }

            if (!uploadFinishInvoked) onUploadFinish();
        }
        finally
        {
            // The release runs on every path after the semaphore is taken. The early return at the
            // top happens before the wait, so it needs no release.
            Photo.StreamSemaphoreRelease();
        }
    }
}
#endregion

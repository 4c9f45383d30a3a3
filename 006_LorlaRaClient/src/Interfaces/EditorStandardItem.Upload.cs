/*
 * Uploads a photo's file to an Azure blob container and, for the advanced editor, then starts
 * server-side processing. UploadServer builds the container client from a SAS token response; when
 * an upload fails with an error it may retry, it hands the same blob client to
 * UploadStorageDotNet, which repeats the read-and-upload steps and calls itself with a higher try
 * count. Both methods serialize work on a photo through the photo's stream semaphore. Each reads
 * from the photo's web file handle first and falls back to its native handle. Progress goes out
 * through DisplayItemsChange and, when filesUploadWithoutView is true, through Photo.State. Once
 * the stream-handling block is entered, a finally block calls onUploadFinish, so the caller hears
 * of completion whether the upload succeeded, failed or was cancelled.
 */
using Azure;
using Azure.Core;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using MelnoLia.CosmosDb.Model.MelnoLia;
using LorlaRa.Client.Pages.Editors;
using System.Linq;

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
    /// <summary>
    /// Runs the first upload attempt for the photo. Cancellation comes from linking this item's
    /// token source with the photo's token source. A failed upload that is judged retryable is
    /// passed on to UploadStorageDotNet with the try count raised. onSuccess is only forwarded to
    /// that retry call. Errors and cancellations end in the outer catch, which turns them into an
    /// ErrorUploadStorage or Cancelled state.
    /// </summary>
    public async Task UploadServer(GetSasTokenResponse sasToken, FileApiService fileApiService, SessionService sessionService, InputFile refFileInput,
        Action onSuccess, FileApiJavaScriptService fileApiJavaScriptService, Action onUploadFinish,
        PtMpkLogger? uploadLog = null, int currentTry = 0, bool filesUploadWithoutView = false)
    {
        // With no photo there is nothing to read or upload, so only the display is switched to the
        // storage error state. No semaphore is taken on this path.
        if (Photo == null)
        {
            Photo?.LogFatal("Photo is null", uploadLog);
            if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            return;
        }

        // The try counter ends the chain at three. A call that arrives with this value reports a
        // storage error without opening the file.
        if(currentTry == 3)
        {
            Photo?.LogFatal("CurrentTry is 3", uploadLog);
            if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            return;
        }

        // 1. Upload fotky na storage
        // -------------------------------------
        await Photo.StreamSemaphoreWaitAsync();
        // The semaphore is taken just before this try, and the outer finally releases it. Every
        // early return below, such as the one for an already uploading photo, still gives the
        // semaphore back.
        try
        {
            // The upload runs when the thumbnail step has succeeded, or, in view mode
            // (filesUploadWithoutView false), whatever the state is. For example, in without-view
            // mode a photo already in OnStorage falls to the else branch, which only logs.
            if (Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail || filesUploadWithoutView == false)
            {
                // A photo already marked as uploading to storage is left to that run. This return
                // happens before the inner try, so onUploadFinish is not called for it.
                if (Photo.State == OrderResourcePhotoStates.UploadStorage)
                {
                    return;
                }

                // Photo.State is written only in without-view mode, while DisplayItemsChange is
                // called in both modes. The same pairing is repeated at every state change in this
                // file.
                if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.UploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.UploadStorage);


                // The linked source is stored back into the item's own CancellationTokenSource
                // field. Cancelling either the item's previous source or the photo's source
                // therefore cancels every token read from it afterwards.
                this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationTokenSource.Token,
                    Photo.CancellationTokenSource.Token);
                var token = this.CancellationTokenSource.Token;
                // A cancellation here throws OperationCanceledException, which the outer catch
                // turns into the Cancelled state.
                token.ThrowIfCancellationRequested();

                // The SAS response supplies both the container URI and the credential. Without the
                // URI no client can be built, so this is treated as a fatal error.
                if (sasToken == null || sasToken.StorageUri == null)
                {
                    Photo.Log(z => z.SetException(new Exception("Token is null")).SetLevel(PtLogLevel.Fatal), uploadLog);
                    if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                    return;
                }

                // The stream is declared outside the inner try so that the finally can dispose it.
                // uploadFinishInvoked is set only by the callback handed to the retry call.
                Stream? fileLoadStream = null;
                bool uploadFinishInvoked = false;
                try
                {
                    // Open the file and copy the data
                    if (Photo.WebFileHandle != null)
                    {
                        try
                        {
                            // The size limit passed when opening is the file size plus 64 bytes,
                            // so a 1,000,000-byte file is opened with a limit of 1,000,064.
                            fileLoadStream = Photo.WebFileHandle.OpenReadStream(Photo.WebFileHandle.Size + 64, this.CancellationTokenSource.Token);
                        }
                        catch (Exception ex)
                        {
                            // The first failure is logged as a warning without its exception,
                            // because a second attempt follows.
                            if (uploadLog != null)
                            {
                                PtLogItem uploadLogItem = new PtLogItem("Load stream (WEB) - FAILED");
                                uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                uploadLogItem.SetLevel(PtLogLevel.Warning);
                                uploadLogItem.AddParam("Photo name", Photo?.Name);
                                uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                                uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                                uploadLog.AddInnerItem(uploadLogItem);
                            }

                            // A short pause comes before the single retry of opening the web
                            // stream.
                            await Task.Delay(300);

                            try
                            {
                                fileLoadStream = Photo.WebFileHandle.OpenReadStream(Photo.WebFileHandle.Size + 64, this.CancellationTokenSource.Token);
                            }
                            catch (Exception ex2)
                            {
                                // Cancellations are rethrown without logging. The rethrow passes
                                // through the inner finally, which disposes the stream and calls
                                // onUploadFinish, and then reaches the outer catch.
                                if (ex2 is not OperationCanceledException && uploadLog != null)
                                {
                                    PtLogItem uploadLogItem = new PtLogItem("Try repair load stream (WEB) - FAILED");
                                    uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                    uploadLogItem.SetException(ex2);
                                    uploadLogItem.SetLevel(PtLogLevel.Error);
                                    uploadLogItem.AddParam("Photo name", Photo?.Name);
                                    uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                                    uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                                    uploadLog.AddInnerItem(uploadLogItem);
                                }
                                throw;
                            }
                        }
                    }
                    // Open reference to the physical file
                    if (fileLoadStream == null)
                    {
                        // This block is reached when there is no web handle. The native path needs
                        // both the photo's native handle and Gallery.Instance, and lacking either
                        // is fatal.
                        if (Photo.NativeFileHandle == null)
                        {
                            Photo?.LogFatal("Photo.NativeFileHandle is null", uploadLog);
                            if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                            return;
                        }
                        if (Gallery.Instance == null)
                        {
                            Photo?.LogFatal("Gallery.Instance is null", uploadLog);
                            if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                            return;
                        }

                        // The new stream is assigned to fileLoadStream only after Initialize
                        // succeeds. A stream that fails to initialize is therefore closed by hand
                        // below rather than by the finally.
                        var fileLoadStreamNoAwait = new ImageReadStream();
                        try
                        {
                            fileLoadStreamNoAwait.Initialize(Photo.NativeFileHandle!, Gallery.Instance, false);
                            fileLoadStream = fileLoadStreamNoAwait;
                        }
                        catch (Exception ex)
                        {
                            // Access denials set HasFileAccessError for the item, but one more
                            // attempt is still made.
                            if (ex is UnauthorizedAccessException)
                            {
                                HasFileAccessError = true;
                            }
                            uploadLog?.Warn("Load stream (NATIVE) - FAILED");
                            await Task.Delay(300);

                            try
                            {
                                // The half-initialized stream is closed before a fresh one is
                                // created for the second attempt.
                                fileLoadStreamNoAwait?.Close();
                                fileLoadStreamNoAwait = new ImageReadStream();
                                fileLoadStreamNoAwait.Initialize(Photo.NativeFileHandle!, Gallery.Instance, false);
                                fileLoadStream = fileLoadStreamNoAwait;
                            }
                            catch(Exception ex2) 
                            {
                                // A second native failure is logged as fatal and rethrown to the
                                // outer catch.
                                Photo?.LogFatal(ex2, "Try repair load stream (NATIVE) - FAILED", uploadLog);
                                throw;
                            }
                        }
                        // From here on fileLoadStream alone owns the stream, and the inner finally
                        // disposes it.
                        fileLoadStreamNoAwait = null;
                    }

                    // The blob is named by the photo's UId directly followed by its FileExt,
                    // inside the container that the SAS URI points to.
                    var newClient = new BlobContainerClient(new Uri(sasToken.StorageUri), new AzureSasCredential(sasToken.SasToken), new BlobClientOptions());
                    var blockBlob = newClient.GetBlobClient($"{Photo.UId}{Photo.FileExt}");

                    // This check stops the upload before any network work if cancellation arrived
                    // while the stream was being opened.
                    token.ThrowIfCancellationRequested();

                    try
                    {
                        // The transfer options are shared from StandardEditorBasePage, and the
                        // linked token cancels the upload.
                        await blockBlob.UploadAsync(
                           fileLoadStream!,
                           new BlobUploadOptions()
                           {
                               TransferOptions = StandardEditorBasePage.StorageTransferOptions,
                           },
                            token);

                        // OnStorage is reported only after UploadAsync has completed without
                        // throwing.
                        if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.OnStorage;
                        DisplayItemsChange(OrderResourcePhotoStates.OnStorage);
                    }
                    catch (Exception ex)
                    {
                        // The stream position and CanSeek are recorded so the log shows how far
                        // the upload got before it failed.
                        if (uploadLog != null)
                        {
                            var log = new PtLogItem("Upload stream - WARN");
                            log.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                            log.SetException(ex);
                            log.SetLevel(PtLogLevel.Warning);
                            log.AddParam("Photo name", Photo?.Name);
                            log.AddParam("Photo Uid", Photo?.UId.ToString());
                            log.AddParam("Photo state", Photo?.State.ToString());
                            try
                            {
                                // Reading Position from a closed or disposed stream can throw.
                                // That failure is caught on its own so that it doesn't replace the
                                // upload exception being handled.
                                log.AddParam("Stream Position 1", fileLoadStream?.Position.ToString());
                                log.AddParam("Stream CanSeek", fileLoadStream?.CanSeek.ToString());
                            }
                            catch (Exception ex2)
                            {
                                log.AddStep("Stream error", "Stream is closed or disposed. Can't set info. \r\n" +
                                    $"Exception message: {ex2?.Message} \r\n" +
                                    $"Exception stacktrace: {ex2?.StackTrace}", 1862);
                            }
                            uploadLog.AddInnerItem(log);
                        }

                        // Errors are retried by default. An AggregateException holding any
                        // RequestFailedException, a JS disconnect, or a JS error whose message
                        // mentions "permission problems" stop further attempts.
                        bool canTryAgain = true;
                        if (ex is AggregateException ae && ae.InnerExceptions.OfType<RequestFailedException>().Any())
                            // Timeout error
                        {
                            canTryAgain = false;
                        }

                        // JS exceptions come from the browser side that serves the web file
                        // stream. A disconnected JS runtime cannot serve a retry.
                        if (ex is JSException jsException)
                        {
                            if (ex is JSDisconnectedException)
                            {
                                canTryAgain = false;
                            }
                            if (jsException != null && jsException.Message.Contains("permission problems", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // it is probably error "Unable to execute script. File may have been moved or locked. An attempt was made to reference a token that does not exist in the specified Javascript execution context."
                                canTryAgain = false;
                            }
                        }

                        // Retryable errors wait 300 ms, and then another 200 ms before the nested
                        // attempt.
                        if (canTryAgain == true)
                        {
                            await Task.Delay(300);

                            if (currentTry < 3)
                            {
                                await Task.Delay(200);
                                // The state is reset so the nested call passes its own state gate.
                                // Left at UploadStorage, which was set above in without-view mode,
                                // the nested call would return at once without uploading.
                                Photo.State = OrderResourcePhotoStates.SuccessUploadThumbnail;
                                try
                                {
                                    // This releases the semaphore so the nested call can take it.
                                    // Any exception from the release is swallowed.
                                    Photo.StreamSemaphoreRelease();
                                }
                                catch { }

                                // ++currentTry makes the first retry run with currentTry 1, so at
                                // most two retries run here (1 and 2) before the check against 3
                                // stops them. filesUploadWithoutView is passed on, so the retry
                                // runs in the same mode.
                                Task? task = UploadStorageDotNet(sessionService, blockBlob, fileApiService, fileApiJavaScriptService, onSuccess, () => { uploadFinishInvoked = true; onUploadFinish(); }, uploadLog, ++currentTry, filesUploadWithoutView);
                                // Awaiting keeps this frame's finally from running until the
                                // nested attempt ends. If the nested attempt returns before its
                                // inner block, the callback never fires and this frame's finally
                                // calls onUploadFinish itself.
                                await task; // musim, porad nevim proc...
                            }
                        }
                        else
                        {
                            // A non-retryable error leaves the photo in the storage error state,
                            // and no further attempt is made.
                            if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        }

                        // Returning here skips the session check and server processing on every
                        // failure path. The inner finally still disposes the stream and reports
                        // completion.
                        return;
                    }
                    
                    // This check stops server processing from starting when cancellation arrived
                    // during the upload.
                    token.ThrowIfCancellationRequested();

                    // The check runs after the blob is already stored. A missing Order or Shop
                    // therefore marks the photo as a storage error even though the file is in
                    // storage.
                    if (sessionService.Order == null || sessionService.Shop == null)
                    {
                        uploadLog?.Fatal($"Some data is null (sessionService.Order == null: {sessionService.Order == null} / sessionService.Shop == null: {sessionService.Shop == null} )");
                        if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        return;
                    }

                    // Only the advanced editor starts ServerProcessing from here. It runs on the
                    // thread pool and is not awaited, so its exceptions never reach this method
                    // and onUploadFinish can run before it completes.
                    if (EditorType == EditorTypes.AdvanceEditor)
                    {
                        _ = Task.Run(async () => await ServerProcessing(fileApiService, fileApiJavaScriptService, sessionService, null, null, null, null, filesUploadWithoutView: filesUploadWithoutView));
                    }
                }
                finally
                {
                    // Runs on every exit from the inner block, including early returns and
                    // exceptions, unless the retry path's nested run has already fired it.
                    fileLoadStream?.Dispose();
                    if (!uploadFinishInvoked)
                    {
                        onUploadFinish();
                    }
                }
            }
            else
            {
                // A photo in any other state in without-view mode is only logged. Its state is not
                // changed and onUploadFinish is not called.
                Photo?.LogFatal("Photo is not in state UploadingToAzure/Completed", uploadLog);
            }
        }
        catch (Exception ex)
        {
            // Cancellations raised anywhere above, including by ThrowIfCancellationRequested and
            // by the canceled upload token, end in the Cancelled state.
            if (ex is OperationCanceledException)
            {
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.Cancelled;
                DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            }
            else if (ex is AggregateException ae && ae.InnerExceptions.All(x => (x is RequestFailedException) && x?.InnerException is System.Net.Http.HttpRequestException))
            {
                // Timeout error
                Photo?.LogFatal(ex, "AggregateException - Azure Timeout", uploadLog);
                // This branch is taken when every inner exception is a RequestFailedException
                // wrapping an HttpRequestException, and All is also true for an empty list. It
                // gives the same error state as the general branch, and only the log message
                // differs.
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            }
            else
            {
                // All other exceptions, such as a rethrown stream-open failure, are logged as
                // fatal and reported as a storage error.
                Photo?.LogFatal(ex, "AggregateException", uploadLog);
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            }
        }
        finally
        {
            // This release covers every path after the semaphore wait. An exception from the
            // release is swallowed so that it cannot hide the result above.
            if (Photo != null)
            {
                try
                {
                    Photo.StreamSemaphoreRelease();
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Repeats the upload with a blob client that already exists, and is called by UploadServer and
    /// by itself on retryable failures. Unlike UploadServer, it links tokens into a local source
    /// and leaves the item's own token source unchanged. With UploadServer starting at try 0, the
    /// chain runs at most three upload attempts, at tries 0, 1 and 2. A call at 3 stops at the
    /// counter check.
    /// </summary>
    public async Task UploadStorageDotNet(SessionService sessionService, BlobClient blobClient, FileApiService fileApiService,
        FileApiJavaScriptService fileApiJavaScriptService, Action onSuccess, Action onUploadFinish,
        PtMpkLogger? uploadLog = null, int currentTry = 0, bool filesUploadWithoutView = false)
    {
        Stream? fileLoadStream = null;
        // This flag stays true everywhere in this method, so the inner finally always calls
        // onUploadFinish once the inner block is entered.
        bool invokeUploadFinish = true;
        // The flag records whether this frame holds the semaphore. It lets returns taken before
        // the wait skip the release, and lets the retry path hand the semaphore to the nested
        // call.
        bool semaphoreTaken = false;
        try
        {
            // This guard sits inside the try but before the wait, so semaphoreTaken is still false
            // and the finally releases nothing.
            if (Photo == null)
            {
                uploadLog?.Fatal("Photo is null", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                return;
            }

            // A call reaching three attempts reports a storage error and returns before taking the
            // semaphore.
            if (currentTry == 3)
            {
                uploadLog?.Fatal("CurrentTry is 3", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                return;
            }

            // 1. Upload fotky na storage
            // -------------------------------------
            await Photo.StreamSemaphoreWaitAsync();
            // The flag is set immediately after the wait, so any exception from here on leads the
            // finally to release the semaphore.
            semaphoreTaken = true;

            // This is the same gate as in UploadServer. The retry path's reset to
            // SuccessUploadThumbnail is what lets a nested call in without-view mode pass it.
            if (Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail || filesUploadWithoutView == false)
            {
                // This return comes before the inner try, so onUploadFinish is not called. The
                // outer finally still releases the semaphore.
                if (Photo.State == OrderResourcePhotoStates.UploadStorage)
                {
                    return;
                }

                if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.UploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.UploadStorage);

                // The linked source is kept local, so cancelling either the item's source or the
                // photo's source cancels this upload.
                var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationTokenSource.Token,
                    Photo.CancellationTokenSource.Token);
                var token = linkedTokenSource.Token;
                token.ThrowIfCancellationRequested();

                // Without a blob client there is no target for the upload, so the photo is marked
                // as a storage error.
                if (blobClient == null)
                {
                    if (uploadLog != null)
                    {
                        PtLogItem uploadLogItem = new PtLogItem("Blob client is null");
                        uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                        uploadLogItem.AddParam("Photo name", Photo?.Name);
                        uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                        uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                        uploadLogItem.SetLevel(PtLogLevel.Error);
                        uploadLog.AddInnerItem(uploadLogItem);
                    }
                    if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                    return;
                }

                // The finally of this block calls onUploadFinish for every exit once it is
                // entered, including early returns and rethrown exceptions.
                try
                {
                    // Otevrit file a copy the data
                    if (Photo.WebFileHandle != null)
                    {
                        try
                        {
                            // The stream is opened with the file size plus 64 bytes as its limit,
                            // just as in UploadServer.
                            fileLoadStream = Photo.WebFileHandle.OpenReadStream(Photo.WebFileHandle.Size + 64, linkedTokenSource.Token);
                        }
                        catch (Exception ex)
                        {
                            if (uploadLog != null)
                            {
                                PtLogItem uploadLogItem = new PtLogItem("Load stream (WEB) - FAILED");
                                uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                uploadLogItem.SetLevel(PtLogLevel.Warning);
                                uploadLogItem.AddParam("Photo name", Photo?.Name);
                                uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                                uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                                uploadLog.AddInnerItem(uploadLogItem);
                            }

                            // A 300 ms pause comes before the one retry of opening the web stream.
                            await Task.Delay(300);

                            try
                            {
                                fileLoadStream = Photo.WebFileHandle.OpenReadStream(Photo.WebFileHandle.Size + 64, linkedTokenSource.Token);
                            }
                            catch (Exception ex2)
                            {
                                // Cancellation during the second open is rethrown without logging
                                // and ends as Cancelled in the outer catch.
                                if (ex2 is not OperationCanceledException && uploadLog != null)
                                {
                                    PtLogItem uploadLogItem = new PtLogItem("Try repair load stream (WEB) - FAILED");
                                    uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                    uploadLogItem.SetException(ex2);
                                    uploadLogItem.SetLevel(PtLogLevel.Error);
                                    uploadLogItem.AddParam("Photo name", Photo?.Name);
                                    uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                                    uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                                    uploadLog.AddInnerItem(uploadLogItem);
                                }
                                throw;
                            }
                        }
                    }
                    // Nacist odkaz na physical file
                    if (fileLoadStream == null)
                    {
                        // This fallback to the native file is reached when no web stream was
                        // opened. It needs both the native handle and Gallery.Instance.
                        if (Photo.NativeFileHandle == null)
                        {
                            uploadLog?.Fatal("Photo.NativeFileHandle is null", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                            if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                            return;
                        }
                        if (Gallery.Instance == null)
                        {
                            uploadLog?.Fatal("Gallery.Instance is null", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                            if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                            return;
                        }

                        // Ownership passes to fileLoadStream only after Initialize succeeds. A
                        // failed instance is closed before the second attempt.
                        var fileLoadStreamNoAwait = new ImageReadStream();
                        try
                        {
                            fileLoadStreamNoAwait.Initialize(Photo.NativeFileHandle!, Gallery.Instance, false);
                            fileLoadStream = fileLoadStreamNoAwait;
                        }
                        catch (Exception ex)
                        {
                            if (ex is UnauthorizedAccessException)
                            {
                                // The access error flag is set before the retry, whatever the
                                // retry's outcome turns out to be.
                                HasFileAccessError = true;
                            }
                            uploadLog?.Warn("Load stream (NATIVE) - FAILED", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                            await Task.Delay(300);

                            try
                            {
                                fileLoadStreamNoAwait?.Close();
                                fileLoadStreamNoAwait = new ImageReadStream();
                                fileLoadStreamNoAwait.Initialize(Photo.NativeFileHandle!, Gallery.Instance, false);
                                fileLoadStream = fileLoadStreamNoAwait;
                            }
                            catch(Exception ex2) 
                            {
                                // A second native failure is logged as fatal and rethrown to the
                                // catch at the end of the method.
                                uploadLog?.Fatal(ex2, "Try repair load stream (NATIVE) - FAILED", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                throw;
                            }
                        }
                        fileLoadStreamNoAwait = null;
                    }

                    try
                    {
                        // The upload uses the same shared transfer options as UploadServer, with
                        // the local linked token.
                        await blobClient.UploadAsync(
                            fileLoadStream!,
                            transferOptions: StandardEditorBasePage.StorageTransferOptions,
                            cancellationToken: token);

                        // OnStorage is reported only after the upload completes.
                        if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.OnStorage;
                        DisplayItemsChange(OrderResourcePhotoStates.OnStorage);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // When cancellation caused the failure, the original exception is
                            // rethrown at once. It skips the warning log and the retry decision.
                            if (linkedTokenSource.IsCancellationRequested)
                            {
                                throw;
                            }

                            // The failure is logged as a warning with the stream's position and
                            // seekability, when they can still be read.
                            if (uploadLog != null)
                            {
                                var log = new PtLogItem("Upload stream - WARN");
                                log.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                log.SetException(ex);
                                log.SetLevel(PtLogLevel.Warning);
                                log.AddParam("Photo name", Photo?.Name);
                                log.AddParam("Photo Uid", Photo?.UId.ToString());
                                log.AddParam("Photo state", Photo?.State.ToString());
                                try
                                {
                                    log.AddParam("Stream Position 1", fileLoadStream?.Position.ToString());
                                    log.AddParam("Stream CanSeek", fileLoadStream?.CanSeek.ToString());
                                }
                                catch(Exception ex2) 
                                {
                                    log.AddStep("Stream error", "Stream is closed or disposed. Can't set info. \r\n" +
                                        $" Exception message: {ex2?.Message} \r\n" +
                                        $" Exception stacktrace: {ex2?.StackTrace}", 1862);
                                }
                                uploadLog.AddInnerItem(log);
                            }

                            // The retry rules match UploadServer. An AggregateException holding
                            // any RequestFailedException, a JS disconnect, or a "permission
                            // problems" JS message end the chain with an error state.
                            bool canTryAgain = true;
                            if (ex is AggregateException ae && ae.InnerExceptions.OfType<RequestFailedException>().Any())
                            // Timeout error
                            {
                                canTryAgain = false;
                            }

                            if (ex is JSException jsException)
                            {
                                if (ex is JSDisconnectedException)
                                {
                                    canTryAgain = false;
                                }
                                if (jsException != null && jsException.Message.Contains("permission problems", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // it is probably error "Unable to execute script. File may have been moved or locked. An attempt was made to reference a token that does not exist in the specified Javascript execution context."
                                    canTryAgain = false;
                                }
                            }

                            if (canTryAgain == true)
                            {
                                // Retryable errors wait 300 ms plus 200 ms before the next
                                // attempt.
                                await Task.Delay(300);

                                if (currentTry < 3)
                                {
                                    await Task.Delay(200);
                                    // The state is reset so the nested call's state gate lets it
                                    // run instead of returning at the UploadStorage check.
                                    Photo.State = OrderResourcePhotoStates.SuccessUploadThumbnail;
                                    if (Photo != null)
                                    {
                                        try
                                        {
                                            // The semaphore must be released before the nested
                                            // call. That call waits on the same semaphore, and
                                            // while this frame still holds it the retry would
                                            // deadlock. The outer finally then skips its own
                                            // release.
                                            Photo.StreamSemaphoreRelease();
                                            semaphoreTaken = false;
                                        }
                                        catch { }
                                    }

                                    // The nested call gets an empty callback, so this frame's
                                    // finally fires onUploadFinish exactly once for the photo.
                                    Task? task = UploadStorageDotNet(sessionService, blobClient, fileApiService, fileApiJavaScriptService, onSuccess, () => { }, uploadLog, currentTry + 1, filesUploadWithoutView);
                                    // The nested attempt runs to completion before this frame's
                                    // finally disposes its stream and calls onUploadFinish.
                                    await task; // musim, porad nevim proc...
                                }
                            }
                            else
                            {
                                if (filesUploadWithoutView == true) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                            }
                            // Every handled failure returns here, which skips the session check
                            // and ServerProcessing.
                            return;
                        }
                        catch (Exception ex3)
                        {
                            // This catches the cancellation rethrow above and any exception raised
                            // while handling the failure. Non-cancellation errors are logged as
                            // fatal, then all of them are rethrown to the outer catch.
                            if (ex3 is not OperationCanceledException && uploadLog != null)
                            {
                                var log = new PtLogItem("Upload stream - FATAL");
                                log.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                                log.SetException(ex3);
                                log.SetLevel(PtLogLevel.Fatal);
                                log.AddParam("Photo name", Photo?.Name);
                                log.AddParam("Photo Uid", Photo?.UId.ToString());
                                log.AddParam("Photo state", Photo?.State.ToString());
                                uploadLog.AddInnerItem(log);
                            }
                            throw;
                        }
                    }

                    // This check stops server processing from starting if cancellation came in
                    // after the upload finished.
                    token.ThrowIfCancellationRequested();

                    // Order and Shop are checked only after the blob is stored. If either is
                    // missing, the photo is reported as a storage error anyway.
                    if (sessionService.Order == null || sessionService.Shop == null)
                    {
                        uploadLog?.Fatal($"Some data is null (sessionService.Order == null: {sessionService.Order == null} / sessionService.Shop == null: {sessionService.Shop == null} )", nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                        if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        return;
                    }

                    // Unlike UploadServer, this starts ServerProcessing directly rather than
                    // through Task.Run. The returned task is discarded, so its exceptions do not
                    // reach this method.
                    if (EditorType == EditorTypes.AdvanceEditor)
                    {
                        _ = ServerProcessing(fileApiService, fileApiJavaScriptService, sessionService, null, null, null, null, filesUploadWithoutView: filesUploadWithoutView);
                    }
                }
                finally
                {
                    // The callback runs on success, on every handled failure and on rethrown
                    // exceptions, because this finally wraps the whole stream block.
                    if (invokeUploadFinish)
                    {
                        onUploadFinish();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Cancellations from any step end as Cancelled.
            if (ex is OperationCanceledException)
            {
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.Cancelled;
                DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            }
            else if (ex is AggregateException ae)
            {
                // An AggregateException whose inner exceptions are all RequestFailedExceptions
                // wrapping HttpRequestExceptions is logged as a timeout warning. Both
                // AggregateException branches still end in ErrorUploadStorage.
                if (ae.InnerExceptions.All(x => (x is RequestFailedException) && x?.InnerException is System.Net.Http.HttpRequestException))
                {
                    // Timeout error
                    if (uploadLog != null)
                    {
                        PtLogItem uploadLogItem = new PtLogItem("AggregateException - Azure Timeout");
                        uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                        uploadLogItem.SetException(ex);
                        uploadLogItem.SetLevel(PtLogLevel.Warning);
                        uploadLogItem.AddParam("Photo name", Photo?.Name);
                        uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                        uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                        uploadLog.AddInnerItem(uploadLogItem);
                    }
                }
                else if (uploadLog != null)
                {
                    PtLogItem uploadLogItem = new PtLogItem("AggregateException");
                    uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                    uploadLogItem.SetException(ex);
                    uploadLogItem.SetLevel(PtLogLevel.Warning);
                    uploadLogItem.AddParam("Photo name", Photo?.Name);
                    uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                    uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                    uploadLog.AddInnerItem(uploadLogItem);
                }
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            }
            else
            {
                // Any other exception is logged as an error and the photo is reported as a storage
                // error.
                if (uploadLog != null)
                {
                    PtLogItem uploadLogItem = new PtLogItem("Unexpected exception");
                    uploadLogItem.SetSource(nameof(EditorStandardItem) + "." + nameof(this.UploadServer));
                    uploadLogItem.SetException(ex);
                    uploadLogItem.SetLevel(PtLogLevel.Error);
                    uploadLogItem.AddParam("Photo name", Photo?.Name);
                    uploadLogItem.AddParam("Photo Uid", Photo?.UId.ToString());
                    uploadLogItem.AddParam("Photo state", Photo?.State.ToString());
                    uploadLog.AddInnerItem(uploadLogItem);
                }
                if (filesUploadWithoutView == true && Photo != null) Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            }
        }
        finally
        {
            // This disposes whichever stream this frame opened. A nested retry opens and disposes
            // its own stream.
            fileLoadStream?.DisposeAsync();
            fileLoadStream = null;
            // The semaphore is released only if this frame still holds it. The retry path already
            // released it before the nested call and cleared the flag.
            if (Photo != null && semaphoreTaken)
            {
                try
                {
                    Photo.StreamSemaphoreRelease();
                }
                catch { }
            }
        }
    }
}

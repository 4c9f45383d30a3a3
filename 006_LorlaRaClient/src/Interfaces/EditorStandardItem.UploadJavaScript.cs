/*
 * Uploads one photo's file to blob storage through JavaScript interop, and retries a failed upload
 * by calling itself with a higher try count. A semaphore on the photo keeps two attempts from
 * working on its stream at once. The photo's State stops a second upload of the same file from
 * starting. The SAS token is fetched once when the caller passes none, and retries reuse it. The
 * file comes either from a browser file handle, through the InputFile element, or from a native
 * file handle opened as a stream. After success it reports OnStorage, calls onSuccess and, for the
 * advanced editor, starts server processing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
    /// <summary>
    /// When filesUploadWithoutView is true the method writes Photo.State itself; when it is false
    /// it only reports through DisplayItemsChange. Failures end in ErrorUploadStorage and
    /// cancellation ends in Cancelled. Exceptions from the upload are handled here and not passed
    /// to the caller.
    /// </summary>
    public async Task UploadStorageJavaScript(SessionService sessionService, InputFile refFileInput, GetSasTokenResponse sasToken, FileApiService fileApiService, FileApiJavaScriptService fileApiJavaScriptService, 
        Action onSuccess, Action onUploadFinish, PtMpkLogger uploadLog, int currentTry, bool filesUploadWithoutView)
    {
        Stream stream = null;
        var invokeUploadFinish = true;
        // Records whether this frame holds the photo's semaphore. The retry path releases the
        // semaphore early and clears this flag, so the final release happens only once.
        var semaphoreTaken = false;

        try
        {
            // Returns from here up to the end of the SAS token step sit outside the inner
            // try/finally, so onUploadFinish is not called for them.
            if (Photo == null)
            {
                uploadLog?.Fatal("Photo is null", "EditorStandardItem.UploadServer");

                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                return;
            }

            // This is the try limit. If the first call passes 0, the attempts run with 0, 1 and 2;
            // a nested call made with 3 stops here and marks the photo as failed.
            if (currentTry == 3)
            {
                uploadLog?.Fatal("CurrentTry is 3", "EditorStandardItem.UploadServer");
                
                if (filesUploadWithoutView)
                    Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                return;
            }
            
            // The semaphore is awaited before the state checks, so two attempts on the same photo
            // cannot both pass them. The outer finally releases it on every later exit.
            await Photo.StreamSemaphoreWaitAsync();
            semaphoreTaken = true;

            // Without filesUploadWithoutView, the upload starts only after the thumbnail upload
            // has succeeded. The retry path resets State to SuccessUploadThumbnail so the nested
            // attempt passes this check.
            if (Photo.State != OrderResourcePhotoStates.SuccessUploadThumbnail && !filesUploadWithoutView)
                return;
            
            // A photo already in UploadStorage has another upload running, so this attempt leaves.
            if (Photo.State == OrderResourcePhotoStates.UploadStorage)
                return;
            
            if (filesUploadWithoutView)
                Photo.State = OrderResourcePhotoStates.UploadStorage;
            
            DisplayItemsChange(OrderResourcePhotoStates.UploadStorage);

            // The linked token cancels when either the component's source or the photo's own
            // source is cancelled. The early throw sends an upload that is already cancelled
            // straight to the Cancelled handling.
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(CancellationTokenSource.Token, Photo.CancellationTokenSource.Token);
            linkedCts.Token.ThrowIfCancellationRequested();

            // The blob name is the photo's UId followed by its extension, for example the UId plus
            // ".jpg".
            var blobName = $"{Photo.UId}{Photo.FileExt}";

            // A token is fetched only when the caller passed none. The fetched token is then
            // passed on to retries, so they skip this call.
            if (sasToken == null)
            {
                try
                {
                    sasToken = await fileApiService.GetAzureStorage2SasToken(sessionService.Order.ShopNumber, sessionService.Order.Uid, new Uri(sessionService.Order.StorageUri), linkedCts.Token);

                    if (sasToken == null)
                    {
                        if (uploadLog != null)
                        {
                            var tempItem = new PtLogItem("SasToken is null", PtLogLevel.Info)
                                .SetSource("EditorStandardItem.UploadServer")
                                .AddParam("Photo name", Photo?.Name)
                                .AddParam("Photo Uid", Photo?.UId.ToString())
                                .AddParam("Photo state", Photo?.State.ToString())
                                .SetLevel(PtLogLevel.Error);

                            uploadLog.AddInnerItem(tempItem);
                        }

                        if (filesUploadWithoutView)
                            Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        return;
                    }
                }
                catch (Exception)
                {
                    if (filesUploadWithoutView)
                        Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                    return;
                }
            }

            try
            {
                // The native stream is opened only when there is no browser file handle.
                if (Photo.WebFileHandle == null)
                {
                    if (Photo.NativeFileHandle == null)
                    {
                        uploadLog?.Fatal("Photo.NativeFileHandle is null", "EditorStandardItem.UploadServer");

                        if (filesUploadWithoutView)
                            Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        return;
                    }

                    if (Gallery.Instance == null)
                    {
                        uploadLog?.Fatal("Gallery.Instance is null", "EditorStandardItem.UploadServer");

                        if (filesUploadWithoutView)
                            Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        return;
                    }

                    var imageReadStream = new ImageReadStream();

                    // Opening the native stream gets one second try after 300 ms. If that also
                    // fails, the exception is rethrown, the inner finally calls onUploadFinish and
                    // the outer catch marks the photo as failed.
                    try
                    {
                        imageReadStream.Initialize(Photo.NativeFileHandle, Gallery.Instance, false);

                        stream = imageReadStream;
                    }
                    catch (Exception e)
                    {
                        // Access denial is recorded on HasFileAccessError before the second try
                        // and stays set even if that try succeeds.
                        if (e is UnauthorizedAccessException)
                            HasFileAccessError = true;

                        uploadLog?.Warn("Load stream (NATIVE) - FAILED", "EditorStandardItem.UploadServer");
                        await Task.Delay(300);

                        try
                        {
                            imageReadStream?.Close();
                            
                            imageReadStream = new ImageReadStream();
                            imageReadStream.Initialize(Photo.NativeFileHandle, Gallery.Instance, false);

                            stream = imageReadStream;
                        }
                        catch (Exception e2)
                        {
                            uploadLog?.Fatal(e2, "Try repair load stream (NATIVE) - FAILED", "EditorStandardItem.UploadServer");
                            throw;
                        }
                    }
                }

                try
                {
                    // The result stays -1 if neither upload branch runs, and the 201 check below
                    // treats that as a failure.
                    var result = -1;

                    if (Photo.WebFileHandle != null)
                        result = await JsRuntime.InvokeAsync<int>("LorlaRaNpm.AzureStorageFunctionsUpload_FileInput", linkedCts.Token, sasToken.StorageUri.TrimEnd('/'), sasToken.SasToken, blobName, refFileInput, Photo.WebFileHandle);
                    
                    if (Photo.NativeFileHandle != null)
                    {
                        // Rewinds a seekable stream so that a stream read earlier is sent from its
                        // start.
                        if (stream.CanSeek)
                            stream.Position = 0;
                        
                        // The reference is disposed at the end of this block, after the awaited
                        // interop call returns.
                        using var streamRef = new DotNetStreamReference(stream);
                        result = await JsRuntime.InvokeAsync<int>("LorlaRaNpm.AzureStorageFunctionsUpload_Stream", linkedCts.Token, sasToken.StorageUri.TrimEnd('/'), sasToken.SasToken, blobName, streamRef);
                    }

                    // Only a result of 201 counts as a finished upload. Any other value marks the
                    // photo as failed without a retry.
                    if (result != 201)
                    {
                        if (filesUploadWithoutView)
                            Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                        DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                        return;
                    }

                    if (filesUploadWithoutView)
                        Photo.State = OrderResourcePhotoStates.OnStorage;
                
                    DisplayItemsChange(OrderResourcePhotoStates.OnStorage);
                    
                    onSuccess?.Invoke();
                }
                catch (Exception e)
                {
                    // Rethrows inside this try, and any failure while retrying, land in the catch
                    // below. That catch logs, marks the failure and rethrows to the outer catch.
                    try
                    {
                        // On cancellation the original exception is rethrown without a retry. The
                        // catch below then leaves an OperationCanceledException unlogged.
                        if (linkedCts.IsCancellationRequested)
                            throw;

                        if (uploadLog != null)
                        {
                            var tempItem = new PtLogItem("Upload stream - WARN", PtLogLevel.Info)
                                .SetSource("EditorStandardItem.UploadServer")
                                .SetException(e)
                                .SetLevel(PtLogLevel.Warning)
                                .AddParam("Photo name", Photo?.Name)
                                .AddParam("Photo Uid", Photo?.UId.ToString())
                                .AddParam("Photo state", Photo?.State.ToString());

                            // Reading Position can throw on a closed or disposed stream, so that
                            // failure is written as a log step instead of breaking the log entry.
                            try
                            {
                                tempItem.AddParam("Stream Position 1", stream?.Position.ToString());
                                tempItem.AddParam("Stream CanSeek", stream?.CanSeek.ToString());
                            }
                            catch (Exception e2)
                            {
                                tempItem.AddStep("Stream error",
                                    $"Stream is closed or disposed. Can't set info. \r\n Exception message: {e2.Message} \r\n Exception stacktrace: {e2.StackTrace}");
                            }

                            uploadLog.AddInnerItem(tempItem);
                        }

                        await Task.Delay(300);

                        if (currentTry >= 3) // nothing to do, well go out 3 times..
                            return;
                        
                        await Task.Delay(200);

                        // State goes back to SuccessUploadThumbnail so the nested attempt passes
                        // its state checks.
                        Photo.State = OrderResourcePhotoStates.SuccessUploadThumbnail;

                        // The semaphore is released before recursing because the nested attempt
                        // waits on the same semaphore. Clearing semaphoreTaken keeps the outer
                        // finally from releasing it a second time.
                        try
                        {
                            Photo?.StreamSemaphoreRelease();
                            semaphoreTaken = false;
                        }
                        catch 
                        {
                            // ignore when already not in use..
                        }

                        // The nested attempt gets an empty callback, so this frame calls
                        // onUploadFinish exactly once in its own finally.
                        await UploadStorageJavaScript(sessionService, refFileInput, sasToken, fileApiService, fileApiJavaScriptService, onSuccess, () => { }, uploadLog,  currentTry + 1, filesUploadWithoutView);
                        // This return still runs the inner finally, which calls this frame's
                        // onUploadFinish once the nested attempt has finished.
                        return;
                    }
                    catch (Exception exception)
                    {
                        // Cancellation skips logging and state changes here; the outer catch turns
                        // it into Cancelled.
                        if (exception is not OperationCanceledException)
                        {
                            if (uploadLog != null)
                            {
                                var tempItem = new PtLogItem("Upload stream - FATAL", PtLogLevel.Info)
                                    .SetSource("EditorStandardItem.UploadServer")
                                    .SetException(exception)
                                    .SetLevel(PtLogLevel.Fatal)
                                    .AddParam("Photo name", Photo?.Name)
                                    .AddParam("Photo Uid", Photo?.UId.ToString())
                                    .AddParam("Photo state", Photo?.State.ToString());

                                uploadLog.AddInnerItem(tempItem);
                            }

                            if (filesUploadWithoutView)
                                Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                            DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);

                            if (!linkedCts.IsCancellationRequested)
                                uploadLog?.Error("Storage UploadOrderResource throw an exception", exception, "EditorStandardItem.UploadServer", 2372, "PhotoUid", $"{Photo.UId}", "PhotoName", Photo.Name);
                        }

                        throw;
                    }
                }
                
                // A cancellation that arrives after a successful upload still goes to the outer
                // catch and reports Cancelled, and server processing is skipped.
                linkedCts.Token.ThrowIfCancellationRequested();

                if (sessionService.Order == null || sessionService.Shop == null)
                {
                    uploadLog?.Fatal($"Some data is null (sessionService.Order == null: {sessionService.Order == null} / sessionService.Shop == null: {sessionService.Shop == null} )", "EditorStandardItem.UploadServer");

                    if (filesUploadWithoutView && Photo != null)
                        Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                    
                    DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
                    return;
                }
                
                // Server processing starts only for the advanced editor. It is called without
                // await and with null callbacks, so this method finishes without waiting for it.
                if (EditorType == EditorTypes.AdvanceEditor)
                    // ReSharper disable once MethodHasAsyncOverloadWithCancellationToken
                    ServerProcessing(fileApiService, fileApiJavaScriptService, sessionService, null, onFinishProcessing: null, onSuccess: null, onUploadFinish: null, filesUploadWithoutView);
            }
            finally
            {
                // Runs on every exit after the SAS token step, exceptions included. Nested retries
                // receive an empty callback, so the caller's callback fires once.
                if (invokeUploadFinish)
                    onUploadFinish.Invoke();
            }
        }
        catch (Exception ex)
        {
            // TaskCanceledException derives from OperationCanceledException, so cancelled interop
            // calls also end as Cancelled.
            if (ex is OperationCanceledException)
            {
                if (filesUploadWithoutView && Photo != null)
                    Photo.State = OrderResourcePhotoStates.Cancelled;
            
                DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            }
            else if (ex is AggregateException aggregateException)
            {
                // When every inner exception is an Azure request failure caused by an
                // HttpRequestException, it is logged as a timeout warning. An AggregateException
                // with no inner exceptions also matches, because All is true on an empty set. Both
                // branches then mark the photo as failed.
                if (aggregateException.InnerExceptions.All(x => x is Azure.RequestFailedException && x?.InnerException is HttpRequestException))
                {
                    if (uploadLog != null)
                    {
                        var tempItem = new PtLogItem("AggregateException - Azure Timeout", PtLogLevel.Info)
                                .SetSource("EditorStandardItem.UploadServer")
                                .SetException(ex)
                                .SetLevel(PtLogLevel.Warning)
                                .AddParam("Photo name", Photo?.Name)
                                .AddParam("Photo Uid", Photo?.UId.ToString())
                                .AddParam("Photo state", Photo?.State.ToString());

                            uploadLog.AddInnerItem(tempItem);
                    }
                }
                else if (uploadLog != null)
                {
                    var tempItem = new PtLogItem("AggregateException", PtLogLevel.Info)
                        .SetSource("EditorStandardItem.UploadServer")
                        .SetException(ex)
                        .SetLevel(PtLogLevel.Warning)
                        .AddParam("Photo name", Photo?.Name)
                        .AddParam("Photo Uid", Photo?.UId.ToString())
                        .AddParam("Photo state", Photo?.State.ToString());

                    uploadLog.AddInnerItem(tempItem);
                }

                if (filesUploadWithoutView && Photo != null)
                    Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            }
            else
            {
                if (uploadLog != null)
                {
                    var tempItem = new PtLogItem("Unexpected exception", PtLogLevel.Info)
                        .SetSource("EditorStandardItem.UploadServer")
                        .SetException(ex)
                        .SetLevel(PtLogLevel.Error)
                        .AddParam("Photo name", Photo?.Name)
                        .AddParam("Photo Uid", Photo?.UId.ToString())
                        .AddParam("Photo state", Photo?.State.ToString());

                    uploadLog.AddInnerItem(tempItem);
                }

                if (filesUploadWithoutView && Photo != null)
                    Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

                DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
            }
        }
        finally
        {
            // Stream and semaphore cleanup runs on every exit, including the early returns before
            // the upload.
            stream?.DisposeAsync();
            stream = null;
            
            if (Photo != null && semaphoreTaken)
            {
                try
                {
                    // Release is only tried while this attempt still holds the semaphore.
                    Photo.StreamSemaphoreRelease();
                }
                catch (Exception)
                {
                    // ignore when already not in use..
                }
            }
        }
    }
}

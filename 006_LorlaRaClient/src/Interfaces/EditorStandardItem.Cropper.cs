/*
 * Builds an interactive crop box in the browser for one displayed photo of the editor, through
 * JavaScript interop. TryCreateCropper checks the photo, its state and the page element, then
 * fills in the image URL if it is missing. It creates the Cropper2Js wrapper under a shared
 * one-slot semaphore and copies its first crop result into the editor. On failure it removes the
 * JavaScript instance, logs the details and drops the wrapper. The two handlers stay subscribed
 * afterwards, so later crop events keep flowing into CropInfoSetSize.
 */
using Microsoft.JSInterop;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using Task = System.Threading.Tasks.Task;

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
    /// <summary>
    /// Returns true when a cropper exists or is starting, false when the photo, element or image
    /// cannot carry one, and null when there is nothing to do or a retry path was taken.
    /// </summary>
    public async Task<bool?> TryCreateCropper(DisplayItem displayItem, decimal? aspectRatio)
    {
        try
        {
            if (displayItem == null || IsDisposed) //Not initialized
                return null;

            // A missing photo and a photo flagged as not editable both answer false; the
            // null-conditional only matters for the first case.
            if (Photo == null || Photo?.CanEdit == false)
                return false;

            if (CropOptions != CropOptions.NoCrop
                && (displayItem.Cropper?.IsInitialized == true || displayItem.Cropper?.IsStartInitialization == true))
                return true;

            // A photo that still needs conversion can only be cropped once it sits on the server
            // or in storage; upload states are refused here.
            if (Photo.NeedConvert && Photo.State is not OrderResourcePhotoStates.OnServer and not OrderResourcePhotoStates.OnStorage)
                return false;

            var cropperCreated = false;

            try
            {
                // Any interop failure leaves cropperCreated false, so a missing element and a
                // failed check both end in false.
                cropperCreated = await JsRuntime.InvokeAsync<bool>("LorlaRaFunctions.HtmlDomElementExists", displayItem.CropperUId);
            }
            catch (Exception)
            {
            }
            
            if (!cropperCreated)
                return false;

            // One slot means only one creation runs at a time across every display item of this
            // editor.
            if (CreateCropperSemaphore == null)
                CreateCropperSemaphore = new SemaphoreSlim(1, 1);

            // The check is repeated because another call may have started initialization while
            // this one awaited the element check.
            if (CropOptions != CropOptions.NoCrop
                && (displayItem.Cropper?.IsInitialized == true || displayItem.Cropper?.IsStartInitialization == true))
                return true;

            if (string.IsNullOrEmpty(displayItem.ImageUrl))
            {
                DisplayItemInitImage(displayItem);

                if (!string.IsNullOrEmpty(displayItem.ImageUrl))
                    displayItem.RefreshUiEvent();
            }

            // The test is on the photo's blob URL, but only displayItem.ImageUrl decides the
            // refresh here and the false result below.
            if (string.IsNullOrEmpty(Photo.FileThumbnailBlobUrl))
            {
                DisplayItemInitBlob(displayItem);

                if (!string.IsNullOrEmpty(displayItem.ImageUrl))
                    displayItem.RefreshUiEvent();
            }

            if (string.IsNullOrEmpty(displayItem.ImageUrl))
                return false;

            if (CropOptions != CropOptions.NoCrop
                && (Photo.State is OrderResourcePhotoStates.SuccessUploadThumbnail or OrderResourcePhotoStates.UploadStorage or OrderResourcePhotoStates.UploadServerProcessing or OrderResourcePhotoStates.OnServer or OrderResourcePhotoStates.OnStorage)
                && !string.IsNullOrEmpty(displayItem.ImageUrl))
            {
                // Tracks whether WaitAsync completed, so the finally block releases the semaphore
                // only after it was really taken.
                var semaphoreEntered = false;

                try
                {
                    // The early returns here still pass through the finally block, which resets
                    // opacity and refreshes the UI.
                    if (displayItem.IsDisposed)
                        return null;

                    if (displayItem.Cropper?.IsInitialized == true || displayItem.Cropper?.IsStartInitialization == true)
                        return true;

                    if (CreateCropperSemaphore != null)
                    {
                        await CreateCropperSemaphore.WaitAsync();
                        semaphoreEntered = true;
                    }

                    if (displayItem.Cropper == null)
                        displayItem.Cropper = new Cropper2Js(JsRuntime);

                    // After the semaphore wait the flags are read again, since a call that held
                    // the slot may already have built this cropper.
                    if (!displayItem.Cropper.IsInitialized && !displayItem.Cropper.IsStartInitialization && Photo.CanEdit && Photo.State is OrderResourcePhotoStates.SuccessUploadThumbnail or OrderResourcePhotoStates.UploadStorage or OrderResourcePhotoStates.UploadServerProcessing or OrderResourcePhotoStates.OnServer or OrderResourcePhotoStates.OnStorage)
                    {
                        // The item is shown fully opaque during creation, and the short pause lets
                        // that refresh take effect before Create runs.
                        displayItem.IsFullOpacity = true;
                        displayItem.RefreshUiEvent();

                        await Task.Delay(20);

                        var createResult = await displayItem.Cropper.Create
                        (
                            ShopProduct,
                            GetProductOptimumWidthPx(),
                            GetProductOptimumHeightPx(),
                            displayItem.CropperUId,
                            Border,
                            GetPhotoWidth(),
                            CropInfo,
                            OrientationProduct,
                            IsAdvanceEditor ? OrientationProduct : OrientationImage, //Only use one orientation in advance editing
                            aspectRatio,
                            false,
                            displayItem.RefreshUiEvent
                        );

                        // Success also needs the photo to still be editable and in an accepted
                        // state after the awaited Create.
                        if (createResult is { Status: true } && Photo.CanEdit && Photo.State is OrderResourcePhotoStates.SuccessUploadThumbnail or OrderResourcePhotoStates.UploadStorage or OrderResourcePhotoStates.UploadServerProcessing or OrderResourcePhotoStates.OnServer or OrderResourcePhotoStates.OnStorage)
                        {
                            // Orientation is set both before and after crop info, DPI and quality
                            // are taken from the new cropper.
                            SetOrientation();

                            displayItem.Cropper.CropOnChange += OnPhotoCropChange;
                            displayItem.Cropper.CropOnMove += OnPhotoCropMove;

                            var cropInfo = await displayItem.Cropper.GetCropInfoAsync();

                            if (cropInfo?.Status == false) //Error it's because the image has been rotated in the normalization and is not yet ready for cropper
                            {
                                // Only one retry is made; the second result's status is not
                                // checked, and CropInfoSetSize may receive null.
                                await Task.Delay(200);

                                cropInfo = await displayItem.Cropper.GetCropInfoAsync();
                                var cropInfoObj = cropInfo?.Object;
                                CropInfoSetSize(cropInfoObj);
                            }
                            else
                            {
                                var cropInfoObj = cropInfo?.Object;
                                CropInfoSetSize(cropInfoObj);
                            }

                            SetDpi();

                            SetQuality();

                            SetOrientation();

                            try
                            {
                                // The task is discarded, so only exceptions thrown while starting
                                // the call reach this catch.
                                _ = JsRuntime.InvokeVoidAsync("LorlaRaFunctions.CropperStopPropagation", displayItem.UId);
                            }
                            catch (Exception)
                            {
                            }

                            return true;
                        }

                        // Builds the failure log: state fields only when Create itself succeeded,
                        // then the create details and the removal outcome.
                        var createResultLog = "";

                        if (createResult is { Status: true })
                        {
                            createResultLog +=
                                $"\r\nPhoto.CanEdit: {Photo?.CanEdit}" +
                                $"\r\nPhoto.State: {Photo?.State}"
                            ;
                        }
                        
                        createResultLog +=
                            $"\r\nCreate JsStatus: {createResult?.Status}" +
                            $"\r\nCreate JsMessage: {createResult?.Message}" +
                            $"\r\nCreate JsException: {(createResult?.Exception).GetStringLog()}"
                        ;

                        try
                        {
                            // The JavaScript instance is removed by its element id before the .NET
                            // wrapper is disposed.
                            var removeResult = await JsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Remove", displayItem.CropperUId);

                            createResultLog +=
                                $"\r\nRemove JsStatus: {removeResult?.Status}" +
                                $"\r\nRemove JsMessage: {removeResult?.Message}" +
                                $"\r\nRemove JsException: {(removeResult?.Exception).GetStringLog()}"
                            ;
                        }
                        catch (Exception exRemove)
                        {
                            createResultLog +=
                                $"\r\nRemove throw en unexpected exception." +
                                $"\r\nRemove Exception.Message: {exRemove?.Message}" +
                                $"\r\nRemove Exception.StackTrace: {exRemove?.StackTrace}"
                            ;
                        }

                        SendLog
                        (
                            $"EditorStandardItem({EditorType}).TryCreateCropper -> Create not return true: " + createResultLog
                        );

                        if (displayItem.Cropper != null)
                        {
                            await displayItem.Cropper.DisposeAsync();
                        }

                        // Clearing the reference makes the next call build a fresh wrapper.
                        displayItem.Cropper = null;
                        return false;
                    }
                }
                finally
                {
                    displayItem.IsFullOpacity = false;
                    displayItem.RefreshUiEvent?.Invoke();

                    // The release happens on every exit path after a successful wait, including
                    // returns and exceptions.
                    if (semaphoreEntered && CreateCropperSemaphore != null)
                        CreateCropperSemaphore.Release();
                }
            }

            // Reached when cropping is off or the photo state is not one the cropper accepts.
            return null;
        }
        catch (Exception exCropper)
        {
            // Any unexpected error is logged, the cropper is torn down, and creation is retried
            // with a bounded count.
            SendLog(
                $"EditorStandardItem({EditorType}).TryCreateCropper -> throw an unexpected exception.",
                exCropper
            );

            if (displayItem == null)
                return null;

            try
            {
                var _result = await JsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Remove", displayItem.CropperUId);

                if (displayItem.Cropper != null)
                {
                    await displayItem.Cropper.DisposeAsync();
                }

                displayItem.Cropper = null;
            }
            catch (Exception exRemove)
            {
                SendLog
                (
                    $"EditorStandardItem({EditorType}).TryCreateCropper.Remove_2 -> throw an unexpected exception.",
                    exRemove
                );

                // When removal also fails and the counter already stands at 3, that removal
                // exception leaves the method.
                if (TryCreateCropperExceptionResetIncrement == 3)
                    throw;
            }

            // Example: the counter climbs 0→1→2→3 over three failures, each followed by a 300 ms
            // pause and a retry; at the fourth failure it is 3 and null is returned without a
            // retry.
            if (TryCreateCropperExceptionResetIncrement >= 3)
                return null;

            TryCreateCropperExceptionResetIncrement++;
            
            await Task.Delay(300);

            // The retry's own result is not passed back; this call still returns null, and any
            // cropper the retry builds is left on displayItem.
            if (Crop == Crop.Crop)
                await TryCreateCropper(displayItem, aspectRatio);

            return null;
        }
    }

    /// <summary>
    /// The cropper reports a finished change of the crop box: the crop info, DPI, quality and
    /// orientation follow it.
    /// </summary>
    private void OnPhotoCropChange(object sender, CropInfo cropInfo)
    {
        // Both handlers are subscribed only after a successful Create, and both route the reported
        // crop into CropInfoSetSize.
        CropInfoSetSize(cropInfo);
    }

    /// <summary>
    /// The crop box is being moved: the crop info follows it as it moves.
    /// </summary>
    private void OnPhotoCropMove(object sender, CropInfo cropInfo)
    {
        CropInfoSetSize(cropInfo);
    }
}

/*
 * Handles one photo's state changes for the editor's display items, which are the list and editor
 * views of that photo, and manages the JavaScript croppers attached to them. OnChangeAction stores
 * each new state on Photo, then refreshes items or tears them down, then creates croppers for
 * thumbnail and on-server states when cropping is enabled. RepairCropper removes a broken
 * JavaScript cropper by its id and rebuilds it. DisplayItemDispose retires one item and pushes its
 * last crop data and aspect ratio to the croppers still alive. All of them share Photo,
 * DisplayItems, Crop, CropOptions and CropInfo.
 */
#region

using System.ComponentModel;
using System.Text;
using Azure;
using Microsoft.JSInterop;
using DorroLor.Communication;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using CropInfo = MelnoLia.CosmosDb.Model.Mpk.CropInfo;

#endregion

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
    /// <summary>
    /// A null state or a missing Photo returns before anything changes. The first switch does the
    /// work for a given state, and the second switch decides which states may go on to create
    /// croppers.
    /// </summary>
    private async Task OnChangeAction(OrderResourcePhotoStates? editorPhotoStates)
    {
        try
        {
            if (editorPhotoStates == null) return;

            if (Photo != null)
            {
                Photo.State = editorPhotoStates.Value;

                // For any state other than Cancelled, a token source that was already cancelled is
                // reset, or replaced when TryReset fails, so work started for this state does not
                // get an already cancelled token.
                if (Photo.State != OrderResourcePhotoStates.Cancelled && Photo != null && Photo.CancellationTokenSource.IsCancellationRequested)
                {
                    if (!Photo.CancellationTokenSource.TryReset())
                        Photo.CancellationTokenSource = new CancellationTokenSource();
                }
            }
            else
                return;

            switch (editorPhotoStates)
            {
                // Storage upload and server processing states only need each item that is not
                // disposed to redraw.
                case var _ when editorPhotoStates == OrderResourcePhotoStates.UploadStorage || editorPhotoStates == OrderResourcePhotoStates.ErrorUploadStorage || editorPhotoStates == OrderResourcePhotoStates.UploadServerProcessing:

                    for (int i = 0; i < DisplayItems.Count; i++)
                    {
                        if (i < DisplayItems.Count)
                        {
                            var item = DisplayItems[i];
                            if (!item.IsDisposed)
                                item.RefreshUiEvent?.Invoke();
                        }
                    }
                    break;

                case var _ when editorPhotoStates == OrderResourcePhotoStates.SuccessUploadThumbnail || editorPhotoStates == OrderResourcePhotoStates.UploadPrepare || editorPhotoStates == OrderResourcePhotoStates.UploadThumbnail || editorPhotoStates == OrderResourcePhotoStates.ErrorUploadThumbnail:

                    // After the thumbnail upload succeeds, items still showing a local "blob:http"
                    // URL get a new image. DisplayItemRefreshImage is async void, so this loop
                    // does not wait for it.
                    if (editorPhotoStates == OrderResourcePhotoStates.SuccessUploadThumbnail)
                    {
                        for (int i = 0; i < DisplayItems.Count; i++)
                        {
                            if (i < DisplayItems.Count)
                            {
                                var item = DisplayItems[i];
                                if (item.ImageUrl?.Contains("blob:http") ?? false)
                                    DisplayItemRefreshImage(item);
                            }
                        }
                    }

                    // Orientation, DPI, quality and full frame are applied again before every item
                    // redraws, so the views show the current settings for these states.
                    SetOrientation();
                    SetDpi();
                    SetQuality();
                    SetFullFrame();
                    DisplayItemsRefreshUi();
                    break;

                case var _ when editorPhotoStates == OrderResourcePhotoStates.Cancelled:
                    // Passing true makes the first exception thrown by a registered callback leave
                    // Cancel at once, and the outer catch then logs it and rethrows it.
                    Photo?.CancellationTokenSource.Cancel(true);
                    for (int i = 0; i < DisplayItems.Count; i++)
                    {
                        if (i < DisplayItems.Count)
                        {
                            var item = DisplayItems[i];
                            if (!item.IsDisposed)
                                item.RefreshUiEvent?.Invoke();
                        }
                    }

                    break;

                // Deleted drops the photo's file handles, disposes every initialized cropper, and
                // marks each item disposed before its final redraw.
                case OrderResourcePhotoStates.Deleted:

                    if (Photo != null)
                    {
                        Photo.WebFileHandle = null;
                        Photo.NativeFileHandle = null;
                        if (Photo.NativeFileHandle != null)
                            Photo.ClearNativeBlob();
                    }

                    for (int i = 0; i < DisplayItems.Count; i++)
                    {
                        if (i < DisplayItems.Count)
                        {
                            var item = DisplayItems[i];
                            if (!item.IsDisposed)
                            {
                                if (item.Cropper?.IsInitialized ?? false)
                                {
                                    if (!item.Cropper.IsDisposed)
                                        await item.Cropper.DisposeAsync();

                                    item.Cropper = null;
                                }

                                // After this flag is set, the loops in this class skip the item.
                                item.IsDisposed = true;
                                item.RefreshUiEvent?.Invoke();
                            }
                        }
                    }

                    break;
            }

            // Only SuccessUploadThumbnail, UploadPrepare, OnServer, UploadThumbnail and
            // ErrorUploadThumbnail go past this switch. OnServer has no branch in the first switch
            // and arrives here directly. For example, Deleted returns at this point, so items that
            // were just disposed get no new cropper.
            switch (editorPhotoStates)
            {
                case OrderResourcePhotoStates.SuccessUploadThumbnail:
                case OrderResourcePhotoStates.UploadPrepare:
                case OrderResourcePhotoStates.OnServer:
                case OrderResourcePhotoStates.UploadThumbnail:
                case OrderResourcePhotoStates.ErrorUploadThumbnail:
                    break;

                default:
                    return;
            }

            // With NoCrop, no cropper is created for any state.
            if (CropOptions == CropOptions.NoCrop)
                return;

            if (CropOptions != CropOptions.NoCrop)
            {
                for (int i = 0; i < DisplayItems.Count; i++)
                {

                    if (i < DisplayItems.Count)
                    {
                        var item = DisplayItems[i];
                        // TryCreateCropper receives every item with a null aspect ratio, but only
                        // while Crop is Crop. Disposed items are not filtered out at this step.
                        if (Crop == Crop.Crop)
                            await TryCreateCropper(item, null);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // The error is logged with the editor type and then rethrown, so callers still see the
            // failure.
            SendLog($"EditorStandardItem({EditorType}).OnChangeAction -> throw an unexpected exception.", e, PtLogLevel.Error, nameof(OnChangeAction));
            throw;
        }
    }

    /// <summary>
    /// For each item that is not disposed, the JavaScript cropper is removed by CropperUId, the
    /// image is reset, and a new cropper is built. Failures are caught per item, so one bad item
    /// does not stop the rest.
    /// </summary>
    public async Task RepairCropper()
    {
        try
        {
            for (int i = 0; i < DisplayItems.Count; i++)
            {
                var item = DisplayItems[i];
                if (!item.IsDisposed)
                {
                    // Notes for one item are collected here and sent as a single Error-level log
                    // entry in the finally block, including when the repair succeeds.
                    var sb = new StringBuilder();
                    try
                    {
                        try
                        {
                            sb.AppendLine($"EditorStandardItem({EditorType}).RepairCropper.Start -> {this.GetStringLog()}");
                            // The JavaScript side looks up the cropper to remove by the item's
                            // CropperUId.
                            await JsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Remove", item.CropperUId);
                        }
                        catch (Exception e)
                        {
                            sb.AppendLine($"EditorStandardItem({EditorType}).RepairCropper.Remove_1 -> throw an unexpected exception.");
                            sb.AppendLine($"\tMessage: {e.Message}");
                            sb.AppendLine($"\tStackTrace: {e.StackTrace}");
                            sb.AppendLine();

                            // A failed removal is tried once more. Only the second failure is also
                            // sent as its own log entry.
                            try
                            {
                                await JsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Remove", item.CropperUId);
                            }
                            catch (Exception e1)
                            {
                                SendLog($"EditorStandardItem({EditorType}).RepairCropper.Remove_2 -> throw an unexpected exception.", e1, PtLogLevel.Error, nameof(RepairCropper));

                                sb.AppendLine($"EditorStandardItem({EditorType}).RepairCropper.Remove_1 -> throw an unexpected exception.");
                                sb.AppendLine($"\tMessage: {e1.Message}");
                                sb.AppendLine($"\tStackTrace: {e1.StackTrace}");
                                sb.AppendLine();
                            }
                        }

                        // The reference is dropped without calling DisposeAsync, after the
                        // JavaScript removal above has been attempted.
                        item.Cropper = null;
                        DisplayItemInitImage(item);
                        item.RefreshUiEvent();
                        // The 50 ms pause lets the redraw started by RefreshUiEvent run before a
                        // cropper is created again, using the aspect ratio taken from the current
                        // CropInfo.
                        await Task.Delay(50);
                        if (Crop == Crop.Crop)
                        {
                            var repair = await TryCreateCropper(item, GetAspectRatio(CropInfo));
                            sb.AppendLine($"\n Repair status: {repair}");
                        }
                    }
                    catch (Exception e)
                    {
                        SendLog($"EditorStandardItem({EditorType}).RepairCropper.GlobalException -> throw an unexpected exception.", e, PtLogLevel.Error, nameof(RepairCropper));

                        sb.AppendLine($"EditorStandardItem({EditorType}).RepairCropper.GlobalException -> throw an unexpected exception.");
                        sb.AppendLine($"\tMessage: {e.Message}");
                        sb.AppendLine($"\tStackTrace: {e.StackTrace}");
                        sb.AppendLine();
                    }
                    finally
                    {
                        SendLog(sb.ToString(), null, logLevel: PtLogLevel.Error, nameof(RepairCropper));
                    }
                }
            }
        }
        catch (Exception e)
        {
            SendLog($"EditorStandardItem({EditorType}).RepairCropper -> throw an unexpected exception.", e, PtLogLevel.Error, nameof(RepairCropper));
            throw;
        }
    }

    public async Task DisplayItemDispose(DisplayItem item)
    {
        try
        {
            if (item != null)
            {
                // Crop info is read while the cropper still exists, because the reference is
                // cleared a few lines below.
                Cropper2CropInfoResult result = null;
                if (item.Cropper != null)
                    result = await item.Cropper.GetCropInfoAsync();

                if (item.Cropper != null && item.Cropper.IsInitialized && !item.Cropper.IsDisposed)
                    await item.Cropper.DisposeAsync();

                // The aspect ratio is read from the cropper object after disposal but before the
                // reference is set to null. It is null when the item had no cropper.
                var aspectRatioOld = item.Cropper?.AspectRatioCurrent;

                item.Cropper = null;

                item.IsDisposed = true;
                // With RefreshUiEvent cleared, this item must not be refreshed again. The loops
                // below call it only on items that are not disposed.
                item.RefreshUiEvent = null;
                item.ImageUrl = null;

                // The shared CropInfo is replaced only when the read reported success, and the
                // remaining croppers are then given that value.
                if (result?.Status ?? false)
                    CropInfo = result.Object;

                for (int i = 0; i < DisplayItems.Count; i++)
                {
                    if (i < DisplayItems.Count)
                    {
                        var view = DisplayItems[i];
                        if (!view.IsDisposed && view.Cropper?.IsInitialized == true && view.Cropper?.IsDisposed == false)
                        {
                            // When the old ratio is known, each live cropper is hidden, redrawn,
                            // given the ratio and crop data, and then shown again. The 5 ms pauses
                            // let each redraw happen between these steps.
                            if (aspectRatioOld != null)
                            {
                                view.HideCropper = true;
                                view.RefreshUiEvent();

                                await Task.Delay(5);
                                await view.Cropper.SetAspectRatioAsync(aspectRatioOld.Value);

                                await view.Cropper.SetCropperDataAsync(CropInfo);

                                view.HideCropper = false;
                                view.RefreshUiEvent();

                                await Task.Delay(5);
                            }
                            else
                            {
                                // With no old ratio, the cropper is disposed and rebuilt through
                                // TryCreateCropper when Crop is Crop, passing the null ratio.
                                await view.Cropper.DisposeAsync();
                                view.Cropper = null;
                                view.RefreshUiEvent();

                                await Task.Delay(5);

                                if (Crop == Crop.Crop)
                                    await TryCreateCropper(view, aspectRatioOld);
                            }
                        }
                    }
                }

                // When cropping is off, every live item still redraws once here.
                if (Crop != Crop.Crop)
                {
                    for (int i = 0; i < DisplayItems.Count; i++)
                    {
                        var view = DisplayItems[i];
                        if (!view.IsDisposed)
                            view.RefreshUiEvent();
                    }
                }
            }
        }
        catch (Exception e)
        {
            SendLog($"EditorStandardItem({EditorType}).DisplayItemDispose -> throw an unexpected exception.", e, PtLogLevel.Error, nameof(DisplayItemDispose));
            throw;
        }

    }

    /// <summary>
    /// This is async void, so callers cannot await it, and an exception here is logged rather
    /// than passed back to the caller.
    /// </summary>
    public async void DisplayItemRefreshImage(DisplayItem item)
    {
        try
        {
            if (item != null)
            {
                // The old URL is kept to check whether ChangeImageUrlEvent changed ImageUrl. The
                // cropper gets the new URL only when a non-empty old URL differs from the new one.
                var oldImageUrl = item.ImageUrl;

                item.ChangeImageUrlEvent(item.OrderResourceSize);

                if (item.Cropper != null && !item.Cropper.IsDisposed && item.Cropper.IsInitialized && !string.IsNullOrEmpty(oldImageUrl) && !oldImageUrl.Equals(item.ImageUrl))
                {
                    item.Cropper.ReplaceUrl(item.ImageUrl);
                }
            }
        }
        catch (Exception e)
        {
            SendLog($"EditorStandardItem({EditorType}).DisplayItemRefreshImage -> throw an unexpected exception.", e, PtLogLevel.Error, nameof(DisplayItemRefreshImage));
        }
    }

    /// <summary>
    /// Switches to manual cropping by setting Crop to Crop and clearing IsCropperAuto. With a null
    /// item, only these two flags change and nothing redraws.
    /// </summary>
    public async Task OperationCustomCrop(DisplayItem displayItem)
    {
        try
        {
            Crop = Crop.Crop;
            IsCropperAuto = false;
            if (displayItem != null)
                displayItem.RefreshUiEvent();
        }
        catch (Exception e)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationCustomCrop -> throw an unexpected exception.", e, PtLogLevel.Error, nameof(OperationCustomCrop));
            throw;
        }
    }

    /// <summary>
    /// One view of the photo. It carries the link to its JavaScript cropper and the callbacks that
    /// its view assigns.
    /// </summary>
    public class DisplayItem
    {

        public bool IsDisposed { get; set; }

        public enum Types
        {
            List,
            Editor
        }
        
        public Types Type { get; set; }

        /// <summary>
        /// Each new item gets fresh ids. CropperUId is the key that RepairCropper passes to the
        /// JavaScript remove call.
        /// </summary>
        public Guid UId { get; set; } = Guid.NewGuid();
        public Guid CropperUId { get; set; } = Guid.NewGuid();
        public Cropper2Js Cropper { get; set; }
        public bool IsFullOpacity { get; set; }
        public bool HideCropper { get; set; }

        public string ImageUrl { get; set; }
        public OrderResourceSize OrderResourceSize { get; set; }
        public Action<OrderResourcePhotoStates?> ChangeEvent { get; set; }
        public Action<OrderResourceSize> ChangeImageUrlEvent { get; set; }

        public Action RefreshUiEvent { get; set; }
        

        /// <summary>
        /// The constructor is internal, so only code in the same assembly creates items, and each
        /// item starts with its size set.
        /// </summary>
        internal DisplayItem(OrderResourceSize orderResourceSize)
        {
            OrderResourceSize = orderResourceSize;
        }
        /// <summary>
        /// Builds a multi-line text dump for logs. A null item gives "null", and a missing cropper
        /// leaves its two fields empty.
        /// </summary>
        public static string GetLog(DisplayItem value)
        {
            if (value == null)
                return "null";

            return $"{nameof(value.IsDisposed)}: {value.IsDisposed}\n" +
                   $"{nameof(value.Type)}: {value.Type}\n" +
                   $"{nameof(value.UId)}: {value.UId}\n" +
                   $"{nameof(value.CropperUId)}: {value.CropperUId}\n" +
                   $"{nameof(value.Cropper)}.{nameof(value.Cropper.IsInitialized)}: {value.Cropper?.IsInitialized}\n" +
                   $"{nameof(value.Cropper)}.{nameof(value.Cropper.IsStartInitialization)}: {value.Cropper?.IsStartInitialization}\n" +
                   $"{nameof(value.ImageUrl)}: {value.ImageUrl}\n" +
                   $"{nameof(value.OrderResourceSize)}: {value.OrderResourceSize}\n"; ;
        }
    }

    /// <summary>
    /// Copies the original thumbnail height and width onto Photo, using 0 when a value is missing.
    /// The tuple is passed by ref, but only its fields are read.
    /// </summary>
    private void SetNativeThumbnailPhoto(ref (LorlaRa.Client.PlatformsBase.Photo photo, PtMpkLoggerBase uploadLog) input)
    {
        try
        {
            Photo.FileThumbnailOrgHeight = input.photo.Height ?? 0;
            Photo.FileThumbnailOrgWidth = input.photo.Width ?? 0;
        }
        catch (Exception e)
        {
            // If reading fails, both sizes fall back to 0 and a warning goes to the upload log
            // when one is present. Warn may return null, so each AddParams call checks for it.
            Photo.FileThumbnailOrgHeight = 0;
            Photo.FileThumbnailOrgWidth = 0;
            var log = input.uploadLog?.Warn("File error read Height or Width", $"{nameof(EditorStandardItem)}.{nameof(SetNativeThumbnailPhoto)}");
            log?.AddParams("Photo name", Photo?.Name);
            log?.AddParams("Photo Uid", Photo?.UId.ToString());
            log?.AddParams("Photo state", Photo?.State.ToString());
            // Only UnauthorizedAccessException sets HasFileAccessError, and other errors leave
            // that flag unchanged.
            if (e is UnauthorizedAccessException)
                HasFileAccessError = true;
        }
    }
}

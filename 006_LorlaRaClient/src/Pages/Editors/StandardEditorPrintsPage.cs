/*
 * Drives a Blazor editor page for photo prints. It keeps the print count, the per-item price and
 * the set price in step with the photos whose uploads have finished, and switches the UI between
 * Prepare and OverLimit when an image limit is set. Initialization binds every item to the print
 * editor and computes the first totals. The delete, cancel, duplicate and cropper-repair handlers
 * then change items, call RefreshChildRequest (which calls RefreshInfo) and save the editor data
 * through SessionService.UpdateEditorStandardData in a finally block. Bool flags stop the delete
 * and cancel handlers from overlapping.
 */
using LorlaRa.Client.Pages.Editors.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using DorroLor.Communication;
using Newtonsoft.Json;
using Radzen;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using LorlaRa.Client.Services.Api;
using Azure;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
{
    #region Props

    private List<int> ModalManageAllQuantities;

    /// <summary>
    /// Base price of the matched tier, or MinimalPrice, plus the prices of all selected option
    /// items; set by RefreshInfo.
    /// </summary>
    private decimal CurrentDataPricePerItem { get; set; }
    /// <summary>
    /// Sum of Quantity over items whose photo is OnServer, UploadServerProcessing or OnStorage. It
    /// is compared with EditorData.ImageLimit.
    /// </summary>
    private int CurrentDataPrintsCount { get; set; }
    /// <summary>
    /// For PrintPackEditor this equals the per-item price; for other editor types it is the
    /// per-item price times the print count.
    /// </summary>
    private decimal CurrentDataPriceSet { get; set; }

    /// <summary>
    /// flag
    /// </summary>
    private bool AddToBaskedClicked { get; set; }

    /// <summary>
    /// Used only to show or hide the file info modal. Either level may be null, and then those
    /// calls do nothing.
    /// </summary>
    protected StandardEditorPrintsFullPresenter StandardEditorPrintsFullPresenter { get; set; }
    private bool PhotosNotUploadInfoShopDisplay { get; set; }

    #endregion

    /// <summary>
    /// Generates a new auto-load element id before base initialization. It returns early without
    /// setting IsInitialized when EditorData is null. Exceptions are logged and rethrown.
    /// </summary>
    protected override async Task PtOnInitializedAsync()
    {
        IdElementToAutoLoadDisplayElements = Guid.NewGuid().ToString();
        await base.PtOnInitializedAsync();
        try
        {
            if (EditorData == null)
            {
                return;
            }

            EditorData.ShopProduct = ProductShop;

            // Computes the totals and limit state before the items are bound below.
            await RefreshChildRequest();
            foreach (var item in EditorData.Items)
            {
                // Each item gets the page's CancellationTokenSource, so cancelling the page-wide
                // source affects the same token the items hold.
                item.SetPrintEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService, true);
                item.RefreshBaseInfo();
            }

            dotNetReferencePrintsPage = DotNetObjectReference.Create(this);
            IsInitialized = true;
            if (EditorData.Items.Count > 0)
            {
                // Renders, yields for 2 ms and renders again before auto-loading display elements.
                // Auto-loading runs only when there are items.
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
                await InvokeAsync(StateHasChanged);
                // Not awaited, so initialization finishes without waiting for auto-load.
                _ = ManageAutoLoadDisplayElementsInitializeIfNeed();
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.OnInitializedAsync -> throw an unexpected exception.", ex);
            throw;
        }
    }

    /// <summary>
    /// Re-applies the current UI state every time parameters are set.
    /// </summary>
    protected override async Task PtOnParametersSetAsync()
    {
        await base.PtOnParametersSetAsync();
        await ManageUiState(CurrentState);
    }

    /// <summary>
    /// Recounts the selected items on every render check, so CurrentSelectedElements stays current.
    /// </summary>
    protected override bool ShouldRender()
    {
        if (EditorData?.Items != null)
        {
            CurrentSelectedElements = EditorData.Items.Count(x => x.IsSelected);
        }

        return base.ShouldRender();
    }

    /// <summary>
    /// Recomputes totals, then re-checks the limit. Rendering is skipped while
    /// FilesUploadWithoutView is set.
    /// </summary>
    protected override async Task RefreshChildRequest()
    {
        await RefreshInfo();

        if (EditorData.ImageLimit != null)
        {
            // With a limit of 100, a count of 120 moves Prepare to OverLimit, and a count of 100
            // or 90 moves OverLimit back to Prepare. Any other current state is left unchanged.
            if (CurrentDataPrintsCount > EditorData.ImageLimit.Value)
            {
                if (CurrentState == State.Prepare)
                {
                    await ManageUiState(State.OverLimit);
                }
            }
            else
            {
                if (CurrentState == State.OverLimit)
                {
                    await ManageUiState(State.Prepare);
                }
            }
        }

        if (!FilesUploadWithoutView)
        {
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Unlike the click handlers, this method logs failures and swallows them.
    /// </summary>
    protected override async Task RefreshInfo()
    {
        if (EditorData == null)
        {
            return;
        }

        try
        {
            if (EditorData == null)
            {
                return;
            }

            // For "A1, B2," the codes become A1 and B2. When OptionCodes is empty,
            // CurrentDataUsedOptions keeps its earlier value.
            if (!string.IsNullOrEmpty(EditorData.OptionCodes))
            {
                var optionsList = EditorData.OptionCodes.Split(",")
                    .Where(x => !string.IsNullOrEmpty(x))
                    .Select(x => x.RemoveWhitespace());

                // Only option groups marked Enabled are searched, and non-null items are matched
                // by exact code.
                CurrentDataUsedOptions = ProductShop.Options.Where(x => x != null)
                    .Where(x => x.Enabled)
                    .SelectMany(x => x.Items.Where(i => i != null && optionsList.Contains(i.Code)))
                    .ToList();
            }

            // Photos that are still uploading, failed or deleted add nothing. For example,
            // uploaded items with quantities 3 and 2 plus one uploading item give 5.
            var allPhotosQuantity = EditorData.Items
                .Where(x => x.Photo != null
                            && (x.Photo.State == OrderResourcePhotoStates.OnServer
                                || x.Photo.State == OrderResourcePhotoStates.UploadServerProcessing
                                || x.Photo.State == OrderResourcePhotoStates.OnStorage))
                .Sum(x => x.Quantity);

            CurrentDataPrintsCount = allPhotosQuantity;

            // Picks the last tier, in list order, whose StartQuantity is at most the count. With
            // tiers starting at 1, 50 and 100 and a count of 60, the tier starting at 50 is
            // chosen. If no tier matches, MinimalPrice is used.
            var activePrice = ProductShop.ActivePrices.LastOrDefault(x => x.StartQuantity <= allPhotosQuantity);

            // A promotional price of null or 0 falls back to the regular Price.
            var tempDataPricePerItem = activePrice != null ? (activePrice.PromotionalPrice != null && activePrice.PromotionalPrice != 0 ? activePrice.PromotionalPrice.Value : activePrice.Price) : ProductShop.MinimalPrice;

            if (CurrentDataUsedOptions != null)
            {
                // Option prices are added per item; for example, 0.50 plus a 0.20 option gives
                // 0.70.
                CurrentDataPricePerItem = tempDataPricePerItem + CurrentDataUsedOptions.Sum(x => x.Price);
            }
            else
            {
                CurrentDataPricePerItem = tempDataPricePerItem;
            }

            if (EditorData.EditorTypes == EditorTypes.PrintPackEditor)
            {
                CurrentDataPriceSet = CurrentDataPricePerItem;
                CurrentDataPriceText = $"{CurrentDataPricePerItem.ToString("#,##0.00 " + $"{SessionService.Shop.CurrencySymbol}")}" ?? "";
            }
            else
            {
                // For example, 5 prints at 0.70 give a set price of 3.50, and the text reads "5 x
                // 0.70" followed by the currency symbol.
                CurrentDataPriceSet = (CurrentDataPricePerItem * CurrentDataPrintsCount);
                CurrentDataPriceText = $"{CurrentDataPrintsCount} x {CurrentDataPricePerItem.ToString("#,##0.00 " + $"{SessionService.Shop.CurrencySymbol}")}";
            }

            // The PrintsCount resource is filled with the formatted set price, not with the count.
            CurrentDataItemsCountText = string.Format(Lng.ShopApp.EditorPrintsProductPage.PrintsCount,
                CurrentDataPriceSet.ToString("#,##0.00 " + $"{SessionService.Shop.CurrencySymbol}"));

            if (EditorData.ImageLimit != null)
            {
                if (CurrentDataPrintsCount > EditorData.ImageLimit.Value)
                {
                    if (CurrentState == State.Prepare)
                    {
                        await ManageUiState(State.OverLimit);
                    }
                }
                else
                {
                    if (CurrentState == State.OverLimit)
                    {
                        await ManageUiState(State.Prepare);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.RefreshInfo -> throw an unexpected exception", ex);
        }
    }

    /// <summary>
    /// This page never offers a current-manage item.
    /// </summary>
    protected override bool IsCurrentManageItemAvailable()
    {
        return false;
    }

    /// <summary>
    /// Reopens the full presenter only when no other modal is open, so an open modal is never
    /// replaced.
    /// </summary>
    protected override async Task BringBackFullPresenterModalShow()
    {
        if (CurrentModal == ModalViews.None)
        {
            CurrentModal = ModalViews.FullPresenter;
            await InvokeAsync(StateHasChanged);
        }
    }

    protected override async void HideFileInfoModal()
    {
        if (StandardEditorPrintsFullPresenter != null
            && StandardEditorPrintsFullPresenter.StandardEditorPhotoOptionsPresenter != null)
        {
            await StandardEditorPrintsFullPresenter.StandardEditorPhotoOptionsPresenter.ModalFileInfoClose(true);
        }
    }

    protected override async void ShowFileInfoModal()
    {
        if (StandardEditorPrintsFullPresenter != null
            && StandardEditorPrintsFullPresenter.StandardEditorPhotoOptionsPresenter != null)
        {
            await StandardEditorPrintsFullPresenter.StandardEditorPhotoOptionsPresenter.ModalFileInfoShow(true);
        }
    }

    /// <summary>
    /// Handles photos that are not yet deleted and that failed, were cancelled, or are still
    /// uploading after the page source was cancelled. Each one has its thumbnail blob URL removed,
    /// is marked Deleted, has its file handles cleared and its display updated. The editor data is
    /// saved in the finally block even when an error is rethrown.
    /// </summary>
    private async Task DeleteFilesAfterCancelRequest()
    {
        try
        {
            foreach (var item in EditorData.Items.Where(x => x.Photo != null && x.Photo.State != OrderResourcePhotoStates.Deleted &&
                                                             (x.Photo.IsUploadError
                                                              || x.Photo.IsUploadCancelled
                                                              || (x.Photo.IsUploading && CancellationTokenSource.IsCancellationRequested))))
            {
                if (!string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl))
                {
                    EditorsJsService.RemoveBlob(item.Photo.FileThumbnailBlobUrl);
                }

                if (item.Photo != null)
                {
                    item.Photo.State = OrderResourcePhotoStates.Deleted;
                    item.Photo.WebFileHandle = null;
                    if (item.Photo.NativeFileHandle != null)
                    {
                        item.Photo.ClearNativeBlob();
                    }
                    item.Photo.NativeFileHandle = null;
                }

                item.DisplayItemsChange(OrderResourcePhotoStates.Deleted);
            }

            await RefreshChildRequest();

            // In the upload-without-view mode, base info is refreshed and the flag is cleared.
            // After that, RefreshChildRequest renders again.
            if (FilesUploadWithoutView)
            {
                foreach (var editorStandardItem in EditorData.Items.Where(x => x.Photo != null))
                {
                    editorStandardItem.RefreshBaseInfo();
                }

                FilesUploadWithoutView = false;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(10);
            }
            else
            {
                await InvokeAsync(StateHasChanged);
            }

            await ManageAutoLoadDisplayElementsInitializeIfNeed();
            await Task.Delay(50);
            // All returns true when no non-deleted photos remain, so the page also returns to
            // Prepare when nothing is left.
            if (EditorData.Items.Where(x => x.Photo != null && x.Photo.State != OrderResourcePhotoStates.Deleted).All(x =>
                    x.Photo.State == OrderResourcePhotoStates.OnServer || x.Photo.State == OrderResourcePhotoStates.UploadServerProcessing || x.Photo.State == OrderResourcePhotoStates.OnStorage))
            {
                await ManageUiState(State.Prepare);
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.DeleteFilesAfterCancelRequest -> throw an unexpected exception.", ex);
            throw;
        }
        finally
        {
            await SessionService.UpdateEditorStandardData(EditorData, false);
        }
    }



    /// <summary>
    /// flag
    /// </summary>
    private bool DeleteItemClicked { get; set; }
    /// <summary>
    /// A second click while a delete is running is ignored.
    /// </summary>
    private async Task DeleteItemClick(EditorStandardItem itemToDelete)
    {
        if (DeleteItemClicked == true)
        {
            return;
        }

        DeleteItemClicked = true;
        try
        {
            // Items made by DuplicateItemClick carry a copy of the same photo. The thumbnail blob
            // is removed only when no other non-deleted item shares this photo's UId, so
            // duplicates keep their thumbnail.
            if (!string.IsNullOrEmpty(itemToDelete.Photo.FileThumbnailBlobUrl)
                && !EditorData.Items.Any(x => x != itemToDelete && x.Photo != null
                                              && x.Photo.State != OrderResourcePhotoStates.Deleted
                                              && x.Photo.UId == itemToDelete.Photo.UId))
            {
                EditorsJsService.RemoveBlob(itemToDelete.Photo.FileThumbnailBlobUrl);
            }

            if (itemToDelete.Photo.NativeFileHandle != null)
            {
                itemToDelete.Photo.ClearNativeBlob();
            }

            // remove from UI, when in upload page with fileup without view
            if (FilesUploadWithoutView)
            {
                if (itemToDelete.Photo != null)
                {
                    itemToDelete.Photo.WebFileHandle = null;
                    itemToDelete.Photo.NativeFileHandle = null;
                    if (itemToDelete.Photo.NativeFileHandle != null)
                    {
                        itemToDelete.Photo.ClearNativeBlob();
                    }
                    itemToDelete.Photo.State = OrderResourcePhotoStates.Deleted;
                }
            }

            // The item's display is marked Deleted in both upload modes.
            itemToDelete.DisplayItemsChange(OrderResourcePhotoStates.Deleted);

            // Without an image limit, the page returns to Prepare here if any uploaded photo
            // remains. With a limit, RefreshChildRequest decides.
            if (EditorData.ImageLimit == null)
            {
                if (EditorData.Items.Any(x => x.Photo != null && (x.Photo.State == OrderResourcePhotoStates.OnServer || x.Photo.State == OrderResourcePhotoStates.UploadServerProcessing || x.Photo.State == OrderResourcePhotoStates.OnStorage)))
                {
                    await ManageUiState(State.Prepare);
                }
            }

            await RefreshChildRequest();
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.DeleteItemClick -> throw an unexpected exception.", ex);
            throw;
        }
        finally
        {
            // Resetting the flag in finally keeps a failed delete from blocking later clicks.
            DeleteItemClicked = false;
            await SessionService.UpdateEditorStandardData(EditorData, false);
        }
    }

    /// <summary>
    /// flag
    /// </summary>
    private bool CancelUploadClicked { get; set; }
    /// <summary>
    /// When called with null, it cancels every uploading photo's own source and the page source,
    /// finishes the upload and switches to Cancelled. With an item, it marks only that item
    /// Cancelled and lowers both pending counters by one. Either way the editor data is saved.
    /// </summary>
    private async Task CancelUploadClick(EditorStandardItem itemToCancel = null)
    {
        if (CancelUploadClicked == true)
        {
            return;
        }

        CancelUploadClicked = true;
        try
        {
            // upload cancell all button
            if (itemToCancel == null)
            {
                foreach (var item in EditorData.Items.Where(x => x.Photo != null && x.Photo.IsUploading))
                {
                    item.Photo?.CancellationTokenSource.Cancel(true);
                }
                // The page-wide source is cancelled after the per-photo sources, before
                // UploadFinish runs.
                CancellationTokenSource.Cancel(true);
                await UploadFinish();
                await ManageUiState(State.Cancelled);

                return;
            }

            itemToCancel.DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            CurrentFilesToUpload--;
            CurrentThumbnailsFilesToUpload--;
        }
        finally
        {
            CancelUploadClicked = false;

            await SessionService.UpdateEditorStandardData(EditorData, false);
        }
    }

    /// <summary>
    /// The JSON round trip gives the duplicate its own CropInfo, so crop changes to one item do not
    /// change the other. Crop, Border and Effect are assigned directly.
    /// </summary>
    private async Task DuplicateItemClick(EditorStandardItem itemToDuplicate)
    {
        try
        {
            var copyCrop = JsonConvert.DeserializeObject<CropInfo>(JsonConvert.SerializeObject(itemToDuplicate.CropInfo));

            var editorStandardItem = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, copyCrop);
            editorStandardItem.SetPrintEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService, true);
            editorStandardItem.Crop = itemToDuplicate.Crop;
            editorStandardItem.Border = itemToDuplicate.Border;
            editorStandardItem.Effect = itemToDuplicate.Effect;
            editorStandardItem.RefreshBaseInfo();
            // The photo is copied the same way after RefreshBaseInfo, so the duplicate keeps the
            // original's photo UId and thumbnail URL.
            editorStandardItem.Photo = JsonConvert.DeserializeObject<EditorPhoto>(JsonConvert.SerializeObject(itemToDuplicate.Photo));
            editorStandardItem.IsCropperAuto = itemToDuplicate.IsCropperAuto;

            EditorData.Items.Add(editorStandardItem);

            await RefreshChildRequest();
            // The render and short delay let the new item's elements appear before its display
            // state is set and the page scrolls to it.
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            editorStandardItem.DisplayItemsChange(OrderResourcePhotoStates.OnServer);

            // Scrolls to the item's List display element. The id passed is null when there is
            // none.
            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToElementId", editorStandardItem.DisplayItems.FirstOrDefault(x => x.Type == EditorStandardItem.DisplayItem.Types.List)?.UId);
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.DuplicateItemClick -> throw an unexpected exception.", ex);
            throw;
        }
        finally
        {
            await SessionService.UpdateEditorStandardData(EditorData, false);
        }
    }

    /// <summary>
    /// Sets IsBusy and renders, then logs a warning with the uploaded count and a trace for each
    /// item with a cropper error. After that it repairs those items one at a time.
    /// </summary>
    private async Task RepairAllCropper()
    {
        try
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            // -----here for logging try ... for detection not calculatind photos during repair cropper
            var countUploadedFiles = EditorData.Items.Count(x => x.Photo != null && x.Photo.State == OrderResourcePhotoStates.OnServer);
            var itemsWithError = EditorData.Items.Where(x => x.IsCropperError).ToList();
            var logger = PtMpkLogger
                .Create("Editor prints - RepairAllCropper 1 - Warn", SessionService, "StandardEditorPrintsPage.RepairAllCropper")
                .Warn("Unexpected exception - RepairAllCropper");
            var logItem = logger
                .Trace("Detailed info")
                .AddStep("All uploaded files", countUploadedFiles.ToString())
                .AddStep("Items with error", itemsWithError.Count.ToString());
            // The index and photo name are added to each step, so the log entries can be matched
            // to items.
            for (var i = 0; i < itemsWithError.Count; i++)
            {
                var item = itemsWithError[i];
                logItem.AddStep($"Index: {i}, FileName: {item.Photo?.Name}", item.GetStringLog(true));
            }
            logger.Send();

            foreach (var item in EditorData.Items)
            {
                if (item.IsCropperError)
                {
                    if (!item.AnyCropperErrorOccured)
                    {
                        // set flag to show modal info when only first error occured repair cropper
                        item.AnyCropperErrorOccured = true;
                    }
                    await item.RepairCropper();
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.RepairAllCropper -> throw an unexpected exception.", ex);
            throw;
        }
        finally
        {
            // The validation modal is hidden and the busy state is cleared even when a repair
            // throws.
            await ModalValidationHide();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
        }
    }
}

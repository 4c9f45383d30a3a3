/*
 * Code-behind for an editor page that holds a set of photo items for one shop product, works out
 * the set's price and cleans up or repairs those items. On initialization it binds the shop
 * product to the editor data, recomputes pricing through RefreshInfo, hands each item the page's
 * shared services and cancellation source, and preloads the product images. For a single-item set
 * it selects that item directly. It then starts unawaited background work that resumes server
 * processing or clears failed uploads. RefreshInfo is the shared pricing step reused by child
 * refreshes and by cancel cleanup, and cancel cleanup saves the editor data through SessionService
 * in its finally block.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Editors.Components;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
    /// <summary>
    /// Null-safe item count that yields 0 when EditorData is null.
    /// </summary>
    private int EditorDataItemsCount => EditorData?.Items.Count ?? 0;

    private decimal CurrentDataPricePerItem { get; set; }
    private int CurrentDataItemsCount { get; set; }
    private decimal CurrentDataPriceSet { get; set; }
    private bool AddToBaskedClicked { get; set; }
    protected StandardEditorAdvanceFullPresenter StandardEditorAdvanceFullPresenter { get; set; }
    /// <summary>
    /// True only when the set has more than one item and at least one item still has no photo, so a
    /// single-item set never shows it.
    /// </summary>
    private bool ShowAddMorePhotos
    {
        get
        {
            if (EditorData.Items.Count > 1)
                return EditorData.Items.Any(x => x.Photo == null);

            return false;
        }
    }
    /// <summary>
    /// Unlike ShowAddMorePhotos there is no item-count check, and EditorData must be non-null here.
    /// </summary>
    private bool CanClickAddMorePhotos => EditorData.Items.Any(x => x.Photo == null);

    /// <summary>
    /// Column width follows the item count: 1 item gives a centred two-thirds column on md screens,
    /// 2 items give halves, and 0 or 3+ items fall to the default quarter width.
    /// </summary>
    private string GetMiniPresenterCssClass
    {
        get
        {
            var editorDataItemsCount = EditorData?.Items.Count ?? 0;
            return editorDataItemsCount switch
                   {
                       1 => "col-12 col-md-8 offset-md-2 p-1",
                       2 => "col-12 col-md-6 p-1",
                       _ => "col-12 col-md-3 p-1"
                   };
        }
    }
    /// <summary>
    /// Marks the page busy, logs a warning with counts and per-item details, then repairs every
    /// item whose cropper is in error. The finally block hides the validation modal and clears busy
    /// even when an exception is logged and rethrown.
    /// </summary>
    private async Task RepairAllCropper()
    {
        try
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);
            // The short delay yields so the busy state can render before the work starts.
            await Task.Delay(5);
            // Counts only photos whose state is OnServer.
            var allUploadedFileCount = EditorData.Items.Count(x => x.Photo is { State: OrderResourcePhotoStates.OnServer });
            var problemItems = EditorData.Items.Where(x => x.IsCropperError).ToList();
            var log = PtMpkLogger.Create("Editor advance - RepairAllCropper 1 - Warn", SessionService, "StandardEditorAdvancePage.RepairAllCropper")
                                 .Warn("Unexpected exception - RepairAllCropper");
            var logItem = log.Trace("Detailed info")
                             .AddStep("All uploaded files", allUploadedFileCount.ToString())
                             .AddStep("Items with error", problemItems.Count.ToString());

            // Here i is the position within problemItems, not within EditorData.Items.
            for (var i = 0; i < problemItems.Count; i++)
            {
                var item = problemItems[i];
                logItem.AddStep($"Index: {i}, FileName: {item.Photo?.Name}", item.GetStringLog(true));
            }
            log.Send();

            // Walks the full item list again and re-checks IsCropperError at repair time rather
            // than reusing problemItems.
            foreach (var item in EditorData.Items)
            {
                if (!item.IsCropperError) continue;

                // The flag is only ever set here and is never reset by this page.
                if (!item.AnyCropperErrorOccured)
                {
                    item.AnyCropperErrorOccured = true;
                }

                await item.RepairCropper();
            }
        }
        catch (Exception exception)
        {
            PtMpkLogger.Create("Editor advance - RepairAllCropper 2 - Error", SessionService, "StandardEditorAdvancePage.RepairAllCropper")
                       .Error("Unexpected exception - RepairAllCropper", exception)
                       .Send();
            throw;
        }
        finally
        {
            await ModalValidationHide();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(5);
        }
    }
    /// <summary>
    /// Removes items whose upload failed, was cancelled, or was interrupted by the page's
    /// cancellation source, then recomputes the price and picks the next UI state.
    /// </summary>
    private async Task DeleteFilesAfterCancelRequest()
    {
        try
        {
            // Skips items without a photo or with an already deleted photo; still-uploading photos
            // qualify only once the shared token has been cancelled.
            foreach (var editorStandardItem in EditorData.Items.Where(x => x.Photo is { State: not OrderResourcePhotoStates.Deleted } && (x.Photo.IsUploadError || x.Photo.IsUploadCancelled || (x.Photo.IsUploading && CancellationTokenSource.IsCancellationRequested))))
            {
                // Releases the thumbnail blob URL through JS before the file handles are dropped.
                if (!string.IsNullOrEmpty(editorStandardItem.Photo.FileThumbnailBlobUrl))
                {
                    EditorsJsService.RemoveBlob(editorStandardItem.Photo.FileThumbnailBlobUrl);
                }
                editorStandardItem.Photo.WebFileHandle = null;

                if (editorStandardItem.Photo.NativeFileHandle != null)
                {
                    editorStandardItem.Photo.ClearNativeBlob();
                }
                editorStandardItem.Photo.NativeFileHandle = null;

                // The item data is cleared first, then the display is switched to Deleted so the
                // view matches.
                await editorStandardItem.ClearData(false);

                editorStandardItem.DisplayItemsChange(OrderResourcePhotoStates.Deleted);
            }

            await RefreshInfo();
            // If no item has a photo left, the page returns to selection mode with no item;
            // otherwise it goes back to Prepare.
            if (EditorData.Items.All(x => x.Photo == null))
            {
                await SetSelectionModeViewState(null, false);
            }
            else
            {
                await ManageUiState(State.Prepare);
            }
        }
        catch (Exception exception)
        {
            PtMpkLogger.Create("Editor advance - DeleteFilesAfterCancelRequest - Error", SessionService, "StandardEditorAdvancePage.DeleteFilesAfterCancelRequest")
                       .Error("Unexpected exception - DeleteFilesAfterCancelRequest", exception)
                       .Send();
            throw;
        }
        finally
        {
            // Runs in finally, so the editor data is saved even when the cleanup throws.
            await SessionService.UpdateEditorStandardData(EditorData, false);
        }
    }

    protected override async Task PtOnInitializedAsync()
    {
        await base.PtOnInitializedAsync();
        try
        {
            // Without editor data nothing is set up and IsInitialized is not set by this method.
            if (EditorData == null)
                return;

            EditorData.ShopProduct = ProductShop;

            await RefreshInfo();


            foreach (var item in EditorData.Items)
            {
                // Each item gets the page's CancellationTokenSource, the same one
                // DeleteFilesAfterCancelRequest checks for interrupted uploads.
                item.SetAdvanceEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService, true);
                item.RefreshBaseInfo();
            }

            // Failures while linking images are swallowed so initialization continues.
            try
            {
                // One image per distinct ResourceUId; items without a product item are skipped.
                var allIcc = EditorData.Items
                                       .Where(x => x.ProductItem != null)
                                       .Select(x => x.ProductItem.Image)
                                       .DistinctBy(x => x.ResourceUId)
                                       .ToList();
                await SessionService.InitLinkAsync(allIcc);
            }
            catch (Exception)
            {
            }

            IsInitialized = true;

            // A single item becomes the current managed item and the full presenter target. If its
            // photo is missing or not editable, the page enters selection mode for it.
            if (EditorDataItemsCount == 1)
            {
                CurrentManageItem = EditorData.Items[0];
                FullPresenterItemUId = EditorData.Items[0].UId;
                // Photo?.CanEdit != true covers both a null photo and CanEdit false.
                if (EditorData.Items[0].Photo == null || EditorData.Items[0].Photo?.CanEdit != true)
                {
                    await SetSelectionModeViewState(CurrentManageItem, true);
                    SinglePhotoProductAndNonPhotoLoaded = true;
                }
            }

            if (EditorData.Items.Count > 0)
            {
                // Renders the items before the background work below begins.
                await Task.Delay(10);
                await InvokeAsync(StateHasChanged);

                if (EditorData.Items.Any(item => item.Photo is { State: OrderResourcePhotoStates.UploadServerProcessing }))
                {
                    // Not awaited, so initialization finishes without waiting for server
                    // processing to resume.
                    Task.Factory.StartNew(async () =>
                    {
                        foreach (var editorStandardItem in EditorData.Items.Where(item => item.Photo is { State: OrderResourcePhotoStates.UploadServerProcessing }))
                        {
                            try
                            {
                                // The display briefly shows UploadStorage. The photo state is then
                                // set back to UploadServerProcessing so ServerItemProcessing
                                // starts from that state, and the display later follows whatever
                                // state it leaves.
                                editorStandardItem.DisplayItemsChange(OrderResourcePhotoStates.UploadStorage);
                                await Task.Delay(5);
                                await InvokeAsync(StateHasChanged);

                                editorStandardItem.Photo.State = OrderResourcePhotoStates.UploadServerProcessing;
                                // Each item runs in its own unawaited task, so items are processed
                                // concurrently.
                                Task.Run(async () =>
                                {
                                    await ServerItemProcessing(editorStandardItem);
                                    editorStandardItem.DisplayItemsChange(editorStandardItem.Photo.State);
                                    await InvokeAsync(StateHasChanged);
                                });
                            }
                            catch (Exception)
                            {
                            }
                        }
                    });
                }

                if (EditorData.Items.Any(item => item.Photo is { IsUploadError: true }))
                {
                    Task.Factory.StartNew(async () =>
                    {
                        // The filter is wider than the trigger. It also clears cancelled or
                        // deleted photos, but only when at least one upload error exists.
                        foreach (var editorStandardItem in EditorData.Items.Where(item => item.Photo is { IsUploadError: true } or { State: OrderResourcePhotoStates.Cancelled or OrderResourcePhotoStates.Deleted }))
                        {
                            await editorStandardItem.ClearData(false);
                        }
                    });
                }
            }
        }
        catch (Exception exception)
        {
            PtMpkLogger.Create("Editor advance - OnInitializedAsync - error", SessionService, "StandardEditorAdvancePage.OnInitializedAsync")
                       .Error("Unexpected exception - OnInitializeAsync", exception)
                       .Send();
            throw;
        }
    }
    protected override async Task RefreshChildRequest()
    {
        await RefreshInfo();
        await InvokeAsync(StateHasChanged);
    }
    protected override bool IsCurrentManageItemAvailable()
    {
        return CurrentManageItem != null;
    }
    /// <summary>
    /// Disposes the item's editor display entry (null is passed if none exists). The full presenter
    /// is reopened only when no other modal is showing.
    /// </summary>
    protected override async Task BringBackFullPresenterModalShow()
    {
        await CurrentManageItem.DisplayItemDispose(CurrentManageItem.DisplayItems.FirstOrDefault(x => x.Type == EditorStandardItem.DisplayItem.Types.Editor));

        if (CurrentModal == ModalViews.None)
        {
            CurrentModal = ModalViews.FullPresenter;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Example: with active price entries {start 1, price 10} and {start 5, price 8, promo 0}, a
    /// SetQuantity of 6 picks the last entry starting at or below 6. Promo 0 is ignored, giving 8,
    /// and options worth 2 make 10 per item, a set price of 60 and the text "6 x 10.00" plus the
    /// currency symbol. With no matching entry, MinimalPrice is used.
    /// </summary>
    protected override async Task RefreshInfo()
    {
        if(EditorData == null)
            return;
        try
        {
            // Used options come only from enabled option groups. When OptionCodes is empty the
            // previous CurrentDataUsedOptions is kept.
            if (!string.IsNullOrEmpty(EditorData.OptionCodes))
            {
                var optionsList = EditorData.OptionCodes.Split(",").Where(x => x != null).Select(x => x.RemoveWhitespace());
                CurrentDataUsedOptions = ProductShop.Options
                                                    .Where(x => x != null)
                                                    .Where(x => x.Enabled)
                                                    .SelectMany(x => x.Items.Where(i => i != null && optionsList.Contains(i.Code)))
                                                    .ToList();
            }

            CurrentDataItemsCount = EditorData.SetQuantity;
            var price = ProductShop.ActivePrices.LastOrDefault(x => x.StartQuantity <= EditorData.SetQuantity);
            var priceForMultipleFormat = price?.PromotionalPrice is not null and not 0 ? price.PromotionalPrice.Value : price?.Price ?? ProductShop.MinimalPrice;
            var measurementOption = 0M;

            if (!string.IsNullOrEmpty(EditorData.OptionCodes))
            {
                var optionsList = EditorData.OptionCodes.Split(",").Where(x => x != null).Select(x => x.RemoveWhitespace());
                // This price sum includes items from all option groups, enabled or not, and strips
                // whitespace on both sides of the comparison. Each option item counts once even if
                // its code repeats in OptionCodes.
                measurementOption = ProductShop.Options.SelectMany(x => x.Items)
                                               .Where(x => x != null && optionsList.Contains(x.Code.RemoveWhitespace()))
                                               .Sum(x => x.Price);
            }
            CurrentDataPricePerItem = priceForMultipleFormat + measurementOption;
            CurrentDataPriceSet = CurrentDataPricePerItem * CurrentDataItemsCount;
            CurrentDataPriceText = $"{CurrentDataItemsCount} x {CurrentDataPricePerItem.ToString("#,##0.00 " + SessionService.Shop.CurrencySymbol)}";
            CurrentDataItemsCountText = string.Format(Lng.ShopApp.EditorMultiProductPage.ItemsCount, CurrentDataPriceSet.ToString("#,##0.00 " + SessionService.Shop.CurrencySymbol));
        }
        catch (Exception exception)
        {
            PtMpkLogger.Create("Editor advance - RefreshInfo - error", SessionService, "StandardEditorAdvancePage.RefreshInfo")
                       .SetException(exception)
                       .Error("Unexpected exception - RefreshInfo", exception)
                       .Send();
        }
    }

    /// <summary>
    /// Does nothing until the full presenter and its photo options presenter exist.
    /// </summary>
    protected override async void HideFileInfoModal()
    {
        try
        {
            if (StandardEditorAdvanceFullPresenter != null && StandardEditorAdvanceFullPresenter.StandardEditorPhotoOptionsPresenter != null)
            {
                await StandardEditorAdvanceFullPresenter.StandardEditorPhotoOptionsPresenter.ModalFileInfoClose(true);
            }
        }
        catch (Exception exception)
        {
            PtMpkLogger.Create("Editor advance - HideFileInfoModal - error", SessionService, "StandardEditorAdvancePage.HideFileInfoModal")
                       .Error("Unexpected exception - HideFileInfoModal", exception)
                       .Send();
            throw;
        }
    }

    /// <summary>
    /// Same guard as HideFileInfoModal; it opens the file info modal instead of closing it.
    /// </summary>
    protected override async void ShowFileInfoModal()
    {
        try
        {
            if (StandardEditorAdvanceFullPresenter != null && StandardEditorAdvanceFullPresenter.StandardEditorPhotoOptionsPresenter != null)
            {
                await StandardEditorAdvanceFullPresenter.StandardEditorPhotoOptionsPresenter.ModalFileInfoShow(true);
            }
        }
        catch (Exception exception)
        {
            PtMpkLogger.Create("Editor advance - ShowFileInfoModal - error", SessionService, "StandardEditorAdvancePage.ShowFileInfoModal")
                       .Error("Unexpected exception - ShowFileInfoModal", exception)
                       .Send();
            throw;
        }
    }
}

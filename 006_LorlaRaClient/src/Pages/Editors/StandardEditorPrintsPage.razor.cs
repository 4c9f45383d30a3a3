/*
 * Turns the prints editor's uploaded photos into an order product and sets up the editor items
 * they come from. The web and native initializers wrap each picked file in an EditorStandardItem,
 * append it to EditorData.Items, refresh the UI and start auto-loading display elements. When an
 * upload finishes without photo errors, server processing starts for the displayed elements.
 * LocalUpdateMpkOrder takes a detached copy of the editor data, prices it, and inserts or replaces
 * the product and its resources in the order. CurrentSelectedElements links these steps: it limits
 * which items go into the order and blocks closing the editor.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using DorroLor.Communication;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Shared;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Editors.Components;


namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage> {

    #region Actions
    /// <summary>
    /// Returns the filtered copy, not editorData. On a new product, it writes the product UId back
    /// to the page's EditorData so the next call replaces that row instead of adding another.
    /// </summary>
    private async Task<EditorStandard> LocalUpdateMpkOrder(MpkOrder order, MpkProduct product, EditorStandard editorData) {
        try {
            
            Func<EditorStandardItem, bool> filterGoodAndUnchingedPrintFiles = x => x.Photo != null && (x.Photo.State == OrderResourcePhotoStates.OnServer || x.Photo.State == OrderResourcePhotoStates.OnStorage || x.Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail);
            // A count of zero or less lets every item through. Any positive count keeps only items
            // marked IsSelected.
            Func<EditorStandardItem, bool> filterByIsSelected =  x => CurrentSelectedElements <= 0 || x.IsSelected;
            // The JSON round trip builds new objects, so the order never holds references to the
            // live editor items or resources.
            var copyEditorData = JsonConvert.DeserializeObject<EditorStandard>(JsonConvert.SerializeObject(editorData));
            List<EditorStandardItem> copyEditorItems = JsonConvert.DeserializeObject<List<EditorStandardItem>>(JsonConvert.SerializeObject(editorData.Items.Where(filterGoodAndUnchingedPrintFiles).Where(filterByIsSelected).ToList()));
            copyEditorData.Items = copyEditorItems;
            List<OrderResource> copyEditorDataUsedResources = JsonConvert.DeserializeObject<List<OrderResource>>(JsonConvert.SerializeObject(editorData.UsedResources));
            copyEditorData.UsedResources = copyEditorDataUsedResources;

            // Prints is narrower than Items. An item in SuccessUploadThumbnail state stays in
            // Items and in Files but gets no PrintFile. A cropped print bills one file cost, and
            // other prints are billed by ProductHelper from the photo size in MB.
            OrderProduct orderStandardItem = new() {
                Editor = OrderProduct.EditorVersion.V3,
                ProductId = copyEditorData.ProductId,
                DownloadLocationUid = copyEditorData.DownloadLocationUid,
                ProductVersion = copyEditorData.ProductVersion,
                ThumbnailUrl = await SessionService.GetLinkAsync(product.Image, ResourceSize.File128),
                OptionCodes = copyEditorData.OptionCodes,
                OptionNames = copyEditorData.OptionNames,
                ProductName = copyEditorData.ProductName,
                EditorType = copyEditorData.EditorTypes,
                SetQuantity = copyEditorData.SetQuantity,
                OptionKeywords = copyEditorData.OptionKeywords,
                OutputType = product.OutputType,

                // Set the value of Prints using the Items from the filtered editor
                Prints = copyEditorData.Items.Where(x => x.Photo != null && (x.Photo.State == OrderResourcePhotoStates.OnStorage || x.Photo.State == OrderResourcePhotoStates.OnServer)).Select(x => new PrintFile { 
                    ResourceUId = x.Photo.UId,
                    Crop = x.Crop,
                    CropInfo = x.CropInfo,
                    Quantity = x.Quantity, 
                    Border = x.Border,
                    Effect = x.Effect,
                    IsAutoCrop = x.IsCropperAuto,
                    BorderSizeMm = product.BorderSizeMm,
                    CustomText = x.CustomText,
                    BillingFileCosts = x.Crop == Crop.Crop ? 1 : ProductHelper.GetBillingFileCost(product, x.Photo.SizeInMB)
                }).ToList()
            };

            // The tier is the last entry, in list order, whose StartQuantity is at most the total
            // quantity. With ActivePrices in ascending order at 1, 50 and 100, a total of 60 picks
            // the 50 tier.
            int allPhotosQuantity = orderStandardItem.Prints.Sum(x => x.Quantity);
            var price = product.ActivePrices.LastOrDefault(x => x.StartQuantity <= allPhotosQuantity);
            // If no tier matches, for example a total of 0 against a lowest StartQuantity of 1,
            // the base price stays 0.
            decimal basePrice = 0;
            if (price != null) {
                if (product.PromotedProduct) {
                    // A promoted product falls back to the normal price when its tier has no
                    // promotional price.
                    basePrice = price.PromotionalPrice ?? price.Price;
                } else {
                    basePrice = price.Price;
                }
            }
            decimal optionsPrice = 0;
            if (!string.IsNullOrEmpty(copyEditorData.OptionCodes)) {
                // Codes are matched exactly as split on commas, with no trimming. Each option item
                // whose Code is in the list adds its price once, even if the code is repeated in
                // the string.
                var optionsList = copyEditorData.OptionCodes.Split(",");
                optionsPrice = product.Options.SelectMany(x => x.Items).Where(x => optionsList.Contains(x.Code)).Sum(x => x.Price);

            } else {
                optionsPrice = 0;
            }
            orderStandardItem.BasePrice = basePrice;
            orderStandardItem.OptionsPrice = optionsPrice;

            // The UId is set before UpdateStatsAndTotals, so an edited product keeps its identity
            // in the order.
            if (copyEditorData.OrderProductUId.HasValue) {
                orderStandardItem.UId = copyEditorData.OrderProductUId.Value;
            }
            orderStandardItem.UpdateStatsAndTotals();

            if (copyEditorData.OrderProductUId.HasValue) {
                // Replacing at the found index keeps the row's position in the order. If no
                // product has that UId, FindIndex gives -1 and RemoveAt throws, which the catch
                // below logs and rethrows.
                var indexOfProductRow = order.Products.FindIndex(x => x.UId == copyEditorData.OrderProductUId);
                order.Products.RemoveAt(indexOfProductRow);
                order.Products.Insert(indexOfProductRow, orderStandardItem);
            } else {
                order.Products.Add(orderStandardItem);
                EditorData.OrderProductUId = orderStandardItem.UId;
            }

            // Update the Files with the UsedResources from the editor
            foreach (var editorDataUsedResource in copyEditorData.UsedResources) {
                // This is an upsert by UId: an unknown resource is appended, and a known one is
                // swapped in at its current position.
                var currentOrderResource = order.Files.FirstOrDefault(x => x.UId == editorDataUsedResource.UId);
                if (currentOrderResource == null) {
                    order.Files.Add(editorDataUsedResource);
                } else {
                    var indexOrderResource = order.Files.IndexOf(currentOrderResource);
                    order.Files.RemoveAt(indexOrderResource);
                    order.Files.Insert(indexOrderResource, editorDataUsedResource);
                }
            }

            // Update the Files with the General Items from the editor
            foreach (var singleProductPresenterModelItem in copyEditorData.Items.DistinctBy(x => x.UId).Select(x => PhotoPresenterModel.Create(x.Photo)).ToList()) {
                var currentOrderResource = order.Files.FirstOrDefault(x => x.UId == singleProductPresenterModelItem.UId);
                if (currentOrderResource == null) {
                    order.Files.Add(singleProductPresenterModelItem);
                } else {
                    var indexOrderResource = order.Files.IndexOf(currentOrderResource);
                    order.Files.RemoveAt(indexOrderResource);
                    order.Files.Insert(indexOrderResource, singleProductPresenterModelItem);
                }
            }

            return copyEditorData;
        } catch (Exception exc) {
            // The error is logged with its context and then rethrown, so callers still see the
            // failure.
            SessionService.SendLogError("StandardEditorPrintsPage.LocalUpdateMpkOrder -> throw an unexpected exception", exc);
            throw;
        }
    }

    /// <summary>
    /// Mobile gets Simple while the manage-all modal is open and Full otherwise. Every other
    /// environment gets Medium.
    /// </summary>
    public StandardEditorPrintsMiniPresenter.Modes GetMiniPresenterMode() {
        if (AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice.GetValueOrDefault()) {
            if (IsModalManageAllActive) {
                return StandardEditorPrintsMiniPresenter.Modes.Simple;
            }
            return StandardEditorPrintsMiniPresenter.Modes.Full;
        } 
        return StandardEditorPrintsMiniPresenter.Modes.Medium;
    }

    public async Task CloseEditor() {
        // While any element is selected, closing does nothing. Otherwise it navigates back first
        // and then clears the session's editor data.
        if (CurrentSelectedElements > 0) {
            return;
        }
        GoBack();
        SessionService.ClearEditorData();
    }
    
    #endregion


    #region UI

    protected override async Task TryAgainUpload() {
        // Retry re-runs preparation for the last upload source with true. With no known source, it
        // cancels the shared token, waits 200 ms for pending work to notice, and then deletes the
        // files.
        PhotosNotUploadInfoShopDisplay = false;
        if (LastUploadSource == LastUploadSources.WebInput) {
            await PrepareWebUpload(true);
        } else if (LastUploadSource == LastUploadSources.Native) {
            await PrepareNativeUpload(true);
        } else {
            CancellationTokenSource.Cancel(true);
            await Task.Delay(200);
            await DeleteFilesAfterCancelRequest();
        }
    }

    private bool IsClickedStartPrintsUpload { get; set; }

    /// <summary>
    /// Adds its own log item to UploadLog and moves the UI to Prepare before it reads any file.
    /// Cancellation is checked both before and after the items are created.
    /// </summary>
    protected override async Task InitializeWebFiles() {
        PtLogItem logItem = new PtLogItem($"Initialize files - Web", PtLogLevel.Info).SetSource(nameof(StandardEditorPrintsPage) + "." + nameof(InitializeWebFiles));
        UploadLog.AddInnerItem(logItem);
        try {
            var args = HandleWebFiles;
            await ManageUiState(StandardEditorBasePage.State.Prepare);

            if (CancellationTokenSource.IsCancellationRequested) {
                logItem.AddStep("User cancel operation");
                return;
            }

            List<IBrowserFile> browseFiles;
            // When only one file is allowed but several were picked, it asks for all of them and
            // keeps the first. Asking GetMultipleFiles for fewer files than were picked throws in
            // InputFileChangeEventArgs.
            if (args.FileCount > 1 && MaxFilesToSend == 1) {
                browseFiles = args.GetMultipleFiles(args.FileCount).Take(1).ToList();
            } else {
                browseFiles = args.GetMultipleFiles(MaxFilesToSend).ToList();
            }

            logItem.AddStep("Initialize - Start");
            foreach (var file in browseFiles) {
                // Each file gets a fresh item tied to the order's storage URI. The item is
                // configured as a print editor before the file is attached.
                EditorStandardItem editorItem = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, null);
                editorItem.SetPrintEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService);
                editorItem.SetWebBrowserFile(file, logItem);
                EditorData.Items.Add(editorItem);
            }
            logItem.AddStep("Initialize - End");
            if (CancellationTokenSource.IsCancellationRequested) {
                logItem.AddStep("User cancel operation");
                return;
            }

            // Re-renders before auto-loading display elements, so the new items exist in the UI
            // first.
            await InvokeAsync(StateHasChanged);
            await Task.Delay(5); // Pauza umoĹĽliwiająca synchronize UI
            ManageAutoLoadDisplayElementsInitializeIfNeed();

        } catch (Exception exc) {
            logItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", exc);
            throw;
        }
    }

    /// <summary>
    /// Follows the same steps as the web path but takes native photos. Here cancellation is checked
    /// before preparation and again only after the UI refresh.
    /// </summary>
    protected override async Task InitializeNativeFiles() {
        PtLogItem logItem = new PtLogItem($"Initialize files - Web", PtLogLevel.Info).SetSource(nameof(StandardEditorPrintsPage) + "." + nameof(InitializeNativeFiles));
        UploadLog.AddInnerItem(logItem);
        try {
            var args = HandleNativeFiles;
            await ManageUiState(StandardEditorBasePage.State.Prepare);

            if (CancellationTokenSource.IsCancellationRequested) {
                logItem.AddStep("User cancel operation");
                return;
            }

            List<Photo> browseFiles;
            // Apart from the single-file case, every native photo is kept, with no cap by
            // MaxFilesToSend.
            if (args.Count > 1 && MaxFilesToSend == 1) {
                browseFiles = args.Take(1).ToList();
            } else {
                browseFiles = args.ToList();
            }

            logItem.AddStep("Initialize - Start");
            foreach (var file in browseFiles) {
                EditorStandardItem editorItem = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, null);
                editorItem.SetPrintEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService);
                editorItem.SetNativeBrowserFile(file, logItem);
                EditorData.Items.Add(editorItem);
            }
            logItem.AddStep("Initialize - End");

            await InvokeAsync(StateHasChanged);
            await Task.Delay(5); // Pauza umoĹĽliwiająca synchronize UI
            ManageAutoLoadDisplayElementsInitializeIfNeed();
            
            if (CancellationTokenSource.IsCancellationRequested) {
                logItem.AddStep("User cancel operation");
                return;
            }

        } catch (Exception exc) {
            logItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", exc);
            throw;
        }
    }

    /// <summary>
    /// Hands the currently displayed element count to the overload without awaiting it.
    /// </summary>
    protected override async Task ServerProcessing() {
        ServerProcessing(CurrentDisplayedElements);
    }

    protected override async Task UploadFinish() {
        await base.UploadFinish();
        // Display elements are auto-loaded only when files were uploaded with a view.
        if (!FilesUploadWithoutView) {
            await ManageAutoLoadDisplayElementsInitializeIfNeed();
        }
        // Items without a photo are ignored. If no item has a photo, All returns true and server
        // processing still starts.
        var countOfLoaded = EditorData.Items.Where(x => x.Photo != null).All(x => !x.Photo.IsUploadError);
        if (countOfLoaded) {
            ServerProcessing(CurrentDisplayedElements);
        }
    }

    private async Task OnRefreshServerProcessing(EditorStandardItem item) {

        // Items that have no photo cannot be reprocessed.
        if (item.Photo == null) {
            return;
        }

        // The state is reset to OnStorage and the display refreshed before reprocessing. The 10 ms
        // delay gives the UI a chance to show that state.
        item.Photo.State = OrderResourcePhotoStates.OnStorage;
        item.DisplayItemsChange(OrderResourcePhotoStates.OnStorage);
        item.DisplayItemsRefreshUi();
        await Task.Delay(10);
        
        // The callbacks re-render on progress, ignore errors, and refresh the info panel.
        await item.ServerProcessing(FileApiService, FileApiJavaScriptService,SessionService, async () => {
            await InvokeAsync(StateHasChanged);
        }, async (errorArgs) => {
        }, () => {
            RefreshInfo();
        }, async () => {
            // ignored
        });


    }

    #endregion


   
    #region Display Elements

    /// <summary>
    /// Controls which items LocalUpdateMpkOrder keeps and whether CloseEditor may leave.
    /// </summary>
    private int CurrentSelectedElements { get; set; }
    /// <summary>
    /// Passed to ServerProcessing as the number of elements to process.
    /// </summary>
    private int CurrentDisplayedElements { get; set; }

    /// <summary>
    /// Page size when more elements are displayed: 5 on mobile devices, 10 elsewhere.
    /// </summary>
    private int DisplayElementPage {
        get {
            if (AppEnvironment.IsMobileDevice.GetValueOrDefault()) {
                return 5;
            }

            return 10;
        }
    }

    /// <summary>
    /// Number of elements shown at first: 5 on mobile devices, 20 elsewhere.
    /// </summary>
    private int DisplayStartElementPage {
        get {
            if (AppEnvironment.IsMobileDevice.GetValueOrDefault()) {
                return 5;
            }

            return 20;
        }
    }

    private bool IsObserverDisplayElementSet { get; set; }
    private string IdElementToAutoLoadDisplayElements { get; set; }
    private DotNetObjectReference<StandardEditorPrintsPage> dotNetReferencePrintsPage { get; set; }

   

    #endregion
    
}

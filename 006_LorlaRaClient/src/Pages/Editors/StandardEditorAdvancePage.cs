/*
 * Handles the upload actions of the advance standard editor page. It cancels uploads for the whole
 * page or for one item, clears an item and recomputes the UI state, and retries an upload from its
 * last source. It also assigns files picked in the browser to empty editor positions, and builds
 * an order product from a deep copy of the editor data, then merges that product into an MpkOrder.
 * These methods share EditorData, the page-wide CancellationTokenSource, the upload counters and
 * CurrentManageItem. The cancel and delete handlers save EditorData back through SessionService in
 * their finally blocks.
 */
using Microsoft.AspNetCore.Components.Forms;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Services;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;



namespace LorlaRa.Client.Pages.Editors;



public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
    /// <summary>
    /// The name this page's log entries start their source with.
    /// </summary>
    private const string DebugSource = nameof(StandardEditorAdvancePage);

    /// <summary>
    /// With no item, cancels the page-wide token, re-renders and moves the UI to Cancelled. With an
    /// item, cancels only that item's own token and marks the item cancelled.
    /// </summary>
    private async Task CancelUploadClick(EditorStandardItem itemToCancel = null)
    {
        try
        {
            if (itemToCancel == null)
            {
                CancellationTokenSource.Cancel(true);
                await InvokeAsync(StateHasChanged);
                await ManageUiState(State.Cancelled);

                return;
            }

            itemToCancel.CancellationTokenSource.Cancel(true);
            itemToCancel.DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
            // Both pending counters drop by one for each cancelled item, and no lower bound is
            // checked here.
            CurrentFilesToUpload--;
            CurrentThumbnailsFilesToUpload--;
        }
        catch (Exception unhandledException)
        {
            PtMpkLogger
                .Create("Editor advance - CancelUploadClick - Error", SessionService, $"{DebugSource}.CancelUploadClick")
                .Error("Unexpected exception - CancelUploadClick", unhandledException)
                .Send();

            // The error is logged and then rethrown, so the caller still sees the failure.
            throw;
        }
        finally
        {
            // Runs on every path, including the early return and a rethrow, so the saved session
            // data matches what the page shows.
            await SessionService.UpdateEditorStandardData(EditorData);
        }
    }

    private async Task DeleteClick(EditorStandardItem itemToCancel)
    {
        try
        {
            // Once the item's data is cleared, the UI state is chosen by priority. Any upload
            // error beats any cancelled upload, and otherwise the state is Prepare. For example,
            // one errored photo and one cancelled photo give Errors.
            await itemToCancel.ClearData();

            await InvokeAsync(StateHasChanged);
            if (EditorData.Items.Where(x => x.Photo != null).Any(x => x.Photo.IsUploadError))
            {
                await ManageUiState(State.Errors);
            }
            else if (EditorData.Items.Where(x => x.Photo != null).Any(x => x.Photo.IsUploadCancelled))
            {
                await ManageUiState(State.Cancelled);
            }
            else
            {
                await ManageUiState(State.Prepare);
            }


            // When no position holds a photo any more, selection mode is switched off.
            if (EditorData.Items.All(x => x.Photo == null))
            {
                await SetSelectionModeViewState(null, false);
            }
        }
        catch (Exception unhandledException)
        {
            PtMpkLogger
                .Create("Editor advance - DeleteClick - Error", SessionService, $"{DebugSource}.DeleteClick")
                .Error("Unexpected exception - DeleteClick", unhandledException)
                .Send();

            throw;
        }
        finally
        {
            await SessionService.UpdateEditorStandardData(EditorData);
        }
    }

    /// <summary>
    /// Update or add order to database
    /// </summary>
    private async Task<EditorStandard> LocalUpdateMpkOrder(MpkOrder order, MpkProduct product, EditorStandard editorData)
    {
        try
        {
            // The JSON round trip builds new objects, so the product and the returned copy share
            // no instances with editorData. Items and UsedResources are copied the same way and
            // assigned to the copy.
            var copyEditorData = JsonConvert.DeserializeObject<EditorStandard>
                (JsonConvert.SerializeObject(editorData));

            var copyItems = JsonConvert.DeserializeObject<List<EditorStandardItem>>
                (JsonConvert.SerializeObject(editorData.Items));

            copyEditorData.Items = copyItems;


            var usedFiles = JsonConvert.DeserializeObject<List<OrderResource>>
                (JsonConvert.SerializeObject(editorData.UsedResources));

            copyEditorData.UsedResources = usedFiles;



            // The V3 product takes its thumbnail from the product image at the File128 size.
            var orderProduct = new OrderProduct
            {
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
            };


            // Adds one page with one file for each editor item, in item order, so empty positions
            // still get a page.
            foreach (var editorDataItem in copyEditorData.Items)
            {
                var page = new MelnoLia.CosmosDb.Model.Mpk.Page();
                orderProduct.Pages.Add(page);

                var pageFile = new PageFile
                {
                    Crop = editorDataItem.Crop,
                    CropInfo = editorDataItem.CropInfo,
                    Border = editorDataItem.Border,
                    Effect = editorDataItem.Effect,
                    IsAutoCrop = editorDataItem.IsCropperAuto,
                    BorderSizeMm = product.BorderSizeMm,
                    CustomText = editorDataItem.CustomText,
                    MultiPositionName = editorDataItem.ProductItem.NameInFile,
                };


                // Only photos already on the server get a resource id and a billing cost.
                // Crop.Crop always costs 1; any other crop takes its cost from the photo size in
                // MB.
                if (editorDataItem.Photo is { State: OrderResourcePhotoStates.OnServer })
                {
                    pageFile.ResourceUId = editorDataItem.Photo.UId;
                    pageFile.BillingFileCosts = editorDataItem.Crop == Crop.Crop
                        ? 1
                        : ProductHelper.GetBillingFileCost(product, editorDataItem.Photo.SizeInMB);
                }

                page.Files.Add(pageFile);
            }


            // Takes the last active price whose StartQuantity is at or below SetQuantity, so the
            // list order decides the tier. With tiers starting at 1, 10 and 50 in that order and a
            // SetQuantity of 20, the tier at 10 is used. The promotional price applies only when
            // the product is promoted and that price has a value. With no matching tier, the base
            // price stays 0.
            var price = product.ActivePrices.LastOrDefault(x => x.StartQuantity <= editorData.SetQuantity);
            var basePrice = decimal.Zero;
            if (price != null)
            {
                basePrice = product.PromotedProduct && price.PromotionalPrice.HasValue ? price.PromotionalPrice.Value : price.Price;
            }


            var optionsPrice = decimal.Zero;
            if (!string.IsNullOrEmpty(editorData.OptionCodes))
            {
                // OptionCodes is comma separated, and the prices of matching items across all
                // options are summed. For example, "A,B" with A at 2.00 and B at 3.50 gives 5.50.
                var optionsList = editorData.OptionCodes.Split(",");
                optionsPrice = product.Options.SelectMany(x => x.Items).Where(x => optionsList.Contains(x.Code)).Sum(x => x.Price);
            }

            orderProduct.BasePrice = basePrice;
            orderProduct.OptionsPrice = optionsPrice;

            // Reusing the existing UId lets the replacement below be found under the same id.
            if (editorData.OrderProductUId.HasValue)
            {
                orderProduct.UId = editorData.OrderProductUId.Value;
            }

            // Totals are computed only after the pages and both prices are set.
            orderProduct.UpdateStatsAndTotals();

            // An existing product is replaced at its own index, so the order of products is kept.
            // A new product is appended instead.
            if (copyEditorData.OrderProductUId != null)
            {
                var index = order.Products.FindIndex(x => x.UId == copyEditorData.OrderProductUId);
                order.Products.RemoveAt(index);
                order.Products.Insert(index, orderProduct);
            }
            else
            {
                order.Products.Add(orderProduct);
            }

            // Used resources and the photos of distinct items are added to order.Files only when
            // their UId is not there yet.
            foreach (var editorDataUsedResource in copyEditorData.UsedResources)
            {
                var isExistResource = order.Files.Any(x => x.UId == editorDataUsedResource.UId);
                if (!isExistResource)
                {
                    order.Files.Add(editorDataUsedResource);
                }
            }


            foreach (var singleProductPresenterModelItem in copyEditorData.Items.DistinctBy(x => x.UId)
                         .Where(x => x.Photo != null).Select(x => PhotoPresenterModel.Create(x.Photo)).ToList())
            {
                var isExistResource =
                    order.Files.Any(x => x.UId == singleProductPresenterModelItem.UId);
                if (!isExistResource)
                {
                    order.Files.Add(singleProductPresenterModelItem);
                }
            }

            // The copy is returned, not editorData.
            return copyEditorData;
        }
        catch (Exception unhandledException)
        {
            PtMpkLogger
                .Create("Editor advance - LocalUpdateMpkOrder - Error", SessionService, $"{DebugSource}.LocalUpdateMpkOrder")
                .Error("Unexpected exception - LocalUpdateMpkOrder", unhandledException)
                .Send();

            throw;
        }
    }

    /// <summary>
    /// Photos for this editor go through the multi upload; the prints upload of the base page
    /// starts it the same way.
    /// </summary>
    protected override Task StartPrintsUpload(InputFileChangeEventArgs? argsWeb, List<Photo>? argsNative, bool ignoreQuestion)
    {
        return StartMultiUpload(argsWeb, argsNative);
    }

    /// <summary>
    /// Try again upload from last source
    /// </summary>
    protected override async Task TryAgainUpload()
    {
        // A retry re-runs the preparation for the source that was used last.
        if (LastUploadSource == LastUploadSources.WebInput)
        {
            await PrepareWebUpload(true);
        }

        else if (LastUploadSource == LastUploadSources.Native)
        {
            await PrepareNativeUpload(true);
        }

        else
        {
            // Cancel current task
            CancellationTokenSource.Cancel();

            // With no known source there is nothing to retry, so the page-wide token is cancelled
            // and the files of the request are removed.
            await DeleteFilesAfterCancelRequest();
        }
    }

    /// <summary>
    /// First load files from user
    /// </summary>
    protected override async Task InitializeWebFiles()
    {
        // This log item is nested into UploadLog and switches to error level if an exception
        // escapes.
        var logItem = new PtLogItem("Initialize files - Web", PtLogLevel.Info)
            .SetSource($"{DebugSource}.InitializeWebFiles");
        UploadLog.AddInnerItem(logItem);

        try
        {
            await ManageUiState(State.Prepare);


            var handleWebFiles = HandleWebFiles;
            // Stops before reading any file if the user has already cancelled.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                logItem.AddStep("User cancel operation");
                return;
            }

            // GetMultipleFiles throws when more files are picked than its maximum allows. So when
            // only one file is allowed but several are picked, all of them are requested and the
            // first one is kept.
            var browserFiles = handleWebFiles.FileCount > 1 && MaxFilesToSend == 1
                ? handleWebFiles.GetMultipleFiles(handleWebFiles.FileCount).Take(1).ToList()
                : handleWebFiles.GetMultipleFiles(MaxFilesToSend).ToList();

            logItem.AddStep("Initialize - Start");

            // Drops the web and native handles of photos from earlier selections, so only the new
            // batch holds handles.
            foreach (var editorStandard in EditorData.Items)
            {
                if (editorStandard.Photo != null)
                {
                    editorStandard.Photo.WebFileHandle = null;
                    editorStandard.Photo.NativeFileHandle = null;
                }
            }


            // When a specific item is targeted and the limit is 0, the limit is raised to 1 so
            // that one file can be taken.
            if (CurrentManageItem != null && SelectionImageLimit == 0) SelectionImageLimit = 1;

            var notInEditorPositionCount = EditorData.Items.Count(p => p.Photo == null);
            // A limit above 1 is replaced by the number of empty positions. For example, with 4
            // positions, 1 of them filled, a limit of 5 and 6 picked files, 3 files are taken.
            var availableFiles = browserFiles.Take(SelectionImageLimit > 1 ? notInEditorPositionCount : SelectionImageLimit).ToList();

            // The search starts just after the targeted item, or at the first position.
            var indexToNextUpload = CurrentManageItem != null ? EditorData.Items.IndexOf(CurrentManageItem) + 1 : 0;
            EditorStandardItem? tempItem = null;

            foreach (var browserFile in availableFiles)
            {
                //this is one selected items
                if (CurrentManageItem != null)
                {
                    tempItem = CurrentManageItem;

                    //reset manage item to default if we upload single file on single editor position
                    if (EditorDataItemsCount != 1) CurrentManageItem = null;
                }
                else if (indexToNextUpload <= EditorDataItemsCount - 1)
                {
                    //this is multi change - we need to seek for next empty spot in editor collection
                    for (var i = indexToNextUpload; i < EditorData.Items.Count; i++)
                    {
                        // Scans for the first empty position and moves the start index past it. If
                        // no position is empty, tempItem stays on the last scanned item, which has
                        // a photo, and the check below skips it.
                        tempItem = EditorData.Items[i];
                        if (tempItem.Photo == null)
                        {
                            indexToNextUpload = i + 1;
                            break;
                        }
                    }
                }

                //if there is next item we set that value to current
                if (tempItem != null)
                {
                    // The editor must be set on the item before the browser file is attached.
                    if (tempItem?.Photo == null)
                    {
                        tempItem.DisplayItemsClearImageUrl();
                        tempItem.SetAdvanceEditor(JsRuntime, ProductShop, EditorData.EditorTypes,
                            CancellationTokenSource, SessionService);

                        tempItem.SetWebBrowserFile(browserFile, logItem);

                        if (EditorDataItemsCount == 1)
                        {
                            // We need to update UI because rest of the actions are long
                            await InvokeAsync(StateHasChanged);
                        }
                    }
                }
            }


            logItem.AddStep("Initialize - End");

            // Re-renders first, then refreshes the items collection.
            await InvokeAsync(StateHasChanged);

            // Update editor items collection
            EditorData.RefreshItemsUi();

            // A cancel that arrives during assignment is only logged here, because the files are
            // already attached.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                logItem.AddStep("User cancel operation");
                return;
            }
        }
        catch (Exception unhandledException)
        {
            logItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", unhandledException);
            throw;
        }
    }
}

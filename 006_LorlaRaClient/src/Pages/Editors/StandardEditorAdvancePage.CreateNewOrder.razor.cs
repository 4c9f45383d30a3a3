/*
 * Prepares the advanced standard editor's image list when a new order is created, for both
 * ordinary prints and postcards. Every route puts the same config and product segments ahead of a
 * sub-path, so each of these sub-pages reaches this page. The method first checks the product. For
 * prints it then loads the image URLs from the editor service. For postcards it polls the
 * face-editor flags for the front and back and starts face detection. Next it resets those flags,
 * may open the first image, and picks reduced or source file data for the selected image by
 * comparing its DPI with a threshold. It ends by re-rendering or by navigating to the basket.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Interfaces;


namespace LorlaRa.Client.Pages.Editors
{
    // NativeModalPhotoSelectAlbumIndex must parse as an int for the album routes to match;
    // ProductFriendlyId has the same constraint on every route.
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/pp")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/tc")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyOrder")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice/Album")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyOrder")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice/Album")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Error")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FileAccessError")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/TransformationInfo")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/DeleteAllQuestion")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll/DeleteAllQuestion")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll/TransformationInfo")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Validation")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Options")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/file-info")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/pp")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/tc")]

    public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
    {
        // When redirectToBasket is true, the method ends by navigating to the basket after a short
        // delay instead of only re-rendering.
        public async Task InitStandardListForCreateNewOrder(bool redirectToBasket)
        {
            var isAfterExceptionTry = false;
            // A failed product check stops the method before the list, the flags or the navigation
            // are touched.
            if (!await CheckProduct())
            {
                return;
            }
            if (CallFrom != Constants.UC_PostCard)
            {

                // The product group's setting picks center-cropped URLs. A video extension among
                // the product's file types picks the variant that also returns videos.
                if (StandardEditorService.GetEditorStandard().CurrentProductGroup.CenterCropThumbnails())
                {
                    TempImageUrls = Product.FileTypes.Contains(Constants.VideoFileExtension) ?
                        (await StandardEditorService.GetImagesAndVideoCenterCropUrl(Constants.StandardPhotoEditorGeneratedEvents.InitStandardListForCreateNewOrder)) : (await StandardEditorService.GetImagesCenterCropUrl(Constants.StandardPhotoEditorGeneratedEvents.InitStandardListForCreateNewOrder));
                    StateHasChanged();
                }
                else
                {
                    TempImageUrls = Product.FileTypes.Contains(Constants.VideoFileExtension) ?
                        (await StandardEditorService.GetImagesAndVideoUrl(Constants.StandardPhotoEditorGeneratedEvents.InitStandardListForCreateNewOrder)) : (await StandardEditorService.GetImagesUrl(Constants.StandardPhotoEditorGeneratedEvents.InitStandardListForCreateNewOrder));
                }
            }

            if (CallFrom != Constants.UC_PostCard)
            {
                // Only prints take the default print count here; postcards keep their current
                // PostcardPrints value.
                PostcardPrints = (int)DefaultPrints;
            }
            else
            {
                // Coming from a face upload skips all three wait loops but still resets the flags
                // below.
                if (!_fromAddFaceUpload)
                {
                    // One counter serves all three loops, so together they wait at most 100 steps
                    // of 50 ms, about 5 seconds in total. For example, if the front wait uses 60
                    // steps, the back wait has at most 40 left. Every 20 steps (about 1 second)
                    // the UI is re-rendered.
                    var counter = 0;
                    while (counter < 100 && !Constants.FaceEditorPostcardFrontReady && !Constants.FaceEditorPostcardFrontCancelled)
                    {
                        await Task.Delay(50);
                        counter++;
                        if (counter % 20 == 0)
                        {
                            StateHasChanged();
                        }
                    }
                    // The detection task is discarded rather than awaited, so the back-side wait
                    // runs while front detection is still going.
                    _ = FaceDetectFronPostcard();
                    while (counter < 100 && !Constants.FaceEditorPostcardBackReady && !Constants.FaceEditorPostcardBackCancelled)
                    {
                        await Task.Delay(50);
                        counter++;
                        if (counter % 20 == 0)
                        {
                            StateHasChanged();
                        }
                    }
                    _ = FaceDetectBackPostcard();

                    // This timestamp starts a second limit of 5 seconds (5 × TicksPerSecond ticks)
                    // for the final loop, on top of the shared counter.
                    var faceDetectEnd = DateTime.UtcNow;

                    bool fimished = false;
                    while (counter < 100 && !fimished)
                    {
                        await Task.Delay(50);
                        counter++;
                        // The loop is finished when detection has stopped and both sides are
                        // ready, or when either side was cancelled; it is also finished once the 5
                        // seconds have passed, whether detection is running or not.
                        fimished = (!IsFaceDetecting && ((Constants.FaceEditorPostcardFrontReady && Constants.FaceEditorPostcardBackReady) || Constants.FaceEditorPostcardFrontCancelled || Constants.FaceEditorPostcardBackCancelled) || ((DateTime.UtcNow.Ticks - faceDetectEnd.Ticks) > TimeSpan.TicksPerSecond * 5));

                        if (counter % 20 == 0)
                        {
                            StateHasChanged();
                        }
                    }
                }
                // After reloading the constants, both sides are marked not ready and cancelled, so
                // the wait conditions above read as finished until something sets these flags
                // again.
                Constants = ConstantsProvider.GetConstants();
                Constants.FaceEditorPostcardFrontReady = false;
                Constants.FaceEditorPostcardFrontCancelled = true;
                Constants.FaceEditorPostcardBackReady = false;
                Constants.FaceEditorPostcardBackCancelled = true;
                _fromAddFaceUpload = false;
            }
            // A postcard, or an all-file product with exactly one image, opens the first image
            // automatically.
            if (CallFrom == Constants.UC_PostCard || (TempImageUrls.Count == 1 && Product.IsAllFile))
            {
                ImageClick(0);
            }
            if (!Product.IsAllFile || CallFrom == Constants.UC_PostCard)
            {
                var product = await MpkService.ProductServices.Get(ProductModel.ProductFriendlyId);
                var mdItem = ProductModel.ValidationProposals?.FirstOrDefault(z => z.ValidationPartName == Constants.MinDpiProposal);
                var resoItem = ProductModel.ValidationProposals?.FirstOrDefault(z => z.ValidationPartName == Constants.ResolutionProposal);
                var mdTreashhold = mdItem is not null ? ProductModel.MinDpiLimitProposalTresholds.FirstOrDefault(m => m.Label == mdItem.TresholdLabel)?.Treshold : ProductModel.ImageMinDpi;
                // Without a matching proposal, the threshold comes from ResoLockPercent. A
                // fraction between 0 and 1 becomes 100 - p*100 (0.25 gives 75). A value of 1 or
                // more is used as is (80 gives 80). Zero or less gives null, which turns off the
                // reduced-file branch. An unmatched proposal label also gives null.
                var resTreashhold = resoItem is not null ? ProductModel.ResolutionProposalTresholds.FirstOrDefault(m => m.Label == resoItem.TresholdLabel)?.Treshold : (ProductModel.ResoLockPercent < 1 && ProductModel.ResoLockPercent > 0 ? (double)(100 - (ProductModel.ResoLockPercent * 100)) : (ProductModel.ResoLockPercent >= 1 ? (double)ProductModel.ResoLockPercent : null));

                // SelectedImage indexes MyOrderList; when the image has no DPI, both file-choice
                // branches are skipped.
                var dpi = StandardEditorService.EditorStandard.MyOrderList[SelectedImage].ImageDpi;
                if (dpi != null)
                {
                    // The reduced file is used only when the product has a resolution limit and
                    // the DPI is at or below the threshold; for example, DPI 70 against threshold
                    // 75 takes this branch. The config switch defaults to true when it is absent.
                    if (product.Product.ResolutionLimit && resTreashhold != null && ((double)dpi <= resTreashhold) && (config.GetValue(Constants.FileReductionOperatesConfigProperty, true)))
                    {
                        var reducedTargetPath = StandardEditorService.EditorStandard.MyOrderList[SelectedImage].FileReducedTargetPath;
                        if (reducedTargetPath != null)
                        {

                            // A missing reduced file clears every picture and cancels the request,
                            // returning before any navigation.
                            if (!File.Exists(reducedTargetPath))
                            {
                                await https.CleanAllPictures();
                                CancelationRequest();
                                return;
                            }
                            StandardEditorService.EditorStandard.MyOrderList[SelectedImage].SelectedFileType = Constants.SelectedFileType_Reduced;
                            // The whole reduced file is read into memory; the other pictures are
                            // then cleared, keeping only the selected one.
                            StandardEditorService.EditorStandard.MyOrderList[SelectedImage].SourceData = new MemoryStream(await File.ReadAllBytesAsync(reducedTargetPath));
                            await https.CleanAllPicturesExceptLastImage2(SelectedImage);

                        }
                    }
                    else
                    {
                        var sourceData = StandardEditorService.EditorStandard.MyOrderList[SelectedImage].SourceData;

                        // Only an empty, non-null stream is reloaded from the source path; a null
                        // stream is left as it is.
                        if (sourceData != null && sourceData.Length == 0)
                        {
                            StandardEditorService.EditorStandard.MyOrderList[SelectedImage].SourceData = new MemoryStream(await File.ReadAllBytesAsync(StandardEditorService.EditorStandard.MyOrderList[SelectedImage].FileSourcePath));
                        }
                        await https.CleanAllPicturesExceptLastImage2(SelectedImage);
                        // The selected image is marked and set to use its source file, after the
                        // other pictures have been cleared.
                        StandardEditorService.EditorStandard.MyOrderList[SelectedImage].SelectedImage = true;
                        StandardEditorService.EditorStandard.MyOrderList[SelectedImage].SelectedFileType = Constants.SelectedFileType_Source;
                    }
                }
            }
            if (redirectToBasket)
            {
                // The render goes through InvokeAsync, and 500 ms pass before navigation. Products
                // without payment go to the basket's finish path instead.
                await InvokeAsync(() => StateHasChanged());
                await Task.Delay(500);
                NavManager.NavigateTo(Product.HasPayment ? $"{Product.ClientName}/basket" : $"{Product.ClientName}/basket/finish");
                return;
            }
            // Re-renders when the method stays on the editor page.
            StateHasChanged();
        }

    }
}

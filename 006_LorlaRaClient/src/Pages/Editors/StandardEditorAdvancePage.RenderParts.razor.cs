/*
 * Supplies the advance editor page's event handlers and the render methods for its upload status
 * text, error block, option and price presenters, full presenter, photo-source presenter, file
 * dialog and albums modal. Small handlers pass button and modal-close events to shared page
 * methods such as ModalOptionAndPriceShow, CancelUploadClick, TryAgainUpload and
 * DeleteFilesAfterCancelRequest. The render methods read page state such as EditorData,
 * CurrentState, ModalCacheOptions, ProductShop and the upload counters. Child-component callbacks
 * write values back into fields like CurrentManageItem, so the next render passes the updated
 * values down. Each builder call uses a fixed literal sequence number, and Blazor's diff relies on
 * these staying constant for each call site.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using LorlaRa.Shared.Localization;
using System;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using MelnoLia.CosmosDb.Model.Mpk;
using ZXing.Net.Maui;
using LorlaRa.Client.Components;
using MelnoLia.BlazorComponents;
using LorlaRa.Client.Pages.Editors.Components;
using LorlaRa.Client.Pages.PhotoBrowser;
using System.Net.NetworkInformation;
using LorlaRa.Client.Interfaces;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
    /// <summary>
    /// Holds the page's Type object in a static field, so it can be read without an instance.
    /// </summary>
    public static readonly Type StaticType = typeof(StandardEditorAdvancePage);

    /// <summary>
    /// The options, prices and combined close handlers all call ModalOptionAndPriceShow(false), so
    /// closing any of them hides the same modal.
    /// </summary>
    private void OnOptionAndPriceClose()
    {
        this.ModalOptionAndPriceShow(false);
    }

    private void OnPricesClose()
    {
        this.ModalOptionAndPriceShow(false);
    }

    private void OnOptionsClose()
    {
        this.ModalOptionAndPriceShow(false);
    }

    /// <summary>
    /// Closing the selection mode view navigates back through GoBack instead of only hiding a
    /// modal.
    /// </summary>
    private Task OnSelectionModeViewClose()
    {
        return GoBack();
    }

    /// <summary>
    /// Starts a multi-upload from the chosen files, with null as the second argument.
    /// </summary>
    private async Task OnInputFilesChanged(InputFileChangeEventArgs args) => await StartMultiUpload(args, null);

    /// <summary>
    /// Reference-capture setter: casts the captured component to InputFile and stores it in
    /// refFileInput. Any other component type throws InvalidCastException here.
    /// </summary>
    private void refFileInput_Changed(
        object __value)

    {
        refFileInput =(Microsoft.AspNetCore.Components.Forms.InputFile) __value;
    }

    /// <summary>
    /// Passes a null item, whereas the full presenter's OnSelectPhoto passes the photo the user
    /// chose.
    /// </summary>
    private Task SelectAllClick()
    {
        return this.SetSelectionModeViewState((EditorStandardItem)null, false);
    }

    /// <summary>
    /// The album id from the modal is ignored; only RefreshInfo runs.
    /// </summary>
    private Task OnModalAlbumSelected(int args)
    {
        return this.RefreshInfo();
    }

    /// <summary>
    /// Binding setter that writes the chosen quantity straight into EditorData.SetQuantity.
    /// </summary>
    private void SetQuantity_Changed(
        int __value)
    {
        EditorData.SetQuantity = __value;
    }

    private Task AddToBasketClick()
    {
        // Calls the overload as a first attempt (not a retry after an exception) and asks it to
        // redirect to the basket.
        return this.AddToBasketClick(isAfterExceptionTry: false, redirectToBasket: true);
    }

    private Task CancelUploadClick()
    {
        // A null item is passed here, while the full presenter passes the specific item being
        // cancelled.
        return CancelUploadClick(null);
    }

    private void RenderBottomStatePrepare(RenderTreeBuilder builder)
    {
        builder.OpenElement(156, "span");
        builder.AddAttribute(157, "class", "ptl-text-big");
        builder.AddAttribute(158, "b-x93mdahcrb");
        builder.AddContent(159, Lng.ShopApp.EditorMultiProductPage.BottomState_Prepare);
        builder.CloseElement();
    }

    private void RenderBottomStateThumbnails(RenderTreeBuilder builder)
    {
        builder.OpenElement(161, "span");
        builder.AddAttribute(162, "class", "ptl-text-big ptl-upload-info");
        builder.AddAttribute(163, "b-x93mdahcrb");
        // Argument {0} is the number of thumbnails now uploading and {1} is the number to upload.
        // If the resource were "{0} of {1}", the values 3 and 10 would render "3 of 10".
        builder.AddContent(164, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Thumbnails, CurrentThumbnailsFilesUploading, CurrentThumbnailsFilesToUpload));
        builder.CloseElement();
    }

    private Task CancelThumbnailsUploadClick()
    {
        // Cancelling thumbnails uses the same null-item cancel path as cancelling the main upload.
        return CancelUploadClick(null);
    }

    private void RenderBottomStateUploading(RenderTreeBuilder builder)
    {
        builder.OpenElement(173, "span");
        builder.AddAttribute(174, "class", "ptl-text-big");
        builder.AddAttribute(175, "b-x93mdahcrb");
        builder.AddContent(176, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Uploading, CurrentFilesUploading, CurrentFilesToUpload));
        builder.CloseElement();
    }

    private Task StoppedDeleteFilesClick()
    {
        // The stopped and failed states share the same delete and retry actions.
        return DeleteFilesAfterCancelRequest();
    }

    private Task StoppedTryAgainClick()
    {
        return TryAgainUpload();
    }

    private void RenderBottomStateStopped(RenderTreeBuilder builder)
    {
        builder.OpenElement(187, "span");
        builder.AddAttribute(188, "class", "ptl-text-big");
        builder.AddAttribute(189, "b-x93mdahcrb");
        // Where drops items without a Photo before Count reads its properties. For example, 5
        // items where 2 have no photo, 2 have a cancelled photo with a file handle and 1 has a
        // cancelled photo without one give a count of 2.
        builder.AddContent(190, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Stopped,
            EditorData.Items
                .Where(x => x.Photo is not null)
                .Count(x => x.Photo.FileHandleExists && x.Photo.State == OrderResourcePhotoStates.Cancelled)));
        builder.CloseElement();
    }

    private Task FailedDeleteFilesClick()
    {
        return DeleteFilesAfterCancelRequest();
    }

    private Task FailedTryAgainClick()
    {
        return TryAgainUpload();
    }

    private void RenderBottomStateFailed(RenderTreeBuilder builder)
    {
        builder.OpenElement(201, "span");
        builder.AddAttribute(202, "class", "ptl-text-big");
        builder.AddAttribute(203, "b-x93mdahcrb");
        // Also counts photos with IsUploadError, so for the same items this number is never below
        // the stopped count.
        builder.AddContent(204, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Failed,
            EditorData.Items
                .Where(x => x.Photo is not null)
                .Count(x => x.Photo.FileHandleExists && (x.Photo.State == OrderResourcePhotoStates.Cancelled || x.Photo.IsUploadError))));
        builder.CloseElement();
    }

    /// <summary>
    /// Stacks a title span and a details span in a flex column. The markup between them is only
    /// whitespace.
    /// </summary>
    private void RenderFileAccessError(RenderTreeBuilder builder)
    {
        builder.OpenElement(211, "div");
        builder.AddAttribute(212, "class", "d-flex flex-column");
        builder.AddAttribute(213, "b-x93mdahcrb");
        builder.OpenElement(214, "span");
        builder.AddAttribute(215, "class", "ptl-validation-text-item-title");
        builder.AddAttribute(216, "b-x93mdahcrb");
        builder.AddContent(217, Lng.ShopApp.EditorMultiProductPage.ErrorFileAccessTitle);
        builder.CloseElement();
        builder.AddMarkupContent(218, "\r\n            ");
        builder.OpenElement(219, "span");
        builder.AddAttribute(220, "class", "ptl-validation-text-item-value");
        builder.AddAttribute(221, "b-x93mdahcrb");
        builder.AddContent(222, Lng.ShopApp.EditorMultiProductPage.ErrorFileAccessDetails);
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderOptionsAndPrices(RenderTreeBuilder builder)
    {
        // Renders the options presenter only when at least one option is enabled. An empty
        // ModalCacheOptions renders nothing.
        if (ModalCacheOptions.Any(o => o.Enabled))
        {
            builder.OpenComponent<ProductOptionsPresenter>(231);
            builder.AddComponentParameter(232, "Title", Lng.ShopApp.ProductDetailsPage.SectionCustomize);
            builder.AddComponentParameter(233, "Options", ModalCacheOptions);
            builder.AddComponentParameter(234, "ShowPriceOnItem", true);
            // The presenter reports a clicked item and its option as a tuple, which is unpacked
            // into OptionItemClick.
            builder.AddComponentParameter(235, "OnOptionItemClick", EventCallback.Factory.Create<(OptionItem, Option)>(this, args =>
            {
                OptionItemClick(args.Item1, args.Item2);
            }));
            builder.CloseComponent();
        }
        // The prices presenter appears when there is more than one price entry or the product is
        // promoted. A single-price product that is not promoted shows no price table. Both
        // presenters, or neither, may render.
        if (ProductShop.Prices.Count > 1 || ProductShop.PromotedProduct)
        {
            builder.OpenComponent<ProductPricesPresenter>(236);
            builder.AddComponentParameter(237, "Title", Lng.ShopApp.ProductDetailsPage.SectionPrices);
            builder.AddComponentParameter(238, "TabQuantity", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsQuantity);
            builder.AddComponentParameter(239, "TabPrice", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsPrice);
            builder.AddComponentParameter(240, "Product", ProductShop);
            builder.AddComponentParameter(241, "ProductOptions", ModalCacheOptions);
            builder.AddComponentParameter(242, "PricePerPiece", Lng.ShopApp.ProductDetailsPage.PricePerPiece);
            builder.AddComponentParameter(243, "PricePieces", Lng.ShopApp.ProductDetailsPage.PricePieces);
            builder.AddComponentParameter(244, "PriceMore", Lng.ShopApp.ProductDetailsPage.PriceMore);
            builder.CloseComponent();
        }
    }

    private void RenderFullPresenter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StandardEditorAdvanceFullPresenter>(252);
        builder.AddComponentParameter(253, "OnClose", EventCallback.Factory.Create(this, () => FullPresenterModalClose()));
        builder.AddComponentParameter(254, "OnDeleteClick", EventCallback.Factory.Create<EditorStandardItem>(this, item => DeleteClick(item)));
        builder.AddComponentParameter(255, "OnCancelClick", EventCallback.Factory.Create<EditorStandardItem>(this, item => CancelUploadClick(item)));
        builder.AddComponentParameter(256, "OnSelectPhoto", EventCallback.Factory.Create<EditorStandardItem>(this, item => SetSelectionModeViewState(item, false)));
        builder.AddComponentParameter(257, "EditorStandard", EditorData);
        // Image selection is disabled while any photo is uploading or CurrentState is not its
        // default value. Items with no Photo count as not uploading.
        builder.AddComponentParameter(258, "ImageSelectIsDisabled", EditorData.Items.Any(x => x.Photo?.IsUploading ?? false) || CurrentState != default);
        builder.AddComponentParameter(259, "Item", CurrentManageItem);
        // The three *Changed callbacks store the presenter's new values, so the next render passes
        // them back down as Item, ItemUId and CurrentOption.
        builder.AddComponentParameter(260, "ItemChanged", EventCallback.Factory.Create<EditorStandardItem>(this, value => { CurrentManageItem = value; }));
        builder.AddComponentParameter(261, "ItemUId", FullPresenterItemUId);
        builder.AddComponentParameter(262, "ItemUIdChanged", EventCallback.Factory.Create<Guid>(this, value => { FullPresenterItemUId = value; }));
        builder.AddComponentParameter(263, "CurrentOption", CurrentOption);
        builder.AddComponentParameter(264, "CurrentOptionChanged", EventCallback.Factory.Create<StandardEditorPhotoOptionsPresenter.EditorOption>(this, value => { CurrentOption = value; }));
        // Keeps the rendered presenter instance in StandardEditorAdvanceFullPresenter, so the page
        // can call it directly.
        builder.AddComponentReferenceCapture(265, value =>
        {
            StandardEditorAdvanceFullPresenter = (StandardEditorAdvanceFullPresenter)value;
        });
        builder.CloseComponent();
    }

    private void OnSelectorChooseModalClose()
    {
        // Hides the selection mode view only if the selector-choose modal is still current. If
        // another modal is shown, closing does nothing.
        if (CurrentModal == ModalViews.SelectorChoose)
        {
            OnModalSelectionModeViewHide();
        }
    }

    private void RenderUsePhotoPresenter(RenderTreeBuilder builder)
    {
        // Nothing renders while IsPreparing is set, so UsePhotoPresenter keeps its last captured
        // reference during that time.
        if (!IsPreparing)
        {
            builder.OpenComponent<UsePhotoPresenter>(273);
            builder.AddComponentParameter(274, "LabelAttributes", LabelAttributes);
            // Passes ptInput as the id that the presenter's label points to.
            builder.AddComponentParameter(275, "LabelFor", "ptInput");
            builder.AddComponentParameter(276, "OnCancelClick", EventCallback.Factory.Create(this, () => SelectionModeCancel()));
            builder.AddComponentParameter(277, "OnAddLocalPhoto", EventCallback.Factory.Create(this, () =>
            {
                OnModalAddPhotosFromBasketShow(false);
            }));
            builder.AddComponentParameter(278, "OnOpenGalleryView", EventCallback.Factory.Create(this, () => OnNativeModalAlbumSelectShow(false)));
            builder.AddComponentReferenceCapture(279, value =>
            {
                this.UsePhotoPresenter = (UsePhotoPresenter)value;
            });
            builder.CloseComponent();
        }
    }

    private Task OnMyFilesDialogCancel()
    {
        // Cancelling the dialog uses the same close handler as a normal close, with a null result.
        return OnModalAddPhotosFromBasketClose(null);
    }

    private void RenderMyFilesDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MyFilesDialog>(287);
        builder.AddComponentParameter(288, "OnClose", EventCallback.Factory.Create<MyFilesDialogResult>(this, OnModalAddPhotosFromBasketClose));
        // SelectionImageLimit is cast to int? to match the dialog's MaxSelectItems parameter.
        builder.AddComponentParameter(289, "MaxSelectItems", (int?)SelectionImageLimit);
        builder.CloseComponent();
    }

    private void RenderAlbumsModal(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AlbumsPage>(295);
        builder.AddComponentParameter(296, "IsModalView", true);
        // A selected album passes its id to OnNativeModalAlbumSelectHide, while closing passes
        // null, which tells a choice apart from a dismissal.
        builder.AddComponentParameter(297, "OnAlbumSelected", EventCallback.Factory.Create<int>(this, args => OnNativeModalAlbumSelectHide(args)));
        builder.AddComponentParameter(298, "OnClose", EventCallback.Factory.Create(this, () => OnNativeModalAlbumSelectHide(null)));
        builder.CloseComponent();
    }
}

/*
 * Builds the render fragments for the prints editor page's dialogs and side panels: a file picker,
 * album and photo pickers, the option and price presenters, a full-screen item presenter, a
 * transformation info notice and the validation message. Each method writes frames into the
 * RenderTreeBuilder it is given and links the child components' events back to handler methods on
 * this page. The fragments read shared page state such as EditorData, ModalCacheOptions,
 * ProductShop, CurrentOption and NativeModalPhotoSelectAlbumIndex. Two fragments capture component
 * references into the PhotosPage and StandardEditorPrintsFullPresenter fields.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Editors.Components;
using static LorlaRa.Shared.Localization.SectionsApp.ShopSectionApp;
using MelnoLia.BlazorComponents;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LorlaRa.Client.Pages.Editors
{
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {
        /// <summary>
        /// Lets a caller close the basket dialog without a result by passing null to the overload
        /// that takes a MyFilesDialogResult.
        /// </summary>
        private Task OnModalAddPhotosFromBasketClose() => OnModalAddPhotosFromBasketClose(null);

        private void InternalBuildRenderTree_MyFilesDialog(RenderTreeBuilder __builder2)
        {
            // The integer given to each builder call is the frame's sequence number, which
            // Blazor's diff uses to match frames between renders, so each number must stay fixed
            // and distinct within its method.
            __builder2.OpenComponent<MyFilesDialog>(763);
            __builder2.AddComponentParameter(764, "MaxSelectItems", (object)((int?)null));
            // Creating the callback with this as receiver makes Blazor re-render the page after
            // the handler's task completes.
            __builder2.AddComponentParameter(765, "OnClose", (object)EventCallback.Factory.Create<MyFilesDialogResult>((object)this, new Func<MyFilesDialogResult, Task>(OnModalAddPhotosFromBasketClose)));
            __builder2.CloseComponent();
        }

        private void InternalBuildRenderTree_NativeModalPhotoSelectAlbums(RenderTreeBuilder __builder2)
        {
            __builder2.OpenComponent<LorlaRa.Client.Pages.PhotoBrowser.AlbumsPage>(771);
            __builder2.AddComponentParameter(772, "IsModalView", (object)true);
            // A chosen album's int is widened to int? so selection and closing share one handler;
            // closing passes null instead, so the handler tells the two apart by null.
            __builder2.AddComponentParameter(773, "OnAlbumSelected", (object)EventCallback.Factory.Create<int>((object)this, (Func<int, Task>)((int args) => OnNativeModalAlbumSelectHide((int?)args))));
            __builder2.AddComponentParameter(774, "OnClose", (object)EventCallback.Factory.Create((object)this, (Func<Task>)(() => OnNativeModalAlbumSelectHide((int?)null))));
            __builder2.CloseComponent();
        }

        private void InternalBuildRenderTree_NativeModalPhotoSelectPhotos(RenderTreeBuilder __builder2)
        {
            __builder2.OpenComponent<LorlaRa.Client.Pages.PhotoBrowser.PhotosPage>(780);
            __builder2.AddComponentParameter(781, "IsModalView", (object)true);
            __builder2.AddComponentParameter(782, "AlbumIndex", NativeModalPhotoSelectAlbumIndex);
            // The prints editor passes 0, and other editor types pass PrintsAvailableItems with
            // null read as 0; for example, a non-prints editor with 5 available items passes 5.
            __builder2.AddComponentParameter(783, "MaxSelectItems", EditorData.EditorTypes == EditorTypes.PrintsEditor ? 0 : (EditorData.PrintsAvailableItems ?? 0));
            __builder2.AddComponentParameter(784, "OnPhotosSelected", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectUpload));
            __builder2.AddComponentParameter(785, "OnClose", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectHide));
            // The capture runs when the child instance is created, so PhotosPage stays null until
            // this fragment has rendered at least once.
            __builder2.AddComponentReferenceCapture(786, __value => PhotosPage = (LorlaRa.Client.Pages.PhotoBrowser.PhotosPage)__value);
            __builder2.CloseComponent();
        }

        private void InternalBuildRenderTree_Options(RenderTreeBuilder __builder2)
        {
            // The customization panel appears only when ModalCacheOptions is non-null and at least
            // one option is enabled; a null or all-disabled list renders nothing.
            if ((ModalCacheOptions?.Any(o => o.Enabled) ?? false))
            {
                __builder2.OpenComponent<ProductOptionsPresenter>(795);
                __builder2.AddComponentParameter(796, "Title", (object)Lng.ShopApp.ProductDetailsPage.SectionCustomize);
                __builder2.AddComponentParameter(797, "Options", (object)ModalCacheOptions);
                __builder2.AddComponentParameter(798, "ShowPriceOnItem", (object)true);
                // The child reports a tuple of the clicked item and its option, which is unpacked
                // into the two arguments OptionItemClick takes.
                __builder2.AddComponentParameter(799, "OnOptionItemClick", (object)EventCallback.Factory.Create<(OptionItem, Option)>((object)this, (Action<(OptionItem, Option)>)((args) => OptionItemClick(args.Item1, args.Item2))));
                __builder2.CloseComponent();
            }
            // The price table is shown when the product has more than one price entry or, read
            // through the Product cast, is marked as promoted.
            if (ProductShop.Prices.Count > 1 ||  ((Product)ProductShop).PromotedProduct )
            {
                __builder2.OpenComponent<ProductPricesPresenter>(800);
                __builder2.AddComponentParameter(801, "Title", (object)Lng.ShopApp.ProductDetailsPage.SectionPrices);
                __builder2.AddComponentParameter(802, "TabQuantity", (object)Lng.ShopApp.ProductDetailsPage.TabHeaderProductsQuantity);
                __builder2.AddComponentParameter(803, "TabPrice", (object)Lng.ShopApp.ProductDetailsPage.TabHeaderProductsPrice);
                __builder2.AddComponentParameter(804, "Product", (object)ProductShop);
                // The same cached options list goes to both presenters, so the price presenter
                // works from the options the customization panel shows.
                __builder2.AddComponentParameter(805, "ProductOptions", (object)ModalCacheOptions);
                __builder2.AddComponentParameter(806, "PricePerPiece", (object)Lng.ShopApp.ProductDetailsPage.PricePerPiece);
                __builder2.AddComponentParameter(807, "PricePieces", (object)Lng.ShopApp.ProductDetailsPage.PricePieces);
                __builder2.AddComponentParameter(808, "PriceMore", (object)Lng.ShopApp.ProductDetailsPage.PriceMore);
                __builder2.CloseComponent();
            }
        }

        private void InternalBuildRenderTree_FullPresenter(RenderTreeBuilder __builder2)
        {
            __builder2.OpenComponent<StandardEditorPrintsFullPresenter>(816);
            __builder2.AddComponentParameter(817, "ItemUId", (object)FullPresenterItemUId);
            __builder2.AddComponentParameter(818, "OnClose", (object)EventCallback.Factory.Create((object)this, (Func<Task>)(() => FullPresenterModalClose())));
            __builder2.AddComponentParameter(819, "OnDeleteClick", EventCallback.Factory.Create<EditorStandardItem>(this, (item) => DeleteItemClick(item)));
            __builder2.AddComponentParameter(820, "OnCancelClick", EventCallback.Factory.Create<EditorStandardItem>(this, (item) => CancelUploadClick(item)));
            __builder2.AddComponentParameter(821, "EditorStandard", (object)EditorData);
            __builder2.AddComponentParameter(822, "CurrentOption", CurrentOption);
            // Two-way binding for CurrentOption: the inner inferred callback assigns the child's
            // new value back to the page field, and the outer Create wraps it as a typed
            // EditorOption callback.
            __builder2.AddComponentParameter(823, "CurrentOptionChanged", EventCallback.Factory.Create<StandardEditorPhotoOptionsPresenter.EditorOption>(this, EventCallback.Factory.CreateInferred(this, __value => CurrentOption = __value, CurrentOption)));
            // Stores the presenter instance so the page can call into it once it has rendered; it
            // is null before that.
            __builder2.AddComponentReferenceCapture(824, __value => StandardEditorPrintsFullPresenter = (StandardEditorPrintsFullPresenter)__value);
            __builder2.CloseComponent();

        }

        #region Modal TransformationInfo Dialog

        private void InternalBuildRenderTree_ModalTransformationInfo(RenderTreeBuilder __builder2)
        {
            __builder2.OpenElement(832, "div");
            __builder2.AddAttribute(833, "class", "d-flex flex-column align-items-center jsutify-content-center ptl-modal-transformation-info");
            {
                __builder2.OpenElement(835, "span");
                __builder2.AddAttribute(836, "class", "ptl-text w-100");
                __builder2.AddContent(838, Lng.ShopApp.EditorPrintsProductPage.ModalTransformationText);
                __builder2.CloseElement();
                // Inserts the literal whitespace between the text and the image into the markup.
                __builder2.AddMarkupContent(839, "\r\n\r\n                ");
                __builder2.OpenElement(840, "img");
                __builder2.AddAttribute(841, "src", AppEnvironment.ImageSelectionInfo);
                __builder2.AddAttribute(842, "alt", "SelectionInfo");
                __builder2.AddAttribute(843, "class", "ptl-image");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(845, "\r\n\r\n                ");
                __builder2.OpenComponent<MpkButton>(846);
                __builder2.AddComponentParameter(847, "Text", Lng.ShopApp.EditorPrintsProductPage.ModalTransformationButtonOk);
                // The OK button closes the notice through OnModalTransformationInfoClose, which
                // receives the click's MouseEventArgs.
                __builder2.AddComponentParameter(848, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnModalTransformationInfoClose));
                __builder2.AddComponentParameter(849, "Class", "mx-2 ptl-button");
                __builder2.AddComponentParameter(850, "ButtonType", MpkButtonType.Primary);
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
        }

        #endregion

        #region Editor Validation

        private void InternalBuildRenderTree_ValidationCropperError(RenderTreeBuilder __builder2)
        {
            __builder2.OpenElement(858, "div");
            __builder2.AddAttribute(859, "class", "d-flex flex-column");
            {
                // A single item flagged with a cropper error switches the panel from the general
                // validation text to the cropper message and its repair button.
                if (EditorData.Items.Any(x => x.IsCropperError))
                {
                    __builder2.OpenElement(861, "span");
                    __builder2.AddAttribute(862, "class", "ptl-validation-text-item-title");
                    // The validation strings are read through the PagesProductEditorBase view of
                    // the prints page's localization section.
                    __builder2.AddContent(864, ((PagesProductEditorBase)Lng.ShopApp.EditorPrintsProductPage).Validation_CropperTitle);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(865, "\r\n                    ");
                    __builder2.OpenElement(866, "span");
                    __builder2.AddAttribute(867, "class", "ptl-validation-text-item-value");
                    // The message gets two counts: items whose photo is on the server, and items
                    // with a photo and a cropper error; with 8 uploaded and 3 in error, the
                    // arguments are 8 and 3. The (object) casts compare Photo by reference,
                    // bypassing any overloaded == on its type.
                    __builder2.AddContent(869, String.Format(((PagesProductEditorBase)Lng.ShopApp.EditorPrintsProductPage).Validation_CropperMessage, EditorData.Items.Count(x => (object)x.Photo != null && x.Photo.State == OrderResourcePhotoStates.OnServer), EditorData.Items.Count(x => (object)x.Photo != null && x.IsCropperError)));
                    __builder2.CloseElement();
                    __builder2.OpenComponent<MpkButton>(870);
                    __builder2.AddComponentParameter(871, "Class", " mt-5 my-1");
                    __builder2.AddComponentParameter(872, "ButtonType", MpkButtonType.Primary);
                    // The button label is taken from the multi-product editor's localization
                    // section, not the prints page's.
                    __builder2.AddComponentParameter(873, "Text", ((PagesProductEditorBase)Lng.ShopApp.EditorMultiProductPage).Validation_CropperOkButton);
                    // The lambda ignores the mouse arguments and awaits RepairAllCropper, so the
                    // page re-renders only after the repair task finishes.
                    __builder2.AddComponentParameter(874, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await RepairAllCropper()));
                    __builder2.CloseComponent();
                }
                else
                {
                    // With no cropper errors, only the general title and message are shown and no
                    // action button is rendered.
                    __builder2.OpenElement(875, "span");
                    __builder2.AddAttribute(876, "class", "ptl-validation-text-item-title");
                    __builder2.AddContent(878, ((PagesProductEditorBase)Lng.ShopApp.EditorPrintsProductPage).Validation_Title);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(879, "\r\n                    ");
                    __builder2.OpenElement(880, "span");
                    __builder2.AddAttribute(881, "class", "ptl-validation-text-item-value");
                    __builder2.AddContent(883, ((PagesProductEditorBase)Lng.ShopApp.EditorPrintsProductPage).Validation_Message);
                    __builder2.CloseElement();
                }
            }
            __builder2.CloseElement();
        }
        #endregion
    }
}

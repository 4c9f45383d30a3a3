/*
 * Renders two pieces of the advanced editor page into a RenderTreeBuilder: a modal photo picker
 * and a cropper validation panel. The picker reads the page's album index and selection limit, and
 * passes chosen photos and close events back to the page's handlers. The validation panel reads
 * EditorData items. When any item has a cropper error it shows counts and a button that repairs
 * every cropper; otherwise it shows a general validation message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.PhotoBrowser;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Linq;

namespace LorlaRa.Client.Pages.Editors
{
#pragma warning disable S1192 //String literals should not be duplicated
#pragma warning disable CA1416

    public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
    {
        #region other controllers

        /// <summary>
        /// Opens PhotosPage in modal mode. Both callbacks are created with this page as receiver,
        /// so the page re-renders after OnNativeModalPhotoSelectUpload or
        /// OnNativeModalPhotoSelectHide runs.
        /// </summary>
        private void DoNativeModalPhotoSelect(RenderTreeBuilder __builder2)
        {
            // Blazor's diff matches frames by these sequence numbers, so each must stay a fixed
            // literal that is unique within the page's render tree.
            __builder2.OpenComponent<PhotosPage>(304);
            __builder2.AddComponentParameter(305, "IsModalView", true);
            __builder2.AddComponentParameter(306, "AlbumIndex", NativeModalPhotoSelectAlbumIndex);
            __builder2.AddComponentParameter(307, "MaxSelectItems", SelectionImageLimit);
            __builder2.AddComponentParameter(308, "OnPhotosSelected", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectUpload));
            __builder2.AddComponentParameter(309, "OnClose", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectHide));
            __builder2.CloseComponent();
        }

        #endregion

        #region routines

        /// <summary>
        /// Always emits one flex-column div; only its contents depend on the cropper error state of
        /// the items.
        /// </summary>
        private void DoErrorCropper(RenderTreeBuilder __builder2)
        {
            __builder2.OpenElement(317, "div");
            __builder2.AddAttribute(318, "class", "d-flex flex-column");
            __builder2.AddAttribute(319, "b-x93mdahcrb");
            // Even one item with IsCropperError selects the cropper branch over the general
            // message.
            if (EditorData.Items.Any(x => x.IsCropperError))
            {
                __builder2.OpenElement(320, "span");
                __builder2.AddAttribute(321, "class", "ptl-validation-text-item-title");
                __builder2.AddAttribute(322, "b-x93mdahcrb");
                __builder2.AddContent(323, Lng.ShopApp.EditorPrintsProductPage.Validation_CropperTitle);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(324, "\r\n                ");
                __builder2.OpenElement(325, "span");
                __builder2.AddAttribute(326, "class", "ptl-validation-text-item-value");
                __builder2.AddAttribute(327, "b-x93mdahcrb");
                // The two counts fill the format's placeholders: uploaded photos (state OnServer)
                // and photos with cropper errors. For example, 10 uploaded and 3 failing give 10
                // and 3. An item without a photo is not counted, even if it is flagged.
                __builder2.AddContent(328, string.Format(Lng.ShopApp.EditorPrintsProductPage.Validation_CropperMessage,
                    EditorData.Items.Count(x => x.Photo is not null && x.Photo.State == OrderResourcePhotoStates.OnServer),
                    EditorData.Items.Count(x => x.Photo is not null && x.IsCropperError)));
                __builder2.CloseElement();
                __builder2.OpenComponent<MpkButton>(329);
                __builder2.AddComponentParameter(330, "Class", " mt-5 my-1");
                __builder2.AddComponentParameter(331, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                __builder2.AddComponentParameter(332, "Text", Lng.ShopApp.EditorMultiProductPage.Validation_CropperOkButton);
                // The lambda awaits RepairAllCropper, so the page re-renders only after the repair
                // task finishes.
                __builder2.AddComponentParameter(333, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                {
                    await RepairAllCropper();
                }));
                __builder2.CloseComponent();
            }
            else
            {
                // Shown when no item has a cropper error.
                __builder2.OpenElement(334, "span");
                __builder2.AddAttribute(335, "class", "ptl-validation-text-item-title");
                __builder2.AddAttribute(336, "b-x93mdahcrb");
                __builder2.AddContent(337, Lng.ShopApp.EditorMultiProductPage.Validation_Title);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(338, "\r\n                ");
                __builder2.OpenElement(339, "span");
                __builder2.AddAttribute(340, "class", "ptl-validation-text-item-value");
                __builder2.AddAttribute(341, "b-x93mdahcrb");
                __builder2.AddContent(342, Lng.ShopApp.EditorMultiProductPage.Validation_Message);
                __builder2.CloseElement();
            }
            // Closes the div opened at the top, which keeps both branches balanced.
            __builder2.CloseElement();
        }

        #endregion
    }
}

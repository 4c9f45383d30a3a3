/*
 * Builds the advanced standard editor page as a Blazor render tree. Until the page is initialized
 * and has editor data, it shows only a centered spinner. After that it renders a top bar (product
 * name, used options, item count, price), a hidden file input, and one mini presenter per editor
 * item. It then renders a bottom bar chosen from CurrentState and the photo upload states,
 * followed by a fixed stack of modals. Apart from the photo source modal, the modals driven by the
 * shared CurrentModal field compare it to their own ModalViews value, so at most one of them is
 * active at a time. Child events are routed back to page methods through EventCallback, so each
 * rendered view reads the page state at render time.
 */
using static LorlaRa.Shared.Localization.SectionsApp.ShopSectionApp;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Editors.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.PhotoBrowser;
using LorlaRa.Shared.Localization.SectionsApp;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using Radzen;
using Radzen.Blazor;
using static LorlaRa.Client.Pages.Editors.Components.StandardEditorAdvanceFullPresenter;

namespace LorlaRa.Client.Pages.Editors
{






         
    



    public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
    {
        /// <summary>
        /// Every builder call carries a sequence number that must stay the same for the same frame
        /// across renders, because Blazor's diffing matches frames by it. New frames need numbers
        /// not used elsewhere in this method, and existing numbers must not be reordered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This attribute name is added without a value to every element so that style rules
            // keyed to the same attribute apply. The raw separator markup further down spells the
            // same name inline, so both places must change together.
            const string scope = "b-x93mdahcrb";
            // Used only as the minimum for the quantity spinner, passed as a nullable decimal.
            int minQuantity = 1;

            // Returning here means everything below can dereference EditorData without null
            // checks. The spinner's sequence numbers, 353 and 354, are distinct from every other
            // frame in this method, so the switch between the two layouts diffs cleanly.
            if (IsRefreshing || !IsInitialized || EditorData == null)
            {
                builder.OpenComponent<MpkSpinner>(353);
                builder.AddComponentParameter(354, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
                return;
            }

            // A missing photo counts as not uploading. The result only adds the ptl-block-upload
            // class to the root element.
            bool anyUploading = EditorData.Items.Any(x => x.Photo?.IsUploading ?? false);
            // When the option-and-price modal is disabled, this inline style makes the option
            // chips and the price span ignore clicks. The mobile info icon is simply not rendered
            // in that case. When the modal is enabled, the style is an empty string.
            string disabledClickStyle = !ModalOptionAndPriceShowEnabled ? "    pointer-events: none !important; cursor: default !important;" : "";

            // Root container; it is closed by the final CloseElement of the method, so the top
            // bar, content, bottom bar, modals and spinners all sit inside it.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", UId);
            builder.AddAttribute(2, "class", "d-flex flex-column ptg-customizable-layout ptl-standard-editor " + (anyUploading ? "ptl-block-upload" : "") + " ");
            builder.AddAttribute(3, scope);

            // Top bar
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex align-items-center  ptl-top");
            builder.AddAttribute(6, scope);
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "container-fluid container-md");
            builder.AddAttribute(9, scope);
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.AddAttribute(12, scope);
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-10 col-md-11");
            builder.AddAttribute(15, scope);
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "ptl-top-content");
            builder.AddAttribute(18, scope);
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "d-flex flex-row align-items-center justify-content-between  ");
            builder.AddAttribute(21, "style", "position: relative; overflow: hidden;");
            builder.AddAttribute(22, scope);

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "ptl-top-content-left-mobile");
            builder.AddAttribute(25, scope);
            // The mobile-only info icon exists only when the option-and-price modal can be opened,
            // and it opens that modal with false.
            if (ModalOptionAndPriceShowEnabled)
            {
                builder.OpenComponent<PtIcon>(26);
                builder.AddComponentParameter(27, "Src", PtMaterialIcons.Info);
                builder.AddComponentParameter(28, "Class", "ptl-icon");
                builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => ModalOptionAndPriceShow(false)));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n\r\n                                ");

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "d-flex flex-row align-items-center justify-content-start ptl-top-content-left-desktop");
            builder.AddAttribute(33, scope);
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "ptl-top-content-left-desktop-product-title");
            builder.AddAttribute(36, scope);
            builder.AddContent(37, (MarkupString)ProductShop.Name);
            builder.CloseElement();
            // In debug environments, a red counter shows OwnRenders so that the number of renders
            // can be watched.
            if (AppEnvironment.IsDebug())
            {
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "style", "font-size: 10px; color: red;");
                builder.AddAttribute(40, scope);
                builder.AddContent(41, "Renders: " + OwnRenders.ToString());
                builder.CloseElement();
            }
            // Each option that is in use is shown as a non-selected chip without a price. Clicking
            // any chip opens the option-and-price modal, unless the disabled style blocks the
            // click. A null or empty list renders nothing here.
            if (CurrentDataUsedOptions != null && CurrentDataUsedOptions.Count > 0)
            {
                foreach (OptionItem option in CurrentDataUsedOptions)
                {
                    builder.OpenComponent<ProductOptionItemPresenter>(42);
                    builder.AddComponentParameter(43, "Item", option);
                    builder.AddComponentParameter(44, "IsSelected", false);
                    builder.AddComponentParameter(45, "ShowPrice", false);
                    builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create(this, () => ModalOptionAndPriceShow(false)));
                    builder.AddComponentParameter(47, "Style", disabledClickStyle);
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n\r\n                                ");

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex flex-column align-items-end justify-content-center ptl-top-content-right");
            builder.AddAttribute(51, scope);
            builder.OpenElement(52, "span");
            builder.AddAttribute(53, "class", "ptl-row-first");
            builder.AddAttribute(54, scope);
            builder.OpenElement(55, "span");
            builder.AddAttribute(56, scope);
            // The count text and the price text are precomputed page properties, so this markup
            // only places them.
            builder.AddContent(57, CurrentDataItemsCountText);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(58, "\r\n                                    ");
            builder.OpenElement(59, "span");
            builder.AddAttribute(60, "class", "ptl-top-content-left-desktop-price ");
            // A plain element event gets a MouseEventArgs callback that ignores its argument and
            // opens the same modal as the chips and the info icon.
            builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalOptionAndPriceShow(false)));
            builder.AddAttribute(62, "style", disabledClickStyle);
            builder.AddAttribute(63, scope);
            builder.AddContent(64, CurrentDataPriceText);
            builder.CloseElement();
            builder.CloseElement();

            // These three closes end, in order, the inner flex row, the ptl-top-content block and
            // the col-10 column, so the close icon lands in the same row as a sibling column.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\r\n\r\n                    ");
            builder.OpenComponent<PtIcon>(66);
            builder.AddComponentParameter(67, "Src", PtMaterialIcons.Close);
            // Closing the editor from the top bar calls GoBack.
            builder.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create(this, () => GoBack()));
            builder.AddComponentParameter(69, "Class", "ptg-top-icon-close");
            builder.CloseComponent();
            // These close the row, the container and the ptl-top bar opened at the start of the
            // top section.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(70, "\r\n\r\n        ");

            // Content with prints
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "d-flex flex-fill  ptl-content");
            builder.AddAttribute(73, scope);
            // The file input is always rendered. Picked files go to StartMultiUpload with null as
            // the second argument, and the component reference is kept in refFileInput for use
            // elsewhere. The selection modal's label targets the id ptInput, so this input can
            // only be opened by that label if InputAttributes supplies that id.
            builder.OpenComponent<InputFile>(74);
            builder.AddComponentParameter(75, "AdditionalAttributes", (IDictionary<string, object>)InputAttributes);
            builder.AddComponentParameter(76, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, args => StartMultiUpload(args, null)));
            builder.AddComponentReferenceCapture(77, value => refFileInput = (InputFile)value);
            builder.CloseComponent();
            builder.AddMarkupContent(78, "\r\n\r\n\r\n          \r\n                    ");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "h-100 w-100 ptl-prints");
            builder.AddAttribute(81, scope);
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "container-fluid p-3 p-md-1  container-md");
            builder.AddAttribute(84, scope);
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "col-12");
            builder.AddAttribute(87, scope);
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "row");
            builder.AddAttribute(90, scope);
            // One mini presenter is rendered per item, in list order. The callbacks capture the
            // item variable declared inside the loop body rather than the loop index, so each
            // callback acts on its own item.
            for (int i = 0; i < EditorData.Items.Count; i++)
            {
                EditorStandardItem item = EditorData.Items[i];
                // This disables photo selection when the page is not in the Prepare state, or when
                // any photo whose state is not UploadStorage is still uploading. Photos in
                // UploadStorage are excluded from the check. For example, in Prepare with one
                // uploading photo in UploadStorage and no other uploads, the result is false. The
                // value does not depend on item, so it is the same for every presenter.
                bool imageSelectDisabled = EditorData.Items
                    .Where(x => x.Photo != null && x.Photo.State != OrderResourcePhotoStates.UploadStorage)
                    .Any(x => x.Photo.IsUploading) || CurrentState != StandardEditorBasePage.State.Prepare;

                builder.OpenComponent<StandardEditorAdvanceMiniPresenter>(91);
                builder.AddComponentParameter(92, "Item", item);
                builder.AddComponentParameter(93, "Class", GetMiniPresenterCssClass);
                builder.AddComponentParameter(94, "EnableValidation", IsAfterFirstValidation);
                // Items without a photo compare null with UploadStorage and get false.
                builder.AddComponentParameter(95, "IsCurrentUpload", item.Photo?.State == OrderResourcePhotoStates.UploadStorage);
                // This passes the item so that the chosen photo applies to it; the bottom bar's
                // Add button passes null instead.
                builder.AddComponentParameter(96, "OnImageSelect", EventCallback.Factory.Create(this, () => SetSelectionModeViewState(item, false)));
                builder.AddComponentParameter(97, "OnDeleteClick", EventCallback.Factory.Create(this, () => DeleteClick(item)));
                builder.AddComponentParameter(98, "OnCancelClick", EventCallback.Factory.Create(this, () => CancelUploadClick(item)));
                builder.AddComponentParameter(99, "OnOpenEditor", EventCallback.Factory.Create(this, () => FullPresenterModalShow(item, null)));
                // This opens the same full presenter as OnOpenEditor, but starts on the Text
                // option tab instead of leaving the option at null.
                builder.AddComponentParameter(100, "OnOpenEditorOnTextTab", EventCallback.Factory.Create(this, () => FullPresenterModalShow(item, StandardEditorPhotoOptionsPresenter.EditorOption.Text)));
                // The mini presenter is told not to create its cropper while the full presenter
                // modal is open or while the page is preparing.
                builder.AddComponentParameter(101, "BlockCreateCropper", CurrentModal == ModalViews.FullPresenter || IsPreparing);
                builder.AddComponentParameter(102, "ImageSelectIsDisabled", imageSelectDisabled);
                builder.CloseComponent();
            }
            // These close the row, column, container and ptl-prints blocks, and then the
            // ptl-content block that also holds the file input.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Bottom bar
            if (CurrentState == StandardEditorBasePage.State.Prepare)
            {
                if (!IsPreparing)
                {
                    builder.OpenElement(103, "div");
                    builder.AddAttribute(104, "class", " ptg-bottom ptl-bottom");
                    builder.AddAttribute(105, scope);
                    builder.OpenElement(106, "div");
                    builder.AddAttribute(107, "class", "ptl-bottom-container ptl-bottom-main");
                    builder.AddAttribute(108, scope);
                    builder.OpenElement(109, "div");
                    builder.AddAttribute(110, "class", "container-fluid container-md w-100 ");
                    builder.AddAttribute(111, scope);
                    builder.OpenElement(112, "div");
                    builder.AddAttribute(113, "class", "col");
                    builder.AddAttribute(114, scope);
                    builder.OpenElement(115, "div");
                    builder.AddAttribute(116, "class", "row");
                    builder.AddAttribute(117, scope);
                    builder.OpenElement(118, "div");
                    // The row spreads its children apart when the Add button is visible, and
                    // otherwise pushes the quantity and basket controls to the right end.
                    builder.AddAttribute(119, "class", "d-flex flex-row align-items-center " + (ShowAddMorePhotos ? "justify-content-between" : "justify-content-end"));
                    builder.AddAttribute(120, scope);

                    builder.OpenComponent<MpkButtonSimple>(121);
                    // The Add button opens photo selection with no target item. Its visibility and
                    // its enabled state are controlled separately by ShowAddMorePhotos and
                    // CanClickAddMorePhotos.
                    builder.AddComponentParameter(122, "Text", Lng.ShopApp.EditorMultiProductPage.Button_Add);
                    builder.AddComponentParameter(123, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Add);
                    builder.AddComponentParameter(124, "OnClick", EventCallback.Factory.Create(this, () => SetSelectionModeViewState(null, false)));
                    builder.AddComponentParameter(125, "Class", "mx-2");
                    builder.AddComponentParameter(126, "Visible", ShowAddMorePhotos);
                    builder.AddComponentParameter(127, "Disabled", !CanClickAddMorePhotos);
                    builder.AddComponentParameter(128, "UseDefaultStyle", false);
                    builder.AddComponentParameter(129, "IsLinkButton", true);
                    builder.AddComponentParameter(130, "LinkButtonVerticalOnMobile", true);
                    builder.CloseComponent();
                    builder.AddMarkupContent(131, "\r\n\r\n\r\n                                        ");

                    builder.OpenElement(132, "div");
                    builder.AddAttribute(133, "class", "d-flex flex-row align-items-center justify-content-center justify-content-md-between");
                    builder.AddAttribute(134, scope);
                    // The quantity is bound two ways to EditorData.SetQuantity through Value and
                    // ValueChanged, with a minimum of 1. The Change callback ignores its value and
                    // calls RefreshInfo so that derived texts such as the price can be recomputed.
                    builder.OpenComponent<PtNumeric<int>>(135);
                    builder.AddComponentParameter(136, "Change", EventCallback.Factory.Create<int>(this, args => RefreshInfo()));
                    builder.AddComponentParameter(137, "Min", new decimal?(minQuantity));
                    builder.AddComponentParameter(138, "Style", "width: auto;");
                    builder.AddComponentParameter(139, "Value", EditorData.SetQuantity);
                    builder.AddComponentParameter(140, "ValueChanged", EventCallback.Factory.Create<int>(this, value => EditorData.SetQuantity = value));
                    builder.CloseComponent();
                    builder.AddMarkupContent(141, "\r\n\r\n                                            ");
                    // The separator is inserted as literal markup, so it carries the scope
                    // attribute written out by hand instead of through AddAttribute.
                    builder.AddMarkupContent(142, "<div class=\"ptl-separator\" b-x93mdahcrb>&nbsp;</div>\r\n\r\n\r\n                                            ");
                    builder.OpenComponent<MpkButton>(143);
                    // When the editor already has an order product id, the button reads as an
                    // update of the basket; otherwise it reads as adding to the basket. Both cases
                    // call the same handler.
                    builder.AddComponentParameter(144, "Text", EditorData.OrderProductUId.HasValue
                        ? Lng.ShopApp.EditorMultiProductPage.Button_UpdateBasket
                        : Lng.ShopApp.EditorMultiProductPage.Button_AddToBasket);
                    builder.AddComponentParameter(145, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddToBasketClick(false, true)));
                    builder.AddComponentParameter(146, "Class", "mx-1");
                    builder.AddComponentParameter(147, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                    builder.CloseComponent();
                    // This closes the quantity and basket group. The six closes that follow end
                    // the flex row, row, column, container, main container and ptl-bottom blocks,
                    // in reverse order of opening.
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else if (CurrentState == StandardEditorBasePage.State.UploadThumbnail)
            {
                // While thumbnails upload, a progress panel appears whose Stop button calls
                // CancelUploadClick with null, where the mini presenters pass their own item.
                builder.OpenComponent<BottomStatePanel>(148);
                builder.AddComponentParameter(149, "Type", BottomStatePanel.Types.Normal);
                builder.AddComponentParameter(150, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(151, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Stop);
                builder.AddComponentParameter(152, "ButtonNegativeText", Lng.ShopApp.EditorMultiProductPage.Button_Stop);
                builder.AddComponentParameter(153, "ButtonNegativeAction", EventCallback.Factory.Create(this, () => CancelUploadClick(null)));
                builder.AddComponentParameter(154, "ShowProgress", true);
                builder.AddAttribute(155, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(156, "span");
                    content.AddAttribute(157, "class", "ptl-text-big");
                    content.AddAttribute(158, scope);
                    content.AddContent(159, Lng.ShopApp.EditorMultiProductPage.BottomState_Prepare);
                    content.CloseElement();
                }));
                builder.AddAttribute(160, "RightContentAdditional", (RenderFragment)(content =>
                {
                    content.OpenElement(161, "span");
                    content.AddAttribute(162, "class", "ptl-text-big ptl-upload-info");
                    content.AddAttribute(163, scope);
                    // The localized format receives the number of thumbnails currently uploading
                    // and the total to upload as its first and second arguments, for example 3 and
                    // 10.
                    content.AddContent(164, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Thumbnails, CurrentThumbnailsFilesUploading, CurrentThumbnailsFilesToUpload));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            else if (CurrentState == StandardEditorBasePage.State.UploadServer)
            {
                // This mirrors the thumbnail panel, but for the server upload phase. Its text is
                // built from CurrentFilesUploading and CurrentFilesToUpload in the child content.
                builder.OpenComponent<BottomStatePanel>(165);
                builder.AddComponentParameter(166, "Type", BottomStatePanel.Types.Normal);
                builder.AddComponentParameter(167, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(168, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Stop);
                builder.AddComponentParameter(169, "ButtonNegativeText", Lng.ShopApp.EditorMultiProductPage.Button_Stop);
                builder.AddComponentParameter(170, "ButtonNegativeAction", EventCallback.Factory.Create(this, () => CancelUploadClick(null)));
                builder.AddComponentParameter(171, "ShowProgress", true);
                builder.AddAttribute(172, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(173, "span");
                    content.AddAttribute(174, "class", "ptl-text-big");
                    content.AddAttribute(175, scope);
                    content.AddContent(176, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Uploading, CurrentFilesUploading, CurrentFilesToUpload));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            else if (EditorData.Items.Where(x => x.Photo != null).Any(x => x.Photo.FileHandleExists && x.Photo.State == OrderResourcePhotoStates.Cancelled))
            {
                builder.OpenComponent<BottomStatePanel>(177);
                builder.AddComponentParameter(178, "Type", BottomStatePanel.Types.Warning);
                builder.AddComponentParameter(179, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(180, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Close);
                builder.AddComponentParameter(181, "ButtonNegativeText", Lng.ShopApp.EditorMultiProductPage.Button_Cancel);
                builder.AddComponentParameter(182, "ButtonNegativeAction", EventCallback.Factory.Create(this, () => DeleteFilesAfterCancelRequest()));
                builder.AddComponentParameter(183, "ButtonPositiveIcon", (PtMaterialIcons?)PtMaterialIcons.CloudUpload);
                builder.AddComponentParameter(184, "ButtonPositiveText", Lng.ShopApp.EditorMultiProductPage.Button_Continue);
                builder.AddComponentParameter(185, "ButtonPositiveAction", EventCallback.Factory.Create(this, () => TryAgainUpload()));
                builder.AddAttribute(186, "ChildContent", (RenderFragment)(content =>
                {
                    // The count repeats the branch condition, and it is evaluated when the panel's
                    // content renders. For example, with one cancelled photo that still has a
                    // handle, one errored photo and one empty item, the panel shows 1.
                    int stoppedCount = EditorData.Items
                        .Where(x => x.Photo != null)
                        .Count(x => x.Photo.FileHandleExists && x.Photo.State == OrderResourcePhotoStates.Cancelled);
                    content.OpenElement(187, "span");
                    content.AddAttribute(188, "class", "ptl-text-big");
                    content.AddAttribute(189, scope);
                    content.AddContent(190, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Stopped, stoppedCount));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            else
            {
                // This is reached in any other state when no cancelled photo with a handle exists.
                // It offers Retry, which calls the same TryAgainUpload as Continue, and Cancel.
                builder.OpenComponent<BottomStatePanel>(191);
                builder.AddComponentParameter(192, "Type", BottomStatePanel.Types.Warning);
                builder.AddComponentParameter(193, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(194, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Close);
                builder.AddComponentParameter(195, "ButtonNegativeText", Lng.ShopApp.EditorMultiProductPage.Button_Cancel);
                builder.AddComponentParameter(196, "ButtonNegativeAction", EventCallback.Factory.Create(this, () => DeleteFilesAfterCancelRequest()));
                builder.AddComponentParameter(197, "ButtonPositiveIcon", (PtMaterialIcons?)PtMaterialIcons.Refresh);
                builder.AddComponentParameter(198, "ButtonPositiveText", Lng.ShopApp.EditorMultiProductPage.Button_Retry);
                builder.AddComponentParameter(199, "ButtonPositiveAction", EventCallback.Factory.Create(this, () => TryAgainUpload()));
                builder.AddAttribute(200, "ChildContent", (RenderFragment)(content =>
                {
                    // Items without a photo are skipped. An item counts if its file handle exists
                    // and it is either Cancelled or has an upload error. When this panel is chosen
                    // in the same render, no cancelled photo with a handle remains, so the count
                    // comes from errored photos only. For example, two errored photos with handles
                    // give 2.
                    int failedCount = EditorData.Items
                        .Where(x => x.Photo != null)
                        .Count(x => x.Photo.FileHandleExists && (x.Photo.State == OrderResourcePhotoStates.Cancelled || x.Photo.IsUploadError));
                    content.OpenElement(201, "span");
                    content.AddAttribute(202, "class", "ptl-text-big");
                    content.AddAttribute(203, scope);
                    content.AddContent(204, string.Format(Lng.ShopApp.EditorMultiProductPage.BottomState_Failed, failedCount));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }

            // File access error
            builder.OpenComponent<MpkModal>(205);
            builder.AddComponentParameter(206, "IsActive", CurrentModal == ModalViews.FileAccessError);
            builder.AddComponentParameter(207, "OnClose", EventCallback.Factory.Create(this, OnModalFileAccessClose));
            builder.AddComponentParameter(208, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(209, "Class", "ptl-validations");
            builder.AddAttribute(210, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(211, "div");
                content.AddAttribute(212, "class", "d-flex flex-column");
                content.AddAttribute(213, scope);
                content.OpenElement(214, "span");
                content.AddAttribute(215, "class", "ptl-validation-text-item-title");
                content.AddAttribute(216, scope);
                content.AddContent(217, Lng.ShopApp.EditorMultiProductPage.ErrorFileAccessTitle);
                content.CloseElement();
                content.AddMarkupContent(218, "\r\n            ");
                content.OpenElement(219, "span");
                content.AddAttribute(220, "class", "ptl-validation-text-item-value");
                content.AddAttribute(221, scope);
                content.AddContent(222, Lng.ShopApp.EditorMultiProductPage.ErrorFileAccessDetails);
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(223, "\r\n        \r\n\r\n        ");

            // Options and prices
            builder.OpenComponent<MpkModal>(224);
            builder.AddComponentParameter(225, "IsActive", CurrentModal == ModalViews.OptionAndPrice);
            builder.AddComponentParameter(226, "OnClose", EventCallback.Factory.Create(this, OnModalOptionAndPriceClose));
            builder.AddComponentParameter(227, "ClassContent", "col-12 col-md-6 col-xl-5 col-xxl-4");
            builder.AddComponentParameter(228, "Type", MpkModal.ModalType.Right);
            builder.AddComponentParameter(229, "Title", EditorData.ProductName);
            builder.AddAttribute(230, "ChildContent", (RenderFragment)(content =>
            {
                // The options section is shown only if at least one cached option is enabled. A
                // click passes both the option item and its option to OptionItemClick.
                if (ModalCacheOptions.Any(o => o.Enabled))
                {
                    content.OpenComponent<ProductOptionsPresenter>(231);
                    content.AddComponentParameter(232, "Title", Lng.ShopApp.ProductDetailsPage.SectionCustomize);
                    content.AddComponentParameter(233, "Options", ModalCacheOptions);
                    content.AddComponentParameter(234, "ShowPriceOnItem", true);
                    content.AddComponentParameter(235, "OnOptionItemClick", EventCallback.Factory.Create<(OptionItem, Option)>(this, args => OptionItemClick(args.Item1, args.Item2)));
                    content.CloseComponent();
                }
                // The price table is shown only if the product has more than one price or is
                // promoted. A single, non-promoted price shows no table.
                if (ProductShop.Prices.Count > 1 || ProductShop.PromotedProduct)
                {
                    content.OpenComponent<ProductPricesPresenter>(236);
                    content.AddComponentParameter(237, "Title", Lng.ShopApp.ProductDetailsPage.SectionPrices);
                    content.AddComponentParameter(238, "TabQuantity", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsQuantity);
                    content.AddComponentParameter(239, "TabPrice", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsPrice);
                    content.AddComponentParameter(240, "Product", ProductShop);
                    content.AddComponentParameter(241, "ProductOptions", ModalCacheOptions);
                    content.AddComponentParameter(242, "PricePerPiece", Lng.ShopApp.ProductDetailsPage.PricePerPiece);
                    content.AddComponentParameter(243, "PricePieces", Lng.ShopApp.ProductDetailsPage.PricePieces);
                    content.AddComponentParameter(244, "PriceMore", Lng.ShopApp.ProductDetailsPage.PriceMore);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(245, "\r\n\r\n        ");

            // Full presenter
            builder.OpenComponent<MpkModal>(246);
            builder.AddComponentParameter(247, "IsActive", CurrentModal == ModalViews.FullPresenter);
            builder.AddComponentParameter(248, "Class", "");
            builder.AddComponentParameter(249, "DisplayTopBar", false);
            builder.AddComponentParameter(250, "OnClose", EventCallback.Factory.Create(this, ManualCleanAfterBackFromFullPresenterView));
            builder.AddAttribute(251, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Components.StandardEditorAdvanceFullPresenter>(252);
                content.AddComponentParameter(253, "OnClose", EventCallback.Factory.Create(this, () => FullPresenterModalClose()));
                content.AddComponentParameter(254, "OnDeleteClick", EventCallback.Factory.Create<EditorStandardItem>(this, item => DeleteClick(item)));
                content.AddComponentParameter(255, "OnCancelClick", EventCallback.Factory.Create<EditorStandardItem>(this, item => CancelUploadClick(item)));
                content.AddComponentParameter(256, "OnSelectPhoto", EventCallback.Factory.Create<EditorStandardItem>(this, item => SetSelectionModeViewState(item, false)));
                content.AddComponentParameter(257, "EditorStandard", EditorData);
                // Unlike the per-item check in the grid, this one does not exclude UploadStorage
                // photos. Any uploading photo, or a state other than Prepare, disables selection
                // here.
                content.AddComponentParameter(258, "ImageSelectIsDisabled", EditorData.Items.Any(x => x.Photo?.IsUploading ?? false) || CurrentState != StandardEditorBasePage.State.Prepare);
                // The item, its id and the current option tab are bound two ways. Changes made
                // inside the presenter are written back to CurrentManageItem, FullPresenterItemUId
                // and CurrentOption.
                content.AddComponentParameter(259, "Item", CurrentManageItem);
                content.AddComponentParameter(260, "ItemChanged", EventCallback.Factory.Create<EditorStandardItem>(this, value => CurrentManageItem = value));
                content.AddComponentParameter(261, "ItemUId", FullPresenterItemUId);
                content.AddComponentParameter(262, "ItemUIdChanged", EventCallback.Factory.Create<Guid>(this, value => FullPresenterItemUId = value));
                content.AddComponentParameter(263, "CurrentOption", CurrentOption);
                content.AddComponentParameter(264, "CurrentOptionChanged", EventCallback.Factory.Create<StandardEditorPhotoOptionsPresenter.EditorOption>(this, value => CurrentOption = value));
                // The page keeps a reference to the presenter instance so it can call it directly.
                content.AddComponentReferenceCapture(265, value => StandardEditorAdvanceFullPresenter = (Components.StandardEditorAdvanceFullPresenter)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(266, "\r\n\r\n        ");

            // Photo source selection
            builder.OpenComponent<MpkModal>(267);
            // The photo source modal is active either in the SelectorChoose view or whenever
            // SinglePhotoProductAndNonPhotoLoaded is true. A close only hides it through
            // OnModalSelectionModeViewHide in the SelectorChoose case, so closing it when only the
            // other flag holds changes nothing here.
            builder.AddComponentParameter(268, "IsActive", SinglePhotoProductAndNonPhotoLoaded || CurrentModal == ModalViews.SelectorChoose);
            builder.AddComponentParameter(269, "Class", "ptl-selection");
            builder.AddComponentParameter(270, "OnClose", EventCallback.Factory.Create(this, () =>
            {
                if (CurrentModal == ModalViews.SelectorChoose)
                {
                    OnModalSelectionModeViewHide();
                }
            }));
            builder.AddComponentParameter(271, "DisplayTopBar", false);
            builder.AddAttribute(272, "ChildContent", (RenderFragment)(content =>
            {
                // While preparing, the modal stays empty, and UsePhotoPresenter is neither
                // rendered nor re-captured.
                if (!IsPreparing)
                {
                    content.OpenComponent<Components.UsePhotoPresenter>(273);
                    // LabelAttributes and the ptInput target let a label inside the presenter open
                    // the hidden file input above.
                    content.AddComponentParameter(274, "LabelAttributes", LabelAttributes);
                    content.AddComponentParameter(275, "LabelFor", "ptInput");
                    content.AddComponentParameter(276, "OnCancelClick", EventCallback.Factory.Create(this, () => SelectionModeCancel()));
                    content.AddComponentParameter(277, "OnAddLocalPhoto", EventCallback.Factory.Create(this, () => OnModalAddPhotosFromBasketShow(false)));
                    content.AddComponentParameter(278, "OnOpenGalleryView", EventCallback.Factory.Create(this, () => OnNativeModalAlbumSelectShow(false)));
                    content.AddComponentReferenceCapture(279, value => this.UsePhotoPresenter = (Components.UsePhotoPresenter)value);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(280, "\r\n\r\n        ");

            // Photos from my files
            builder.OpenComponent<MpkModal>(281);
            builder.AddComponentParameter(282, "IsActive", CurrentModal == ModalViews.AddPhotosFromBasket);
            builder.AddComponentParameter(283, "Class", "ptl-add-photos");
            // Closing the modal chrome passes null to the same handler that receives the dialog's
            // result, which lets that handler tell a dismissal apart from a completed choice.
            builder.AddComponentParameter(284, "OnClose", EventCallback.Factory.Create(this, () => OnModalAddPhotosFromBasketClose(null)));
            builder.AddComponentParameter(285, "Title", Lng.ComponentsApp.MyFilesDialog.Title);
            builder.AddAttribute(286, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MyFilesDialog>(287);
                content.AddComponentParameter(288, "OnClose", EventCallback.Factory.Create<MyFilesDialogResult>(this, OnModalAddPhotosFromBasketClose));
                // The same SelectionImageLimit caps selection both in the my-files dialog and in
                // the device photos page.
                content.AddComponentParameter(289, "MaxSelectItems", (int?)SelectionImageLimit);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(290, "\r\n\r\n        ");

            // Device albums
            builder.OpenComponent<MpkModal>(291);
            builder.AddComponentParameter(292, "IsActive", CurrentModal == ModalViews.NativeAlbumSelect);
            builder.AddComponentParameter(293, "DisplayTopBar", false);
            builder.AddAttribute(294, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<AlbumsPage>(295);
                content.AddComponentParameter(296, "IsModalView", true);
                // Choosing an album passes its index to the hide handler. Closing passes null, so
                // the handler can tell a chosen album from a cancel.
                content.AddComponentParameter(297, "OnAlbumSelected", EventCallback.Factory.Create<int>(this, args => OnNativeModalAlbumSelectHide(args)));
                content.AddComponentParameter(298, "OnClose", EventCallback.Factory.Create(this, () => OnNativeModalAlbumSelectHide(null)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(299, "\r\n\r\n        ");

            // Device photos
            builder.OpenComponent<MpkModal>(300);
            builder.AddComponentParameter(301, "IsActive", CurrentModal == ModalViews.NativePhotoSelect);
            builder.AddComponentParameter(302, "DisplayTopBar", false);
            builder.AddAttribute(303, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<PhotosPage>(304);
                content.AddComponentParameter(305, "IsModalView", true);
                // The photos page browses the album index stored by the album step. The chosen
                // photos go to OnNativeModalPhotoSelectUpload.
                content.AddComponentParameter(306, "AlbumIndex", NativeModalPhotoSelectAlbumIndex);
                content.AddComponentParameter(307, "MaxSelectItems", SelectionImageLimit);
                content.AddComponentParameter(308, "OnPhotosSelected", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectUpload));
                content.AddComponentParameter(309, "OnClose", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectHide));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(310, "\r\n\r\n        ");

            // Validation
            builder.OpenComponent<MpkModal>(311);
            builder.AddComponentParameter(312, "IsActive", CurrentModal == ModalViews.Validation);
            builder.AddComponentParameter(313, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(314, "OnClose", EventCallback.Factory.Create(this, ModalValidationHide));
            builder.AddComponentParameter(315, "Class", "ptl-validations");
            builder.AddAttribute(316, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(317, "div");
                content.AddAttribute(318, "class", "d-flex flex-column");
                content.AddAttribute(319, scope);
                // If any item has a cropper error, the modal explains the cropper problem and
                // offers a repair button. Otherwise, it shows the general validation title and
                // message.
                if (EditorData.Items.Any(x => x.IsCropperError))
                {
                    // The message receives the number of photos on the server and the number of
                    // items with a photo that have a cropper error. For example, with 5 items, 4
                    // of them on the server and 2 with cropper errors, the arguments are 4 and 2.
                    // An item with a cropper error but no photo opens this branch, but it is not
                    // counted.
                    int photoCount = EditorData.Items.Count(x => x.Photo != null && x.Photo.State == OrderResourcePhotoStates.OnServer);
                    int cropperErrorCount = EditorData.Items.Count(x => x.Photo != null && x.IsCropperError);

                    content.OpenElement(320, "span");
                    content.AddAttribute(321, "class", "ptl-validation-text-item-title");
                    content.AddAttribute(322, scope);
                    content.AddContent(323, Lng.ShopApp.EditorPrintsProductPage.Validation_CropperTitle);
                    content.CloseElement();
                    content.AddMarkupContent(324, "\r\n                ");
                    content.OpenElement(325, "span");
                    content.AddAttribute(326, "class", "ptl-validation-text-item-value");
                    content.AddAttribute(327, scope);
                    content.AddContent(328, string.Format(Lng.ShopApp.EditorPrintsProductPage.Validation_CropperMessage, photoCount, cropperErrorCount));
                    content.CloseElement();
                    content.OpenComponent<MpkButton>(329);
                    content.AddComponentParameter(330, "Class", " mt-5 my-1");
                    content.AddComponentParameter(331, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                    content.AddComponentParameter(332, "Text", Lng.ShopApp.EditorMultiProductPage.Validation_CropperOkButton);
                    // A single button asks RepairAllCropper to fix every item with a cropper error
                    // at once.
                    content.AddComponentParameter(333, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => RepairAllCropper()));
                    content.CloseComponent();
                }
                else
                {
                    content.OpenElement(334, "span");
                    content.AddAttribute(335, "class", "ptl-validation-text-item-title");
                    content.AddAttribute(336, scope);
                    content.AddContent(337, Lng.ShopApp.EditorMultiProductPage.Validation_Title);
                    content.CloseElement();
                    content.AddMarkupContent(338, "\r\n                ");
                    content.OpenElement(339, "span");
                    content.AddAttribute(340, "class", "ptl-validation-text-item-value");
                    content.AddAttribute(341, scope);
                    content.AddContent(342, Lng.ShopApp.EditorMultiProductPage.Validation_Message);
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();

            // The preparing and redirecting spinners use separate sequence numbers. If both flags
            // are set, both spinners render, on top of the full page rather than replacing it.
            if (IsPreparing)
            {
                builder.OpenComponent<MpkSpinner>(343);
                builder.AddComponentParameter(344, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }
            if (IsRedirecting)
            {
                builder.OpenComponent<MpkSpinner>(345);
                builder.AddComponentParameter(346, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }

            // The error modal shows the title, message and button text stored on the page, and it
            // is active only while CurrentModal is Error.
            builder.OpenComponent<MpkErrorModal>(347);
            builder.AddComponentParameter(348, "Title", ModalErrorTitle);
            builder.AddComponentParameter(349, "IsActive", CurrentModal == ModalViews.Error);
            builder.AddComponentParameter(350, "Message", ModalErrorMessage);
            builder.AddComponentParameter(351, "ButtonCloseText", ModalErrorOkButton);
            builder.AddComponentParameter(352, "OnClose", EventCallback.Factory.Create(this, OnModalErrorMessageHide));
            builder.CloseComponent();

            // Closes the root div opened at the start of the full layout.
            builder.CloseElement();
        }
    }
}

/*
 * Builds the prints editor page by hand from page state. Until the editor data exists it shows
 * only a spinner. After that it lays out a root block with a top bar (title, option chips, item
 * count, price, close icon) and a content area. The content area holds one hidden file input and
 * either a tile grid that grows as the customer scrolls or an upload summary with no tiles. A
 * bottom bar follows, chosen first by CurrentState and then by the photos' cancel and error flags,
 * and then an optional bulk-edit panel. Every modal is always in the tree and is shown when
 * CurrentModal matches it. A busy spinner and the error modal come last, outside the root. Event
 * callbacks lead back into page methods, which change fields such as CurrentModal, CurrentState
 * and the upload counters, and the next render reads those fields again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Editors.Components;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;
using Radzen.Blazor;
using static LorlaRa.Client.Components.MpkModal;

#nullable disable
#pragma warning disable CS8618

namespace LorlaRa.Client.Pages.Editors
{
    // Each route maps one modal or sub-view onto this same page, so opening a dialog changes the
    // URL without leaving the editor. A route that is removed here can no longer be reached by
    // navigating to it.
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom/pp")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom/tc")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom/MyOrder")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom/MyDevice")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom/MyDevice/Album")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/MyOrder")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/MyDevice")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/MyDevice/Album")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/FullView")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/FullView/AddFrom")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/Error")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/FileAccessError")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/TransformationInfo")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/PrintsManageAll")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/DeleteAllQuestion")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/PrintsManageAll/DeleteAllQuestion")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/PrintsManageAll/TransformationInfo")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/Validation")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/Options")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/file-info")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/pp")]
    [Route("{ConfigParameter}/ep/{ProductFriendlyId:int}/tc")]
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {
        #region Render

        // This scope attribute is added to every element built below so that the page's scoped CSS
        // rules match. It must stay equal to the scope value inside the literal markup at the
        // separator div further down.
        private const string CssScope = "b-9toynw07kc";

        // Shared by every mini presenter and by the auto-load sentinel cell, so the sentinel takes
        // up one grid slot exactly like a photo tile.
        private const string ItemColumnClass = "col-12 p-2 pt-1 pb-0  col-md-6 p-md-1 col-lg-4  p-lg-0 col-xxl-3 p-0";

        // Used when the options-and-price modal is disabled, so option chips and the price stay
        // visible but cannot be clicked.
        private const string PointerDisabledStyle = "    pointer-events: none !important; cursor: default !important;";

        // The numbers passed to the builder are sequence numbers. Blazor compares them between
        // renders to match up nodes, so each one must stay fixed to its place in the code. Do not
        // reuse a number or compute it at run time, and do not renumber existing calls when
        // inserting new ones.
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until initialization has finished, and while a refresh runs, only a spinner is
            // shown. Everything below reads EditorData, ProductShop and the item list, so it must
            // not render before they exist.
            if (IsRefreshing || !IsInitialized || EditorData == null)
            {
                // The spinner uses sequence numbers at the very end of the range, so they cannot
                // clash with the full layout that replaces it.
                builder.OpenComponent<MpkSpinner>(892);
                // Only the mode is set here. The busy spinner at the end of the tree uses the same
                // mode but its own sequence numbers, so the two never share a frame.
                builder.AddComponentParameter(893, "Mode", MpkSpinner.Modes.Center);
                // The component is closed before the early return so the builder's open and close
                // frames stay balanced. Returning with a frame still open would break the render.
                builder.CloseComponent();
                // This early return keeps the rest of the tree from being built while there is no
                // data.
                return;
            }

            // The root element carries the page UId, so script code that looks up the page by id
            // finds this instance.
            builder.OpenElement(0, "div");
            // The id is taken from UId on every render. If UId changes, the element id changes
            // with it, and any script lookup that uses the old value no longer finds the page.
            builder.AddAttribute(1, "id", UId);
            // d-flex flex-column stacks the top bar, the content block and the bottom bar
            // vertically in the order they are built below.
            builder.AddAttribute(2, "class", "d-flex flex-column ptg-customizable-layout ptl-standard-editor");
            // This overload adds an attribute that has a name and no value. Every element below
            // carries this same marker so that the page's scoped styles apply to it.
            builder.AddAttribute(3, CssScope);

            // Top bar
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "ptg-top ptl-top");
            builder.AddAttribute(6, CssScope);
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "container-fluid container-md");
            // With both classes the container is full width below the md breakpoint and gets a
            // capped width from md upward.
            builder.AddAttribute(9, CssScope);
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.AddAttribute(12, CssScope);
            builder.OpenElement(13, "div");
            // The title column takes 10 of 12 grid columns on small screens and 11 from md up. The
            // close icon is built after this column and sits in the rest of the same row.
            builder.AddAttribute(14, "class", "col-10 col-md-11");
            builder.AddAttribute(15, CssScope);
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "ptl-top-content");
            builder.AddAttribute(18, CssScope);
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "d-flex flex-row align-items-center justify-content-between  ");
            builder.AddAttribute(21, "style", "position: relative; overflow: hidden; pointer-ve");
            builder.AddAttribute(22, CssScope);

            builder.OpenElement(23, "div");
            // The class names mark this block as the mobile counterpart of the desktop block that
            // follows. Both elements are always rendered, so only styling can hide one of them.
            builder.AddAttribute(24, "class", "ptl-top-content-left-mobile");
            builder.AddAttribute(25, CssScope);
            // The mobile options icon is only offered when the options-and-price modal may be
            // opened. The desktop chips and the price below are disabled with a style instead, so
            // they stay visible.
            if (ModalOptionAndPriceShowEnabled)
            {
                // The icon has its own OnClick, so tapping it opens the options-and-price modal
                // with no wrapping button or link.
                builder.OpenComponent<PtIcon>(26);
                builder.AddComponentParameter(27, "Src", PtMaterialIcons.Tune);
                builder.AddComponentParameter(28, "Class", "ptl-icon");
                // The icon, the chips and the price all call ModalOptionAndPriceShow with false,
                // so every entry point opens the modal in the same way.
                builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => ModalOptionAndPriceShow(false)));
                builder.CloseComponent();
            }
            // The mobile block is closed whether or not the icon was added. When the modal is
            // disabled the element is still there, just empty.
            builder.CloseElement();
            // These whitespace-only markup frames have no content. They only affect spacing where
            // the sibling elements flow inline.
            builder.AddMarkupContent(30, "\r\n                                ");

            // The desktop block holds the product title, the debug render counter and the option
            // chips in one horizontal row that starts at the left.
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "d-flex flex-row align-items-center justify-content-start ptl-top-content-left-desktop");
            builder.AddAttribute(33, CssScope);
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "ptl-top-content-left-desktop-product-title");
            builder.AddAttribute(36, CssScope);
            // The product name is written as raw markup, so any HTML in it is rendered as HTML,
            // not shown as text.
            builder.AddContent(37, (MarkupString)ProductShop.Name);
            builder.CloseElement();
            // In debug builds only, this shows the page's own render counter, which helps spot
            // render storms.
            if (AppEnvironment.IsDebug())
            {
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "style", "font-size: 10px; color: red;");
                builder.AddAttribute(40, CssScope);
                builder.AddContent(41, "Renders: " + OwnRenders.ToString());
                builder.CloseElement();
            }
            // When nothing is in CurrentDataUsedOptions, no option chip is drawn. The count check
            // also skips the loop for an empty list.
            if (CurrentDataUsedOptions != null && CurrentDataUsedOptions.Count > 0)
            {
                // Every chip opens the same options modal. Chips are display-only here, so no chip
                // is marked as selected and none shows a price.
                foreach (OptionItem usedOption in CurrentDataUsedOptions)
                {
                    // Every chip uses the same sequence numbers. Without a key, Blazor matches
                    // chips to options by their position in the list, so if the options are
                    // reordered each chip keeps its place and only receives new parameters.
                    builder.OpenComponent<ProductOptionItemPresenter>(42);
                    builder.AddComponentParameter(43, "Item", usedOption);
                    builder.AddComponentParameter(44, "IsSelected", false);
                    builder.AddComponentParameter(45, "ShowPrice", false);
                    builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create(this, () => ModalOptionAndPriceShow(false)));
                    // An empty string adds no extra style. When the modal is disabled, the chip
                    // gets the pointer-disabled style and can no longer be clicked.
                    builder.AddComponentParameter(47, "Style", ModalOptionAndPriceShowEnabled ? "" : PointerDisabledStyle);
                    builder.CloseComponent();
                }
            }
            // This closes the desktop block. The right-hand block that follows is its sibling
            // inside the same flex row.
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n                                ");

            builder.OpenElement(49, "div");
            // flex-column with align-items-end stacks the count above the price and pushes both to
            // the right edge, next to the close icon.
            builder.AddAttribute(50, "class", "d-flex flex-column align-items-end justify-content-center ptl-top-content-right");
            builder.AddAttribute(51, CssScope);
            builder.OpenElement(52, "span");
            builder.AddAttribute(53, "class", "ptl-row-first");
            builder.AddAttribute(54, CssScope);
            builder.OpenElement(55, "span");
            builder.AddAttribute(56, CssScope);
            // Item count and price text are worked out elsewhere; the page only shows them.
            builder.AddContent(57, CurrentDataItemsCountText);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(58, "\r\n                                    ");
            builder.OpenElement(59, "span");
            // The price is a plain element, not a component, so the disabled style goes straight
            // onto its style attribute instead of into a Style parameter.
            builder.AddAttribute(60, "class", "ptl-top-content-left-desktop-price ");
            builder.AddAttribute(61, "style", ModalOptionAndPriceShowEnabled ? "" : PointerDisabledStyle);
            // The price is clickable on its own. The pointer style above is what stops the click
            // when the modal is disabled, because the handler itself is always attached.
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalOptionAndPriceShow(false)));
            builder.AddAttribute(63, CssScope);
            // Like the count, the price text is plain text and is encoded. This differs from the
            // product name, which is cast to markup.
            builder.AddContent(64, CurrentDataPriceText);
            builder.CloseElement();
            builder.CloseElement();

            // These three closes end the flex row, the top content wrapper and the title column,
            // in that order. The close icon is then added to the grid row beside the column.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\r\n                    ");

            // Icon Close
            builder.OpenComponent<PtIcon>(66);
            builder.AddComponentParameter(67, "Src", PtMaterialIcons.Close);
            // Nothing in this tree disables this callback. The close icon calls CloseEditor in
            // every state, including during an upload, and any blocking is left to CloseEditor
            // itself.
            builder.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create(this, () => CloseEditor()));
            // While manage-all is open, the close icon gets a disabled class. This is styling
            // only; the click handler is still attached.
            builder.AddComponentParameter(69, "Class", "ptg-top-icon-close " + (IsModalManageAllActive ? "ptl-top-icon-close-disabled" : ""));
            builder.CloseComponent();
            // These closes end the grid row, the container and the top bar, so the content block
            // that follows is the top bar's sibling inside the root.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(70, "\r\n\r\n        ");

            // Content
            builder.OpenElement(71, "div");
            // The selected class lets CSS make room for the bottom bar when at least one item is
            // selected.
            builder.AddAttribute(72, "class", "ptg-page-container ptg-content ptl-content " + (CurrentSelectedElements > 0 ? "ptl-content-selected" : ""));
            builder.AddAttribute(73, CssScope);

            // A single hidden file input serves every "add photos" path. The label that opens it
            // is wired through LabelAttributes and "ptInput" in the selection modal. The reference
            // capture lets code-behind trigger or reset the input.
            builder.OpenComponent<InputFile>(74);
            // InputAttributes becomes extra attributes on the rendered input element. The label in
            // the selection modal targets that element through LabelFor, so a click on the label
            // opens this input's file dialog.
            builder.AddComponentParameter(75, "AdditionalAttributes", (IDictionary<string, object>)InputAttributes);
            // Files picked through the input always start an upload with no extra context and the
            // flag set to false; native album picks go through OnNativeModalPhotoSelectUpload
            // instead.
            builder.AddComponentParameter(76, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, args => StartPrintsUpload(args, null, false)));
            // The capture only runs once the full layout has rendered. During the spinner-only
            // renders this component does not exist, so refFileInput is still unset and
            // code-behind must not rely on it yet.
            builder.AddComponentReferenceCapture(77, value => refFileInput = (InputFile)value);
            builder.CloseComponent();
            builder.AddMarkupContent(78, "\r\n\r\n            ");

            // The prints wrapper, a container, a column and a row nest the grid. The tiles are
            // direct children of the row, so their column classes decide how many fit on one line.
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "ptl-prints");
            builder.AddAttribute(81, CssScope);
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "id", "pt-prints");
            builder.AddAttribute(84, "class", "container-fluid p-0 container");
            builder.AddAttribute(85, CssScope);
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "col");
            builder.AddAttribute(88, CssScope);
            builder.OpenElement(89, "div");
            // The manage-all class changes the grid styling while the bulk-edit panel is open.
            builder.AddAttribute(90, "class", "row " + (IsModalManageAllActive ? "ptl-mini-presenters-manage-all" : ""));
            // The fixed id mini-presenters, like pt-prints, is the same for every instance of this
            // page. Only one such grid can be on the page if lookups by that id are to find a
            // single element.
            builder.AddAttribute(91, "id", "mini-presenters");
            builder.AddAttribute(92, CssScope);

            // In normal mode every item is drawn as a tile. In upload-without-view mode the tiles
            // are hidden and only a summary of upload progress and failures is shown.
            if (!FilesUploadWithoutView)
            {
                // Only the first CurrentDisplayedElements items are rendered; more are added as
                // the sentinel cell below scrolls into view. Take caps the count at the list
                // length, for example 40 items with 24 displayed gives 24, and 10 items with 24
                // displayed gives 10.
                int displayedCount = EditorData.Items.Take(CurrentDisplayedElements).Count();
                for (int index = 0; index < displayedCount; index++)
                {
                    // Indexing by position is correct because displayedCount never exceeds the
                    // item count.
                    EditorStandardItem item = EditorData.Items[index];
                    // Every tile shares the same sequence numbers, and no key is set. Between
                    // renders Blazor pairs tiles with items by position, so deleting an item in
                    // the middle gives each later tile the next item's parameters instead of
                    // removing that one tile.
                    builder.OpenComponent<StandardEditorPrintsMiniPresenter>(93);
                    builder.AddComponentParameter(94, "Item", item);
                    // Tiles show validation state only once IsAfterFirstValidation is true. Before
                    // that a fresh editor shows no validation marks, however its crops look.
                    builder.AddComponentParameter(95, "EnableValidation", IsAfterFirstValidation);
                    // With the shared column class there is one tile per line on small screens,
                    // two from md, three from lg and four from xxl. For example, 24 displayed
                    // tiles at xxl width make 6 full lines before the sentinel cell.
                    builder.AddComponentParameter(96, "Class", ItemColumnClass);
                    // The upload spinner on a tile only appears while that photo is being sent to
                    // the server. Items with no photo never count as uploading.
                    builder.AddComponentParameter(97, "IsCurrentUpload", item.Photo is not null && item.Photo.State == OrderResourcePhotoStates.UploadStorage);
                    // Every tile calls back into the same RefreshChildRequest method, so a change
                    // inside one tile can ask the page, and with it all tiles, to render again.
                    builder.AddComponentParameter(98, "OnParentRefresh", EventCallback.Factory.Create(this, RefreshChildRequest));
                    // GetMiniPresenterMode is called once for each tile in every render, so any
                    // work it does is repeated for every displayed item.
                    builder.AddComponentParameter(99, "Mode", GetMiniPresenterMode());
                    // Each tile also gets the whole EditorData and the current state, so a tile
                    // can look at other items and at the page state, not only at its own item.
                    builder.AddComponentParameter(100, "EditorData", EditorData);
                    builder.AddComponentParameter(101, "CurrentState", CurrentState);
                    // item is declared inside the loop body, so each iteration gets a new
                    // variable. Every callback built here therefore acts on its own tile's item,
                    // not on the last one in the loop.
                    builder.AddComponentParameter(102, "OnRefreshProcessing", EventCallback.Factory.Create(this, () => OnRefreshServerProcessing(item)));
                    builder.AddComponentParameter(103, "OnDeleteClick", EventCallback.Factory.Create(this, () => DeleteItemClick(item)));
                    // Delete appears on each tile only in the OverLimit, Cancelled and Errors
                    // states, where the customer has to remove photos to go on. In Prepare,
                    // deleting is done from inside the tile or the full view.
                    builder.AddComponentParameter(104, "ShowDeleteButton",
                        CurrentState == StandardEditorBasePage.State.OverLimit
                        || CurrentState == StandardEditorBasePage.State.Cancelled
                        || CurrentState == StandardEditorBasePage.State.Errors);
                    // Selection is only offered where bulk actions make sense: in Prepare, and in
                    // OverLimit so extra photos can be picked and removed.
                    builder.AddComponentParameter(105, "ShowSelectButton",
                        CurrentState == StandardEditorBasePage.State.Prepare
                        || CurrentState == StandardEditorBasePage.State.OverLimit);
                    builder.AddComponentParameter(106, "OnSelectClick", EventCallback.Factory.Create(this, () => SelectItemClick(item)));
                    builder.AddComponentParameter(107, "OnCancelClick", EventCallback.Factory.Create(this, () => CancelUploadClick(item)));
                    // FullPresenterModalShow receives the tile's item and the option the tile
                    // asked for. The option may be null when the tile requests none.
                    builder.AddComponentParameter(108, "OnOpenEditor", EventCallback.Factory.Create<StandardEditorPhotoOptionsPresenter.EditorOption?>(this, option => FullPresenterModalShow(item, option)));
                    builder.AddComponentParameter(109, "OnDuplicateClick", EventCallback.Factory.Create(this, () => DuplicateItemClick(item)));
                    // Tiles are told when the bulk panel is open, while the grid class above
                    // changes at the same moment, so tile and grid styling stay in step.
                    builder.AddComponentParameter(110, "ManageAllIsActive", IsModalManageAllActive);
                    builder.AddComponentParameter(111, "OnShowTransformationModal", EventCallback.Factory.Create(this, () => OnModalTransformationInfoShow()));
                    // Cropper creation is held back while preparing, and while a modal that covers
                    // the grid is open, so hidden tiles do not build croppers in the background.
                    builder.AddComponentParameter(112, "BlockCreateCropper",
                        IsPreparing
                        || CurrentModal == ModalViews.FullPresenter
                        || CurrentModal == ModalViews.SelectorChoose
                        || CurrentModal == ModalViews.AddPhotosFromBasket);
                    builder.CloseComponent();
                }

                // This sentinel element is watched through its id to load more tiles; it must stay
                // after the last tile.
                builder.OpenElement(113, "div");
                // The sentinel is only rendered in the tile branch. In upload-without-view mode it
                // is absent, and nothing on this page reveals more tiles while that mode is on.
                builder.AddAttribute(114, "id", IdElementToAutoLoadDisplayElements);
                builder.AddAttribute(115, "class", ItemColumnClass);
                builder.AddAttribute(116, CssScope);
                builder.OpenElement(117, "div");
                // The inner div fills the sentinel cell and centres its content, so the loading
                // spinner sits in the middle of the next free grid slot.
                builder.AddAttribute(118, "class", "d-flex flex-column align-items-center h-100 w-100");
                builder.AddAttribute(119, CssScope);
                // The "loading more" spinner only shows once the observer has been attached and at
                // least one tile is visible. This keeps an empty grid from showing a lone spinner.
                if (IsObserverDisplayElementSet && displayedCount > 0)
                {
                    builder.OpenComponent<MpkSpinner>(120);
                    builder.AddComponentParameter(121, "Mode", MpkSpinner.Modes.Center);
                    // The center-wrapper style is set to content-visibility: auto, so the browser
                    // may skip drawing the spinner while its cell is off screen.
                    builder.AddComponentParameter(122, "StyleCenter", "content-visibility: auto");
                    // The important relative position and unset z-index keep this spinner inside
                    // its grid cell. The page-level spinners that use the same mode do not get
                    // these overrides.
                    builder.AddComponentParameter(123, "Style", "position: relative !important; z-index: unset !important;");
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Upload photos presenter
                builder.OpenElement(124, "div");
                // mt-5 leaves a gap below the top bar, and the flex classes centre the summary
                // both horizontally and vertically inside the content area.
                builder.AddAttribute(125, "class", " ptl-upload-without-view mt-5 d-flex flex-column align-items-center justify-content-center");
                builder.AddAttribute(126, CssScope);
                builder.OpenElement(127, "div");
                builder.AddAttribute(128, "class", "ptl-upload-without-view-content h-100 w-100 d-flex align-items-center justify-content-center");
                builder.AddAttribute(129, CssScope);

                // While files go to the server, a circular percentage is shown; any other state
                // shows the result summary.
                if (CurrentState == StandardEditorBasePage.State.UploadServer)
                {
                    builder.OpenElement(130, "div");
                    builder.AddAttribute(131, "class", "d-flex flex-column align-items-center justify-content-center ptl-progress");
                    builder.AddAttribute(132, CssScope);
                    builder.OpenElement(133, "span");
                    builder.AddAttribute(134, "class", "ptl-center-text");
                    builder.AddAttribute(135, CssScope);
                    // The uploading heading is cast to markup, so the formatting in the language
                    // resource is kept.
                    builder.AddContent(136, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterText_Uploading);
                    builder.CloseElement();

                    // The percentage comes from the finished count over the total, for example 3
                    // of 12 gives 25. Casting to int truncates, so 2 of 3 shows 66, not 67.
                    int percentage = (int)((double)CurrentFilesUploading / CurrentFilesToUpload * 100d);
                    // The circular bar takes a double. Passing the truncated integer back as a
                    // double makes the ring and the centre label always show the same whole
                    // number.
                    builder.OpenComponent<RadzenProgressBarCircular>(137);
                    builder.AddComponentParameter(138, "ProgressBarStyle", ProgressBarStyle.Secondary);
                    builder.AddComponentParameter(139, "Value", (double)percentage);
                    builder.AddComponentParameter(140, "Size", ProgressBarCircularSize.Large);
                    // Template replaces the default label of the circular bar, so the percentage
                    // is drawn by this page.
                    builder.AddAttribute(141, "Template", (RenderFragment)(content =>
                    {
                        // The fragment captures percentage from this render, so its label always
                        // matches the Value passed to the same bar.
                        content.OpenElement(142, "span");
                        content.AddAttribute(143, CssScope);
                        content.AddContent(144, percentage.ToString());
                        content.AddMarkupContent(145, "%\r\n                                                                ");
                        content.CloseElement();
                    }));
                    builder.CloseComponent();

                    builder.OpenElement(146, "div");
                    builder.AddAttribute(147, "class", "ptl-errors d-flex flex-row flex-wrap align-items-center justify-content-start mt-4");
                    builder.AddAttribute(148, CssScope);
                    // Failures are counted during the upload so the customer sees them before it
                    // finishes. Items with no photo are left out.
                    int failedCount = EditorData.Items.Count(x => x.Photo is not null && x.Photo.IsUploadError);
                    // The badge only appears when at least one photo has failed. Its wrapper div
                    // is always rendered, so the space under the ring is the same either way.
                    if (failedCount > 0)
                    {
                        builder.OpenComponent<RadzenBadge>(149);
                        // The short-failed text has a placeholder for the number of failed photos.
                        // For example, 2 failures fill it with 2.
                        builder.AddComponentParameter(150, "Text", string.Format(Lng.ShopApp.EditorPrintsProductPage.CenterState_ShortFailed, failedCount));
                        builder.AddComponentParameter(151, "IsPill", true);
                        builder.AddComponentParameter(152, "BadgeStyle", BadgeStyle.Info);
                        builder.AddComponentParameter(153, "Style", "padding-left: 30px; padding-right: 30px; text-transform: none;");
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    // The result summary is centred in a full-size column. It then takes one of
                    // two forms, or stays empty, depending on the photos' cancel and error flags.
                    builder.OpenElement(154, "div");
                    builder.AddAttribute(155, "class", "d-flex flex-column ptl-center-state w-100 h-100  align-items-center justify-content-center");
                    builder.AddAttribute(156, CssScope);

                    // A cancelled upload is checked before the error-only case, so one cancelled
                    // photo switches the summary to the "stopped" wording even when other photos
                    // failed.
                    if (EditorData.Items.Any(x => x.Photo?.IsUploadCancelled ?? false))
                    {
                        builder.OpenElement(157, "span");
                        builder.AddAttribute(158, "class", "ptl-center-text");
                        builder.AddAttribute(159, CssScope);
                        builder.AddContent(160, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterText_Cancelled);
                        builder.CloseElement();

                        builder.OpenElement(161, "div");
                        builder.AddAttribute(162, "class", "d-flex flex-column align-items-start mt-3 mt-md-5 ptl-upload-without-view-content-container");
                        builder.AddAttribute(163, CssScope);

                        // The first result row reports the photos that reached the server, with a
                        // check icon beside the count.
                        builder.OpenElement(164, "div");
                        builder.AddAttribute(165, "class", "d-flex flex-row mt-3 align-items-center justify-content-start ptl-upload-without-view-content-item ");
                        builder.AddAttribute(166, CssScope);
                        builder.OpenElement(167, "div");
                        builder.AddAttribute(168, "class", "ptl-image");
                        builder.AddAttribute(169, CssScope);
                        builder.OpenComponent<PtIcon>(170);
                        builder.AddComponentParameter(171, "Class", "ptl-icon");
                        builder.AddComponentParameter(172, "Src", PtMaterialIcons.CheckCircle);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(173, "\r\n                                                                    ");
                        builder.OpenElement(174, "div");
                        builder.AddAttribute(175, "class", "d-flex flex-column");
                        builder.AddAttribute(176, CssScope);
                        builder.OpenElement(177, "span");
                        builder.AddAttribute(178, "class", "ptl-text-big");
                        builder.AddAttribute(179, CssScope);
                        // The successful count only includes photos already on the server, not
                        // ones still in earlier upload steps.
                        builder.AddContent(180, (MarkupString)string.Format(Lng.ShopApp.EditorPrintsProductPage.CenterState_Photos,
                            EditorData.Items.Count(x => x.Photo?.State == OrderResourcePhotoStates.OnServer)).HtmlEncodeEx());
                        builder.CloseElement();
                        builder.AddMarkupContent(181, "\r\n                                                                        ");
                        builder.OpenElement(182, "span");
                        builder.AddAttribute(183, "class", "ptl-text-small");
                        builder.AddAttribute(184, CssScope);
                        // The small text under the count is one fixed resource string, the same
                        // whatever the count is.
                        builder.AddContent(185, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterState_UploadInfos.HtmlEncodeEx());
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(186, "\r\n                                                                ");

                        // The second result row reports the cancelled photos, with a cancel icon
                        // in place of the check.
                        builder.OpenElement(187, "div");
                        builder.AddAttribute(188, "class", "d-flex flex-column mb-3 align-items-start ptl-upload-without-view-content-item ");
                        builder.AddAttribute(189, CssScope);
                        builder.OpenElement(190, "div");
                        builder.AddAttribute(191, "class", "d-flex flex-row flex-wrap align-items-center justify-content-start");
                        builder.AddAttribute(192, CssScope);
                        builder.OpenElement(193, "div");
                        builder.AddAttribute(194, "class", "ptl-image");
                        builder.AddAttribute(195, CssScope);
                        builder.OpenComponent<PtIcon>(196);
                        builder.AddComponentParameter(197, "Class", "ptl-icon");
                        builder.AddComponentParameter(198, "Src", PtMaterialIcons.Cancel);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(199, "\r\n                                                                        ");
                        builder.OpenElement(200, "div");
                        builder.AddAttribute(201, "class", "d-flex flex-column");
                        builder.AddAttribute(202, CssScope);
                        builder.OpenElement(203, "span");
                        builder.AddAttribute(204, "class", "ptl-text-big");
                        builder.AddAttribute(205, CssScope);
                        // This count uses the same test as the condition that opened this branch,
                        // so it is at least 1 here.
                        builder.AddContent(206, (MarkupString)string.Format(Lng.ShopApp.EditorPrintsProductPage.CenterState_Photos,
                            EditorData.Items.Count(x => x.Photo?.IsUploadCancelled ?? false)).HtmlEncodeEx());
                        builder.CloseElement();
                        builder.AddMarkupContent(207, "\r\n                                                                            ");
                        builder.OpenElement(208, "span");
                        builder.AddAttribute(209, "class", "ptl-text-small");
                        builder.AddAttribute(210, CssScope);
                        builder.AddContent(211, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterState_Canceled.HtmlEncodeEx());
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(212, "\r\n                                                                    ");

                        // justify-content-between puts the More details link on the left and the
                        // action button on the right. The wrapper div stays even after the link
                        // hides, so the button keeps its position at the end.
                        builder.OpenElement(213, "div");
                        builder.AddAttribute(214, "class", "d-flex flex-row align-items-center justify-content-between w-100 mt-3");
                        builder.AddAttribute(215, CssScope);
                        builder.OpenElement(216, "div");
                        builder.AddAttribute(217, CssScope);
                        // "More details" hides itself once pressed. The flag is never reset here,
                        // so the table stays open for the rest of the page's life.
                        if (!PhotosNotUploadInfoShopDisplay)
                        {
                            builder.OpenComponent<MpkButtonSimple>(218);
                            builder.AddComponentParameter(219, "UseDefaultStyle", false);
                            builder.AddComponentParameter(220, "IconPt", (PtMaterialIcons?)PtMaterialIcons.ExpandMore);
                            builder.AddComponentParameter(221, "Text", Lng.ShopApp.EditorPrintsProductPage.CenterState_ButtonMoreDetails);
                            builder.AddComponentParameter(222, "LinkButtonVerticalOnMobile", true);
                            builder.AddComponentParameter(223, "IsLinkButton", true);
                            builder.AddComponentParameter(224, "OnClick", EventCallback.Factory.Create(this, () =>
                            {
                                PhotosNotUploadInfoShopDisplay = true;
                                // The flag is set from inside a render-fragment callback, so a
                                // render is requested explicitly.
                                StateHasChanged();
                            }));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                        builder.AddMarkupContent(225, "\r\n                                                                        ");
                        builder.OpenComponent<MpkButton>(226);
                        builder.AddComponentParameter(227, "Text", Lng.ShopApp.EditorPrintsProductPage.Button_Continue);
                        builder.AddComponentParameter(228, "Class", "align-self-end");
                        builder.AddComponentParameter(229, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Refresh);
                        builder.AddComponentParameter(230, "IconLocation", MpkButtonIconAlign.Left);
                        // In the cancelled case the positive action is labelled Continue, but it
                        // calls the same TryAgainUpload as Retry in the failure case.
                        builder.AddComponentParameter(231, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, TryAgainUpload));
                        builder.AddComponentParameter(232, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                        builder.CloseComponent();
                        builder.CloseElement();

                        // Once the flag is set, the per-file table appears under the buttons in
                        // the same container. All rows, including the header, sit inside one
                        // tbody.
                        if (PhotosNotUploadInfoShopDisplay)
                        {
                            builder.OpenElement(233, "table");
                            builder.AddAttribute(234, "class", "mt-4 table table-sm ptl-product-prices-presenter-priceTable");
                            builder.AddAttribute(235, CssScope);
                            builder.OpenElement(236, "tbody");
                            builder.AddAttribute(237, CssScope);
                            builder.OpenElement(238, "tr");
                            builder.AddAttribute(239, CssScope);
                            builder.OpenElement(240, "th");
                            builder.AddAttribute(241, "class", "ptl-product-prices-presenter-table");
                            builder.AddAttribute(242, "scope", "col");
                            builder.AddAttribute(243, "style", "text-align: start;");
                            builder.AddAttribute(244, CssScope);
                            builder.AddContent(245, Lng.ShopApp.EditorPrintsProductPage.TableFileName);
                            builder.CloseElement();
                            builder.AddMarkupContent(246, "\r\n                                                                                    ");
                            builder.OpenElement(247, "th");
                            builder.AddAttribute(248, "class", "ptl-product-prices-presenter-table");
                            builder.AddAttribute(249, "scope", "col");
                            builder.AddAttribute(250, "style", "text-align: end");
                            builder.AddAttribute(251, CssScope);
                            builder.AddContent(252, Lng.ShopApp.EditorPrintsProductPage.TableFileState);
                            builder.CloseElement();
                            builder.CloseElement();

                            // The table lists every item that has a photo, with its state,
                            // including ones that were uploaded successfully.
                            foreach (EditorStandardItem row in EditorData.Items.Where(x => x.Photo is not null))
                            {
                                // The rows reuse fixed sequence numbers and have no key. When
                                // photos are added or removed, rows are matched by position, so a
                                // row element can start showing a different file.
                                builder.OpenElement(253, "tr");
                                builder.AddAttribute(254, CssScope);
                                builder.OpenElement(255, "th");
                                builder.AddAttribute(256, "style", "text-align: start; ");
                                builder.AddAttribute(257, CssScope);
                                builder.OpenElement(258, "span");
                                builder.AddAttribute(259, "class", "ptl-texts-file-name");
                                builder.AddAttribute(260, CssScope);
                                // The name and the extension are written as two text nodes with a
                                // space between them. For example, Name beach and FileExt jpg show
                                // as "beach jpg".
                                builder.AddContent(261, row.Photo?.Name);
                                builder.AddContent(262, " ");
                                // Photo cannot be null here because the loop only takes items that
                                // have a photo, so this direct member access is reached only with
                                // a photo present.
                                builder.AddContent(263, row.Photo.FileExt);
                                builder.CloseElement();
                                builder.CloseElement();
                                builder.AddMarkupContent(264, "\r\n                                                                                        ");
                                builder.OpenElement(265, "th");
                                builder.AddAttribute(266, "style", "text-align: end;");
                                builder.AddAttribute(267, CssScope);
                                // The branches are checked in this order: on server, then
                                // uploading, then error, then cancelled. A photo that matches more
                                // than one flag shows only the first match. A photo that matches
                                // none leaves the state cell empty.
                                if (row.Photo.State == OrderResourcePhotoStates.OnServer)
                                {
                                    builder.OpenElement(268, "span");
                                    builder.AddAttribute(269, "class", "ptl-texts-first");
                                    builder.AddAttribute(270, CssScope);
                                    builder.AddContent(271, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_OnServer);
                                    builder.CloseElement();
                                }
                                else if (row.Photo.IsUploading)
                                {
                                    builder.OpenElement(272, "span");
                                    builder.AddAttribute(273, "class", "ptl-texts-first");
                                    builder.AddAttribute(274, CssScope);
                                    // Four states inside the uploading span choose its label. A
                                    // photo counted as uploading that is in none of these four
                                    // states leaves the span empty.
                                    if (row.Photo.State == OrderResourcePhotoStates.UploadPrepare)
                                    {
                                        builder.AddContent(275, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_UploadPrepare);
                                    }
                                    else if (row.Photo.State == OrderResourcePhotoStates.UploadThumbnail)
                                    {
                                        builder.AddContent(276, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_UploadThumbnail);
                                    }
                                    else if (row.Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail)
                                    {
                                        builder.AddContent(277, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_SuccessUploadThumbnail);
                                    }
                                    else if (row.Photo.State == OrderResourcePhotoStates.UploadStorage)
                                    {
                                        builder.AddContent(278, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_UploadServer);
                                    }
                                    builder.CloseElement();
                                }
                                else if (row.Photo.IsUploadError)
                                {
                                    builder.OpenElement(279, "span");
                                    builder.AddAttribute(280, "class", "ptl-texts-first");
                                    builder.AddAttribute(281, CssScope);
                                    builder.AddContent(282, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_Error);
                                    builder.CloseElement();
                                }
                                else if (row.Photo.IsUploadCancelled)
                                {
                                    // A cancelled photo in the FileToBig state gets its own
                                    // message, so a size rejection is not shown as a customer
                                    // cancel.
                                    if (row.Photo.State == OrderResourcePhotoStates.FileToBig)
                                    {
                                        builder.OpenElement(283, "span");
                                        builder.AddAttribute(284, "class", "ptl-texts-first");
                                        builder.AddAttribute(285, CssScope);
                                        builder.AddContent(286, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_FileToBig);
                                        builder.CloseElement();
                                    }
                                    else
                                    {
                                        builder.OpenElement(287, "span");
                                        builder.AddAttribute(288, "class", "ptl-texts-first");
                                        builder.AddAttribute(289, CssScope);
                                        builder.AddContent(290, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_Cancelled);
                                        builder.CloseElement();
                                    }
                                }
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (EditorData.Items.Any(x => (x.Photo?.IsFileHandleExists ?? false) && ((x.Photo?.IsUploadCancelled ?? false) || (x.Photo?.IsUploadError ?? false))))
                    {
                        // Any cancelled photo sends the render to the branch above, so no photo is
                        // cancelled here. The condition that reaches this point is an errored
                        // photo that still has a file handle.
                        builder.OpenElement(291, "span");
                        builder.AddAttribute(292, "class", "ptl-center-text");
                        builder.AddAttribute(293, CssScope);
                        builder.AddContent(294, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterText_Failed);
                        builder.CloseElement();
                        builder.AddMarkupContent(295, "\r\n                                                                ");

                        builder.OpenElement(296, "div");
                        builder.AddAttribute(297, "class", "d-flex flex-column align-items-start mt-md-5 ptl-upload-without-view-content-container");
                        builder.AddAttribute(298, CssScope);

                        builder.OpenElement(299, "div");
                        builder.AddAttribute(300, "class", "d-flex flex-row mt-3 align-items-center justify-content-start ptl-upload-without-view-content-item ");
                        builder.AddAttribute(301, CssScope);
                        builder.OpenElement(302, "div");
                        builder.AddAttribute(303, "class", "ptl-image");
                        builder.AddAttribute(304, CssScope);
                        builder.OpenComponent<PtIcon>(305);
                        builder.AddComponentParameter(306, "Class", "ptl-icon");
                        builder.AddComponentParameter(307, "Src", PtMaterialIcons.CheckCircle);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(308, "\r\n                                                                        ");
                        builder.OpenElement(309, "div");
                        builder.AddAttribute(310, "class", "d-flex flex-column");
                        builder.AddAttribute(311, CssScope);
                        builder.OpenElement(312, "span");
                        builder.AddAttribute(313, "class", "ptl-text-big");
                        builder.AddAttribute(314, CssScope);
                        // The server count is worked out just as in the cancelled summary, so both
                        // summaries report successful uploads the same way.
                        builder.AddContent(315, (MarkupString)string.Format(Lng.ShopApp.EditorPrintsProductPage.CenterState_Photos,
                            EditorData.Items.Count(x => x.Photo?.State == OrderResourcePhotoStates.OnServer)).HtmlEncodeEx());
                        builder.CloseElement();
                        builder.AddMarkupContent(316, "\r\n                                                                            ");
                        builder.OpenElement(317, "span");
                        builder.AddAttribute(318, "class", "ptl-text-small");
                        builder.AddAttribute(319, CssScope);
                        builder.AddContent(320, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterState_UploadInfos.HtmlEncodeEx());
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(321, "\r\n\r\n                                                                    ");

                        builder.OpenElement(322, "div");
                        builder.AddAttribute(323, "class", "d-flex flex-column mb-3 align-items-start ptl-upload-without-view-content-item ");
                        builder.AddAttribute(324, CssScope);
                        builder.OpenElement(325, "div");
                        builder.AddAttribute(326, "class", "d-flex flex-row flex-wrap align-items-center justify-content-start");
                        builder.AddAttribute(327, CssScope);
                        builder.OpenElement(328, "div");
                        builder.AddAttribute(329, "class", "ptl-image");
                        builder.AddAttribute(330, CssScope);
                        builder.OpenComponent<PtIcon>(331);
                        builder.AddComponentParameter(332, "Class", "ptl-icon");
                        // The error icon takes the place of the cancel icon that the cancelled
                        // summary uses in this row.
                        builder.AddComponentParameter(333, "Src", PtMaterialIcons.Error);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(334, "\r\n                                                                            ");
                        builder.OpenElement(335, "div");
                        builder.AddAttribute(336, "class", "d-flex flex-column w");
                        builder.AddAttribute(337, CssScope);
                        // The big text counts photos that are cancelled or errored. No photo can
                        // be cancelled in this branch, so the number is the errored photos,
                        // including any with no file handle that did not themselves open the
                        // branch.
                        builder.OpenElement(338, "span");
                        builder.AddAttribute(339, "class", "ptl-text-big");
                        builder.AddAttribute(340, CssScope);
                        // Here the failure count adds cancelled photos to errored ones, to match
                        // the condition that opened this branch.
                        builder.AddContent(341, (MarkupString)string.Format(Lng.ShopApp.EditorPrintsProductPage.CenterState_Photos,
                            EditorData.Items.Count(x => (x.Photo?.IsUploadCancelled ?? false) || (x.Photo?.IsUploadError ?? false))).HtmlEncodeEx());
                        builder.CloseElement();
                        builder.AddMarkupContent(342, "\r\n                                                                                ");
                        builder.OpenElement(343, "span");
                        builder.AddAttribute(344, "class", "ptl-text-small");
                        builder.AddAttribute(345, CssScope);
                        builder.AddContent(346, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.CenterState_Fail.HtmlEncodeEx());
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(347, "\r\n                                                                        ");

                        builder.OpenElement(348, "div");
                        builder.AddAttribute(349, "class", "d-flex flex-row align-items-center justify-content-between w-100");
                        builder.AddAttribute(350, CssScope);
                        builder.OpenElement(351, "div");
                        builder.AddAttribute(352, CssScope);
                        if (!PhotosNotUploadInfoShopDisplay)
                        {
                            builder.OpenComponent<MpkButtonSimple>(353);
                            builder.AddComponentParameter(354, "UseDefaultStyle", false);
                            builder.AddComponentParameter(355, "IconPt", (PtMaterialIcons?)PtMaterialIcons.ExpandMore);
                            builder.AddComponentParameter(356, "Text", Lng.ShopApp.EditorPrintsProductPage.CenterState_ButtonMoreDetails);
                            builder.AddComponentParameter(357, "LinkButtonVerticalOnMobile", true);
                            builder.AddComponentParameter(358, "IsLinkButton", true);
                            builder.AddComponentParameter(359, "OnClick", EventCallback.Factory.Create(this, () =>
                            {
                                // PhotosNotUploadInfoShopDisplay is one field shared by both
                                // summaries, so opening the details in one keeps them open if the
                                // other summary is shown later. PrepareNativeUpload sets it back
                                // to false when a native upload is prepared.
                                PhotosNotUploadInfoShopDisplay = true;
                                StateHasChanged();
                            }));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                        builder.AddMarkupContent(360, "\r\n\r\n                                                                            ");
                        builder.OpenComponent<MpkButton>(361);
                        builder.AddComponentParameter(362, "Text", Lng.ShopApp.EditorPrintsProductPage.Button_Retry);
                        builder.AddComponentParameter(363, "Class", "align-self-end");
                        builder.AddComponentParameter(364, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Refresh);
                        builder.AddComponentParameter(365, "IconLocation", MpkButtonIconAlign.Left);
                        builder.AddComponentParameter(366, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, TryAgainUpload));
                        builder.AddComponentParameter(367, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                        builder.CloseComponent();
                        builder.CloseElement();

                        if (PhotosNotUploadInfoShopDisplay)
                        {
                            builder.OpenElement(368, "table");
                            builder.AddAttribute(369, "class", "mt-4 table table-sm ptl-product-prices-presenter-priceTable");
                            builder.AddAttribute(370, CssScope);
                            builder.OpenElement(371, "tbody");
                            builder.AddAttribute(372, CssScope);
                            builder.OpenElement(373, "tr");
                            builder.AddAttribute(374, CssScope);
                            builder.OpenElement(375, "th");
                            builder.AddAttribute(376, "class", "ptl-product-prices-presenter-table");
                            builder.AddAttribute(377, "scope", "col");
                            builder.AddAttribute(378, "style", "text-align: start;");
                            builder.AddAttribute(379, CssScope);
                            builder.AddContent(380, Lng.ShopApp.EditorPrintsProductPage.TableFileName);
                            builder.CloseElement();
                            builder.AddMarkupContent(381, "\r\n                                                                                        ");
                            builder.OpenElement(382, "th");
                            builder.AddAttribute(383, "class", "ptl-product-prices-presenter-table");
                            builder.AddAttribute(384, "scope", "col");
                            builder.AddAttribute(385, "style", "text-align: end");
                            builder.AddAttribute(386, CssScope);
                            builder.AddContent(387, Lng.ShopApp.EditorPrintsProductPage.TableFileState);
                            builder.CloseElement();
                            builder.CloseElement();

                            // This table copies the one in the cancelled branch. It uses its own
                            // sequence numbers, because each source position needs its own
                            // numbers.
                            foreach (EditorStandardItem row in EditorData.Items.Where(x => x.Photo is not null))
                            {
                                builder.OpenElement(388, "tr");
                                builder.AddAttribute(389, CssScope);
                                builder.OpenElement(390, "th");
                                builder.AddAttribute(391, "style", "text-align: start; ");
                                builder.AddAttribute(392, CssScope);
                                builder.OpenElement(393, "span");
                                builder.AddAttribute(394, "class", "ptl-texts-file-name");
                                builder.AddAttribute(395, CssScope);
                                builder.AddContent(396, row.Photo?.Name);
                                builder.AddContent(397, " ");
                                builder.AddContent(398, row.Photo.FileExt);
                                builder.CloseElement();
                                builder.CloseElement();
                                builder.AddMarkupContent(399, "\r\n                                                                                            ");
                                builder.OpenElement(400, "th");
                                builder.AddAttribute(401, "style", "text-align: end;");
                                builder.AddAttribute(402, CssScope);
                                if (row.Photo.State == OrderResourcePhotoStates.OnServer)
                                {
                                    builder.OpenElement(403, "span");
                                    builder.AddAttribute(404, "class", "ptl-texts-first");
                                    builder.AddAttribute(405, CssScope);
                                    builder.AddContent(406, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_OnServer);
                                    builder.CloseElement();
                                }
                                else if (row.Photo.IsUploading)
                                {
                                    builder.OpenElement(407, "span");
                                    builder.AddAttribute(408, "class", "ptl-texts-first");
                                    builder.AddAttribute(409, CssScope);
                                    if (row.Photo.State == OrderResourcePhotoStates.UploadPrepare)
                                    {
                                        builder.AddContent(410, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_UploadPrepare);
                                    }
                                    else if (row.Photo.State == OrderResourcePhotoStates.UploadThumbnail)
                                    {
                                        builder.AddContent(411, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_UploadThumbnail);
                                    }
                                    else if (row.Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail)
                                    {
                                        builder.AddContent(412, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_SuccessUploadThumbnail);
                                    }
                                    else if (row.Photo.State == OrderResourcePhotoStates.UploadStorage)
                                    {
                                        builder.AddContent(413, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_UploadServer);
                                    }
                                    builder.CloseElement();
                                }
                                else if (row.Photo.IsUploadError)
                                {
                                    builder.OpenElement(414, "span");
                                    builder.AddAttribute(415, "class", "ptl-texts-first");
                                    builder.AddAttribute(416, CssScope);
                                    builder.AddContent(417, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_Error);
                                    builder.CloseElement();
                                }
                                else if (row.Photo.IsUploadCancelled)
                                {
                                    if (row.Photo.State == OrderResourcePhotoStates.FileToBig)
                                    {
                                        builder.OpenElement(418, "span");
                                        builder.AddAttribute(419, "class", "ptl-texts-first");
                                        builder.AddAttribute(420, CssScope);
                                        builder.AddContent(421, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_FileToBig);
                                        builder.CloseElement();
                                    }
                                    else
                                    {
                                        builder.OpenElement(422, "span");
                                        builder.AddAttribute(423, "class", "ptl-texts-first");
                                        builder.AddAttribute(424, CssScope);
                                        builder.AddContent(425, Lng.ShopApp.EditorTileAndPreviewComponents.Tooltip_State_Cancelled);
                                        builder.CloseElement();
                                    }
                                }
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    // When no photo is cancelled and no errored photo has a file handle, neither
                    // summary is built and this wrapper closes empty.
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            // These five closes end the grid row, the column, the container, the prints wrapper
            // and the content block, in that order, which brings the builder back to the root.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Bottom bar
            if (CurrentState == StandardEditorBasePage.State.Prepare)
            {
                // No bottom bar is drawn while preparing. The full-page spinner at the end covers
                // this case.
                if (!IsPreparing)
                {
                    // Only the Prepare state leads here, and no later branch handles Prepare.
                    // While IsPreparing is true no bottom bar of any kind is built.
                    builder.OpenElement(426, "div");
                    // The selected class lets CSS change the bar while items are selected.
                    builder.AddAttribute(427, "class", "ptg-bottom ptl-bottom " + (CurrentSelectedElements > 0 ? "ptl-bottom-selected" : "") + " ");
                    builder.AddAttribute(428, CssScope);
                    builder.OpenElement(429, "div");
                    builder.AddAttribute(430, "class", "ptl-bottom-container ptl-bottom-main ");
                    builder.AddAttribute(431, CssScope);
                    builder.OpenElement(432, "div");
                    builder.AddAttribute(433, "class", "container-fluid container-lg w-100 ");
                    builder.AddAttribute(434, CssScope);
                    builder.OpenElement(435, "div");
                    builder.AddAttribute(436, "class", "row");
                    builder.AddAttribute(437, CssScope);
                    builder.OpenElement(438, "div");
                    builder.AddAttribute(439, "class", "col-12");
                    builder.AddAttribute(440, CssScope);
                    builder.OpenElement(441, "div");
                    // Two groups share this row: manage-all on the left, and add-more with the
                    // pack badge, separator and basket button on the right.
                    // justify-content-between pushes them apart.
                    builder.AddAttribute(442, "class", "d-flex flex-row align-items-center justify-content-between ");
                    builder.AddAttribute(443, CssScope);

                    builder.OpenElement(444, "div");
                    builder.AddAttribute(445, "class", "d-flex flex-row align-items-center");
                    builder.AddAttribute(446, CssScope);
                    builder.OpenComponent<MpkButtonSimple>(447);
                    builder.AddComponentParameter(448, "Text", Lng.ShopApp.EditorPrintsProductPage.Button_All);
                    builder.AddComponentParameter(449, "IconPt", (PtMaterialIcons?)PtMaterialIcons.SelectAll);
                    // OnModalManageAllShow is passed as a method group. The manage-all button in
                    // the server-upload bar calls the same handler.
                    builder.AddComponentParameter(450, "OnClick", EventCallback.Factory.Create(this, OnModalManageAllShow));
                    builder.AddComponentParameter(451, "Class", " mx-2");
                    // The manage-all button is hidden when manage-all is disabled, and greyed out
                    // while the panel is already open, so it cannot be opened twice.
                    builder.AddComponentParameter(452, "Visible", ModalManageAllEnabled);
                    builder.AddComponentParameter(453, "Disabled", IsModalManageAllActive);
                    builder.AddComponentParameter(454, "UseDefaultStyle", false);
                    builder.AddComponentParameter(455, "IsLinkButton", true);
                    builder.AddComponentParameter(456, "LinkButtonVerticalOnMobile", true);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(457, "\r\n\r\n\r\n                                        ");

                    builder.OpenElement(458, "div");
                    builder.AddAttribute(459, "class", "d-flex flex-row  align-items-center justify-content-center justify-content-md-between");
                    builder.AddAttribute(460, CssScope);
                    builder.OpenComponent<MpkButtonSimple>(461);
                    builder.AddComponentParameter(462, "Text", Lng.ShopApp.EditorPrintsProductPage.Button_AddMorePhotos);
                    builder.AddComponentParameter(463, "IconPt", (PtMaterialIcons?)PtMaterialIcons.AddPhotoAlternate);
                    // Adding more photos opens the source-selection modal; the three flags decide
                    // which view it starts in.
                    builder.AddComponentParameter(464, "OnClick", EventCallback.Factory.Create(this, () => SetSelectionModeViewState(true, false, false)));
                    builder.AddComponentParameter(465, "Class", "mx-2");
                    // Add more is disabled, not hidden, while manage-all is open, just like the
                    // basket button, so the bar keeps its layout.
                    builder.AddComponentParameter(466, "Disabled", IsModalManageAllActive);
                    // Inside the Prepare branch this is always true. The parameter is passed
                    // anyway, so the button also works where the state differs.
                    builder.AddComponentParameter(467, "Visible", CurrentState == StandardEditorBasePage.State.Prepare);
                    builder.AddComponentParameter(468, "UseDefaultStyle", false);
                    builder.AddComponentParameter(469, "IsLinkButton", true);
                    builder.AddComponentParameter(470, "LinkButtonVerticalOnMobile", true);
                    builder.CloseComponent();

                    // The "prints left in pack" badge only appears when the product has an image
                    // limit and a remaining count is known.
                    if (EditorData.ImageLimit.HasValue && EditorData.PrintsAvailableItems.HasValue)
                    {
                        // The badge needs both values to be set, yet only PrintsAvailableItems is
                        // shown. ImageLimit is used here only to decide whether the badge appears.
                        builder.OpenElement(471, "span");
                        builder.AddAttribute(472, "style", "display: inline-flex;align-items: center;justify-content: center;flex-wrap: wrap;text-align:center;");
                        builder.AddAttribute(473, "class", "mx-2");
                        builder.AddAttribute(474, CssScope);
                        builder.OpenComponent<RadzenBadge>(475);
                        builder.AddComponentParameter(476, "BadgeStyle", BadgeStyle.Secondary);
                        // The badge holds just the remaining number, for example 7, and the
                        // PhotoPackLeftItems text follows it in the span beside it.
                        builder.AddComponentParameter(477, "Text", EditorData.PrintsAvailableItems?.ToString());
                        builder.AddComponentParameter(478, "Style", "padding-left: 0.6rem; padding-right: 0.6rem; border-radius: 20px;");
                        builder.CloseComponent();
                        builder.AddMarkupContent(479, "\r\n                                                        ");
                        builder.OpenElement(480, "span");
                        builder.AddAttribute(481, "style", "display: inline;");
                        builder.AddAttribute(482, "class", "ptl-bottom-prints-pack-text");
                        builder.AddAttribute(483, CssScope);
                        builder.AddContent(484, Lng.ShopApp.EditorPrintsProductPage.PhotoPackLeftItems);
                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    // This literal markup contains the scope attribute value directly. It has to
                    // match CssScope, or the separator loses its scoped styles.
                    builder.AddMarkupContent(485, "<div class=\"ptl-separator\" b-9toynw07kc>&nbsp;</div>\r\n\r\n\r\n                                            ");
                    builder.OpenComponent<MpkButton>(486);
                    // When the order product already exists, the button reads "update basket"
                    // instead of "add to basket"; the handler is the same.
                    builder.AddComponentParameter(487, "Text", EditorData.OrderProductUId.HasValue
                        ? Lng.ShopApp.EditorPrintsProductPage.Button_UpdateBasket
                        : Lng.ShopApp.EditorPrintsProductPage.Button_AddToBasket);
                    // AddToBasketClick is called with fixed arguments (false, true) from this
                    // button.
                    builder.AddComponentParameter(488, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddToBasketClick(false, true)));
                    builder.AddComponentParameter(489, "Class", "mx-1 ptl-add-to-basket");
                    // Only manage-all disables the basket button. The other busy flags instead
                    // show the full-page spinner built after the root.
                    builder.AddComponentParameter(490, "Disabled", IsModalManageAllActive);
                    builder.AddComponentParameter(491, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                    builder.CloseComponent();
                    builder.CloseElement();

                    // These six closes end the inner flex row, the column, the row, the container,
                    // the main bar wrapper and the bottom bar, in that order.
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
                // While thumbnails upload, the shared BottomStatePanel replaces the Prepare bar.
                // It offers only a Stop button and no positive action.
                builder.OpenComponent<BottomStatePanel>(492);
                builder.AddComponentParameter(493, "Type", BottomStatePanel.Types.Normal);
                builder.AddComponentParameter(494, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(495, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Stop);
                builder.AddComponentParameter(496, "ButtonNegativeText", Lng.ShopApp.EditorPrintsProductPage.Button_Stop);
                // Passing null to CancelUploadClick stops the whole upload, not a single item.
                builder.AddComponentParameter(497, "ButtonNegativeAction", EventCallback.Factory.Create(this, () => CancelUploadClick(null)));
                // ShowProgress is on in both upload bars and off in every warning bar below.
                builder.AddComponentParameter(498, "ShowProgress", true);
                builder.AddAttribute(499, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(500, "span");
                    content.AddAttribute(501, "class", "ptl-text-big");
                    content.AddAttribute(502, CssScope);
                    content.AddContent(503, Lng.ShopApp.EditorPrintsProductPage.BottomState_Prepare);
                    content.CloseElement();
                }));
                builder.AddAttribute(504, "RightContentAdditional", (RenderFragment)(content =>
                {
                    // PrepareNativeUpload sets these counters to zero at the start of a native
                    // upload, so the text starts at 0 of 0 until other code fills in the totals.
                    content.OpenElement(505, "span");
                    content.AddAttribute(506, "class", "ptl-text-big ptl-upload-info");
                    content.AddAttribute(507, CssScope);
                    // The text shows how many thumbnails are done out of the total, for example "5
                    // / 20".
                    content.AddContent(508, string.Format(Lng.ShopApp.EditorPrintsProductPage.BottomState_Thumbnails, CurrentThumbnailsFilesUploading, CurrentThumbnailsFilesToUpload));
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            else if (CurrentState == StandardEditorBasePage.State.UploadServer)
            {
                // The server-upload bar matches the thumbnail bar, with the same Stop action that
                // passes null and so stops every item.
                builder.OpenComponent<BottomStatePanel>(509);
                builder.AddComponentParameter(510, "Type", BottomStatePanel.Types.Normal);
                builder.AddComponentParameter(511, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(512, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Stop);
                builder.AddComponentParameter(513, "ButtonNegativeText", Lng.ShopApp.EditorPrintsProductPage.Button_Stop);
                builder.AddComponentParameter(514, "ButtonNegativeAction", EventCallback.Factory.Create(this, () => CancelUploadClick(null)));
                builder.AddComponentParameter(515, "ShowProgress", true);
                builder.AddAttribute(516, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(517, "div");
                    content.AddAttribute(518, "class", "d-flex flex-row align-items-center");
                    content.AddAttribute(519, CssScope);
                    // When tiles are shown, the left side offers manage-all and the progress text
                    // goes to the right. Without tiles, the progress text moves to the left and
                    // the right stays empty, so the count is never shown twice.
                    if (!FilesUploadWithoutView)
                    {
                        content.OpenComponent<MpkButtonSimple>(520);
                        content.AddComponentParameter(521, "Text", Lng.ShopApp.EditorPrintsProductPage.Button_All);
                        content.AddComponentParameter(522, "IconPt", (PtMaterialIcons?)PtMaterialIcons.SelectAll);
                        content.AddComponentParameter(523, "OnClick", EventCallback.Factory.Create(this, OnModalManageAllShow));
                        content.AddComponentParameter(524, "Class", "me-3");
                        content.AddComponentParameter(525, "StyleIcon", "color:#404040;");
                        content.AddComponentParameter(526, "StyleText", "color:#404040;");
                        content.AddComponentParameter(527, "Visible", ModalManageAllEnabled);
                        content.AddComponentParameter(528, "UseDefaultStyle", false);
                        content.AddComponentParameter(529, "IsLinkButton", true);
                        content.AddComponentParameter(530, "LinkButtonVerticalOnMobile", true);
                        content.CloseComponent();
                    }
                    else
                    {
                        content.OpenElement(531, "span");
                        content.AddAttribute(532, "class", "ptl-text-big ptl-upload-info");
                        content.AddAttribute(533, CssScope);
                        // This is the same format string that the right-hand side uses when tiles
                        // are shown. With 3 of 12 files done, its placeholders take 3 and 12.
                        content.AddContent(534, string.Format(Lng.ShopApp.EditorPrintsProductPage.BottomState_Uploading, CurrentFilesUploading, CurrentFilesToUpload));
                        content.CloseElement();
                    }
                    content.CloseElement();
                }));
                builder.AddAttribute(535, "RightContentAdditional", (RenderFragment)(content =>
                {
                    // When tiles are hidden this fragment renders nothing, matching the left side,
                    // which shows the count in that case.
                    if (!FilesUploadWithoutView)
                    {
                        content.OpenElement(536, "span");
                        content.AddAttribute(537, "class", "ptl-text-big ptl-upload-info");
                        content.AddAttribute(538, CssScope);
                        content.AddContent(539, string.Format(Lng.ShopApp.EditorPrintsProductPage.BottomState_Uploading, CurrentFilesUploading, CurrentFilesToUpload));
                        content.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }
            else if (CurrentState == StandardEditorBasePage.State.OverLimit)
            {
                // The over-limit bar is a warning panel with custom right content: two lines of
                // explanation on the left and the exceeded count on the right.
                builder.OpenComponent<BottomStatePanel>(540);
                builder.AddComponentParameter(541, "Type", BottomStatePanel.Types.Warning);
                builder.AddComponentParameter(542, "RightContent", BottomStatePanel.RightContents.Custom);
                // The left and right sides split 8 to 4 on small screens and 7 to 5 from md up.
                builder.AddComponentParameter(543, "ClassLeftSide", "col-8 col-md-7");
                builder.AddComponentParameter(544, "ClassRightSide", "col-4 col-md-5 ps-0");
                builder.AddAttribute(545, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(546, "div");
                    content.AddAttribute(547, "class", "d-flex flex-column justify-content-center ptl-text-big");
                    content.AddAttribute(548, "style", "height: 100%;");
                    content.AddAttribute(549, CssScope);
                    content.OpenElement(550, "span");
                    content.AddAttribute(551, CssScope);
                    content.AddContent(552, Lng.ShopApp.EditorPrintsProductPage.BottomState_OverLimitLine1);
                    content.CloseElement();
                    content.AddMarkupContent(553, "\r\n                        ");
                    content.OpenElement(554, "span");
                    content.AddAttribute(555, CssScope);
                    content.AddContent(556, Lng.ShopApp.EditorPrintsProductPage.BottomState_OverLimitLine2);
                    content.CloseElement();
                    content.CloseElement();
                }));
                builder.AddAttribute(557, "RightContentCustom", (RenderFragment)(content =>
                {
                    content.OpenElement(558, "div");
                    content.AddAttribute(559, "class", "d-flex flex-row align-items-center justify-content-center");
                    content.AddAttribute(560, "style", "height: 100%;");
                    content.AddAttribute(561, CssScope);
                    content.OpenElement(562, "span");
                    content.AddAttribute(563, "class", "ptl-text-small");
                    content.AddAttribute(564, "style", "margin-right: 1px;");
                    content.AddAttribute(565, CssScope);
                    content.AddContent(566, Lng.ShopApp.EditorPrintsProductPage.BottomState_ExceedLimit);
                    content.CloseElement();
                    content.AddMarkupContent(567, "\r\n                        ");
                    content.OpenComponent<RadzenBadge>(568);
                    // The badge shows how many prints exceed the limit, so the customer knows how
                    // many to remove.
                    content.AddComponentParameter(569, "Text", EditorData.PrintsExceededItems.ToString());
                    // The badge gets only Text, with no style, so it keeps the default badge look,
                    // unlike the styled badges elsewhere on this page.
                    content.CloseComponent();
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            else if (EditorData.Items.Any(x => x.Photo?.IsUploadCancelled ?? false))
            {
                // ValidationNoPhotos, after press button Cancel
                if (!FilesUploadWithoutView)
                {
                    // This branch runs when the state is not Prepare, UploadThumbnail,
                    // UploadServer or OverLimit and some photo is cancelled. In
                    // upload-without-view mode nothing is drawn here, because the centre summary
                    // already offers Continue.
                    builder.OpenComponent<BottomStatePanel>(570);
                    builder.AddComponentParameter(571, "Type", BottomStatePanel.Types.Warning);
                    builder.AddComponentParameter(572, "RightContent", BottomStatePanel.RightContents.Buttons);
                    builder.AddComponentParameter(573, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Close);
                    builder.AddComponentParameter(574, "ButtonNegativeText", Lng.ShopApp.EditorPrintsProductPage.Button_Cancel);
                    // Cancel calls DeleteFilesAfterCancelRequest, the same handler as in the other
                    // warning bars, so every Cancel or Skip button in these bars ends in one
                    // method.
                    builder.AddComponentParameter(575, "ButtonNegativeAction", EventCallback.Factory.Create(this, DeleteFilesAfterCancelRequest));
                    builder.AddComponentParameter(576, "ButtonPositiveIcon", (PtMaterialIcons?)PtMaterialIcons.PlayArrow);
                    builder.AddComponentParameter(577, "ButtonPositiveText", Lng.ShopApp.EditorPrintsProductPage.Button_Continue);
                    builder.AddComponentParameter(578, "ButtonPositiveAction", EventCallback.Factory.Create(this, TryAgainUpload));
                    builder.AddAttribute(579, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(580, "span");
                        content.AddAttribute(581, "class", "ptl-text-big");
                        content.AddAttribute(582, CssScope);
                        // The stopped text has a placeholder for the number of cancelled photos.
                        // For example, 4 cancelled photos fill it with 4.
                        content.AddContent(583, string.Format(Lng.ShopApp.EditorPrintsProductPage.BottomState_Stopped,
                            EditorData.Items.Count(x => x.Photo?.IsUploadCancelled ?? false)));
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                }
            }
            else if (!FilesUploadWithoutView)
            {
                // When tiles are shown, a warning with Cancel and Retry appears only if some photo
                // failed or was cancelled. Otherwise no bottom bar is drawn.
                if (EditorData.Items.Any(x => (x.Photo?.IsUploadCancelled ?? false) || (x.Photo?.IsUploadError ?? false)))
                {
                    // This bar needs a failed or cancelled photo. Any cancelled photo is already
                    // taken by the branch above, so errors are what reach this bar.
                    builder.OpenComponent<BottomStatePanel>(584);
                    builder.AddComponentParameter(585, "Type", BottomStatePanel.Types.Warning);
                    builder.AddComponentParameter(586, "RightContent", BottomStatePanel.RightContents.Buttons);
                    builder.AddComponentParameter(587, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Close);
                    builder.AddComponentParameter(588, "ButtonNegativeText", Lng.ShopApp.EditorPrintsProductPage.Button_Cancel);
                    builder.AddComponentParameter(589, "ButtonNegativeAction", EventCallback.Factory.Create(this, DeleteFilesAfterCancelRequest));
                    builder.AddComponentParameter(590, "ButtonPositiveIcon", (PtMaterialIcons?)PtMaterialIcons.Refresh);
                    builder.AddComponentParameter(591, "ButtonPositiveText", Lng.ShopApp.EditorPrintsProductPage.Button_Retry);
                    builder.AddComponentParameter(592, "ButtonPositiveAction", EventCallback.Factory.Create(this, TryAgainUpload));
                    builder.AddAttribute(593, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(594, "span");
                        content.AddAttribute(595, "class", "ptl-text-big");
                        content.AddAttribute(596, CssScope);
                        // The count adds cancelled photos to errored ones. Here it comes down to
                        // the errored photos only.
                        content.AddContent(597, string.Format(Lng.ShopApp.EditorPrintsProductPage.BottomState_Failed,
                            EditorData.Items.Count(x => (x.Photo?.IsUploadCancelled ?? false) || (x.Photo?.IsUploadError ?? false))));
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                }
            }
            else
            {
                // The icon and separator are turned off because this panel holds one button and no
                // text.
                builder.OpenComponent<BottomStatePanel>(598);
                // This panel is reached in upload-without-view mode when no photo is cancelled and
                // the state matched none of the earlier branches. Its single button runs
                // DeleteFilesAfterCancelRequest.
                builder.AddComponentParameter(599, "Type", BottomStatePanel.Types.Warning);
                builder.AddComponentParameter(600, "DisplayWarningIcon", false);
                builder.AddComponentParameter(601, "DisplayButtonSeparator", false);
                builder.AddComponentParameter(602, "RightContent", BottomStatePanel.RightContents.Buttons);
                builder.AddComponentParameter(603, "ButtonNegativeIcon", (PtMaterialIcons?)PtMaterialIcons.Close);
                builder.AddComponentParameter(604, "ButtonNegativeText", Lng.ShopApp.EditorPrintsProductPage.Button_SkipFailed);
                builder.AddComponentParameter(605, "ButtonNegativeAction", EventCallback.Factory.Create(this, DeleteFilesAfterCancelRequest));
                builder.CloseComponent();
            }

            // ManageAll presenter
            if (IsModalManageAllActive)
            {
                // The bulk panel is built after the bottom bar, so it comes later in the DOM. The
                // not-prepare class lets CSS place it differently while an upload or warning bar
                // is shown.
                builder.OpenElement(606, "div");
                builder.AddAttribute(607, "class", "ptg-bottom ptl-bottom ptl-bottom-manage-all " + (CurrentState != StandardEditorBasePage.State.Prepare ? "ptl-bottom-manage-all-not-prepare" : ""));
                // The style attribute is written with no value, which renders it as an empty
                // attribute.
                builder.AddAttribute(608, "style");
                builder.AddAttribute(609, CssScope);
                builder.OpenElement(610, "div");
                builder.AddAttribute(611, "id", "pt-manage-all");
                builder.AddAttribute(612, "class", "ptl-manage-popup-container");
                builder.AddAttribute(613, "style", " ");
                builder.AddAttribute(614, CssScope);
                builder.OpenElement(615, "div");
                builder.AddAttribute(616, "class", "container p-0 w-100");
                builder.AddAttribute(617, CssScope);

                builder.OpenElement(618, "div");
                builder.AddAttribute(619, "class", "row");
                builder.AddAttribute(620, CssScope);
                builder.OpenElement(621, "div");
                builder.AddAttribute(622, "class", "col-12  p-0 ptl-col-content-1");
                builder.AddAttribute(623, CssScope);
                builder.OpenElement(624, "div");
                builder.AddAttribute(625, "class", "d-flex flex-row w-100 align-items-center justify-content-center ptl-title");
                builder.AddAttribute(626, CssScope);
                builder.OpenElement(627, "div");
                builder.AddAttribute(628, "class", "d-flex flex-fill h-100 ");
                builder.AddAttribute(629, CssScope);
                // The title reads "all items" when nothing is selected and shows the selected
                // count otherwise. This suggests bulk actions apply to the selection when there is
                // one.
                if (CurrentSelectedElements <= 0)
                {
                    builder.OpenElement(630, "span");
                    builder.AddAttribute(631, "class", "ptl-manage-title");
                    builder.AddAttribute(632, CssScope);
                    builder.AddContent(633, Lng.ShopApp.EditorPrintsProductPage.ModalManageAllTitle);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(634, "span");
                    builder.AddAttribute(635, "class", "ptl-manage-title");
                    builder.AddAttribute(636, CssScope);
                    // The selected title has a placeholder for the selection count. For example, 3
                    // selected items fill it with 3.
                    builder.AddContent(637, string.Format(Lng.ShopApp.EditorPrintsProductPage.ModalManageSelectedTitle, CurrentSelectedElements));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(638, "\r\n                                    ");
                builder.OpenElement(639, "div");
                builder.AddAttribute(640, "class", "d-flex h-100");
                // The close icon is absolutely positioned and centred vertically at the right
                // edge, so the title keeps the full width of the bar.
                builder.AddAttribute(641, "style", "position: absolute;right: 5px; top: 50%;  -ms-transform: translateY(-50%);transform: translateY(-50%);");
                builder.AddAttribute(642, CssScope);
                builder.OpenComponent<PtIcon>(643);
                builder.AddComponentParameter(644, "Src", PtMaterialIcons.Close);
                // Passing true to OnModalManageAllHide closes the panel from its own close icon.
                builder.AddComponentParameter(645, "OnClick", EventCallback.Factory.Create(this, () => OnModalManageAllHide(true)));
                builder.AddComponentParameter(646, "Class", "ptl-icon-cancel");
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(647, "\r\n                        ");

                builder.OpenElement(648, "div");
                builder.AddAttribute(649, "class", "row");
                builder.AddAttribute(650, CssScope);
                builder.OpenElement(651, "div");
                builder.AddAttribute(652, "class", "col-12  p-0 ptl-col-content-2");
                builder.AddAttribute(653, CssScope);
                builder.OpenComponent<StandardEditorPhotoOptionsPresenter>(654);
                // The options presenter is reused in bulk mode. Every callback here goes to a
                // manage-all handler instead of a single item.
                builder.AddComponentParameter(655, "PrintAllItemsManageMode", true);
                builder.AddComponentParameter(656, "EditorType", EditorTypes.PrintsEditor);
                builder.AddComponentParameter(657, "EditorData", EditorData);
                builder.AddComponentParameter(658, "OnCropRestoreOriginalClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllRestoreOriginalCropClick()));
                // OnModalManageAllCustomCropClick gets the default value of its parameter type,
                // because the presenter's callback carries no argument.
                builder.AddComponentParameter(659, "OnCropCustomClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllCustomCropClick(default)));
                builder.AddComponentParameter(660, "OnCropAutoClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllAutoCropClick()));
                builder.AddComponentParameter(661, "OnFullFrameClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllFullFrameOnDivClick()));
                builder.AddComponentParameter(662, "OnFullFrameOffClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllFullFrameOffDivClick()));
                builder.AddComponentParameter(663, "OnRotateCropClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllRotateCropClick()));
                // The border handler gets null as its first argument. Only the border comes from
                // the presenter.
                builder.AddComponentParameter(664, "OnBorderImageClick", (EventCallback<Border>?)EventCallback.Factory.Create<Border>(this, border => OnModalManageAllBorderCheckboxClick(null, border)));
                builder.AddComponentParameter(665, "OnShowTransformationModal", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalTransformationInfoShow()));
                builder.AddComponentParameter(666, "OnEffectImageClick", (EventCallback<Effect>?)EventCallback.Factory.Create<Effect>(this, effect => OnModalManageAllEffectClick(effect)));
                builder.AddComponentParameter(667, "OnFlipImageClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllFlipImageClick()));
                // OnModalManageAllRotateRightImageClick walks the items that are prepared for
                // upload and not yet uploaded, or only the selected ones when any are selected. It
                // rotates each display item that is not disposed, or calls the rotation with null
                // when an item has no display items. On failure it logs and rethrows.
                builder.AddComponentParameter(668, "OnRotateRightImageClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllRotateRightImageClick()));
                builder.AddComponentParameter(669, "OnRotateLeftImageClick", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllRotateLeftImageClick()));
                builder.AddComponentParameter(670, "PrintAllItemsManageAllQuantityChange", EventCallback.Factory.Create(this, OnModalManageAllQuantityChange));
                builder.AddComponentParameter(671, "OnDeleteAll", (EventCallback?)EventCallback.Factory.Create(this, () => OnModalManageAllDeleteClick()));
                builder.AddComponentParameter(672, "OnDuplicateAll", (EventCallback?)EventCallback.Factory.Create(this, () => OnAllDuplicate()));
                // The quantity is bound two ways. The presenter writes the field through the
                // Changed callback, and a separate Change callback applies the value to the items.
                builder.AddComponentParameter(673, "PrintAllItemsManageAllQuantity", ModalManageAllQuantity);
                builder.AddComponentParameter(674, "PrintAllItemsManageAllQuantityChanged", EventCallback.Factory.Create<int>(this, value => ModalManageAllQuantity = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                // These closes end the container, the popup container and the bulk panel, in that
                // order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // File access error
            builder.OpenComponent<MpkModal>(675);
            // Every modal is always part of the tree, and IsActive switches which one is visible.
            // Because of this, their child components keep their state between openings.
            builder.AddComponentParameter(676, "IsActive", CurrentModal == ModalViews.FileAccessError);
            builder.AddComponentParameter(677, "OnClose", EventCallback.Factory.Create(this, OnModalFileAccessClose));
            builder.AddComponentParameter(678, "Type", ModalType.Center);
            // The ptl-validations class is shared with the validation modal near the end, so both
            // dialogs get the same styling.
            builder.AddComponentParameter(679, "Class", "ptl-validations");
            builder.AddAttribute(680, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(681, "div");
                content.AddAttribute(682, "class", "d-flex flex-column");
                content.AddAttribute(683, CssScope);
                content.OpenElement(684, "span");
                content.AddAttribute(685, "class", "ptl-validation-text-item-title");
                content.AddAttribute(686, CssScope);
                // The title and details come from the multi-product editor's language section, so
                // this dialog uses the same wording as that editor.
                content.AddContent(687, Lng.ShopApp.EditorMultiProductPage.ErrorFileAccessTitle);
                content.CloseElement();
                content.AddMarkupContent(688, "\r\n            ");
                content.OpenElement(689, "span");
                content.AddAttribute(690, "class", "ptl-validation-text-item-value");
                content.AddAttribute(691, CssScope);
                content.AddContent(692, Lng.ShopApp.EditorMultiProductPage.ErrorFileAccessDetails);
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(693, "\r\n        ");

            // Delete all question
            builder.OpenComponent<MpkModal>(694);
            // This dialog has no top bar and no OnClose, so the customer can only leave it with
            // the Cancel or Confirm buttons.
            builder.AddComponentParameter(695, "IsActive", CurrentModal == ModalViews.DeleteAllQuestion);
            builder.AddComponentParameter(696, "DisplayTopBar", false);
            builder.AddComponentParameter(697, "Type", ModalType.Center);
            builder.AddAttribute(698, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(699, "div");
                content.AddAttribute(700, "class", "d-flex flex-column align-items-center justify-content-center ptl-modal-delete-question");
                content.AddAttribute(701, CssScope);
                content.OpenElement(702, "div");
                content.AddAttribute(703, "class", "mb-4 mt-3 d-flex flex-column align-items-center justify-content-center");
                content.AddAttribute(704, CssScope);
                content.OpenElement(705, "span");
                content.AddAttribute(706, "class", "mb-1 ptl-text ptl-text-title");
                content.AddAttribute(707, CssScope);
                content.AddContent(708, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.ModalDeleteAllQuestion_Title.HtmlEncodeEx());
                content.CloseElement();
                content.AddMarkupContent(709, "\r\n                    ");
                content.OpenElement(710, "span");
                content.AddAttribute(711, "class", "mb-1 ptl-text ptl-text-info");
                content.AddAttribute(712, CssScope);
                content.AddContent(713, (MarkupString)Lng.ShopApp.EditorPrintsProductPage.ModalDeleteAllQuestion_Text.HtmlEncodeEx());
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(714, "\r\n                        \r\n                ");
                content.OpenElement(715, "div");
                content.AddAttribute(716, "class", "container");
                content.AddAttribute(717, "style", "margin-top: 25px; margin-bottom: 14px;");
                content.AddAttribute(718, CssScope);
                content.OpenElement(719, "div");
                content.AddAttribute(720, "class", "row");
                content.AddAttribute(721, CssScope);
                content.OpenElement(722, "div");
                content.AddAttribute(723, "class", "col-12");
                content.AddAttribute(724, CssScope);
                content.OpenElement(725, "div");
                content.AddAttribute(726, "class", "d-flex flex-row align-items-center justify-content-between w-100");
                content.AddAttribute(727, CssScope);
                content.OpenComponent<MpkButtonSimple>(728);
                content.AddComponentParameter(729, "Text", Lng.ShopApp.EditorPrintsProductPage.ModalDeleteAllQuestion_Cancel);
                // Cancel calls OnModalDeleteAllQuestionHide and Confirm calls
                // OnModalDeleteAllQuestionDeleteClick. Nothing is deleted until Confirm is
                // pressed.
                content.AddComponentParameter(730, "OnClick", EventCallback.Factory.Create(this, () => OnModalDeleteAllQuestionHide()));
                content.AddComponentParameter(731, "Class", "mx-2");
                content.AddComponentParameter(732, "UseDefaultStyle", false);
                content.AddComponentParameter(733, "IsLinkButton", true);
                content.CloseComponent();
                content.AddMarkupContent(734, "\r\n\r\n                                ");
                content.OpenComponent<MpkButton>(735);
                content.AddComponentParameter(736, "Text", Lng.ShopApp.EditorPrintsProductPage.ModalDeleteAllQuestion_Confirm);
                content.AddComponentParameter(737, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnModalDeleteAllQuestionDeleteClick()));
                content.AddComponentParameter(738, "Class", "mx-2");
                // The Danger button type marks Confirm as the destructive choice, set apart from
                // the plain Cancel link.
                content.AddComponentParameter(739, "ButtonType", (MpkButtonType?)MpkButtonType.Danger);
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(740, "\r\n\r\n        ");

            // Photo source selection
            builder.OpenComponent<MpkModal>(741);
            // The source-selection modal is forced open while there are no photos, so an empty
            // editor always asks where to add photos from.
            builder.AddComponentParameter(742, "IsActive", NoPhotos || CurrentModal == ModalViews.SelectorChoose);
            builder.AddComponentParameter(743, "Class", "ptl-selection");
            builder.AddComponentParameter(744, "OnClose", EventCallback.Factory.Create(this, () =>
            {
                // Closing only resets the selection state when the modal was opened on purpose. If
                // it is showing only because there are no photos, closing it does not reset
                // anything.
                if (CurrentModal == ModalViews.SelectorChoose)
                {
                    SetSelectionModeViewState(false, false, false);
                }
            }));
            builder.AddComponentParameter(745, "DisplayTopBar", false);
            builder.AddAttribute(746, "ChildContent", (RenderFragment)(content =>
            {
                // While preparing, the modal body stays empty, so no second source can be chosen
                // during preparation.
                if (!IsPreparing)
                {
                    // The presenter connects to the hidden file input through LabelFor. Picking
                    // the local-file option opens that same InputFile, whose OnChange then calls
                    // StartPrintsUpload.
                    content.OpenComponent<UsePhotoPresenter>(747);
                    content.AddComponentParameter(748, "LabelAttributes", LabelAttributes);
                    content.AddComponentParameter(749, "LabelFor", "ptInput");
                    content.AddComponentParameter(750, "OnCancelClick", EventCallback.Factory.Create(this, () => SetSelectionModeViewState(false, false, false)));
                    // OnAddLocalPhoto is wired to OnModalAddPhotosFromBasketShow with false, which
                    // leads to the basket files dialog further down.
                    content.AddComponentParameter(751, "OnAddLocalPhoto", EventCallback.Factory.Create(this, () => OnModalAddPhotosFromBasketShow(false)));
                    // The gallery option calls OnNativeModalAlbumSelectShow with false, which
                    // leads to the device album modal.
                    content.AddComponentParameter(752, "OnOpenGalleryView", EventCallback.Factory.Create(this, () => OnNativeModalAlbumSelectShow(false)));
                    content.AddComponentParameter(753, "UploadType", UploadType);
                    // UploadType is bound both ways: the presenter reads it, and writes changes
                    // back through UploadTypeChanged.
                    content.AddComponentParameter(754, "UploadTypeChanged", EventCallback.Factory.Create<StandardEditorBasePage.UploadTypes>(this, value => UploadType = value));
                    // The reference is kept so the page can reach the presenter, for example to
                    // read or reset its choice.
                    content.AddComponentReferenceCapture(755, value => this.UsePhotoPresenter = (LorlaRa.Client.Pages.Editors.Components.UsePhotoPresenter)value);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(756, "\r\n\r\n        ");

            // Add photos from basket
            builder.OpenComponent<MpkModal>(757);
            builder.AddComponentParameter(758, "IsActive", CurrentModal == ModalViews.AddPhotosFromBasket);
            builder.AddComponentParameter(759, "Class", "ptl-add-photos");
            // The frame's own close passes null as the result, while the dialog inside passes its
            // MyFilesDialogResult. Both arrive at OnModalAddPhotosFromBasketClose, and only the
            // argument tells them apart.
            builder.AddComponentParameter(760, "OnClose", EventCallback.Factory.Create(this, () => OnModalAddPhotosFromBasketClose(null)));
            builder.AddComponentParameter(761, "Title", Lng.ComponentsApp.MyFilesDialog.Title);
            builder.AddAttribute(762, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MyFilesDialog>(763);
                // Null means no limit on how many files can be picked from earlier orders.
                content.AddComponentParameter(764, "MaxSelectItems", (int?)null);
                content.AddComponentParameter(765, "OnClose", EventCallback.Factory.Create<MyFilesDialogResult>(this, result => OnModalAddPhotosFromBasketClose(result)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(766, "\r\n\r\n        ");

            // Device album selection
            builder.OpenComponent<MpkModal>(767);
            builder.AddComponentParameter(768, "IsActive", CurrentModal == ModalViews.NativeAlbumSelect);
            builder.AddComponentParameter(769, "DisplayTopBar", false);
            builder.AddAttribute(770, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<LorlaRa.Client.Pages.PhotoBrowser.AlbumsPage>(771);
                content.AddComponentParameter(772, "IsModalView", true);
                // Picking an album closes this modal with its index. The close button passes null
                // instead, so the handler can tell the two apart.
                content.AddComponentParameter(773, "OnAlbumSelected", EventCallback.Factory.Create<int>(this, albumIndex => OnNativeModalAlbumSelectHide(albumIndex)));
                content.AddComponentParameter(774, "OnClose", EventCallback.Factory.Create(this, () => OnNativeModalAlbumSelectHide(null)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(775, "\r\n\r\n        ");

            // Device photo selection
            builder.OpenComponent<MpkModal>(776);
            builder.AddComponentParameter(777, "IsActive", CurrentModal == ModalViews.NativePhotoSelect);
            builder.AddComponentParameter(778, "DisplayTopBar", false);
            builder.AddAttribute(779, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<LorlaRa.Client.Pages.PhotoBrowser.PhotosPage>(780);
                content.AddComponentParameter(781, "IsModalView", true);
                // NativeModalPhotoSelectAlbumIndex is also a route parameter, so the album can
                // come from the Album segment of the URL as well as from a pick in the album
                // modal.
                content.AddComponentParameter(782, "AlbumIndex", NativeModalPhotoSelectAlbumIndex);
                // For prints the limit passed is 0; other editor types pass the remaining count,
                // and 0 when that count is unknown.
                content.AddComponentParameter(783, "MaxSelectItems", EditorData.EditorTypes == EditorTypes.PrintsEditor ? 0 : EditorData.PrintsAvailableItems.GetValueOrDefault());
                content.AddComponentParameter(784, "OnPhotosSelected", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectUpload));
                content.AddComponentParameter(785, "OnClose", EventCallback.Factory.Create(this, OnNativeModalPhotoSelectHide));
                // The PhotosPage reference is only set once this modal's content has been rendered
                // at least once.
                content.AddComponentReferenceCapture(786, value => this.PhotosPage = (LorlaRa.Client.Pages.PhotoBrowser.PhotosPage)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(787, "\r\n\r\n        ");

            // Options and prices
            builder.OpenComponent<MpkModal>(788);
            // The panel opens from the right. Its content is full width on small screens and
            // narrows to 6, 5 and then 4 of 12 columns as the screen grows.
            builder.AddComponentParameter(789, "IsActive", CurrentModal == ModalViews.OptionAndPrice);
            builder.AddComponentParameter(790, "OnClose", EventCallback.Factory.Create(this, OnModalOptionAndPriceClose));
            builder.AddComponentParameter(791, "ClassContent", "col-12 col-md-6 col-xl-5 col-xxl-4");
            builder.AddComponentParameter(792, "Type", ModalType.Right);
            // The modal title uses EditorData.ProductName, while the top bar shows
            // ProductShop.Name. The two values come from different objects.
            builder.AddComponentParameter(793, "Title", EditorData.ProductName);
            builder.AddAttribute(794, "ChildContent", (RenderFragment)(content =>
            {
                // The options section is only shown when at least one option is enabled.
                if (ModalCacheOptions != null && ModalCacheOptions.Any(o => o.Enabled))
                {
                    // A list whose options are all disabled hides this section in the same way as
                    // a null list.
                    content.OpenComponent<ProductOptionsPresenter>(795);
                    content.AddComponentParameter(796, "Title", Lng.ShopApp.ProductDetailsPage.SectionCustomize);
                    content.AddComponentParameter(797, "Options", ModalCacheOptions);
                    content.AddComponentParameter(798, "ShowPriceOnItem", true);
                    // The presenter reports a tuple of the clicked item and its option, and both
                    // parts are passed to OptionItemClick.
                    content.AddComponentParameter(799, "OnOptionItemClick", EventCallback.Factory.Create<(OptionItem, Option)>(this, args => OptionItemClick(args.Item1, args.Item2)));
                    content.CloseComponent();
                }
                // The price table is only shown when the product has price tiers or is promoted. A
                // single plain price is already visible in the top bar.
                if (ProductShop.Prices.Count > 1 || ProductShop.PromotedProduct)
                {
                    // For example, a product with one price for 1 piece and another for 50 pieces
                    // shows this table. A product with one price that is not promoted does not.
                    content.OpenComponent<ProductPricesPresenter>(800);
                    content.AddComponentParameter(801, "Title", Lng.ShopApp.ProductDetailsPage.SectionPrices);
                    content.AddComponentParameter(802, "TabQuantity", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsQuantity);
                    content.AddComponentParameter(803, "TabPrice", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsPrice);
                    content.AddComponentParameter(804, "Product", ProductShop);
                    content.AddComponentParameter(805, "ProductOptions", ModalCacheOptions);
                    content.AddComponentParameter(806, "PricePerPiece", Lng.ShopApp.ProductDetailsPage.PricePerPiece);
                    content.AddComponentParameter(807, "PricePieces", Lng.ShopApp.ProductDetailsPage.PricePieces);
                    content.AddComponentParameter(808, "PriceMore", Lng.ShopApp.ProductDetailsPage.PriceMore);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(809, "\r\n\r\n        ");

            // Full presenter
            builder.OpenComponent<MpkModal>(810);
            builder.AddComponentParameter(811, "IsActive", CurrentModal == ModalViews.FullPresenter);
            builder.AddComponentParameter(812, "Class", "");
            builder.AddComponentParameter(813, "DisplayTopBar", false);
            // Closing the full view by the modal's own close goes through a separate cleanup. The
            // presenter's close button uses FullPresenterModalClose instead.
            builder.AddComponentParameter(814, "OnClose", EventCallback.Factory.Create(this, ManualCleanAfterBackFromFullPresenterView));
            builder.AddAttribute(815, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<LorlaRa.Client.Pages.Editors.Components.StandardEditorPrintsFullPresenter>(816);
                // The full presenter gets the item id, not the item. It looks the item up in
                // EditorData, so its view follows later changes to the list.
                content.AddComponentParameter(817, "ItemUId", FullPresenterItemUId);
                content.AddComponentParameter(818, "OnClose", EventCallback.Factory.Create(this, () => FullPresenterModalClose()));
                content.AddComponentParameter(819, "OnDeleteClick", EventCallback.Factory.Create<EditorStandardItem>(this, selected => DeleteItemClick(selected)));
                content.AddComponentParameter(820, "OnCancelClick", EventCallback.Factory.Create<EditorStandardItem>(this, selected => CancelUploadClick(selected)));
                content.AddComponentParameter(821, "EditorStandard", EditorData);
                // CurrentOption is bound both ways and is stored on the page, so the option picked
                // in the full view is still set the next time the full view opens.
                content.AddComponentParameter(822, "CurrentOption", CurrentOption);
                content.AddComponentParameter(823, "CurrentOptionChanged", EventCallback.Factory.Create<StandardEditorPhotoOptionsPresenter.EditorOption>(this, value => CurrentOption = value));
                // The reference is kept so the page can reach the open full presenter directly.
                content.AddComponentReferenceCapture(824, value => StandardEditorPrintsFullPresenter = (LorlaRa.Client.Pages.Editors.Components.StandardEditorPrintsFullPresenter)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(825, "\r\n\r\n        ");

            // Transformation info
            builder.OpenComponent<MpkModal>(826);
            builder.AddComponentParameter(827, "IsActive", CurrentModal == ModalViews.TransformationInfo);
            builder.AddComponentParameter(828, "DisplayTopBar", false);
            builder.AddComponentParameter(829, "Type", ModalType.Center);
            builder.AddComponentParameter(830, "Class", "ptl-transformation");
            builder.AddAttribute(831, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(832, "div");
                content.AddAttribute(833, "class", "d-flex flex-column align-items-center jsutify-content-center ptl-modal-transformation-info");
                content.AddAttribute(834, CssScope);
                content.OpenElement(835, "span");
                content.AddAttribute(836, "class", "ptl-text w-100");
                content.AddAttribute(837, CssScope);
                content.AddContent(838, Lng.ShopApp.EditorPrintsProductPage.ModalTransformationText);
                content.CloseElement();
                content.AddMarkupContent(839, "\r\n\r\n                ");
                content.OpenElement(840, "img");
                // The illustration path is read from AppEnvironment.ImageSelectionInfo. The alt
                // text is a fixed string and is not translated.
                content.AddAttribute(841, "src", AppEnvironment.ImageSelectionInfo);
                content.AddAttribute(842, "alt", "SelectionInfo");
                content.AddAttribute(843, "class", "ptl-image");
                content.AddAttribute(844, CssScope);
                content.CloseElement();
                content.AddMarkupContent(845, "\r\n\r\n                ");
                content.OpenComponent<MpkButton>(846);
                content.AddComponentParameter(847, "Text", Lng.ShopApp.EditorPrintsProductPage.ModalTransformationButtonOk);
                // This dialog has no top bar and no OnClose, so the OK button, which calls
                // OnModalTransformationInfoClose, is its only way out.
                content.AddComponentParameter(848, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnModalTransformationInfoClose));
                content.AddComponentParameter(849, "Class", "mx-2 ptl-button");
                content.AddComponentParameter(850, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(851, "\r\n\r\n        ");

            // Cropper validation (after bottom button next)
            builder.OpenComponent<MpkModal>(852);
            builder.AddComponentParameter(853, "IsActive", CurrentModal == ModalViews.Validation);
            builder.AddComponentParameter(854, "OnClose", EventCallback.Factory.Create(this, ModalValidationHide));
            builder.AddComponentParameter(855, "Type", ModalType.Center);
            builder.AddComponentParameter(856, "Class", "ptl-validations");
            builder.AddAttribute(857, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(858, "div");
                content.AddAttribute(859, "class", "d-flex flex-column");
                content.AddAttribute(860, CssScope);
                // The validation modal has two forms. If any crop is invalid, it shows a cropper
                // message with a repair button. Otherwise it shows a general validation message.
                if (EditorData.Items.Any(x => x.IsCropperError))
                {
                    content.OpenElement(861, "span");
                    content.AddAttribute(862, "class", "ptl-validation-text-item-title");
                    content.AddAttribute(863, CssScope);
                    content.AddContent(864, Lng.ShopApp.EditorPrintsProductPage.Validation_CropperTitle);
                    content.CloseElement();
                    content.AddMarkupContent(865, "\r\n                    ");
                    content.OpenElement(866, "span");
                    content.AddAttribute(867, "class", "ptl-validation-text-item-value");
                    content.AddAttribute(868, CssScope);
                    // The message is given two numbers: how many photos are on the server, and how
                    // many of the photos have cropper errors. For example, "12" and "3".
                    content.AddContent(869, string.Format(Lng.ShopApp.EditorPrintsProductPage.Validation_CropperMessage,
                        EditorData.Items.Count(x => x.Photo is not null && x.Photo.State == OrderResourcePhotoStates.OnServer),
                        EditorData.Items.Count(x => x.Photo is not null && x.IsCropperError)));
                    content.CloseElement();
                    // The repair button follows the cropper message in the same column. The
                    // general message has no button, so that form can only be left through the
                    // modal's close.
                    content.OpenComponent<MpkButton>(870);
                    content.AddComponentParameter(871, "Class", " mt-5 my-1");
                    content.AddComponentParameter(872, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                    content.AddComponentParameter(873, "Text", Lng.ShopApp.EditorMultiProductPage.Validation_CropperOkButton);
                    // RepairAllCropper is meant to fix every invalid crop at once instead of
                    // making the customer go through each tile.
                    content.AddComponentParameter(874, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => RepairAllCropper()));
                    content.CloseComponent();
                }
                else
                {
                    content.OpenElement(875, "span");
                    content.AddAttribute(876, "class", "ptl-validation-text-item-title");
                    content.AddAttribute(877, CssScope);
                    content.AddContent(878, Lng.ShopApp.EditorPrintsProductPage.Validation_Title);
                    content.CloseElement();
                    content.AddMarkupContent(879, "\r\n                    ");
                    content.OpenElement(880, "span");
                    content.AddAttribute(881, "class", "ptl-validation-text-item-value");
                    content.AddAttribute(882, CssScope);
                    content.AddContent(883, Lng.ShopApp.EditorPrintsProductPage.Validation_Message);
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();
            // This closes the root div. The overlays after it render outside the page layout.
            builder.CloseElement();

            // Operation is still processing
            if (IsPreparing || IsBusy || AddToBaskedClicked || IsRedirecting || AddToBasketRequested)
            {
                // The spinner is built after the root closes, so it is not part of the page
                // layout. Any of the listed busy flags shows it, including IsPreparing, which also
                // stops the Prepare bottom bar from being built.
                builder.OpenComponent<MpkSpinner>(884);
                builder.AddComponentParameter(885, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }

            // The error modal is always in the tree. Its title, message and button text come from
            // fields, which are filled before CurrentModal is switched to Error.
            builder.OpenComponent<MpkErrorModal>(886);
            builder.AddComponentParameter(887, "Title", ModalErrorTitle);
            builder.AddComponentParameter(888, "IsActive", CurrentModal == ModalViews.Error);
            builder.AddComponentParameter(889, "Message", ModalErrorMessage);
            builder.AddComponentParameter(890, "ButtonCloseText", ModalErrorOkButton);
            // Closing the error modal calls OnModalErrorMessageHide. Visibility comes only from
            // CurrentModal being Error, as with the other modals.
            builder.AddComponentParameter(891, "OnClose", EventCallback.Factory.Create(this, OnModalErrorMessageHide));
            builder.CloseComponent();
        }

        #endregion
    }
}

/*
 * Renders a compact tile for one editor item: a 4:3 image preview, the product and file names, at
 * most one status line, and action icons that depend on the photo's state. BuildRenderTree writes
 * the outer wrapper and calls BuildPreview, BuildTextInfo and BuildIcons in that order, so their
 * hardcoded sequence ranges (8–49, 54–93, 95–123) stay increasing through the tree. The component
 * does not act on clicks itself; each icon or image forwards to one of the EventCallback
 * parameters the parent supplies. Hovering the file name opens a tooltip anchored to an element
 * reference captured during rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;

namespace LorlaRa.Client.Pages.Editors.Components;

public class StandardEditorAdvanceMiniPresenter : StandardEditionBaseMiniPresenter
{
    /// <summary>
    /// Added as a name-only attribute on every rendered element so the selectors of the component's
    /// isolated stylesheet match this markup.
    /// </summary>
    private const string CssScope = "b-3jhuw1je11";

    [Parameter] public string? Class { get; set; }
    [Parameter] public string? Style { get; set; }
    [Parameter] public EventCallback OnDeleteClick { get; set; }
    [Parameter] public EventCallback OnCancelClick { get; set; }
    /// <summary>
    /// Fired both by a double click on the photo preview and by the edit icon, so the parent gets
    /// the same callback from either gesture.
    /// </summary>
    [Parameter] public EventCallback OnOpenEditor { get; set; }
    [Parameter] public EventCallback OnOpenEditorOnTextTab { get; set; }
    /// <summary>
    /// Wired to the small overlay image, to the large placeholder image and to the add icon, so
    /// every way of choosing an image goes through one callback.
    /// </summary>
    [Parameter] public EventCallback OnImageSelect { get; set; }

    /// <summary>
    /// Filled by the reference capture on the file-name span and used only as the tooltip anchor;
    /// it holds no usable element until that span has rendered once.
    /// </summary>
    protected ElementReference itemNameReference = new();

    /// <summary>
    /// Sequence numbers are literal constants so Blazor's diff can match frames between renders;
    /// reusing a number or computing it would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // With no Item nothing is emitted; with an Item but no DisplayItem only the two empty
        // wrapper divs are emitted.
        if (Item is not null)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "id", (object?)DisplayItem?.UId);
            // For example, Class "tile" with ImageSelectIsDisabled true gives "tile
            // ptl-block-upload"; when false it gives "tile " with a trailing space.
            __builder.AddAttribute(2, "class", $"{Class} {(ImageSelectIsDisabled ? "ptl-block-upload" : "")}");
            __builder.AddAttribute(3, "style", $" {Style} {(Item.Photo?.State == OrderResourcePhotoStates.Deleted ? "display: none !important;" : "")}");
            __builder.AddAttribute(4, CssScope);
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "d-flex flex-column ptl-standard-editor-advance-mini-presenter");
            __builder.AddAttribute(7, CssScope);
            if (DisplayItem != null)
            {
                if (Item.Photo?.State != OrderResourcePhotoStates.Deleted)
                {
                    BuildPreview(__builder);
                    __builder.AddMarkupContent(50, " ");
                    __builder.OpenElement(51, "div");
                    __builder.AddAttribute(52, "class", "d-flex flex-row align-items-center justify-content-center ptl-content-bottom");
                    __builder.AddAttribute(53, CssScope);
                    BuildTextInfo(__builder);
                    __builder.AddMarkupContent(94, " ");
                    BuildIcons(__builder);
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Picks one of three previews: a photo with CanRender true gets the photo presenter plus a
    /// small product-image overlay; a photo with CanRender false leaves an empty 4:3 box; no photo
    /// gets a larger placeholder of the product image.
    /// </summary>
    private void BuildPreview(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column ptl-content");
        builder.AddAttribute(10, CssScope);
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "ratio ratio-4x3 ptl-content");
        builder.AddAttribute(13, CssScope);
        if (Item.Photo is not null)
        {
            if (CanRender)
            {
                // Cropping and crop points are turned off here, so this presenter only displays
                // the photo and handles the double click.
                builder.OpenComponent<StandardEditorPhotoPresenter>(14);
                builder.AddComponentParameter(15, "Item", Item);
                builder.AddComponentParameter(16, "DisplayItem", DisplayItem);
                builder.AddComponentParameter(17, "OnDoubleClick", OnOpenEditor);
                builder.AddComponentParameter(18, "CssRatio", "ratio ratio-4x3");
                builder.AddComponentParameter(19, "DisableCropper", true);
                builder.AddComponentParameter(20, "DisableCropperPoints", true);
                builder.CloseComponent();
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "ptl-crop-preview");
                builder.AddAttribute(23, CssScope);
                builder.OpenComponent<ResourceImage>(24);
                builder.AddComponentParameter(25, "ClassImg", "ptl-crop-preview ptl-element-add");
                builder.AddComponentParameter(26, "StyleImg", "");
                builder.AddComponentParameter(27, "WithDivContainer", false);
                builder.AddComponentParameter(28, "ResourceLink", Item.ProductItem?.Image);
                // File128 requests a small rendition, since this image is only an overlay on top
                // of the photo.
                builder.AddComponentParameter(29, "ResourceSize", ResourceSize.File128);
                builder.AddComponentParameter(30, "OnClick", OnImageSelect);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        else
        {
            // A null ProductItem or Image also passes this test, because the lifted comparison of
            // null with Guid.Empty is true, so the placeholder then renders with a null
            // ResourceLink.
            if (Item.ProductItem?.Image?.ResourceUId != Guid.Empty)
            {
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "d-flex ptl-img-base-preview-container");
                builder.AddAttribute(33, CssScope);
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "d-flex ptl-img-base-preview-content");
                builder.AddAttribute(36, CssScope);
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "d-flex ptl-img-base-preview-content-ratio ratio ratio-4x3");
                builder.AddAttribute(39, CssScope);
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "d-flex ptl-img-base-preview-holder");
                builder.AddAttribute(42, CssScope);
                builder.OpenComponent<ResourceImage>(43);
                builder.AddComponentParameter(44, "ClassImg", "ptl-placeholder-image ptl-element-add");
                builder.AddComponentParameter(45, "StyleImg", "");
                builder.AddComponentParameter(46, "WithDivContainer", false);
                builder.AddComponentParameter(47, "ResourceLink", Item.ProductItem?.Image);
                // File512 requests a larger rendition here, since this image fills the whole
                // preview box when no photo exists.
                builder.AddComponentParameter(48, "ResourceSize", ResourceSize.File512);
                builder.AddComponentParameter(49, "OnClick", OnImageSelect);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the product name, then the file name, then at most one status line; the else-if chain
    /// gives the first matching case precedence, so a cropper error hides every later message.
    /// </summary>
    private void BuildTextInfo(RenderTreeBuilder builder)
    {
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "d-flex flex-column flex-fill align-items-start justify-content-center ptl-text");
        builder.AddAttribute(56, CssScope);

        builder.OpenElement(57, "span");
        builder.AddAttribute(58, "class", "ptl-text-product-name");
        builder.AddAttribute(59, CssScope);
        builder.AddContent(60, Item.ProductItem?.Name);
        builder.CloseElement();
        builder.AddMarkupContent(61, " ");

        builder.OpenElement(62, "span");
        builder.AddAttribute(63, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, args => OnTooltipFileInfoHover()));
        builder.AddAttribute(64, "class", "ptl-text-file-name");
        builder.AddAttribute(65, CssScope);
        builder.AddElementReferenceCapture(66, value => itemNameReference = value);
        // Concatenating two nulls yields an empty string, so an item without a photo shows an
        // empty file-name span rather than failing.
        builder.AddContent(67, Item.Photo?.Name + Item.Photo?.FileExt);
        builder.CloseElement();

        if (Item.IsCropperError)
        {
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "d-flex flex-row align-items-center");
            builder.AddAttribute(70, CssScope);
            builder.OpenElement(71, "span");
            builder.AddAttribute(72, "class", "rz-message rz-messages-error");
            builder.AddAttribute(73, CssScope);
            builder.AddContent(74, Lng.ShopApp.EditorTileAndPreviewComponents.ValidationCropperError);
            builder.CloseElement();
            builder.CloseElement();
        }
        else if ((Item.ProductItem.Required || Item.Photo?.State == OrderResourcePhotoStates.OnServer) && Item.ProductItem.CustomTextOption == CustomTextOption.Required && string.IsNullOrEmpty(Item.CustomText))
        {
            builder.OpenElement(75, "span");
            builder.AddAttribute(76, "class", "rz-message rz-messages-error");
            builder.AddAttribute(77, CssScope);
            builder.AddContent(78, Lng.App.Validations.RequiredProductText);
            builder.CloseElement();
        }
        else if (EnableValidation && Item.ProductItem.Required && Item.Photo is null)
        {
            builder.OpenElement(79, "span");
            builder.AddAttribute(80, "class", "rz-message rz-messages-error");
            builder.AddAttribute(81, CssScope);
            builder.AddContent(82, Lng.App.Validations.RequiredProductItem);
            builder.CloseElement();
        }
        else if (EnableValidation && Item.Photo is null)
        {
            builder.OpenElement(83, "span");
            builder.AddAttribute(84, "class", "ptl-text-file-name");
            builder.AddAttribute(85, CssScope);
            builder.AddContent(86, Lng.ShopApp.EditorTileAndPreviewComponents.ProductOptional);
            builder.CloseElement();
        }
        else if ((Item.Photo != null && Item.Photo.State != OrderResourcePhotoStates.OnServer) || Item.GetCurrentQuality() != PhotoDpiQuality.OK)
        {
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "d-flex ptl-top-right-state-info");
            builder.AddAttribute(89, CssScope);
            builder.OpenComponent<StandardEditorPhotoStatePresenter>(90);
            builder.AddComponentParameter(91, "Item", Item);
            builder.AddComponentParameter(92, "ShowIcons", false);
            builder.AddComponentParameter(93, "AllowChangeBackgroundColor", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// A missing photo gets only the add icon; a photo on the server gets the edit icon, preceded
    /// by the text icon unless custom text is NotAllowed; any other state shows cancel and delete,
    /// each only when the photo's flag allows it.
    /// </summary>
    private void BuildIcons(RenderTreeBuilder builder)
    {
        builder.OpenElement(95, "div");
        builder.AddAttribute(96, "class", "d-flex flex-row align-items-center justify-content-end ptl-icons");
        builder.AddAttribute(97, CssScope);
        if (Item.Photo is null)
        {
            builder.OpenComponent<PtIcon>(98);
            builder.AddComponentParameter(99, "Src", PtMaterialIcons.Add);
            builder.AddComponentParameter(100, "OnClick", OnImageSelect);
            builder.AddComponentParameter(101, "Class", "ptl-icon-pt ptl-element-add");
            builder.AddComponentParameter(102, "Tooltip", GetTooltipOptions(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipAddImage));
            builder.CloseComponent();
        }
        else
        {
            // The text and edit actions are offered only once the photo has reached the server, so
            // a photo still in an earlier state cannot be opened in the editor from here.
            if (Item.Photo.State == OrderResourcePhotoStates.OnServer)
            {
                if (Item.ProductItem.CustomTextOption != CustomTextOption.NotAllowed)
                {
                    builder.OpenComponent<PtIcon>(103);
                    builder.AddComponentParameter(104, "Src", PtMaterialIcons.TEXT_FORMAT);
                    builder.AddComponentParameter(105, "OnClick", OnOpenEditorOnTextTab);
                    builder.AddComponentParameter(106, "Class", "ptl-icon-pt ");
                    builder.AddComponentParameter(107, "Style", "padding-top: 3px;");
                    builder.AddComponentParameter(108, "Tooltip", GetTooltipOptions(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipSetText));
                    builder.CloseComponent();
                }
                builder.OpenComponent<PtIcon>(109);
                builder.AddComponentParameter(110, "Src", PtMaterialIcons.Edit);
                builder.AddComponentParameter(111, "OnClick", OnOpenEditor);
                builder.AddComponentParameter(112, "Class", "ptl-icon-pt ");
                builder.AddComponentParameter(113, "Tooltip", GetTooltipOptions(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipFullPresenter));
                builder.CloseComponent();
            }
            else
            {
                if (Item.Photo.IsCancelVisible)
                {
                    builder.OpenComponent<PtIcon>(114);
                    builder.AddComponentParameter(115, "Src", PtMaterialIcons.Cancel);
                    builder.AddComponentParameter(116, "OnClick", OnCancelClick);
                    builder.AddComponentParameter(117, "Class", "ptl-icon-pt ");
                    builder.AddComponentParameter(118, "Tooltip", GetTooltipOptions(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipCancel));
                    builder.CloseComponent();
                }
                if (Item.Photo.IsDeleteVisible)
                {
                    builder.OpenComponent<PtIcon>(119);
                    builder.AddComponentParameter(120, "Src", PtMaterialIcons.Delete);
                    builder.AddComponentParameter(121, "OnClick", OnDeleteClick);
                    builder.AddComponentParameter(122, "Class", "ptl-icon-pt ");
                    builder.AddComponentParameter(123, "Tooltip", GetTooltipOptions(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipDelete));
                    builder.CloseComponent();
                }
            }
        }
        builder.CloseElement();
    }

    public StandardEditorAdvanceMiniPresenter() {
    }

    /// <summary>
    /// Does nothing without a photo, so the tooltip never shows width, height or size for an empty
    /// slot.
    /// </summary>
    protected void OnTooltipFileInfoHover()
    {
        if(Item?.Photo is null)
            return;

        // The tooltip content is a fragment, so width, height and size are read from Item when the
        // tooltip renders rather than when the hover happens; the service argument ds is not used.
        TooltipService.Open(itemNameReference, ds => tooltipBuilder =>
            {
                tooltipBuilder.OpenElement(124, "div");
                tooltipBuilder.AddAttribute(125, "class", "d-flex flex-column");
                tooltipBuilder.AddAttribute(126, CssScope);
                tooltipBuilder.OpenElement(127, "span");
                tooltipBuilder.AddAttribute(128, CssScope);
                tooltipBuilder.AddContent(129, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipImageInfo_Width, Item.GetPhotoWidth()));
                tooltipBuilder.CloseElement();
                tooltipBuilder.AddMarkupContent(130, " ");
                tooltipBuilder.OpenElement(131, "span");
                tooltipBuilder.AddAttribute(132, CssScope);
                tooltipBuilder.AddContent(133, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipImageInfo_Height, Item.GetPhotoHeight()));
                tooltipBuilder.CloseElement();
                tooltipBuilder.AddMarkupContent(134, " ");
                tooltipBuilder.OpenElement(135, "span");
                tooltipBuilder.AddAttribute(136, CssScope);
                // "F2" rounds to two decimals in the current culture, so a size of 3.14159 appears
                // as 3.14, or 3,14 where the comma is the decimal separator.
                tooltipBuilder.AddContent(137, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipImageInfo_Size, Item.Photo.SizeInMB.ToString("F2")));
                tooltipBuilder.CloseElement();
                tooltipBuilder.CloseElement();
            }
            , new TooltipOptions() { Position = TooltipPosition.Right, Duration=AppEnvironment.TooltipDefaultTime});
    }

    /// <summary>
    /// Builds the options used by every icon tooltip, with the same position and duration as the
    /// file-info tooltip; only the text differs per icon.
    /// </summary>
    protected TooltipOptions GetTooltipOptions(string message)
    {
        var options = new TooltipOptions() { Position = TooltipPosition.Right, Duration = AppEnvironment.TooltipDefaultTime, Text = message };

        return options;
    }
}

/*
 * Renders one photo tile of an editor print list by building its render tree by hand. The tile has
 * a header with the file name, state info and icon buttons, a photo preview, and a footer showing
 * an error or the editor info with a quantity input. In Full mode it also has a row of edit
 * options. All data comes from the inherited Item and DisplayItem and from parameters, and every
 * click is forwarded to the parent through EventCallback parameters. ManageAllIsActive switches to
 * bulk selection: opening editors is blocked, the quantity input is disabled, and clicks on the
 * options row ask the parent to select the item instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Interfaces;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using Radzen;

namespace LorlaRa.Client.Pages.Editors.Components;

public class StandardEditorPrintsMiniPresenter : StandardEditionBaseMiniPresenter
{
    #region Properties

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Style { get; set; }

    [Parameter]
    public EventCallback OnDeleteClick { get; set; }

    [Parameter]
    public EventCallback OnCancelClick { get; set; }

    [Parameter]
    public EventCallback OnDuplicateClick { get; set; }

    [Parameter]
    public EventCallback<StandardEditorPhotoOptionsPresenter.EditorOption?> OnOpenEditor { get; set; }

    [Parameter]
    public EventCallback OnSelectClick { get; set; }

    [Parameter]
    public EventCallback OnRefreshProcessing { get; set; }

    [Parameter]
    public StandardEditorBasePage.State CurrentState { get; set; }

    [Parameter]
    public EventCallback OnParentRefresh { get; set; }

    [Parameter]
    public bool ShowDeleteButton { get; set; }

    [Parameter]
    public bool ShowCancelButton { get; set; }

    [Parameter]
    public EventCallback OnShowTransformationModal { get; set; }

    /// <summary>
    /// Full adds the options row and keeps cancel and delete out of the header. Medium adds an edit
    /// icon to the footer and always allows cancel and delete header buttons. Simple drops the
    /// footer info and quantity input and shows the quantity as text in the header.
    /// </summary>
    [Parameter]
    public Modes Mode { get; set; } = Modes.Full;

    [Parameter]
    public bool ShowSelectButton { get; set; } = true;

    [Parameter]
    public bool ManageAllIsActive { get; set; } = true;

    /// <summary>
    /// Captured only while the file name span is rendered, which requires no cropper error;
    /// OnTooltipHover anchors its tooltip to it.
    /// </summary>
    protected ElementReference itemNameReference;

    #endregion

    #region Methods

    /// <summary>
    /// Extends the inherited hash with every display parameter, so a change to any of them gives a
    /// different string.
    /// </summary>
    protected override string GetHash()
    {
        // The four flags and Mode are joined without separators; each flag is one digit and Mode
        // is 1 to 3, so positions stay fixed. For example ShowDelete on, ShowCancel off,
        // ShowSelect on, ManageAll on and Mode Full end the hash in "10111".
        return $"{base.GetHash()}|{Class}|{Style}|{((int)CurrentState)}|{(ShowDeleteButton ? 1 : 0)}{(ShowCancelButton ? 1 : 0)}{(ShowSelectButton ? 1 : 0)}{(ManageAllIsActive ? 1 : 0)}{((int)Mode)}";
    }

    /// <summary>
    /// A null option means no specific editor tab; the double-click on the photo and the footer
    /// info area call it that way. While ManageAllIsActive is true nothing is raised, so editors
    /// cannot be opened during bulk selection.
    /// </summary>
    private async Task OpenEditor(StandardEditorPhotoOptionsPresenter.EditorOption? option = null)
    {
        if (!ManageAllIsActive)
        {
            await OnOpenEditor.InvokeAsync(option);
        }
    }

    /// <summary>
    /// A selected item gets the transformation modal instead of an editor. For an unselected item,
    /// OpenEditor still does nothing while ManageAllIsActive is true.
    /// </summary>
    private Task OnEditOptionClick(StandardEditorPhotoOptionsPresenter.EditorOption option)
    {
        return Item.IsSelected ? OnShowTransformationModal.InvokeAsync() : OpenEditor(option);
    }

    /// <summary>
    /// Bound to the whole options row, so it also runs when an option item inside the row is
    /// clicked, because the DOM click bubbles up to it. Selection is requested only in bulk mode,
    /// for an existing photo that is on the server or in storage, and only when selection is
    /// allowed.
    /// </summary>
    private async Task OnFullSelectClick()
    {
        if (ManageAllIsActive)
        {
            if (Item?.Photo is not null)
            {
                if (Item.Photo.State is OrderResourcePhotoStates.OnServer or OrderResourcePhotoStates.OnStorage)
                {
                    if (ShowSelectButton)
                    {
                        OnSelectClick.InvokeAsync();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each helper runs inside its own region, so its sequence numbers can restart at 0 without
    /// clashing with this method's numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without an item nothing is rendered, not even the wrapper div.
        if (Item == null)
        {
            return;
        }

        // A deleted photo still gets the outer wrappers, hidden by inline style, but the guard
        // below skips all inner content.
        var isHidden = Item.Photo?.State == OrderResourcePhotoStates.Deleted;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", DisplayItem?.UId);
        builder.AddAttribute(2, "class", $"mini-presenter {Class}");
        // Caller styles come first and the hide rule is appended last with !important, so a
        // deleted tile stays hidden whatever Style holds.
        builder.AddAttribute(3, "style", $" {Style} {(isHidden ? "display: none !important;" : "")}");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", $"d-flex flex-column ptl-standard-editor-prints-mini-presenter {(Item.IsSelected ? "ptl-standard-editor-prints-mini-presenter-selected" : "")}");

        // The helpers dereference Item.Photo and DisplayItem without null checks, so this guard is
        // what makes them safe to call.
        if (Item.Photo is not null && DisplayItem != null && Item.Photo.State != OrderResourcePhotoStates.Deleted)
        {
            builder.OpenRegion(6);
            RenderHeader(builder);
            builder.CloseRegion();

            builder.OpenRegion(7);
            RenderPhoto(builder);
            builder.CloseRegion();

            builder.OpenRegion(8);
            RenderFooter(builder);
            builder.CloseRegion();

            if (Mode == Modes.Full)
            {
                builder.OpenRegion(9);
                RenderOptions(builder);
                builder.CloseRegion();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Left column holds the name or cropper error plus the optional state presenter; right column
    /// holds the icon buttons in a fixed order.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-between ptl-top");
        builder.AddAttribute(2, "style", "content-visibility: auto");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-column align-items-start justify-content-start ptl-top-left");
        // With a cropper error, the error text appears only once the cropper has started
        // initializing; before that the left column shows neither name nor error.
        if (!Item.IsCropperError)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex flex-row align-items-center");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "ptl-text-file-name");
            builder.AddElementReferenceCapture(9, reference => itemNameReference = reference);
            builder.AddContent(10, Item.Photo.Name + Item.Photo.FileExt);
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (DisplayItem.Cropper?.IsStartInitialization ?? false)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex flex-row align-items-center");
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "rz-message rz-messages-error");
            builder.AddContent(15, Lng.ShopApp.EditorTileAndPreviewComponents.ValidationCropperError);
            builder.CloseElement();
            builder.CloseElement();
        }

        // Example: a photo on the server with OK quality shows no state info; a photo in storage
        // with a DPI of 300 shows it; a DPI of -1 hides it in every state.
        if ((Item.Photo.State != OrderResourcePhotoStates.OnServer || Item.GetCurrentQuality() != PhotoDpiQuality.OK) && Item.GetCurrentDpi() != -1)
        {
            builder.OpenComponent<StandardEditorPhotoStatePresenter>(16);
            builder.AddComponentParameter(17, "Class", "ptl-top-right-state-info");
            builder.AddComponentParameter(18, "Item", Item);
            builder.AddComponentParameter(19, "ShowIcons", false);
            builder.AddComponentParameter(20, "AllowChangeBackgroundColor", true);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "d-flex align-items-center justify-content-end ptl-top-right");

        if (Item.Photo.State == OrderResourcePhotoStates.OnServer && !Item.IsCropperError)
        {
            RenderIconButton(builder, 23, PtMaterialIcons.ContentCopy, OnDuplicateClick, "d-none ptl-icon-pt ");
        }

        // && binds tighter than ||, so this reads (ShowCancelButton and not Full) or Medium.
        // Medium always shows a visible cancel, Simple needs ShowCancelButton, and Full never
        // shows it here because the options row carries cancel.
        if (Item.Photo.IsCancelVisible && (ShowCancelButton && Mode != Modes.Full || Mode == Modes.Medium))
        {
            RenderIconButton(builder, 24, PtMaterialIcons.Close, OnCancelClick, "ptl-icon-pt ");
        }

        // The refresh action is offered only while server processing of the upload is pending and
        // the page is in the Prepare state.
        if (Item.Photo.State == OrderResourcePhotoStates.UploadServerProcessing && CurrentState == StandardEditorBasePage.State.Prepare)
        {
            RenderIconButton(builder, 25, PtMaterialIcons.Refresh, OnRefreshProcessing, "ptl-icon-pt ");
        }

        // Same precedence and mode rules as the cancel button above, driven by IsDeleteVisible and
        // ShowDeleteButton.
        if (Item.Photo.IsDeleteVisible && (ShowDeleteButton && Mode != Modes.Full || Mode == Modes.Medium))
        {
            RenderIconButton(builder, 26, PtMaterialIcons.Delete, OnDeleteClick, "ptl-icon-pt ");
        }

        // Simple mode has no quantity input in the footer, so the quantity is shown here as text,
        // for example "x3".
        if (Item.Photo.State == OrderResourcePhotoStates.OnServer && ShowSelectButton)
        {
            if (Mode == Modes.Simple)
            {
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "ptl-text-quantity");
                builder.AddContent(29, $"x{Item.Quantity}");
                builder.CloseElement();
            }

            // Three checkbox looks: checked when selected, empty when unselected in bulk mode,
            // indeterminate when unselected outside bulk mode. All three raise the same
            // OnSelectClick.
            if (Item.IsSelected)
            {
                RenderIconButton(builder, 30, PtMaterialIcons.Checkbox, OnSelectClick, "ptl-icon-pt ptl-full-icon-selected");
            }
            else if (ManageAllIsActive)
            {
                RenderIconButton(builder, 31, PtMaterialIcons.CheckBoxOutlineBlank, OnSelectClick, "ptl-icon-pt ptl-full-icon-unselected");
            }
            else
            {
                RenderIconButton(builder, 32, PtMaterialIcons.IndeterminateCheckBox, OnSelectClick, "ptl-icon-pt ptl-full-icon-unselected");
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderPhoto(RenderTreeBuilder builder)
    {
        // The cropper and its points are turned off on MAUI mobile, on a mobile device (an unknown
        // value counts as not mobile), or when the item uses automatic cropping.
        var disableCropper = AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice.GetValueOrDefault() || Item.IsCropperAuto;

        builder.OpenComponent<StandardEditorPhotoPresenter>(0);
        builder.AddComponentParameter(1, "Item", Item);
        builder.AddComponentParameter(2, "DisplayItem", DisplayItem);
        builder.AddComponentParameter(3, "OnDoubleClick", EventCallback.Factory.Create(this, () => OpenEditor()));
        builder.AddComponentParameter(4, "CssRatio", "ratio ratio-4x3");
        builder.AddComponentParameter(5, "DisableCropper", disableCropper);
        builder.AddComponentParameter(6, "DisableCropperPoints", disableCropper);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows one of three things in priority order: a file size error, an upload error, or the
    /// editor info and quantity. In Simple mode without an error, the footer div stays empty.
    /// </summary>
    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"d-flex flex-row justify-content-between ptl-bottom {(Mode == Modes.Medium ? "ptl-bottom-medium" : "")} {(Mode == Modes.Simple ? "ptl-bottom-simple" : "")} w-100 {(Item.IsSelected ? "ptl-disabled" : "")}");
        builder.AddAttribute(2, "style", "content-visibility: auto");

        if (Item.Photo.State == OrderResourcePhotoStates.FileToBig)
        {
            // Only the Pro edition uses the shop's configured limit; every other edition falls
            // back to the enum's default value, which selects the display text for the message.
            var sizeLimit = SessionService.Subscription.Edition == MpkEdition.Pro
                ? (SingleFileSizeLimits)SessionService.Shop.SingleFileSizeLimit
                : default(SingleFileSizeLimits);

            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "ptl-text-error");
            builder.AddContent(5, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.Notification_FileExceedsLimit, LngCommon.Enums.SingleFileSizeLimitsDisplay[sizeLimit]));
            builder.CloseElement();
        }
        else if (Item.Photo.IsUploadError)
        {
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "ptl-text-error");
            // A failed upload that is still marked as server processing reports a processing
            // failure; any other upload error reports an upload failure.
            builder.AddContent(8, Item.Photo.State == OrderResourcePhotoStates.UploadServerProcessing
                ? Lng.ShopApp.EditorTileAndPreviewComponents.Notification_ProcessingFailed
                : Lng.ShopApp.EditorTileAndPreviewComponents.Notification_UploadFailed);
            builder.CloseElement();
        }
        else if (Mode != Modes.Simple)
        {
            builder.OpenElement(9, "div");
            // The disabled class mirrors bulk mode, in which the click handler below has no effect
            // because OpenEditor returns without raising anything.
            builder.AddAttribute(10, "class", $"d-flex flex-row align-items-center justify-content-start ptl-left-text w-100 {(ManageAllIsActive ? "ptl-left-text-disabled" : "")}");
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditor()));

            if (Mode == Modes.Medium)
            {
                builder.OpenComponent<PtIcon>(12);
                builder.AddComponentParameter(13, "Class", "ptl-icon");
                builder.AddComponentParameter(14, "Src", PtMaterialIcons.Edit);
                builder.AddComponentParameter(15, "Style", "font-size: 32px !important;");
                builder.CloseComponent();
                builder.AddMarkupContent(16, "<div class=\"ptl-separator\">&nbsp;</div>");
            }

            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "ptl-text-info");
            builder.AddContent(19, Item.GetEditorInfo(Lng));
            builder.CloseElement();
            builder.CloseElement();

            // ValueChanged writes the new number straight into Item.Quantity, while Change only
            // tells the parent to refresh and does not pass the value. The minimum is 1, and the
            // input is disabled in bulk mode or when the photo forbids quantity edits.
            builder.OpenComponent<PtNumeric<int>>(20);
            builder.AddComponentParameter(21, "Class", $"d-flex flex-row align-items-center justify-content-end ptl-quantity {(Item.Photo.IsQuantityNumericEnable ? "" : "ptl-quantity-disabled")}");
            builder.AddComponentParameter(22, "StyleMaster", "width: auto !important; padding-left: 8px;");
            builder.AddComponentParameter(23, "Min", 1m);
            builder.AddComponentParameter(24, "Change", EventCallback.Factory.Create<int>(this, OnParentRefresh));
            builder.AddComponentParameter(25, "Disabled", !Item.Photo.IsQuantityNumericEnable || ManageAllIsActive);
            builder.AddComponentParameter(26, "Value", Item.Quantity);
            builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Item.Quantity = value));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each option item has its own click handler, and the row's handler also runs on the same
    /// click. In bulk mode the item usually does nothing and the row requests selection; outside
    /// bulk mode the row does nothing.
    /// </summary>
    private void RenderOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"d-flex flex-row justify-content-between align-items-center w-100 ptl-options {(Item.IsSelected ? "ptl-disabled" : "")}");
        builder.AddAttribute(2, "style", "content-visibility: auto");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFullSelectClick));

        var texts = Lng.ShopApp.EditorTileAndPreviewComponents;

        // Info, Text, Crop and Border depend on per-item flags; Effect below is always shown and
        // always closes the group.
        if (Item?.IsEditOptionInfoEnabled ?? false)
        {
            RenderActionItem(builder, 4, "ptl-action-item-first", PtMaterialIcons.EditorInfo, texts.EditOption_Info,
                () => OnEditOptionClick(StandardEditorPhotoOptionsPresenter.EditorOption.Info));
        }

        if (Item?.IsEditOptionTextEnabled ?? false)
        {
            RenderActionItem(builder, 5, "", PtMaterialIcons.EditorText, texts.EditOption_Text,
                () => OnEditOptionClick(StandardEditorPhotoOptionsPresenter.EditorOption.Text));
        }

        if (Item?.IsEditOptionCropEnabled ?? false)
        {
            RenderActionItem(builder, 6, "", PtMaterialIcons.EditorCrop, texts.EditOption_Crop,
                () => OnEditOptionClick(StandardEditorPhotoOptionsPresenter.EditorOption.Crop));
        }

        if (Item?.IsEditOptionBorderEnabled ?? false)
        {
            RenderActionItem(builder, 7, "", PtMaterialIcons.EditorBorder, texts.EditOption_Border,
                () => OnEditOptionClick(StandardEditorPhotoOptionsPresenter.EditorOption.Border));
        }

        RenderActionItem(builder, 8, "ptl-action-item-last", PtMaterialIcons.EditorEffect, texts.EditOption_Effect,
            () => OnEditOptionClick(StandardEditorPhotoOptionsPresenter.EditorOption.Effect));

        builder.AddMarkupContent(9, "<div class=\"ptl-separator\">&nbsp;</div>");

        // The delete action has no label. A selected item gets the transformation modal instead of
        // a delete request.
        if (Item?.Photo.IsDeleteVisible ?? false)
        {
            RenderActionItem(builder, 10, "ptl-action-item-last", PtMaterialIcons.Delete, null,
                () => Item.IsSelected ? OnShowTransformationModal.InvokeAsync() : OnDeleteClick.InvokeAsync());
        }

        if (Item?.Photo.IsCancelVisible ?? false)
        {
            RenderActionItem(builder, 11, "ptl-action-item-last", PtMaterialIcons.Close, texts.ButtonCancel,
                () => OnCancelClick.InvokeAsync());
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The region uses the caller's sequence number, so this fixed inner numbering can be reused by
    /// every button in the header.
    /// </summary>
    private void RenderIconButton(RenderTreeBuilder builder, int sequence, PtMaterialIcons icon, EventCallback onClick, string cssClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<PtIcon>(0);
        builder.AddComponentParameter(1, "Src", icon);
        builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(3, "Class", cssClass);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A region per item, keyed by the caller's sequence, lets items be present or absent between
    /// renders without renumbering the others.
    /// </summary>
    private void RenderActionItem(RenderTreeBuilder builder, int sequence, string modifierClass, PtMaterialIcons icon, string text, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        // TrimEnd drops the trailing space when modifierClass is empty, so "... ptl-action-item "
        // becomes "... ptl-action-item".
        builder.AddAttribute(1, "class", $"d-flex flex-column align-items-center justify-content-center ptl-action-item {modifierClass}".TrimEnd());
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));

        builder.OpenComponent<PtIcon>(3);
        builder.AddComponentParameter(4, "Src", icon);
        builder.AddComponentParameter(5, "Class", "ptl-action-item-icon");
        builder.CloseComponent();

        // A null text gives an icon-only item, as used by the delete action.
        if (text != null)
        {
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "ptl-action-item-text");
            builder.AddContent(8, text);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Opens a Radzen tooltip to the right of the file name span with width, height and size lines.
    /// Each line is formatted from a localized template.
    /// </summary>
    protected void OnTooltipHover()
    {
        TooltipService.Open(itemNameReference, ds => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column");

            builder.OpenElement(2, "span");
            builder.AddContent(3, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipImageInfo_Width, Item.GetPhotoWidth()) ?? "");
            builder.CloseElement();

            builder.OpenElement(4, "span");
            builder.AddContent(5, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipImageInfo_Height, Item.GetPhotoHeight()) ?? "");
            builder.CloseElement();

            builder.OpenElement(6, "span");
            // Size is formatted with two decimals, so 3.456 MB shows as 3.46 in the current
            // culture's format.
            builder.AddContent(7, string.Format(Lng.ShopApp.EditorTileAndPreviewComponents.TooltipImageInfo_Size, Item.Photo.SizeInMB.ToString("F2")) ?? "");
            builder.CloseElement();

            builder.CloseElement();
        }, new TooltipOptions { Position = TooltipPosition.Right, Duration = AppEnvironment.TooltipDefaultTime });
    }

    /// <summary>
    /// Uses the same position and duration as the hover tooltip, but shows a plain text message
    /// instead of built content.
    /// </summary>
    protected TooltipOptions GetTooltipOptions(string message)
    {
        return new TooltipOptions { Position = TooltipPosition.Right, Duration = AppEnvironment.TooltipDefaultTime, Text = message };
    }
    #endregion

    /// <summary>
    /// Values start at 1 and stay single-digit, which keeps Mode's position in GetHash's output
    /// fixed.
    /// </summary>
    public enum Modes
    {
        Full = 1,
        Medium = 2,
        Simple = 3,
    }
}

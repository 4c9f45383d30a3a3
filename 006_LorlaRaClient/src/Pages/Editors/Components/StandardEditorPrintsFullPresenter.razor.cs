/*
 * Renders the full-size editor for one print item, building on state inherited from
 * StandardEditionBaseFullPresenter and three child components: the photo state strip, the photo
 * presenter and the options panel. The header shows the file name and the item's position, the
 * centre shows the photo with a spinner overlay while IsEditorBusy is set, and the options panel
 * receives navigation, close and delete callbacks bound back to this component. Deleting marks the
 * editor busy, hands the item to OnDeleteClick, then either closes the editor or moves to the next
 * item. When no item is present after the first render, Refresh is called with its uid after a
 * short delay.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services.Api;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using PtMaterialIcons = MelnoLia.BlazorComponents.Components.PtMaterialIcons;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Editors.Components
{
    public class StandardEditorPrintsFullPresenter : StandardEditionBaseFullPresenter
    {
        /// <summary>
        /// Scoped-CSS attribute added to each element so this component's isolated styles apply.
        /// </summary>
        private const string ScopeAttribute = "b-ucykpcecr3";

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            // This runs only on the first render, and only when the component is not disposed and
            // no item was supplied. The disposal check happens before the 100 ms delay, not after
            // it.
            if (firstRender && IsDisposed == false && Item == null)
            {
                await Task.Delay(100);
                await Refresh(ItemUId);
            }
        }

        protected async Task DeleteClick()
        {
            try
            {
                // Busy is set and a render requested before the delete, so the spinner shows and
                // next/previous are disabled while OnDeleteClick runs.
                IsEditorBusy = true;
                await InvokeAsync(StateHasChanged);

                await OnDeleteClick.InvokeAsync(Item);

                IsEditorBusy = false;
                // All is true for an empty list as well, so an editor with no items also closes;
                // otherwise, e.g. with three items of which only one is deleted, NextClick moves
                // on.
                if (EditorStandard.Items.All(x => x.Photo.State == OrderResourcePhotoStates.Deleted))
                {
                    await OnClose.InvokeAsync();
                }
                else
                {
                    await NextClick();
                }

                // The final render reflects the cleared busy flag and any navigation.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception e)
            {
                // Errors are logged under this method's name and rethrown to the caller.
                PtMpkLogger.Create($"Unexpected error on delete click", SessionService, nameof(StandardEditorPrintsFullPresenter) + "." + nameof(DeleteClick))
                    .SetException(e)
                    .Send();
                throw;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", Item?.UId);
            // Auto-cropped items get classes that block the image cropper and its drag points.
            builder.AddAttribute(2, "class", "ptl-editor " + Class + " " + (Item?.IsCropperAuto == true ? " ptg-image-cropper-blocked ptg-image-cropper-disable-points" : ""));
            // Deleted items stay in the tree but are hidden with display:none !important, so their
            // id remains in the DOM.
            builder.AddAttribute(3, "style", " " + Style + " " + (Item?.Photo?.State == OrderResourcePhotoStates.Deleted ? "display: none !important;" : ""));
            builder.AddAttribute(4, ScopeAttribute);

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex flex-column flex-md-row ptl-standard-editor-prints-full-presenter");
            builder.AddAttribute(7, ScopeAttribute);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-column ptl-editor");
            builder.AddAttribute(10, ScopeAttribute);

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex flex-row align-items-center justify-content-between ptl-top");
            builder.AddAttribute(13, ScopeAttribute);

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex flex-column flex-md-row align-items-center justify-content-between w-100");
            builder.AddAttribute(16, ScopeAttribute);

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex flex-row align-items-center justify-content-start ptl-top-left");
            builder.AddAttribute(19, ScopeAttribute);

            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", "ptl-text-file-name");
            builder.AddAttribute(22, "style", "margin-right: 8px;");
            builder.AddAttribute(23, ScopeAttribute);
            builder.AddContent(24, Item?.Photo?.Name + Item?.Photo?.FileExt);
            builder.CloseElement();

            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "ptl-text-file-name");
            builder.AddAttribute(28, ScopeAttribute);
            // ItemIndex is shown as-is, e.g. "(2 of 5)"; the navigation checks further down treat
            // it as 1-based.
            builder.AddContent(29, $"({ItemIndex} of {ItemsCount})");
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "d-flex align-items-center justify-content-md-end ptl-top-right");
            builder.AddAttribute(33, ScopeAttribute);

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex ptl-top-right-state-info");
            builder.AddAttribute(36, ScopeAttribute);
            // Only Item is passed, so the state strip keeps its default icons and quality
            // background.
            builder.OpenComponent<StandardEditorPhotoStatePresenter>(37);
            builder.AddComponentParameter(38, "Item", Item);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(40, "div");
            // This close icon appears only below Bootstrap's md breakpoint and calls the same
            // CloseClick as the options panel's OnClose.
            builder.AddAttribute(41, "class", "d-flex flex-row d-md-none");
            builder.AddAttribute(42, ScopeAttribute);
            builder.OpenComponent<PtIcon>(43);
            builder.AddComponentParameter(44, "Src", PtMaterialIcons.Close);
            builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, CloseClick));
            builder.AddComponentParameter(46, "Class", "ptl-icon ptl-icon-close");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "d-flex align-items-center justify-content-center ptl-presenter ");
            builder.AddAttribute(50, ScopeAttribute);

            if (DisplayItem != null)
            {
                // The photo presenter appears only when a display item exists, the photo is not
                // deleted and the base class allows it; its wrapper carries the display item's uid
                // as id.
                if (Item.Photo?.State != OrderResourcePhotoStates.Deleted && CanRenderPhotoPresenter)
                {
                    builder.OpenElement(51, "div");
                    builder.AddAttribute(52, "id", DisplayItem.UId);
                    builder.AddAttribute(53, "class", "h-100 w-100");
                    builder.AddAttribute(54, ScopeAttribute);
                    builder.OpenComponent<StandardEditorPhotoPresenter>(55);
                    builder.AddComponentParameter(56, "Item", Item);
                    builder.AddComponentParameter(57, "DisplayItem", DisplayItem);
                    // Mobile devices get a square frame, all others a 4:3 one.
                    builder.AddComponentParameter(58, "CssRatio", AppEnvironment.IsMobileDevice == true ? "ratio ratio-1x1" : "ratio ratio-4x3");
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            // The spinner sits inside the presenter container, overlaying the photo while the
            // editor is busy.
            if (IsEditorBusy)
            {
                builder.OpenComponent<MpkSpinner>(59);
                builder.AddComponentParameter(60, "Mode", MpkSpinner.Modes.InsideSimple);
                builder.CloseComponent();
            }

            builder.CloseElement();

            // The uploading notice sits below the photo area and shows only while an upload is in
            // progress.
            if (Item?.Photo?.IsUploading == true)
            {
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "d-flex flex-row align-items-center justify-content-between ptl-info-uploading");
                builder.AddAttribute(63, ScopeAttribute);
                builder.OpenElement(64, "span");
                builder.AddAttribute(65, "class", "ptl-text-info-uploading");
                builder.AddAttribute(66, ScopeAttribute);
                builder.AddContent(67, Lng.ShopApp.EditorTileAndPreviewComponents.InfoUploading);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the editor column; the options panel below is its sibling inside the flex
            // row.
            builder.CloseElement();

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "d-flex flex-column ptl-options");
            builder.AddAttribute(71, ScopeAttribute);
            builder.OpenComponent<StandardEditorPhotoOptionsPresenter>(72);
            builder.AddComponentParameter(73, "EditorData", EditorStandard);
            builder.AddComponentParameter(74, "Item", Item);
            builder.AddComponentParameter(75, "DisplayItem", DisplayItem);
            builder.AddComponentParameter(76, "EditorType", EditorStandard.EditorTypes);
            builder.AddComponentParameter(77, "OnClose", EventCallback.Factory.Create(this, CloseClick));
            builder.AddComponentParameter(78, "ItemCount", ItemsCount);
            builder.AddComponentParameter(79, "OnNext", EventCallback.Factory.Create(this, NextClick));
            // With ItemIndex 1 of 3, previous is disabled and next enabled; at 3 of 3, next is
            // disabled; both are disabled while the editor is busy.
            builder.AddComponentParameter(80, "OnNextEnabled", ItemIndex < ItemsCount && !IsEditorBusy);
            builder.AddComponentParameter(81, "OnPreviously", EventCallback.Factory.Create(this, PreviouslyClick));
            builder.AddComponentParameter(82, "OnPreviouslyEnabled", ItemIndex > 1 && !IsEditorBusy);
            builder.AddComponentParameter(83, "OnDelete", EventCallback.Factory.Create(this, DeleteClick));
            builder.AddComponentParameter(84, "CurrentOption", CurrentOption);
            // Two-way binding: the panel reports a newly chosen option and this component stores
            // it, so the next render passes it back.
            builder.AddComponentParameter(85, "CurrentOptionChanged",
                EventCallback.Factory.Create<StandardEditorPhotoOptionsPresenter.EditorOption>(this, value => CurrentOption = value));
            // Stores the panel instance in the inherited property once the component is created.
            builder.AddComponentReferenceCapture(86, value => StandardEditorPhotoOptionsPresenter = (StandardEditorPhotoOptionsPresenter)value);
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the flex row, then the outermost editor div.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

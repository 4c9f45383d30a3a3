/*
 * Drives the full-screen advanced editor for one item of an EditorStandard, adding item switching,
 * deletion and photo selection to the inherited full presenter. On initialize it resolves Item
 * from ItemUId when none was bound and reports it through the two change callbacks. Each parameter
 * set then calls Refresh, which keeps the last shown item in OldItemUId and re-announces the item
 * only when its UId changed. ChangeImageClick tears down the current display in staged renders
 * before loading the chosen item, while click flags and IsEditorBusy block a second action. Every
 * handler logs unexpected exceptions through PtMpkLogger and rethrows them.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Pages.Editors.Components
{
    public partial class StandardEditorAdvanceFullPresenter : StandardEditionBaseFullPresenter
    {
        /// <summary>
        /// True until the first Refresh. While it is true and the editor holds more than one item,
        /// OnParametersSetAsync refreshes only if Item is set and DisplayItem is still null;
        /// afterwards it refreshes on every parameter set.
        /// </summary>
        private bool IsFirstSet { get; set; } = true;

        [Parameter]
        public bool ImageSelectIsDisabled { get; set; } = true;

        /// <summary>
        /// Raised by SelectPhoto with the current Item.
        /// </summary>
        [Parameter]
        public EventCallback<EditorStandardItem> OnSelectPhoto { get; set; }

        /// <summary>
        /// UId of the item Refresh last announced; comparing against it keeps ItemChanged and
        /// ItemUIdChanged from firing again when the same item is refreshed.
        /// </summary>
        private Guid OldItemUId { get; set; }

        protected override void OnInitialized()
        {
            try
            {
                // When the parent bound only ItemUId, the item is looked up in
                // EditorStandard.Items; First throws if no item matches, and the catch below logs
                // and rethrows that.
                if (Item == null)
                {
                    Item = EditorStandard.Items.First(x => x.UId == ItemUId);
                    ItemChanged.InvokeAsync(Item);
                    ItemUIdChanged.InvokeAsync(Item.UId);
                }

                // An item whose product requires custom text but has none yet opens on the text
                // option.
                if (Item?.ProductItem?.CustomTextOption == CustomTextOption.Required && string.IsNullOrEmpty(Item.CustomText))
                {
                    CurrentOption = StandardEditorPhotoOptionsPresenter.EditorOption.Text;
                }

                // Seeds change detection, so the first Refresh of this same item does not raise
                // the change callbacks again.
                OldItemUId = Item.UId;

                base.OnInitialized();
            }
            catch (Exception ex)
            {
                // Logged with the session and method name, then rethrown so the failure still
                // propagates to the caller.
                PtMpkLogger.Create("Unexpected exception - initialize on advance full editor presenter", SessionService, nameof(OnInitialized))
                           .Send(exception: ex);

                throw;
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Once disposed, all refresh work is skipped but the base method is still called.
                if (!IsDisposed)
                {
                    if (EditorStandard.Items.Count > 1 && IsFirstSet)
                    {
                        if (Item != null && DisplayItem == null)
                        {
                            if (IsFirstSet)
                            {
                                // A short pause precedes only the first refresh; later parameter
                                // sets refresh without waiting.
                                await Task.Delay(100);
                            }

                            if (Item?.ProductItem?.CustomTextOption == CustomTextOption.Required && string.IsNullOrEmpty(Item.CustomText))
                            {
                                CurrentOption = StandardEditorPhotoOptionsPresenter.EditorOption.Text;
                            }

                            await Refresh(ItemUId);
                        }
                    }
                    else
                    {
                        if (IsFirstSet)
                        {
                            await Task.Delay(100);
                        }

                        if (Item?.ProductItem?.CustomTextOption == CustomTextOption.Required && string.IsNullOrEmpty(Item.CustomText))
                        {
                            CurrentOption = StandardEditorPhotoOptionsPresenter.EditorOption.Text;
                        }

                        await Refresh(ItemUId);
                    }
                }

                await base.OnParametersSetAsync();
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - parameter set on advance full editor presenter", SessionService, nameof(OnParametersSetAsync))
                           .Send(exception: ex);

                throw;
            }
        }

        protected override async Task Refresh(Guid itemUId)
        {
            try
            {
                // Cleared before the base refresh, so even a failing refresh ends the first-set
                // phase.
                IsFirstSet = false;

                await base.Refresh(itemUId);

                // Example: switching from item A to B stores B and raises both callbacks; a later
                // Refresh(B) finds OldItemUId equal to B and raises nothing.
                if (OldItemUId != itemUId)
                {
                    OldItemUId = itemUId;

                    if (Item != null)
                    {
                        if (ItemChanged.HasDelegate)
                        {
                            ItemChanged.InvokeAsync(Item);
                        }

                        if (ItemUIdChanged.HasDelegate)
                        {
                            ItemUIdChanged.InvokeAsync(Item.UId);
                        }

                        // If the new item's product forbids custom text while the text option is
                        // open, the view falls back to the info option and re-renders.
                        if (CurrentOption == StandardEditorPhotoOptionsPresenter.EditorOption.Text && Item.ProductItem?.CustomTextOption == CustomTextOption.NotAllowed)
                        {
                            CurrentOption = StandardEditorPhotoOptionsPresenter.EditorOption.Info;

                            await ForceRefreshUi();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - refresh on advance full editor presenter", SessionService, nameof(Refresh))
                           .Send(exception: ex);

                throw;
            }
        }

        protected async Task ChangeImageClick(Guid itemUId)
        {
            try
            {
                // Ignores a click on the item already shown and any click while an image change or
                // previous or next navigation is in progress.
                if (Item.UId != itemUId && !ChangeImageClicked && !PreviouslyClicked && !NextClicked)
                {
                    if (!IsEditorBusy)
                    {
                        // Set before the first await, so a second click arriving during the delays
                        // fails the check above.
                        ChangeImageClicked = true;

                        IsEditorBusy = true;

                        IsShouldRender = true;

                        await InvokeAsync(StateHasChanged);

                        // Each render stage is followed by a pause of 20 ms on MAUI or mobile
                        // devices and 2 ms elsewhere.
                        if (AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == true)
                        {
                            await Task.Delay(20);
                        }
                        else
                        {
                            await Task.Delay(2);
                        }

                        // The old display item is disposed and any editor-type display item
                        // removed before the photo presenter is hidden for one render.
                        await Item.DisplayItemDispose(DisplayItem);

                        var displayItemEditor = Item.DisplayItems.FirstOrDefault(x => x.Type == EditorStandardItem.DisplayItem.Types.Editor);

                        if (displayItemEditor != null)
                        {
                            Item.DisplayItems.Remove(displayItemEditor);
                        }

                        CanRenderPhotoPresenter = false;

                        await InvokeAsync(StateHasChanged);

                        if (AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == true)
                        {
                            await Task.Delay(20);
                        }
                        else
                        {
                            await Task.Delay(2);
                        }

                        // An unmatched UId leaves newItem null and ItemIndex at -1.
                        var newItem = EditorStandard.Items.FirstOrDefault(x => x.UId == itemUId);

                        // Item, DisplayItem, BlobUrl and IsAfterImageInitialize are reset before
                        // Refresh loads the new item.
                        Item = null;

                        DisplayItem = null;

                        CanRenderPhotoPresenter = true;

                        BlobUrl = string.Empty;

                        IsAfterImageInitialize = false;

                        IsShouldRender = true;

                        ItemIndex = EditorStandard.Items.IndexOf(newItem);

                        if (ItemChanged.HasDelegate)
                        {
                            ItemChanged.InvokeAsync(newItem);
                        }

                        if (ItemUIdChanged.HasDelegate)
                        {
                            ItemUIdChanged.InvokeAsync(newItem.UId);
                        }

                        await InvokeAsync(StateHasChanged);

                        if (AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == true)
                        {
                            await Task.Delay(20);
                        }
                        else
                        {
                            await Task.Delay(2);
                        }

                        IsShouldRender = true;

                        // OldItemUId still holds the previous item here, so this Refresh takes the
                        // changed-item path.
                        await Refresh(itemUId);

                        await InvokeAsync(StateHasChanged);

                        // ChangeImageClicked stays set for another 150 ms after the refresh, so
                        // clicks arriving right after the switch are still ignored.
                        await Task.Delay(150);

                        ChangeImageClicked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Cleared here too, since the normal path clears it only at its very end.
                ChangeImageClicked = false;

                PtMpkLogger.Create("Unexpected exception - change image on advance full editor presenter", SessionService, nameof(ChangeImageClick))
                           .Send(exception: ex);

                throw;
            }
            finally
            {
                // Runs on every exit path, clearing IsEditorBusy and re-rendering with the same
                // platform pause.
                IsEditorBusy = false;

                await InvokeAsync(StateHasChanged);

                if (AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == true)
                {
                    await Task.Delay(20);
                }
                else
                {
                    await Task.Delay(2);
                }
            }
        }

        /// <summary>
        /// Guards DeleteClick against re-entry while a delete is still awaiting the parent.
        /// </summary>
        private bool DeleteClicked { get; set; } = false;
        protected async Task DeleteClick()
        {
            if (DeleteClicked)
            {
                return;
            }

            try
            {
                if (!DeleteClicked)
                {
                    DeleteClicked = true;

                    IsEditorBusy = true;

                    await InvokeAsync(StateHasChanged);

                    // The parent handles removing Item; afterwards the editor closes if no item
                    // has a photo left, otherwise it refreshes to the first item that still has
                    // one.
                    await OnDeleteClick.InvokeAsync(Item);

                    if (EditorStandard.Items.All(x => x.Photo == null))
                    {
                        await OnClose.InvokeAsync();
                    }
                    else
                    {
                        await Refresh(EditorStandard.Items.First(x => x.Photo != null).UId);
                    }
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - delete on advance full editor presenter", SessionService, nameof(DeleteClick))
                           .Send(exception: ex);

                throw;
            }
            finally
            {
                IsEditorBusy = false;

                await InvokeAsync(StateHasChanged);

                // Reset only after the re-render, so a repeated delete stays blocked until the UI
                // has been updated.
                DeleteClicked = false;
            }
        }


        /// <summary>
        /// Blocks a second OnSelectPhoto call while the parent's handler for the first is still
        /// running; the finally block clears it even if the handler throws.
        /// </summary>
        private bool SelectPhotoClicked { get; set; } = false;
        private async Task SelectPhoto()
        {
            try
            {
                if (!SelectPhotoClicked)
                {
                    SelectPhotoClicked = true;

                    await OnSelectPhoto.InvokeAsync(Item);
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - select photo on advance full editor presenter", SessionService, nameof(SelectPhoto))
                           .Send(exception: ex);

                throw;
            }
            finally
            {
                SelectPhotoClicked = false;
            }
        }
    }
}

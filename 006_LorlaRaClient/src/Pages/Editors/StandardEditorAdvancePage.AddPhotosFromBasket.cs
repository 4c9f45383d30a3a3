/*
 * Applies the result of the dialog that picks photos from the basket. A non-null result closes the
 * modal, navigates back to the editor, replaces a cancelled CancellationTokenSource, and then
 * places each selected resource into an editor item. The first selection replaces
 * CurrentManageItem. Later selections, or all of them when no item is managed, fill the next items
 * that have no photo, starting after the managed item. A null result only closes the modal and
 * navigates back natively, and any exception is logged and rethrown.
 */
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
    /// <summary>
    /// The result is null when the dialog closed without a selection; that case is handled in the
    /// final else branch.
    /// </summary>
    protected override async Task OnModalAddPhotosFromBasketClose(MyFilesDialogResult result)
    {
        try
        {
            if (result is not null)
            {
                SinglePhotoProductAndNonPhotoLoaded = false;
                CurrentModal = ModalViews.None;
                // The modal is closed and the page navigates back to the editor before any item
                // changes, so the updates below render on the editor page.
                await NavigationService.BackNavigateTo(BaseEditorUrl, "StandardEditorAdvancePage.OnModalAddPhotosFromBasketClose_1");

                await InvokeAsync(StateHasChanged);
                // Re-rendering and then yielding briefly lets the page show the closed modal
                // before the items are rebuilt.
                await Task.Delay(2);

                // The token source is handed to every filled item through SetAdvanceEditor.
                // TryReset returns false once cancellation was requested, so a fresh instance
                // replaces it, and any failure here is ignored.
                if (CancellationTokenSource.IsCancellationRequested)
                {
                    try
                    {
                        if (!CancellationTokenSource.TryReset()) CancellationTokenSource = new CancellationTokenSource();
                        var isCanceled = CancellationTokenSource.IsCancellationRequested;
                    }
                    catch
                    {
                    }
                }

                // Empty slots are searched from just after the managed item. For example, a
                // managed item at index 2 starts the search at 3, and no managed item starts it at
                // 0.
                var startIndex = CurrentManageItem != null ? EditorData.Items.IndexOf(CurrentManageItem) + 1 : 0;
                // A null SelectedOrderResource makes this comparison false, so nothing is placed.
                if (result.SelectedOrderResource?.Count > 0)
                {
                    foreach (var selected in result.SelectedOrderResource)
                    {
                        if (CurrentManageItem != null)
                        {
                            FullPresenterItemUId = CurrentManageItem.UId;

                            // The old photo is first shown as deleted and rendered, so the display
                            // changes before the data is cleared.
                            if (CurrentManageItem.Photo is not null && CurrentManageItem.Photo.State != OrderResourcePhotoStates.Deleted)
                            {
                                CurrentManageItem.DisplayItemsChange(OrderResourcePhotoStates.Deleted);
                                CurrentManageItem.DisplayItemsRefreshUi();

                                await Task.Delay(5);
                                await InvokeAsync(StateHasChanged);
                            }

                            // The order matters: clear the data, reattach the editor services,
                            // assign the new photo, and only then rebuild base editor and info
                            // from that photo.
                            await CurrentManageItem.ClearData();
                            CurrentManageItem.SetAdvanceEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService);

                            CurrentManageItem.Photo = EditorPhoto.Create(selected);
                            CurrentManageItem.SetBaseEditor();
                            CurrentManageItem.RefreshBaseInfo();

                            CurrentManageItem.DisplayItemsRefreshImageUrl();
                            CurrentManageItem.DisplayItemsRefreshUi();

                            // Photos still in storage go through server processing, awaited before
                            // the next selection.
                            if (selected.State == OrderResourcePhotoStates.OnStorage)
                            {
                                await ServerItemProcessing(CurrentManageItem);
                            }

                            await Task.Delay(5);
                            await InvokeAsync(StateHasChanged);

                            // With exactly one item, CurrentManageItem stays set, so each further
                            // selection replaces that same item again. Otherwise it is cleared and
                            // the remaining selections go to empty slots.
                            if (EditorDataItemsCount == 1) continue;
                            CurrentManageItem = null;
                        }
                        else
                        {
                            var x = startIndex;
                            if (x <= EditorDataItemsCount - 1)
                                for (var i = startIndex; i < EditorData.Items.Count; i++)
                                {
                                    var tempItem = EditorData.Items[i];
                                    // The first item without a photo takes this selection, and
                                    // startIndex moves past it. With empty items at 3 and 5 and
                                    // startIndex 3, the first selection fills 3, startIndex
                                    // becomes 4, and the next selection fills 5. If no empty item
                                    // is found, the selection is not placed.
                                    if (tempItem.Photo is null)
                                    {
                                        startIndex = i + 1;

                                        if (tempItem.Photo is not null && tempItem.Photo.State != OrderResourcePhotoStates.Deleted)
                                        {
                                            tempItem.DisplayItemsChange(OrderResourcePhotoStates.Deleted);
                                            tempItem.DisplayItemsRefreshUi();

                                            await Task.Delay(5);
                                            await InvokeAsync(StateHasChanged);
                                        }

                                        await tempItem.ClearData();
                                        tempItem.SetAdvanceEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService);

                                        tempItem.Photo = EditorPhoto.Create(selected);
                                        tempItem.SetBaseEditor();
                                        tempItem.RefreshBaseInfo();

                                        tempItem.DisplayItemsRefreshImageUrl();
                                        tempItem.DisplayItemsRefreshUi();

                                        if (selected.State == OrderResourcePhotoStates.OnStorage)
                                        {
                                            // The item first shows the processing state. Its photo
                                            // state is then set back to OnStorage, and server
                                            // processing starts on a separate task that is not
                                            // awaited, so the loop goes on to the next selection.
                                            tempItem.DisplayItemsChange(OrderResourcePhotoStates.UploadServerProcessing);
                                            await Task.Delay(5);
                                            await InvokeAsync(StateHasChanged);

                                            tempItem.Photo.State = OrderResourcePhotoStates.OnStorage;
                                            Task.Run(async () =>
                                            {
                                                await ServerItemProcessing(tempItem);
                                            });
                                        }
                                        else
                                        {
                                            await Task.Delay(5);
                                            await InvokeAsync(StateHasChanged);

                                            // Photos that are not in storage are displayed
                                            // directly as on the server.
                                            tempItem.DisplayItemsChange(OrderResourcePhotoStates.OnServer);
                                            await InvokeAsync(StateHasChanged);
                                        }

                                        // Each selection fills at most one item.
                                        break;
                                    }
                                }
                        }
                    }

                    // RefreshInfo runs once, after all selections are placed.
                    await RefreshInfo();
                }

                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
            }
            else
            {
                CurrentModal = ModalViews.None;
                await NativeBack("StandardEditorAdvancePage.OnModalAddPhotosFromBasketClose_2");
            }
        }
        catch (Exception ex)
        {
            // The error is logged with the session before being rethrown to the caller.
            var log = PtMpkLogger.Create("Editor advance - OnModalAddPhotosFromBasketClose - Error", SessionService, "StandardEditorAdvancePage.OnModalAddPhotosFromBasketClose").Error("Unexpected exception - OnModalAddPhotosFromBasketClose", ex, nameof(OnModalAddPhotosFromBasketClose));
            log.Send();
            throw;
        }
    }
}

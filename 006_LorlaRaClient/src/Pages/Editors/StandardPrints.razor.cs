/*
 * Bulk actions for the prints editor live here: delete, set quantity, duplicate, add photos from
 * the basket dialog, and teardown on dispose. Most actions pick their targets the same way. When
 * CurrentSelectedElements is positive, only items with IsSelected are used; otherwise every item
 * in EditorData.Items is used. Deleted items stay in EditorData.Items and are only switched to the
 * Deleted display state. Modals are tied to navigation history: showing one pushes a state, and
 * closing one goes back through NativeBack or BackNavigateTo. Both dispose paths set IsDisposed
 * and cancel the shared CancellationTokenSource before releasing croppers, blobs and the JS
 * observer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Editors
{
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {
        /// <summary>
        /// With no selection this only opens the delete-all confirmation and stops there. Otherwise
        /// each selected item that is not already Deleted has its resources released and its
        /// display switched to Deleted.
        /// </summary>
        private async Task OnModalManageAllDeleteClick()
        {
            try
            {
                // if no select, then delete all
                if (CurrentSelectedElements == 0)
                {
                    OnModalDeleteAllQuestionShow();
                    return;
                }

                // The zero count returned above, so for a positive count this filter keeps
                // selected items only.
                foreach (var item in EditorData.Items.Where(x =>
                {
                    return CurrentSelectedElements > 0 ? x.IsSelected : true;
                }))
                {
                    // Items already in the Deleted state are skipped, so their blob and handles
                    // are not touched a second time.
                    if (item.Photo.State != OrderResourcePhotoStates.Deleted)
                    {
                        try
                        {
                            // Items can share a photo UId, for example copies made by
                            // OnAllDuplicate. The thumbnail blob is released only when no other
                            // non-deleted item still holds the same UId, so a surviving copy keeps
                            // a working thumbnail.
                            if (!string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl) == true
                                && !EditorData.Items.Any(x => x != item && x.Photo != null
                                                              && x.Photo.State != OrderResourcePhotoStates.Deleted
                                                              && x.Photo.UId == item.Photo.UId))
                            {
                                EditorsJsService.RemoveBlob(item.Photo.FileThumbnailBlobUrl);
                            }

                            if (item.Photo.NativeFileHandle != null)
                            {
                                item.Photo.ClearNativeBlob();
                            }

                            // Free memory from whole files and state of OrderResourcePhotoStates to canceled 
                            if (FilesUploadWithoutView && item.Photo != null)
                            {
                                // In this mode the whole-file handles are dropped and the photo
                                // state itself is set to Deleted, not just the display state.
                                item.Photo.WebFileHandle = null;
                                item.Photo.NativeFileHandle = null;

                                if (item.Photo.NativeFileHandle != null)
                                {
                                    item.Photo.ClearNativeBlob();
                                }

                                item.Photo.State = OrderResourcePhotoStates.Deleted;
                            }

                            // The item is marked through its display items rather than removed
                            // from EditorData.Items.
                            item.DisplayItemsChange(OrderResourcePhotoStates.Deleted);
                        }
                        catch (Exception ex)
                        {
                            SessionService.SendLogError("StandardEditorPrintsPage.DeleteItemClick -> throw an unexpected exception.", ex, nameof(OnModalManageAllDeleteClick));
                            throw;
                        }
                    }
                }

                // Only when there is no image limit and at least one non-deleted item remains are
                // the buttons re-aligned.
                if (EditorData.ImageLimit == null)
                {
                    if (EditorData.Items.Any(x => x.Photo.State != OrderResourcePhotoStates.Deleted))
                    {
                        // Align the ui of the buttons
                        await ManageUiState(State.Prepare);
                    }
                }

                await RefreshChildRequest();
                await OnModalManageAllHide(true);

                // Pay attention delay is important
                await Task.Delay(5);
                // InvokeAsync runs StateHasChanged on the renderer's dispatcher after the modal
                // has been hidden.
                await InvokeAsync(StateHasChanged);
                await Task.Delay(5);
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller still sees the failure.
                SessionService.SendLogError("StandardEditorPrintsPage.OnModalManageAllDeleteClick -> throw an unexpected exception", ex, nameof(OnModalManageAllDeleteClick));
                throw;
            }
        }

        /// <summary>
        /// Applies ModalManageAllQuantity to the chosen items. Values of zero or below become 1, so
        /// 0 gives 1, -3 gives 1 and 4 stays 4. Totals are refreshed once, after the loop.
        /// </summary>
        private async Task OnModalManageAllQuantityChange()
        {
            try
            {
                // The filter is materialized with ToList, so the loop works on a fixed snapshot of
                // the targets.
                var itemsToProcess = EditorData.Items.Where(x =>
                {
                    return CurrentSelectedElements > 0 ? x.IsSelected : true;
                }).ToList();

                for (var i = 0; i < itemsToProcess.Count; i++)
                {
                    var localValue = ModalManageAllQuantity;
                    if (localValue <= 0)
                    {
                        localValue = 1;
                    }

                    var item = itemsToProcess[i];
                    item.Quantity = localValue;
                    // Each item's display refreshes right after its quantity changes.
                    item.DisplayItemsRefreshUi();
                }

                await RefreshInfo();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("StandardEditorPrintsPage.OnModalManageAllQuantityChange -> throw an unexpected exception", ex, nameof(OnModalManageAllQuantityChange));
                throw;
            }
        }

        /// <summary>
        /// Each chosen item gets a new EditorStandardItem. CropInfo and Photo are deep-copied
        /// through a JSON round trip, so later edits to the copy do not reach the original. Crop,
        /// Border, Effect and IsCropperAuto are assigned directly.
        /// </summary>
        private async Task OnAllDuplicate()
        {
            try
            {
                var duplicated = new List<EditorStandardItem>();

                foreach (var item in EditorData.Items.Where(x =>
                {
                    return CurrentSelectedElements > 0 ? x.IsSelected : true;
                }))
                {
                    // Deep clone
                    var serialized = JsonConvert.SerializeObject(item.CropInfo);

                    var cropInfo = JsonConvert.DeserializeObject<CropInfo>(serialized);
                    var itemAdd = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, cropInfo);
                    itemAdd.SetPrintEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService, true);
                    itemAdd.Crop = item.Crop;
                    itemAdd.Border = item.Border;
                    itemAdd.Effect = item.Effect;
                    itemAdd.Photo = JsonConvert.DeserializeObject<EditorPhoto>(JsonConvert.SerializeObject(item.Photo));
                    itemAdd.IsCropperAuto = item.IsCropperAuto;
                    duplicated.Add(itemAdd);
                    // The copy starts in the same display state as the source photo.
                    itemAdd.DisplayItemsChange(item.Photo.State);
                }

                // Copies are collected first and added after the loop, because adding to the list
                // while the foreach enumerates it would throw InvalidOperationException.
                EditorData.Items.AddRange(duplicated);
                // Clearing the selection after AddRange means the copies are deselected as well,
                // and the manage-all modal is closed.
                await OnSelectedAllCancel();

                foreach (var duplicatedItem in duplicated)
                {
                    // Base info is refreshed only once the copies are in EditorData.Items.
                    duplicatedItem.RefreshBaseInfo();
                }

                ManageAutoLoadDisplayElementsInitializeIfNeed(1);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("StandardEditorPrintsPage.OnAllDuplicate -> throw an unexpected exception", ex, nameof(OnAllDuplicate));
                throw;
            }
        }

        /// <summary>
        /// Clears IsSelected on every item, not just the chosen ones. It then refreshes the
        /// children, re-renders, and closes the manage-all modal with true.
        /// </summary>
        private async Task OnSelectedAllCancel()
        {
            // Avoid use array (not for test)
            foreach (var item in EditorData.Items)
            {
                item.IsSelected = false;
            }

            await RefreshChildRequest();
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
            await OnModalManageAllHide(true);
        }

        private async Task OnModalDeleteAllQuestionShow()
        {
            // This does nothing unless the manage-all modal is open.
            if (IsModalManageAllActive)
            {
                CurrentModal = ModalViews.DeleteAllQuestion;
                var urlAdd = GetPostfix(CurrentModal);
                // A history entry carrying the modal's postfix is pushed; the hide method undoes
                // it through NativeBack.
                await NavigationService.PushState("StandardEditorPrintsPage.OnModalDeleteAllQuestionShow", urlAdd);
            }
        }

        private async Task OnModalDeleteAllQuestionHide()
        {
            await NativeBack("StandardEditorPrintsPage.OnModalDeleteAllQuestionHide_1");
        }

        /// <summary>
        /// A null result means the dialog was cancelled, and the method just goes back. A non-null
        /// result with no selected resources changes nothing and does not navigate.
        /// </summary>
        protected override async Task OnModalAddPhotosFromBasketClose(MyFilesDialogResult result)
        {
            try
            {

                if (result != null)
                {
                    if (result.SelectedOrderResource?.Count > 0)
                    {
                        foreach (var selectedOr in result.SelectedOrderResource)
                        {
                            // No clone, by reference copy
                            var itemAdd = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, null);
                            // The photo is built from the selected order resource, and the item
                            // starts with null crop info.
                            itemAdd.Photo = EditorPhoto.Create(selectedOr);
                            itemAdd.SetPrintEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService, false);
                            itemAdd.RefreshBaseInfo();

                            EditorData.Items.Add(itemAdd);
                        }

                        await InvokeAsync(StateHasChanged);
                        await Task.Delay(2);

                        CurrentModal = ModalViews.None;
                        // The modal is reset first, then navigation returns to BaseEditorUrl
                        // before the children and auto-load are refreshed.
                        await NavigationService.BackNavigateTo(BaseEditorUrl, "StandardEditorPrintsPage.OnModalAddPhotosFromBasketClose_1");

                        await RefreshChildRequest();
                        await ManageAutoLoadDisplayElementsInitializeIfNeed(1);
                    }
                }
                else
                {
                    // This comes from cancel
                    CurrentModal = ModalViews.None;
                    await NativeBack("StandardEditorPrintsPage.OnModalAddPhotosFromBasketClose_2");
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("StandardEditorPrintsPage.OnModalAddPhotosFromBasketClose -> throw an unexpected exception", ex, nameof(OnModalAddPhotosFromBasketClose));
                throw;
            }
        }

        /// <summary>
        /// IsDisposed is set before base disposal. A null CancellationTokenSource is skipped,
        /// because a null ?. result never equals false, and a source that is already cancelled is
        /// not cancelled again.
        /// </summary>
        public override void Dispose()
        {
            IsDisposed = true;
            base.Dispose();

            if (CancellationTokenSource?.IsCancellationRequested == false)
            {
                CancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// The order is: flag, cancel, restore the top layout, base disposal, then per-item cleanup
        /// and finally removal of the JS observer. Errors in the outer block are logged and
        /// rethrown.
        /// </summary>
        public override async ValueTask DisposeAsync()
        {
            try
            {
                IsDisposed = true;

                if (CancellationTokenSource?.IsCancellationRequested == false)
                {
                    CancellationTokenSource.Cancel();
                }

                SessionService.ReferenceMainLayout.DisplayTop = true;
                SessionService.ReferenceMainLayout.Refresh();

                await base.DisposeAsync();

                if (EditorData != null)
                {
                    foreach (var printsPresenterModel in EditorData.Items)
                    {
                        for (int j = 0; j < printsPresenterModel.DisplayItems.Count; j++)
                        {
                            var displayItem = printsPresenterModel.DisplayItems[j];
                            // Dispose cropper
                            if (displayItem.Cropper != null)
                            {
                                // Only croppers that are initialized and not yet disposed are
                                // disposed and cleared. Any others keep their reference.
                                if (displayItem.Cropper.IsInitialized && displayItem.Cropper.IsDisposed == false)
                                {
                                    await displayItem.Cropper.DisposeAsync();
                                    displayItem.Cropper = null;
                                }
                            }
                        }

                        // When the order was added to the basket, native blobs are kept and this
                        // step is skipped.
                        if (!IsOrderAddToBasket)
                        {
                            // We cant use await Task.WhenAll(EditorData.Items.Select( x => x.Dispose()));
                            //Because of http://aka.ms/blazor-direct-dom-manipulation
                            // Free memory from pictures object 
                            try
                            {
                                // A native blob is cleared only when the photo has a thumbnail URL
                                // and a native handle. Any failure here is swallowed so the loop
                                // goes on to the next item.
                                if (!string.IsNullOrEmpty(printsPresenterModel.Photo?.FileThumbnailBlobUrl))
                                {
                                    if (printsPresenterModel.Photo.NativeFileHandle != null)
                                    {
                                        printsPresenterModel.Photo.ClearNativeBlob();
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // Observer functions
                try
                {
                    // Passes the .NET reference and the auto-load element id so the JS side can
                    // detach its observer.
                    await JsRuntime.InvokeVoidAsync($"PrintsPageObserverFunctions.Remove", dotNetReferencePrintsPage, IdElementToAutoLoadDisplayElements);
                    IsObserverDisplayElementSet = false;
                }
                catch (Exception)
                {

                    // If removal fails, the method returns without logging and
                    // IsObserverDisplayElementSet stays true.
                    return;
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("StandardEditorPrintsPage.DisposeAsync -> throw an unexpected exception", ex, nameof(DisposeAsync));
                throw;
            }
        }
    }
}

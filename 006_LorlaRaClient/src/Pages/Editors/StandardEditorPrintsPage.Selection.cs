/*
 * Starts a print upload from either a native photo list or a browser file input, and toggles item
 * selection, which drives the manage-all modal. StartPrintsUpload blocks re-entry with
 * IsClickedStartPrintsUpload. When the file count exceeds FilesToUploadWithView, it first switches
 * the page to upload-without-view mode, then hands off to the native and web preparation steps.
 * SelectItemClick opens or closes the modal as the selection fills or empties, and keeps
 * ModalManageAllQuantity equal to the quantity of a lone selected item.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Editors
{
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {
        #region METHODS - START PRINTS UPLOAD

        /// <summary>
        /// A second call made while one is running returns at once. The flag is cleared in finally,
        /// so a failure cannot leave uploads blocked. Errors are logged with which source was
        /// supplied and are not rethrown.
        /// </summary>
        protected override async Task StartPrintsUpload(InputFileChangeEventArgs argsWeb, List<Photo> argsNative, bool ignoreQuestion)
        {
            if (IsClickedStartPrintsUpload)
                return;

            try
            {
                IsClickedStartPrintsUpload = true;

                HandleNativeFiles = argsNative;
                HandleWebFiles = argsWeb;

                // Read only after both handles have been stored.
                var validFiles = HandleFileCount;

                // For example, with FilesToUploadWithView at 50 and 80 files, this branch runs
                // unless ignoreQuestion is true; with 50 or fewer files it never runs.
                if (FilesToUploadWithView < validFiles && !ignoreQuestion)
                {
                    FilesUploadWithoutView = true;

                    foreach (var item in EditorData.Items)
                    {
                        var editorPhoto = item.Photo;

                        if (editorPhoto is not null && editorPhoto.State == OrderResourcePhotoStates.Deleted)
                            continue;

                        // A null MiniDisplayItem makes this expression null rather than false, so
                        // only existing, undisposed displays are disposed.
                        if (item.MiniDisplayItem?.IsDisposed == false)
                            await item.DisplayItemDispose(item.MiniDisplayItem);
                    }

                    if (IsObserverDisplayElementSet)
                    {
                        // Cleared before the JS call, so removal is attempted once; any exception
                        // from the interop call is swallowed.
                        IsObserverDisplayElementSet = false;
                        try { await JsRuntime.InvokeVoidAsync("PrintsPageObserverFunctions.Remove", dotNetReferencePrintsPage, IdElementToAutoLoadDisplayElements); } catch (Exception) { }
                    }

                    await InvokeAsync(StateHasChanged);
                }

                // Both sources can be processed in one call, native first.
                if (HandleNativeFiles is not null)
                    await PrepareNativeUpload(false);

                if (HandleWebFiles is not null)
                    await PrepareWebUpload(false);
            }
            catch (Exception ex)
            {
                PtMpkLogger logger = new("StartPrintsUpload", SessionService, "StartPrintsUpload");
                logger.AddParams("Upload Native:", argsNative is null ? "false" : "true");
                logger.AddParams("Upload Html Input:", argsWeb is null ? "false" : "true");
                logger.SetException(ex);
                logger.Send();
            }
            finally
            {
                IsClickedStartPrintsUpload = false;
            }
        }

        #endregion METHODS - START PRINTS UPLOAD

        #region SELECT AND DELETE SINGLE ITEMS

        public async Task SelectItemClick(EditorStandardItem item)
        {
            try
            {
                // Toggles first; the branches below act on the new state.
                item.IsSelected = !item.IsSelected;

                if (item.IsSelected)
                {
                    // Opening the modal does not set the quantity. Only an already-open modal with
                    // exactly one selection copies that item's quantity.
                    if (IsModalManageAllActive == false)
                    {
                        OnModalManageAllShow();
                    }
                    else if (EditorData.Items.Count(x => x.IsSelected) == 1)
                    {
                        ModalManageAllQuantity = item.Quantity;
                    }
                }
                else
                {
                    // Only selected items with a non-deleted photo keep the modal open, so if the
                    // sole remaining selection has no photo, the modal is still hidden.
                    var itemsCount = EditorData.Items.Where(x => x.Photo is not null && x.Photo.State != OrderResourcePhotoStates.Deleted).Count(x => x.IsSelected);
                    if (itemsCount == 0)
                    {
                        OnModalManageAllHide(true);
                    }
                    else if (EditorData.Items.Count(x => x.IsSelected) == 1)
                    {
                        // For example, deselecting one of three selected items leaves two, and the
                        // quantity stays. Deselecting another leaves one, and its quantity is
                        // copied.
                        ModalManageAllQuantity = EditorData.Items.First(x => x.IsSelected).Quantity;
                    }
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(DeleteItemClick)} -> throw an unexpected exception.", ex, nameof(SelectItemClick));
                // Rethrown after logging so the caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Clears only the selection flags; the modal and its quantity are left as they are.
        /// </summary>
        public async Task UnSelectAllItemsClick()
        {
            try
            {
                foreach (var editorRow in EditorData.Items)
                    editorRow.IsSelected = false;
            }
            catch (Exception ex)
            {
                SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(UnSelectAllItemsClick)} -> throw an unexpected exception.", ex, nameof(UnSelectAllItemsClick));
                throw;
            }
        }

        #endregion SELECT AND DELETE SINGLE ITEMS
    }
}

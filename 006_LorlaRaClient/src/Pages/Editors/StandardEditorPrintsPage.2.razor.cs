using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using Newtonsoft.Json.Linq;
using System.Collections;
using static ZXing.QrCode.Internal.Version;
using System.Collections.Generic;
using System.Numerics;
using NodaTime;
using System.Net.Http;

namespace LorlaRa.Client.Pages.Editors
{
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {
        /// <summary>
        /// Registers the JS intersection observer that calls LoadElements when the watched photo
        /// scrolls into view. It is called again after each page of elements so the observer moves
        /// to the new last row. It retries until the JS side reports that it is enabled.
        /// </summary>
        private async Task ManageAutoLoadDisplayElementsInitializeIfNeed(int currentTry = 1)
        {
            bool onAutoLoaderIsEnabled = false;

            // Initialize runs only on the first attempt, and only when no observer is registered
            // yet. Retries and later calls go to Update with the id already computed, so
            // IdElementToAutoLoadDisplayElements must be set before any Update call.
            if (currentTry == 1 && !IsObserverDisplayElementSet)
            {
                if (AppEnvironment.IsPhoneOrSmallScreen is true)
                {
                    // On a phone the grid is taken as two columns, otherwise four. The chosen
                    // number is the highest index below Count that is a multiple of the column
                    // count. For example, with Count = 10 on a phone, 9 % 2 = 1, which gives
                    // "pt-photo-8". With Count = 11 on a wider screen, 10 % 4 = 2, which gives
                    // "pt-photo-8" again. Watching this element lets the next page load as soon as
                    // the last row comes into view.
                    IdElementToAutoLoadDisplayElements = ((EditorData.Items.Count - 1) % 2) switch
                    {
                        0 => "pt-photo-" + (EditorData.Items.Count - 1),
                        _ => "pt-photo-" + (EditorData.Items.Count - 2)
                    };
                }
                else
                {
                    IdElementToAutoLoadDisplayElements = ((EditorData.Items.Count - 1) % 4) switch
                    {
                        3 => "pt-photo-" + (EditorData.Items.Count - 4),
                        2 => "pt-photo-" + (EditorData.Items.Count - 3),
                        1 => "pt-photo-" + (EditorData.Items.Count - 2),
                        _ => "pt-photo-" + (EditorData.Items.Count - 1),
                    };
                }

                onAutoLoaderIsEnabled = await JsRuntime.InvokeAsync<bool>("PrintsPageObserverFunctions.Initialize", dotNetReferencePrintsPage, IdElementToAutoLoadDisplayElements, "LoadElements");
                // This is set even when JS returned false. A retry then takes the Update branch
                // instead of registering a second observer.
                IsObserverDisplayElementSet = true;
            }
            else
            {
                onAutoLoaderIsEnabled = await JsRuntime.InvokeAsync<bool>("PrintsPageObserverFunctions.Update", dotNetReferencePrintsPage, IdElementToAutoLoadDisplayElements, "LoadElements");
            }

            // There are at most 10 attempts, 500 ms apart, so about 4.5 s of waiting in total.
            // After the tenth attempt the method returns quietly, even if the observer never
            // became enabled.
            if (onAutoLoaderIsEnabled is false && currentTry < 10)
            {
                await Task.Delay(500);
                currentTry += 1;
                await ManageAutoLoadDisplayElementsInitializeIfNeed(currentTry);
            }
        }

        /// <summary>
        /// Called from JS through dotNetReferencePrintsPage, by the observer registered above. The
        /// name is passed to JS as a string, so renaming this method breaks the callback.
        /// </summary>
        [JSInvokable]
        public async Task LoadElements()
        {
            try
            {
                // No more elements are revealed while an add-to-basket request is in progress.
                if (AddToBasketRequested)
                {
                    return;
                }

                // Each call reveals at most DisplayElementPage more items. When every item is
                // already displayed, the observer is removed instead.
                if (EditorData.Items.Count > CurrentDisplayedElements)
                {
                    // The old count is kept so that exactly the newly revealed slice is refreshed
                    // below.
                    int countOldLoadedElements = CurrentDisplayedElements;
                    CurrentDisplayedElements += DisplayElementPage;

                    // The new slice is refreshed once before the render and once after it. Both
                    // passes cover the same Skip/Take range.
                    foreach (EditorStandardItem i in EditorData.Items.Skip(countOldLoadedElements).Take(DisplayElementPage))
                    {
                        i.RefreshBaseInfo();
                    }

                    await InvokeAsync(StateHasChanged);

                    foreach (EditorStandardItem i in EditorData.Items.Skip(countOldLoadedElements).Take(DisplayElementPage))
                    {
                        i.RefreshBaseInfo();
                    }

                    // Receives the new displayed count after it has been raised.
                    ServerProcessing(CurrentDisplayedElements);
                }
                else
                {
                    // Everything is displayed, so the observer is removed. The flag is cleared so
                    // that a later call to ManageAutoLoadDisplayElementsInitializeIfNeed runs
                    // Initialize again rather than Update.
                    await JsRuntime.InvokeVoidAsync("PrintsPageObserverFunctions.Remove", dotNetReferencePrintsPage, IdElementToAutoLoadDisplayElements);
                    IsObserverDisplayElementSet = false;
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (Exception e)
            {
                SessionService.SendLogError("PhotosPage.LoadImages -> throw an unexpected exception.", e, nameof(LoadElements));
                // The error is logged and then rethrown, so the failure still reaches the JS
                // caller.
                throw;
            }
        }

        /// <summary>
        /// A missing EditorData counts as having no photos.
        /// </summary>
        protected bool NoPhotos => EditorData?.IsEmptyPhotos ?? true;

        private bool IsModalTransformationInfoActive { get; set; } = false;

        /// <summary>
        /// Opens only from no modal or from the manage-all modal. In any other modal state the call
        /// does nothing. A navigation state is pushed so that the native back action closes this
        /// modal.
        /// </summary>
        private async Task OnModalTransformationInfoShow()
        {
            if (CurrentModal == ModalViews.None || CurrentModal == ModalViews.PrintsManageAll)
            {
                IsModalTransformationInfoActive = true;
                CurrentModal = ModalViews.TransformationInfo;
                string navStatePostfix = GetPostfix(CurrentModal);
                await NavigationService.PushState($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalTransformationInfoShow)}", navStatePostfix);
                await InvokeAsync(StateHasChanged);
            }
        }

        private async Task OnModalTransformationInfoClose()
        {
            IsModalTransformationInfoActive = false;
            CurrentModal = ModalViews.None;
            // The modal state is reset before going back, so the back handler sees no modal as
            // open.
            await NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalTransformationInfoClose)}");
            await RefreshChildRequest();
        }

        /// <summary>
        /// The branch order matters. First, closing with no photos always leaves the page, whatever
        /// force says. Then, opening while already in selection mode, or closing while not in it,
        /// does nothing. Only after that are force and IsRedirecting considered.
        /// </summary>
        protected override async Task SetSelectionModeViewState(bool value, bool force = false, bool ignoreJsNav = false)
        {
            // This is the empty case: there is nothing left to select, so the page is left and
            // body scrolling is turned back on.
            if (CurrentModal != ModalViews.SelectorChoose && NoPhotos && !value)
            {
                await OnModalSelectionModeViewHide();
                await GoBack();
                await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollEnabled", "pt-body");
            }
            else if (CurrentModal == ModalViews.SelectorChoose && value)
            {
                return;
            }
            else if (CurrentModal != ModalViews.SelectorChoose && !value)
            {
                return;
            }
            else if (!force)
            {
                // While redirecting, any request falls through to hiding and going back, including
                // a request to open.
                if (!IsRedirecting)
                {
                    if (value)
                    {
                        CurrentModal = ModalViews.SelectorChoose;

                        // With ignoreJsNav the mode changes without a navigation entry being
                        // pushed. The caller is then responsible for the history.
                        if (!ignoreJsNav)
                        {
                            string navStatePostfix = GetPostfix(CurrentModal);
                            NavigationService.PushState($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_1", navStatePostfix);
                        }

                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        // Both branches hide and go back one step. Only the no-photos branch also
                        // turns body scrolling back on.
                        if (NoPhotos)
                        {
                            await OnModalSelectionModeViewHide();
                            await NavigationService.NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_3", 1);
                            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollEnabled", "pt-body");
                        }
                        else
                        {
                            await OnModalSelectionModeViewHide();
                            await NavigationService.NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_5", 1);
                        }
                    }
                }
                else
                {
                    await OnModalSelectionModeViewHide();
                    await NavigationService.NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_4", 1);
                    await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollEnabled", "pt-body");
                }
            }
            else
            {
                if (value)
                {
                    CurrentModal = ModalViews.SelectorChoose;

                    if (!ignoreJsNav)
                    {
                        string navStatePostfix = GetPostfix(CurrentModal);
                        NavigationService.PushState($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_2", navStatePostfix);
                    }

                    await InvokeAsync(StateHasChanged);
                }
                else
                {
                    await OnModalSelectionModeViewHide();
                    await NavigationService.NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_6", 1);
                }

                await InvokeAsync(StateHasChanged);
            }
        }

        private int ModalManageAllQuantity { get; set; } = 0;
        /// <summary>
        /// Tri-state value for the full-frame toggle, computed over editable photos only. It is
        /// true when all of them are FullFrame and false when all are Original. It is null when
        /// they are mixed, or when any of them has another crop. With no editable photos, All() is
        /// true, so the result is true.
        /// </summary>
        private bool? ModalManageAllFullFrame
        {
            get
            {
                IEnumerable<EditorStandardItem> itemsPhotos = EditorData?.Items.Where(x => x.Photo?.CanEdit ?? false);

                if (itemsPhotos.All(x => x.Crop == Crop.FullFrame))
                {
                    return true;
                }
                else if (itemsPhotos.All(x => x.Crop == Crop.None))
                {
                    return false;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// The same tri-state rule applies to the border. It is true when all are Border, false
        /// when all are NoBorder, and null otherwise. With no editable photos the result is true.
        /// </summary>
        private bool? ModalManageAllBorder
        {
            get
            {
                IEnumerable<EditorStandardItem> itemsPhotos = EditorData?.Items.Where(x => x.Photo?.CanEdit ?? false);

                if (itemsPhotos.All(x => x.Border == Border.WithBorder))
                {
                    return true;
                }
                else if (itemsPhotos.All(x => x.Border == Border.NoBorder))
                {
                    return false;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Disabled when the list is null or empty, or when every item's photo reports CanEdit
        /// false. An item with no photo gives null rather than false, so a single such item keeps
        /// this enabled.
        /// </summary>
        private bool ModalManageAllEnabled
        {
            get
            {
                if (EditorData.Items is null)
                {
                    return false;
                }
                else if (EditorData.Items.Count <= 0)
                {
                    return false;
                }
                else if (EditorData.Items.All(x => x.Photo?.CanEdit is false))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Opens the manage-all modal, or closes it if it is already open. It seeds the shared
        /// quantity from the current prints and keeps the mini-presenter strip on the same photo
        /// across the re-render.
        /// </summary>
        private async Task OnModalManageAllShow()
        {
            try
            {
                if (!IsModalManageAllActive)
                {
                    CurrentModal = ModalViews.PrintsManageAll;
                    string navStatePostfix = GetPostfix(CurrentModal);
                    await NavigationService.PushState($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllShow)}", navStatePostfix);

                    string displayedMiniPresenterId = "";

                    // On mobile, the id of the first visible mini-presenter is read before the
                    // re-render so the strip can be scrolled back to it afterwards. A failure here
                    // only loses that scroll position.
                    if ((AppEnvironment.IsMobileDevice is true) || AppEnvironment.IsMobileMaui())
                    {
                        try
                        {
                            displayedMiniPresenterId = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetFirstMiniPresenterDisplayedId", "mini-presenters", "mini-presenter");
                        }
                        catch (Exception) { }
                    }

                    // When anything is selected, only the selected items count. Otherwise all
                    // items count. Either way, only items whose photo can be edited are
                    // considered.
                    int currentSelected = EditorData.Items.Count(x => x.IsSelected);
                    // This is the smallest quantity among the counted items. With no counted
                    // items, FirstOrDefault gives 0.
                    int firstQuantity = EditorData.Items
                            .Where(x => currentSelected > 0 ? x.IsSelected : true)
                            .Where(x => x.Photo != null && x.Photo.CanEdit)
                            .Select(x => x.Quantity)
                            .OrderBy(x => x)
                            .FirstOrDefault();

                    // If all counted items share one quantity, that quantity is shown. Otherwise
                    // the field starts at 1. For example, quantities 2, 2, 2 give 2, while 1 and 3
                    // give 1. With no counted items, All() is true, so the field shows 0.
                    if (EditorData.Items
                            .Where(x => currentSelected > 0 ? x.IsSelected : true)
                            .Where(x => x.Photo != null && x.Photo.CanEdit)
                            .All(x => x.Quantity == firstQuantity))
                    {
                        ModalManageAllQuantity = firstQuantity;
                    }
                    else
                    {
                        ModalManageAllQuantity = 1;
                    }

                    // Set before the refresh loop so that items rendering their display options
                    // see the modal as open.
                    IsModalManageAllActive = true;

                    // Deleted photos and items without a photo are not refreshed.
                    foreach (EditorStandardItem i in EditorData.Items.Where(x => x.Photo != null && x.Photo.State != OrderResourcePhotoStates.Deleted))
                    {
                        i.DisplayItemsRefreshUi();
                    }

                    if ((AppEnvironment.IsMobileDevice is true) || AppEnvironment.IsMobileMaui())
                    {
                        if (!String.IsNullOrEmpty(displayedMiniPresenterId))
                        {
                            try
                            {
                                // The render happens first and is followed by a 100 ms wait, so
                                // the element exists before JS scrolls to it. Failures are ignored
                                // because the scroll is cosmetic.
                                await InvokeAsync(StateHasChanged);
                                await Task.Delay(100);
                                await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToMiniPresenterDisplayedId", "mini-presenters", displayedMiniPresenterId);
                            }
                            catch (Exception) { }
                        }
                    }

                    try
                    {
                        await InvokeAsync(StateHasChanged);
                        await Task.Delay(100);
                        // Draggable handling is attached after the modal has rendered. JS holds
                        // the .NET reference and can close the modal through
                        // OnModalManageAllHideJs.
                        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.PrintsPageSetDraggableElement", "pt-manage-all", dotNetReferencePrintsPage);
                    }
                    catch (Exception)
                    { }
                }
                else
                {
                    OnModalManageAllHide(true);
                }

                await InvokeAsync(StateHasChanged);
                // Yields once after the final render before returning to the caller.
                await Task.Delay(1);
            }
            catch (Exception e)
            {
                SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllShow)} -> throw an unexpected exception", e, nameof(OnModalManageAllShow));
                throw;
            }
        }

        /// <summary>
        /// Closing the modal clears every item's selection, not just the manage-all state.
        /// </summary>
        protected override async Task OnModalManageAllHide(bool invokeNativeBack = true)
        {
            try
            {
                string displayedMiniPresenterId = "";

                if ((AppEnvironment.IsMobileDevice is true) || AppEnvironment.IsMobileMaui())
                {
                    try
                    {
                        // The visible mini-presenter is captured before the selection is cleared
                        // and the page re-renders, so it can be restored below.
                        displayedMiniPresenterId = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetFirstMiniPresenterDisplayedId", "mini-presenters", "mini-presenter");
                    }
                    catch (Exception) { }
                }

                foreach (EditorStandardItem selected in EditorData.Items)
                {
                    selected.IsSelected = false;
                }

                IsModalManageAllActive = false;
                // The child components are refreshed before this page renders, so they show the
                // cleared selection.
                await RefreshChildRequest();
                await InvokeAsync(StateHasChanged);

                foreach (EditorStandardItem i in EditorData.Items.Where(x => x.Photo != null && x.Photo.State != OrderResourcePhotoStates.Deleted))
                {
                    i.DisplayItemsRefreshUi();
                }

                if ((AppEnvironment.IsMobileDevice is true) || AppEnvironment.IsMobileMaui())
                {
                    if (!String.IsNullOrEmpty(displayedMiniPresenterId))
                    {
                        try
                        {
                            await InvokeAsync(StateHasChanged);
                            await Task.Delay(100);
                            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToMiniPresenterDisplayedId", "mini-presenters", displayedMiniPresenterId);
                        }
                        catch (Exception) { }
                    }
                }

                // The back step is taken only when this modal is still the current one. A close
                // that has already moved CurrentModal elsewhere does not pop a second history
                // entry.
                if (invokeNativeBack)
                {
                    if (CurrentModal == ModalViews.PrintsManageAll)
                    {
                        CurrentModal = ModalViews.None;
                        await NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllHide)}");
                    }
                }
            }
            catch (Exception e)
            {
                SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllHide)} -> throw an unexpected exception", e, nameof(OnModalManageAllHide));
                throw;
            }
        }

        /// <summary>
        /// Called by the draggable element set up in OnModalManageAllShow. It always takes the
        /// native back step.
        /// </summary>
        [JSInvokable]
        public async Task OnModalManageAllHideJs()
        {
            await OnModalManageAllHide();
        }

        /// <summary>
        /// Restores the original crop on selected, editable prints that are not already Original.
        /// It uses the shared pattern for all manage-all actions: mark the items, call EditorData,
        /// report the count, and retry network failures up to three attempts.
        /// </summary>
        private async Task OnModalManageAllRestoreOriginalCropClick()
        {
            // These queries are deferred. They are evaluated again each time they are enumerated,
            // so their results follow the current IsSelected, Crop and IsSelectedToManageAll
            // values at that moment. The filter also reads Photo.CanEdit without a null check, so
            // every selected item is expected to have a photo.
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Crop != Crop.None);
            // These are items that were already marked for manage-all when they were enumerated.
            // They are reported as skipped together with their file names.
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            // The count is taken once, before any item is marked. It is used unchanged in the
            // messages on every attempt. For example, with 5 matching items and 1 already marked,
            // total is 4.
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndRestoreCrop, total);
            // A network failure allows up to 3 attempts in total. Any other exception ends the
            // loop on the first failure.
            int remainingTry = 3;
            // Collects the ids that this call marked, so that a failure can unmark them. It is
            // passed by ref to the failure handler on each failed attempt.
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    // A Loading message with progress 0 of total is shown at the start of every
                    // attempt.
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    // Only items not yet marked are flagged and recorded. Items that were already
                    // marked are left alone and are never added to the undo list.
                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // The EditorData call takes no item list, so the IsSelectedToManageAll flags
                    // set above are the only way the targets reach it.
                    await EditorData.SetPrintsOnCropRestoreOriginal();

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        // Skipped items are shown as an important message with their file names.
                        // The skipped count is passed where the success case passes total.
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    // Success ends the retry loop.
                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are rolled back before the next one. The next
                    // attempt marks the items again.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    // This receives the attempts still remaining, which is 0 on the last failure.
                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRestoreOriginalCropClick)}", remainingTry);

                    // The last failure is rethrown after the message handling. Earlier failures
                    // loop round to a new attempt.
                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // Any other exception rolls back the marks, logs the error and rethrows
                    // without retrying.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRestoreOriginalCropClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllRestoreOriginalCropClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies auto crop to selected, editable prints whose crop is not already Auto. The retry
        /// and rollback rules are the same as for the restore-crop action.
        /// </summary>
        private async Task OnModalManageAllAutoCropClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Crop != Crop.Crop);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndAutoCrop, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnCropAutoFill();

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllAutoCropClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllAutoCropClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllAutoCropClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies custom crop to selected, editable prints whose crop is not already Custom. The
        /// marking, messages and 3-attempt retry are the same as for the other manage-all actions.
        /// </summary>
        private async Task OnModalManageAllCustomCropClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Crop != Crop.Crop);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndCustomCrop, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnCropCustomFill();

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllCustomCropClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllCustomCropClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllCustomCropClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Switches selected, editable prints to FullFrame, leaving any that are already FullFrame.
        /// This is the "on" side of the tri-state ModalManageAllFullFrame.
        /// </summary>
        private async Task OnModalManageAllFullFrameOnDivClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Crop != Crop.FullFrame);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndCrop, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // isLoading is false because this is a user action, not the initial load.
                    await EditorData.SetPrintsOnCropFull(isLoading: false);

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllFullFrameOnDivClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllFullFrameOnDivClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllFullFrameOnDivClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// The "off" side of the full-frame toggle. It sets prints to Original and uses the same
        /// item filter as restore-original-crop. It calls SetPrintsOnCropOriginal rather than
        /// SetPrintsOnCropRestoreOriginal, and it ends with the shared crop message.
        /// </summary>
        private async Task OnModalManageAllFullFrameOffDivClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Crop != Crop.None);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndCrop, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnCropOriginal();

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllFullFrameOffDivClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllFullFrameOffDivClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllFullFrameOffDivClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// The crop rotation has no target state, so every selected, editable print is included.
        /// Nothing is excluded as already done.
        /// </summary>
        private async Task OnModalManageAllRotateCropClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndRotate, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnCropRotate();

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRotateCropClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRotateCropClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllRotateCropClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the given border on selected, editable prints that do not already have it. The same
        /// method serves both the Border and NoBorder checkbox states.
        /// </summary>
        private async Task OnModalManageAllBorderCheckboxClick(Border border)
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Border != border);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndBorder, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnBorder(border);

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllBorderCheckboxClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllBorderCheckboxClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllBorderCheckboxClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies the given effect to selected, editable prints whose effect is different. Prints
        /// that already have the effect are left out of both total and skipped.
        /// </summary>
        private async Task OnModalManageAllEffectClick(Effect effect)
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit && x.Effect != effect);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndEffect, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {
                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnEffect(effect);

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllEffectClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllEffectClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllEffectClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Flipping is a toggle rather than a target state, so every selected, editable print is
        /// included.
        /// </summary>
        private async Task OnModalManageAllFlipImageClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndFlip, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {


                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnFlip();

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllFlipImageClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllFlipImageClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllFlipImageClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Rotating right is relative, so every selected, editable print is included each time.
        /// </summary>
        private async Task OnModalManageAllRotateRightImageClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndTurnRight, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {


                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    // The direction differs from the rotate-left action only in this argument.
                    await EditorData.SetPrintsOnRotate(orientation: Orientation.Right);

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRotateRightImageClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRotateRightImageClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllRotateRightImageClick));
                    throw;
                }
            }
        }

        /// <summary>
        /// Rotating left is relative, so every selected, editable print is included each time.
        /// </summary>
        private async Task OnModalManageAllRotateLeftImageClick()
        {
            IEnumerable<EditorStandardItem> items = EditorData.Items.Where(x => x.IsSelected && x.Photo.CanEdit);
            IEnumerable<EditorStandardItem> skipedItems = items.Where(x => x.IsSelectedToManageAll);
            int total = items.Where(x => x.IsSelectedToManageAll == false).Count();

            string startMessage = String.Format(Messages.EditPrintChangesApplyToAllStart, total);
            string endMessage = String.Format(Messages.EditPrintChangesApplyToAllEndTurnLeft, total);
            int remainingTry = 3;
            List<string> selectedPhotosIdToUndo = new();

            while (remainingTry > 0)
            {


                try
                {
                    await SetPageMessage(PageMessageType.Loading, 0, total, startMessage, false, false);

                    foreach (EditorStandardItem item in items)
                    {
                        if (item.IsSelectedToManageAll is false)
                        {
                            item.IsSelectedToManageAll = true;
                            selectedPhotosIdToUndo.Add(item.Photo.PhotoId);
                        }
                    }

                    // Targets are passed through the IsSelectedToManageAll flags set just above.
                    await EditorData.SetPrintsOnRotate(orientation: Orientation.Left);

                    if (skipedItems.Any())
                    {
                        string fileNames = String.Join(", ", skipedItems.Select(x => x.Photo.RealPhotoName));
                        string skipedFilesMessage = String.Format(Messages.EditPrintChangesApplyToAllSkiped, fileNames);
                        await SetPageMessage(PageMessageType.InformationImportant, skipedItems.Count(), total, endMessage, false, true, skipedFilesMessage);
                    }
                    else
                    {
                        await SetPageMessage(PageMessageType.Information, total, total, endMessage, false, true);
                    }

                    break;
                }
                catch (HttpRequestException e)
                {
                    // The marks from this attempt are undone before a retry or the final rethrow.
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    remainingTry -= 1;

                    await NavigationService.HandlingHttpsRequestExceptionBeforeShowPageErrorMessage(e, $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRotateLeftImageClick)}", remainingTry);

                    if (remainingTry <= 0)
                    {
                        throw;
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    await HandlingExceptionInModalManageAllClick(ref selectedPhotosIdToUndo);
                    SessionService.SendLogError(errorMessage: $"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllRotateLeftImageClick)} -> throw an unexpected exception",
                                                errorException: e,
                                                pageName: nameof(OnModalManageAllRotateLeftImageClick));
                    throw;
                }
            }
        }
    }
}

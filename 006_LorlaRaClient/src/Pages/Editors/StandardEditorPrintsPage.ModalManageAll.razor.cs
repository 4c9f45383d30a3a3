/*
 * Lets the prints editor page show its item list page by page as a JavaScript observer calls back,
 * and runs the selection-mode, transformation-info and "manage all" modals. Modal state lives in
 * CurrentModal. Opening a modal usually pushes a navigation state, and closing one goes back
 * natively, so opens and closes must stay paired. The manage-all values for quantity, full frame
 * and border are worked out from the items whose photos can be edited. On mobile, the id of the
 * first visible mini presenter is read before a re-render and scrolled back to afterwards, so the
 * list keeps its place.
 */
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
        /// Called from JavaScript by the scroll observer. While items remain hidden, it widens the
        /// window by DisplayElementPage. Otherwise it unregisters the observer. Example with 45
        /// items, 20 shown and a page of 20: the count becomes 40 and items 20 to 39 are refreshed.
        /// The next call gives 60 and refreshes items 40 to 44, since Take stops at the end. The
        /// call after that removes the observer.
        /// </summary>
        [JSInvokable]
        public async Task LoadElements()
        {
            try
            {
                // While an add-to-basket request is pending, nothing is loaded and the counter
                // stays the same; the observer is not removed here, so a later call can still
                // load.
                if (AddToBasketRequested)
                {
                    return;
                }

                if (EditorData.Items.Count > CurrentDisplayedElements)
                {
                    // The old count is saved before the increment so that Skip starts at the first
                    // newly shown item.
                    int countOldLoadedElements = CurrentDisplayedElements;
                    CurrentDisplayedElements += DisplayElementPage;

                    foreach (EditorStandardItem i in EditorData.Items.Skip(countOldLoadedElements).Take(DisplayElementPage))
                    {
                        i.RefreshBaseInfo();
                    }

                    // The same slice of items has its base info refreshed both before and after
                    // this render.
                    await InvokeAsync(StateHasChanged);

                    foreach (EditorStandardItem i in EditorData.Items.Skip(countOldLoadedElements).Take(DisplayElementPage))
                    {
                        i.RefreshBaseInfo();
                    }

                    // The count passed here can be larger than Items.Count on the last page, for
                    // example 60 for 45 items.
                    ServerProcessing(CurrentDisplayedElements);
                }
                else
                {
                    // Once every item is shown, the observer is removed and the flag is cleared,
                    // so it can be registered again later.
                    await JsRuntime.InvokeVoidAsync("PrintsPageObserverFunctions.Remove", dotNetReferencePrintsPage, IdElementToAutoLoadDisplayElements);
                    IsObserverDisplayElementSet = false;
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (Exception e)
            {
                // The error is logged and then rethrown, so the JavaScript caller still sees the
                // failure.
                SessionService.SendLogError("PhotosPage.LoadImages -> throw an unexpected exception.", e, nameof(LoadElements));
                throw;
            }
        }

        /// <summary>
        /// True when EditorData is null as well as when it reports no photos.
        /// </summary>
        protected bool NoPhotos => EditorData?.IsEmptyPhotos ?? true;

        private bool IsModalTransformationInfoActive { get; set; } = false;

        /// <summary>
        /// Opens only when no modal is open or when manage-all is open. In the second case the
        /// transformation modal takes over CurrentModal.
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

        /// <summary>
        /// Resets CurrentModal to None even when the modal was opened over manage-all, then goes
        /// back one navigation step.
        /// </summary>
        private async Task OnModalTransformationInfoClose()
        {
            IsModalTransformationInfoActive = false;
            CurrentModal = ModalViews.None;
            await NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalTransformationInfoClose)}");
            await RefreshChildRequest();
        }

        /// <summary>
        /// Early exits: asking to show while the selector is already open, or to hide while it is
        /// not open, does nothing. The first branch covers hiding with no photos while the selector
        /// is not open: it hides, goes back and re-enables scrolling of pt-body. Any other call
        /// either shows a closed selector or hides an open one. Force skips the IsRedirecting
        /// check, and ignoreJsNav skips the history push.
        /// </summary>
        protected override async Task SetSelectionModeViewState(bool value, bool force = false, bool ignoreJsNav = false)
        {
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
                // While redirecting, the request is handled as a hide whatever value is.
                if (!IsRedirecting)
                {
                    if (value)
                    {
                        CurrentModal = ModalViews.SelectorChoose;

                        if (!ignoreJsNav)
                        {
                            string navStatePostfix = GetPostfix(CurrentModal);
                            NavigationService.PushState($"{nameof(StandardEditorPrintsPage)}.{nameof(SetSelectionModeViewState)}_1", navStatePostfix);
                        }

                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        // To get here the selector must be open and value false. With no photos
                        // left, page scrolling is also turned back on.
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

                // Renders again after either the show path or the hide path.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Quantity shown in the manage-all modal. OnModalManageAllShow sets it from the items in
        /// scope.
        /// </summary>
        private int ModalManageAllQuantity { get; set; } = 0;
        /// <summary>
        /// Three states: true when every editable item is full frame, false when every one has no
        /// crop, and null when they differ. With no editable items, All returns true, so the result
        /// is true.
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
        /// Same three-state rule for borders. Null means the editable items differ, and an empty
        /// set gives true.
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
        /// A Photo that is null gives null, and null is not false, so an item with no photo does
        /// not count as non-editable. A list containing such an item keeps the modal enabled.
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
        /// Acts as a toggle: if the modal is already active, it is hidden with a native back.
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

                    if ((AppEnvironment.IsMobileDevice is true) || AppEnvironment.IsMobileMaui())
                    {
                        try
                        {
                            // Failures while reading the visible presenter are ignored; the scroll
                            // position is then not restored.
                            displayedMiniPresenterId = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetFirstMiniPresenterDisplayedId", "mini-presenters", "mini-presenter");
                        }
                        catch (Exception) { }
                    }

                    // The scope is the selected items when any are selected, otherwise all items,
                    // narrowed to editable photos. If every quantity in scope equals the smallest
                    // one, that value is used, otherwise 1. Example: 2 and 2 gives 2; 2 and 3
                    // gives 1. An empty scope gives 0, because FirstOrDefault returns 0 and All
                    // over nothing is true.
                    int currentSelected = EditorData.Items.Count(x => x.IsSelected);
                    int firstQuantity = EditorData.Items
                            .Where(x => currentSelected > 0 ? x.IsSelected : true)
                            .Where(x => x.Photo != null && x.Photo.CanEdit)
                            .Select(x => x.Quantity)
                            .OrderBy(x => x)
                            .FirstOrDefault();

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

                    IsModalManageAllActive = true;

                    // Items whose photos are deleted, or that have no photo, are left out of the
                    // UI refresh.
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
                                // Renders and waits 100 ms before the JavaScript scroll, so the
                                // scroll runs against the updated list.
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
                        // Registers the manage-all panel as draggable with the .NET reference.
                        // Errors here are swallowed so the modal still opens.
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
                await Task.Delay(1);
            }
            catch (Exception e)
            {
                SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(OnModalManageAllShow)} -> throw an unexpected exception", e, nameof(OnModalManageAllShow));
                throw;
            }
        }

        /// <summary>
        /// Clears every item's selection first, so the next show works on all items again. The
        /// native back runs only when invokeNativeBack is set and CurrentModal is still manage-all.
        /// If another modal has taken over, CurrentModal is left as it is.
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
                        displayedMiniPresenterId = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetFirstMiniPresenterDisplayedId", "mini-presenters", "mini-presenter");
                    }
                    catch (Exception) { }
                }

                foreach (EditorStandardItem selected in EditorData.Items)
                {
                    selected.IsSelected = false;
                }

                IsModalManageAllActive = false;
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
        /// JavaScript entry point that hides the modal with the default native back.
        /// </summary>
        [JSInvokable]
        public async Task OnModalManageAllHideJs()
        {
            await OnModalManageAllHide();
        }











    }
}

/*
 * Base Blazor component for a full-view editor that shows one EditorStandardItem of an
 * EditorStandard at a time. It loads the item's image into an editor-type display item and, when
 * the item is in Crop mode, builds a cropper over it. Refresh does the loading. PreviouslyClick
 * and NextClick dispose the shown display item, clear Item and DisplayItem, pick a neighbour
 * through GetPrevItem or GetNextItem, raise the binding callbacks and call Refresh for the new
 * item. Rendering is gated: after each render CheckShouldRender compares a hash built by GetHash,
 * and ShouldRender lets the next render through only while IsShouldRender is true and the
 * component is not disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Editors.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen;

namespace LorlaRa.Client.Pages.Editors.Components
{
    /// <summary>
    /// Derived components supply the markup and read this state. Both Dispose and DisposeAsync set
    /// IsDisposed, which makes Refresh and OnRefreshUi stop early and blocks further renders.
    /// </summary>
    public class StandardEditionBaseFullPresenter : ComponentBase, IDisposable, IAsyncDisposable
    {
        /// <summary>
        /// Default TRUE</br>
        /// If TRUE component can render
        /// </summary>
        protected bool IsShouldRender { get; set; } = true;



        /// <summary>
        /// Default TRUE</br>
        /// If TRUE can render</br>
        /// If set to false control itself don't show Editor and show default state.
        /// </summary>
        protected bool CanRenderPhotoPresenter { get; set; } = true;
        /// <summary>
        /// Default string.emtpy</br>
        /// Save control Hash</br>
        /// Save warm cache Hash
        /// </summary>
        protected string CacheHash { get; set; } = string.Empty;
        /// <summary>
        /// Default string.empty</br>
        /// Save control compare Hash
        /// </summary>
        protected string CompareHash { get; set; } = string.Empty;
        /// <summary>
        /// Incremented once per completed render in OnAfterRender.
        /// </summary>
        protected int OwnRenders { get; set; }
        /// <summary>
        /// Save render checked number
        /// </summary>
        protected int OwnCheckRender { get; set; }


        /// <summary>
        /// Set to true if control is disposed
        /// </summary>
        protected bool IsDisposed { get; set; }
        /// <summary>
        /// If control is false will be prevent render next state.
        /// </summary>
        protected bool GetShouldRender => IsShouldRender && !IsDisposed;

        /// <summary>
        /// Item is parend Options presenter control
        /// </summary>
        public StandardEditorPhotoOptionsPresenter StandardEditorPhotoOptionsPresenter { get; set; }

        /// <summary>
        /// Backing field for CurrentOption, compared by default equality in the setter.
        /// </summary>
        protected StandardEditorPhotoOptionsPresenter.EditorOption currentOption;


        [Parameter]
        public StandardEditorPhotoOptionsPresenter.EditorOption CurrentOption
        {
            get
            {
                return currentOption;
            }


            // Assigning an equal value does nothing. A new value is stored, a forced re-render is
            // started and CurrentOptionChanged is raised. Neither call is awaited, so the setter
            // returns before they finish.
            set
            {
                if (EqualityComparer<StandardEditorPhotoOptionsPresenter.EditorOption>.Default.Equals(value, currentOption)) return;
                currentOption = value;
                ForceRefreshUi();
                if (CurrentOptionChanged.HasDelegate)
                {
                    CurrentOptionChanged.InvokeAsync(currentOption);
                }

            }
        }

        /// <summary>
        /// Two-way binding partner of CurrentOption, raised only from its setter.
        /// </summary>
        [Parameter] public EventCallback<StandardEditorPhotoOptionsPresenter.EditorOption> CurrentOptionChanged { get; set; }


        /// <summary>
        /// Position of the shown item, and part of the render hash, so changing it forces a render.
        /// Refresh stores the index in its own list plus one, so the third item gives 3. The
        /// navigation methods first store EditorStandard.Items.IndexOf of the new item.
        /// </summary>
        protected int ItemIndex { get; set; }

        /// <summary>
        /// Size of the filtered list built in Refresh. Zero means the list has not been built yet,
        /// which forces the filter on the next Refresh.
        /// </summary>
        protected int ItemsCount { get; set; }



        [Inject]
        protected TooltipService TooltipService { get; set; }

        [Inject]
        public SessionService SessionService { get; set; }

        /// <summary>
        /// Both text services are read through the injected SessionService, so they need it to be
        /// set first.
        /// </summary>
        protected LngService Lng => SessionService.Lng;

        protected LngCommonService LngCommon => SessionService.LngCommon;

        [Inject]
        protected DialogService DialogService { get; set; }
        [Inject]
        protected Microsoft.JSInterop.IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Default NULL</br>
        /// DI Services inject
        /// </summary>
        [Inject]
        public LogApiService LogApiService { get; set; }
        /// <summary>
        /// Default NULL</br>
        /// DI Services inject
        /// </summary>
        [Inject]
        public Editors2JsService EditorsJsService { get; set; }


        /// <summary>
        /// Not read by the methods here. Refresh takes the id as an argument instead, and
        /// navigation reports the new id through ItemUIdChanged.
        /// </summary>
        [Parameter]
        public Guid ItemUId { get; set; }
        [Parameter] public EventCallback<Guid> ItemUIdChanged { get; set; }


        /// <summary>
        /// Supplies Items and EditorTypes for filtering in Refresh and for the neighbour walk in
        /// GetPrevItem and GetNextItem. It must be set before either runs.
        /// </summary>
        [Parameter] public EditorStandard EditorStandard { get; set; }

        [Parameter]
        public string Class { get; set; }
        [Parameter]
        public string Style { get; set; }

        [Parameter] public EventCallback<EditorStandardItem> OnDeleteClick { get; set; }
        [Parameter] public EventCallback<EditorStandardItem> OnCancelClick { get; set; }

        /// <summary>
        /// Raised by CloseClick after the display item is released, and also when Refresh cannot
        /// find the requested item.
        /// </summary>
        [Parameter] public EventCallback OnClose { get; set; }


        /// <summary>
        /// Default NULL</br>
        /// Item of Editor
        /// </summary>
        [Parameter]
        public virtual EditorStandardItem Item
        {
            get => item;
            // An equal instance is ignored. Unlike CurrentOption, a new value neither forces a
            // render nor raises ItemChanged; the navigation methods raise ItemChanged themselves.
            set
            {
                if (EqualityComparer<EditorStandardItem>.Default.Equals(value, item)) return;
                item = value;
            }
        }

        [Parameter]
        public EventCallback<EditorStandardItem> ItemChanged { get; set; }


        /// <summary>
        /// Backing field of Item. Refresh reads it directly once, when it checks the crop mode
        /// after setting the blob URL.
        /// </summary>
        EditorStandardItem item;


        /// <summary>
        /// Default FALSE</br>
        /// If TRUE editor is Busy
        /// </summary>
        protected bool IsEditorBusy { get; set; }

        /// <summary>
        /// Default NULL</br>
        /// Use for Display item to render editor
        /// </summary>
        protected EditorStandardItem.DisplayItem DisplayItem { get; set; }

        /// <summary>
        /// SemaphoreSlim instance
        /// </summary>
        SemaphoreSlim semaphoreSlim;

        /// <summary>
        /// Default FALSE</br>
        /// True if isse is initialize (image is renderd)
        /// </summary>
        protected bool IsAfterImageInitialize { get; set; }


        /// <summary>
        /// Default NULL</br>
        /// Save binary Url if is Exist
        /// </summary>
        protected string BlobUrl { get; set; }

        /// <summary>
        /// Default FALSE</br>
        /// If PreviouslyClick or nextClick exist. Avoid next priewously click click until current is ended.
        /// </summary>
        protected bool ChangeImageClicked { get; set; }

        /// <summary>
        /// Keeps GetHash from starting a second background cache update while one is running. The
        /// update task clears it in its finally block.
        /// </summary>
        bool UpdateEditorCacheStarted { get; set; }

        /// <summary>
        /// When component is rendered
        /// </summary>
        /// <param name="firstRender"></param>
        protected override void OnAfterRender(bool firstRender)
        {
            // The hash check runs after every render, so it decides whether the next
            // StateHasChanged actually renders.
            CheckShouldRender();
            OwnRenders++;
            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// When Full refres is performed
        /// </summary>
        /// <returns></returns>
        protected override bool ShouldRender()
        {
            // Returns false once disposed, or when the last hash check found no change and nothing
            // has set IsShouldRender since.
            return GetShouldRender;
        }


        /// <summary>
        /// Fully Refres data
        /// </summary>
        /// <param name="itemUId"></param>
        /// <returns></returns>
        protected virtual async Task Refresh(Guid itemUId)
        {
            // Set only after WaitAsync succeeds, so the finally block releases the semaphore only
            // when this call holds it.
            bool semaphoreTaken = false;
            try
            {
                if (IsDisposed) return;
                // Once a cropper is initialized on the display item, the call does nothing. The
                // navigation methods clear DisplayItem first, which lets Refresh run again for the
                // new item.
                if (DisplayItem != null && DisplayItem?.Cropper != null
                    && DisplayItem.Cropper.IsInitialized
                    ) return; //WHen display is initialized not need refresh



                List<EditorStandardItem> items = null;

                // The filtered list is rebuilt on the first call (ItemsCount 0) and always for
                // Standard and Brilavio. It drops photos that failed to upload or are marked
                // Delete. Items without a photo stay in. Other editor types use the raw list and
                // keep the earlier count.
                if (ItemsCount == 0
                    || EditorStandard.EditorTypes == EditorTypes.PrintsEditor
                    || EditorStandard.EditorTypes == EditorTypes.PrintPackEditor
                    )
                {
                    items = EditorStandard.Items.Where(x => x.Photo == null || x.Photo != null && !x.Photo.IsUploadError && x.Photo.State != OrderResourcePhotoStates.Deleted).ToList();
                    ItemsCount = items.Count;
                }
                else
                {
                    items = EditorStandard.Items;
                }


                // A bound Item takes precedence; the UId lookup happens only when Item is null.
                // When no item matches, the else branch closes the editor.
                if (Item == null) Item = items.FirstOrDefault(x => x.UId == itemUId);
                if (Item != null)
                {
                    // A deleted photo stops the refresh before ItemIndex or DisplayItem are
                    // touched; the finally block still clears the busy flag.
                    if (Item.Photo != null && Item.Photo.State == OrderResourcePhotoStates.Deleted) return;
                    ItemIndex = items.IndexOf(Item) + 1;

                    // The editor display item is created or reused only once per shown item. Later
                    // Refresh calls just revive the existing one.
                    if (DisplayItem == null)
                    {
                        DisplayItem = Item.DisplayItems.FirstOrDefault(x => x.Type == EditorStandardItem.DisplayItem.Types.Editor);
                        if (DisplayItem == null)
                        {
                            // A fresh display item is created at size File1024, with OnRefreshUi
                            // as its refresh callback.
                            DisplayItem = Item.AddDisplayItem(EditorStandardItem.DisplayItem.Types.Editor, OnRefreshUi, OrderResourceSize.File1024);
                        }
                        else
                        {
                            // A reused display item may still point at another component instance
                            // and may have been disposed by earlier navigation, so its callback is
                            // re-pointed here and its disposed flag is cleared.
                            DisplayItem.RefreshUiEvent = OnRefreshUi;
                            DisplayItem.IsDisposed = false;
                        }
                        IsShouldRender = true;
                        await InvokeAsync(StateHasChanged);

                    }
                    else
                    {
                        // Revives a display item that may have been marked disposed while this
                        // component still holds it.
                        DisplayItem.IsDisposed = false;
                    }




                    // Only items with a photo load an image or build a cropper. Items without a
                    // photo stop after the display item is set up.
                    if (Item.Photo != null)
                    {
                        // One-slot semaphore, created on first use. It serializes image loading
                        // between overlapping Refresh calls, for example one started from
                        // OnRefreshUi while another is still running.
                        if (semaphoreSlim == null) semaphoreSlim = new SemaphoreSlim(1);
                        await semaphoreSlim.WaitAsync();
                        semaphoreTaken = true;
                        //Image Load




                        if (string.IsNullOrEmpty(DisplayItem.ImageUrl))
                        {
                            // URL sources are tried in order: first the photo thumbnail, unless
                            // the photo needs conversion, then the session cache keyed by photo
                            // UId. BlobUrl is kept across Refresh calls and is cleared only by
                            // navigation.
                            if (!string.IsNullOrEmpty(Item.Photo.FileThumbnailBlobUrl) && !Item.Photo.NeedConvert)
                            {
                                BlobUrl = Item.Photo.FileThumbnailBlobUrl;
                            }

                            if (string.IsNullOrEmpty(BlobUrl))
                            {
                                if (SessionService.CacheOrderPhotoWithUrlBol.TryGetValue(Item.Photo.UId, out var bu))
                                {
                                    BlobUrl = bu;
                                }
                            }


                            if (!string.IsNullOrEmpty(BlobUrl))
                            {
                                DisplayItem.ImageUrl = BlobUrl;


                                // Outside Crop mode, a blob URL ("blob:http" or "blob:app") on an
                                // editable photo is reloaded through DisplayItemRefreshImage.
                                if (item.Crop != Crop.Crop)
                                {
                                    if ((DisplayItem.ImageUrl?.Contains("blob:http") ?? false) 
                                        || (DisplayItem.ImageUrl?.Contains("blob:app") ?? false))
                                        {
                                        if (Item.Photo.CanEdit)
                                        {
                                            Item.DisplayItemRefreshImage(DisplayItem);//...reload Images
                                        }
                                    }
                                }

                                

                                await InvokeAsync(StateHasChanged);
                                // The short delays let the queued render run before the next step
                                // reads display state.
                                await Task.Delay(10);

                            }
                            else
                            {
                                // Without any URL, the item loads the image itself through
                                // DisplayItemInitImage.
                                Item.DisplayItemInitImage(DisplayItem);//...reload Images
                                IsShouldRender = true;
                                await InvokeAsync(StateHasChanged);
                                await Task.Delay(10);
                            }

                            // If no URL is present by this point, IsAfterImageInitialize stays
                            // false and no cropper is built in this pass.
                            if (!string.IsNullOrEmpty(DisplayItem.ImageUrl))
                            {

                                IsShouldRender = true;
                                await InvokeAsync(StateHasChanged);
                                await Task.Delay(5);
                                IsAfterImageInitialize = true;
                            }


                        }
                        else
                        {
                            // An image URL already on the display item counts as an initialized
                            // image.
                            IsAfterImageInitialize = true;
                        }


                        // Recorded so OnRefreshUi can tell when the crop mode changes and run
                        // Refresh again.
                        OldCrop = Item.Crop;

                        // A cropper is attempted only when an image is in place and the item is in
                        // Crop mode.
                        if (IsAfterImageInitialize && Item.Crop == Crop.Crop)
                        {
                            var result = await Item.TryCreateCropper(DisplayItem, null);
                            if (result == true)
                            {
                                if (DisplayItem.Cropper?.IsInitialized ?? false)
                                {
                                    // A successful cropper initialization clears any earlier
                                    // cropper error flag on the item.
                                    if (Item.AnyCropperErrorOccured)
                                        Item.AnyCropperErrorOccured = false;

                                    if (((DisplayItem.ImageUrl?.Contains("blob:http") ?? false) || 
                                        (DisplayItem.ImageUrl?.Contains("blob:app") ?? false)) && Item.Photo.CanEdit)
                                    {
                                        Item.DisplayItemRefreshImage(DisplayItem);//...reload Images
                                        // After the reload the method returns at once; the finally
                                        // block still releases the semaphore and clears the busy
                                        // flag.
                                        return;
                                    }

                                }

                            }

                        }

                    }

                }
                else
                {
                    // The requested item is neither bound nor found in the list, so the editor
                    // closes.
                    await CloseClick();
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here, while the other methods rethrow after
                // logging.
                PtMpkLogger.Create("Unexpected exception on refresh full editor presenter", SessionService, nameof(Refresh)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(Refresh));
            }
            finally
            {
                // Runs on every exit path, including early returns. It clears the busy flag and
                // re-renders.
                if (semaphoreTaken) semaphoreSlim.Release();
                IsEditorBusy = false;
                StateHasChanged();
            }
        }


        /// <summary>
        /// Support controll
        /// </summary>
        protected bool PreviouslyClicked { get; set; }

        /// <summary>
        /// Go to previously Item</br>
        /// If isn't is correct click (another click exist) then is wasn't work
        /// </summary>
        /// <returns></returns>
        protected async Task PreviouslyClick()
        {
            try
            {
                // All three flags must be clear before a step starts. The click flag is set before
                // the awaits below, so a second tap during them is ignored.
                if (!ChangeImageClicked && !PreviouslyClicked && !NextClicked)
                {
                    if (!IsEditorBusy)
                    {
                        // Setting the click and busy flags before the first await makes
                        // overlapping taps fall through the checks above.
                        PreviouslyClicked = true;
                        IsEditorBusy = true;
                        IsShouldRender = true;
                        await InvokeAsync(StateHasChanged);

                        // Mobile and MAUI builds wait 5 ms and others 2 ms, giving the render a
                        // chance to run before the next step.
                        if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                            await Task.Delay(5);
                        else
                            await Task.Delay(2);



                        // The neighbour is chosen before Item is cleared, because GetPrevItem
                        // stops its walk on Item.
                        var prevItem = GetPrevItem(Item);


                        // The display item is disposed and the editor entry is removed from the
                        // old item, so a later visit to that item makes Refresh create a new one.
                        await Item.DisplayItemDispose(DisplayItem);
                        var itemEditor = Item.DisplayItems.FirstOrDefault(x => x.Type == EditorStandardItem.DisplayItem.Types.Editor);
                        if (itemEditor != null)
                        {
                            Item.DisplayItems.Remove(itemEditor);
                        }
                        // The photo presenter is turned off for one render and back on, so its
                        // markup is rebuilt for the new item.
                        CanRenderPhotoPresenter = false;
                        await InvokeAsync(StateHasChanged);


                        if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                            await Task.Delay(5);
                        else
                            await Task.Delay(2);

                        // With Item and DisplayItem null, Refresh looks the new item up by UId and
                        // builds a fresh display item.
                        Item = null;
                        DisplayItem = null;

                        CanRenderPhotoPresenter = true;

                        BlobUrl = string.Empty;
                        IsAfterImageInitialize = false;

                        IsShouldRender = true;

                        ItemIndex = EditorStandard.Items.IndexOf(prevItem);

                        // Neither callback is awaited, so the parent may not have rebound Item by
                        // the time Refresh runs below.
                        if (ItemChanged.HasDelegate)
                        {
                            ItemChanged.InvokeAsync(prevItem);
                        }
                        if (ItemUIdChanged.HasDelegate)
                        {
                            ItemUIdChanged.InvokeAsync(prevItem.UId);
                        }

                        await InvokeAsync(StateHasChanged);
                        if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                            await Task.Delay(5);
                        else
                            await Task.Delay(2);

                        IsShouldRender = true;
                        await Refresh(prevItem.UId);

                        await InvokeAsync(StateHasChanged);
                        // The flag stays set for another 150 ms after the refresh, which keeps
                        // rapid repeated taps ignored.
                        await Task.Delay(150);

                        PreviouslyClicked = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // On failure the click flag is cleared before the error is logged and rethrown.
                // The finally block then clears the busy flag.
                PreviouslyClicked = false;
                PtMpkLogger.Create("Unexpected exception previously click on full editor presenter", SessionService, nameof(PreviouslyClick)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(PreviouslyClick));
                throw;
            }
            finally
            {
                IsEditorBusy = false;
                await InvokeAsync(StateHasChanged);
                if (AppEnvironment.IsMobileMaui() ||
                        AppEnvironment.IsMobileDevice == true)
                    await Task.Delay(5);
                else
                    await Task.Delay(2);
            }
        }



        /// <summary>
        /// Support controll
        /// </summary>
        protected bool NextClicked { get; set; }

        /// <summary>
        /// Go to next Item</br>
        /// If isn't is correct click (another click exist) then is wasn't work
        /// </summary>
        /// <returns></returns>
        protected async Task NextClick()
        {
            try
            {
                // Same guards and sequence as PreviouslyClick, stepping forward through
                // GetNextItem.
                if (!ChangeImageClicked && !PreviouslyClicked && !NextClicked)
                {
                    if (!IsEditorBusy)
                    {
                        NextClicked = true;
                        IsEditorBusy = true;
                        IsShouldRender = true;
                        await InvokeAsync(StateHasChanged);

                        if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                            await Task.Delay(5);
                        else
                            await Task.Delay(2);

                        // Chosen while Item is still set, because GetNextItem stops its walk on
                        // Item.
                        var nextItem = GetNextItem(Item);

                        await Item.DisplayItemDispose(DisplayItem);

                        var itemEditor = Item.DisplayItems.FirstOrDefault(x => x.Type == EditorStandardItem.DisplayItem.Types.Editor);
                        if (itemEditor != null)
                        {
                            Item.DisplayItems.Remove(itemEditor);
                        }

                        CanRenderPhotoPresenter = false;

                        await InvokeAsync(StateHasChanged);
                        if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                            await Task.Delay(5);
                        else
                            await Task.Delay(2);


                        Item = null;
                        DisplayItem = null;

                        CanRenderPhotoPresenter = true;
                        BlobUrl = string.Empty;
                        IsAfterImageInitialize = false;

                        IsShouldRender = true;
                        // Zero-based index in the full list. Refresh later replaces it with its
                        // own one-based position.
                        ItemIndex = EditorStandard.Items.IndexOf(nextItem);

                        if (ItemChanged.HasDelegate)
                        {
                            ItemChanged.InvokeAsync(nextItem);
                        }
                        if (ItemUIdChanged.HasDelegate)
                        {
                            ItemUIdChanged.InvokeAsync(nextItem.UId);
                        }


                        await InvokeAsync(StateHasChanged);
                        if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                            await Task.Delay(5);
                        else
                            await Task.Delay(2);



                        IsShouldRender = true;
                        await Refresh(nextItem.UId);

                        await InvokeAsync(StateHasChanged);
                        await Task.Delay(150);

                        // Cleared only after the refresh and the 150 ms pause, so taps made during
                        // them are ignored.
                        NextClicked = false;
                    }

                }
            }
            catch (Exception ex)
            {
                NextClicked = false;
                PtMpkLogger.Create("Unexpected exception - next click on full editor presenter", SessionService, nameof(NextClick)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(NextClick));
                throw;
            }
            finally
            {
                IsEditorBusy = false;
                await InvokeAsync(StateHasChanged);
                if (AppEnvironment.IsMobileMaui() ||
                        AppEnvironment.IsMobileDevice == true)
                    await Task.Delay(5);
                else
                    await Task.Delay(2);
            }
        }

        /// <summary>
        /// Get previously item</br>
        /// Allowed editable
        /// </summary>
        /// <returns></returns>
        protected EditorStandardItem GetPrevItem(EditorStandardItem currentItem)
        {
            try
            {
                // An item not in the list gives -1, so the step goes to the last item. With 5
                // items, index 0 gives 4. An empty list gives index -1, which throws; the error is
                // logged and rethrown.
                int index = EditorStandard.Items.IndexOf(currentItem);


                var newIndex = index > 0 ? index - 1 : EditorStandard.Items.Count - 1;
                var newItem = EditorStandard.Items[newIndex];

                if (EditorStandard.EditorTypes == EditorTypes.PrintsEditor
                    || EditorStandard.EditorTypes == EditorTypes.PrintPackEditor
                    )
                {
                    // Standard and Brilavio skip ahead recursively until they find a usable photo,
                    // or come round to the shown item when no other is usable.
                    // Unlike the Refresh filter, items without a photo are skipped here too.
                    if ((newItem.Photo != null && !newItem.Photo.IsUploadError && newItem.Photo.State != OrderResourcePhotoStates.Deleted) || newItem == Item)
                    {

                        return newItem;
                    }
                    else
                    {
                        return GetPrevItem(newItem);
                    }
                }
                else if (EditorStandard.EditorTypes == EditorTypes.AdvanceEditor)
                {
                    // This editor type takes the neighbour as it is, without checking its photo.
                    return newItem;
                }

                // Editor types other than Standard, Brilavio and Mosaik always return the first
                // item.
                return EditorStandard.Items.FirstOrDefault();
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - get prev item on full editor presenter", SessionService, nameof(GetPrevItem)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(GetPrevItem));
                throw;
            }

        }

        /// <summary>
        /// Get Next item</br>
        /// Allowed editable
        /// </summary>
        /// <returns></returns>
        protected EditorStandardItem GetNextItem(EditorStandardItem currentItem)
        {
            try
            {
                int index = EditorStandard.Items.IndexOf(currentItem);

                // Wraps forward: with 5 items, index 4 gives 0. An item not in the list (-1) gives
                // 0.
                var newIndex = index < EditorStandard.Items.Count - 1 ? index + 1 : 0;
                var newItem = EditorStandard.Items[newIndex];


                if (EditorStandard.EditorTypes == EditorTypes.PrintsEditor ||
                    EditorStandard.EditorTypes == EditorTypes.PrintPackEditor)
                {
                    // As in GetPrevItem, the walk stops at the shown item when no other is usable.
                    if ((newItem.Photo != null && !newItem.Photo.IsUploadError && newItem.Photo.State != OrderResourcePhotoStates.Deleted) || newItem == Item)
                    {

                        return newItem;
                    }
                    else
                    {
                        return GetNextItem(newItem);
                    }
                }
                else if (EditorStandard.EditorTypes == EditorTypes.AdvanceEditor)
                {
                    // No photo checks for this editor type.
                    return newItem;
                }

                // Every other editor type returns the first item, or null when the list is empty.
                return EditorStandard.Items.FirstOrDefault();
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - get next item on full editor presenter", SessionService, nameof(GetNextItem)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(GetNextItem));
                throw;
            }
        }

        /// <summary>
        /// Save Current crop
        /// </summary>
        public Crop OldCrop { get; set; }


        /// <summary>
        /// Check if is state Change and Component need to re render
        /// </summary>
        protected void CheckShouldRender()
        {
            try
            {
                // The first check only seeds the stored hash, and lets rendering continue.
                if (CompareHash == string.Empty)
                {
                    CompareHash = GetHash();
                    IsShouldRender = true;
                }
                else
                {
                    var newHash = GetHash();
                    // An equal hash turns rendering off until a method sets IsShouldRender again
                    // or the hash changes.
                    if (CompareHash != newHash)
                    {
                        CompareHash = newHash;
                        IsShouldRender = true;
                    }
                    else
                    {
                        IsShouldRender = false;
                    }

                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - check should render on full editor presenter", SessionService,
                    nameof(CheckShouldRender)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(CheckShouldRender));
                throw;
            }
        }

        /// <summary>
        /// Get new Hash pfor compare check
        /// </summary>
        /// <returns></returns>
        protected string GetHash()
        {
            try
            {
                // Without an Item the base hash is "0".
                CacheHash = Item?.GetHash(DisplayItem) ?? "0";

                // When the item reports a stale cache, one background update is started. It is not
                // awaited, and any exception from it is discarded.
                if (!UpdateEditorCacheStarted && Item != null && EditorStandard != null && Item.CacheNeedUpdate)
                {
                    UpdateEditorCacheStarted = true;
                    Task.Factory.StartNew(async () =>
            {
                try
                {
                    await SessionService.UpdateEditorStandardDataItem(EditorStandard, Item);
                }
                catch (Exception)
                {

                }
                finally
                {
                    UpdateEditorCacheStarted = false;
                }
            });

                }

                // Appends the busy flag and the index. For example, an item hash "abc" with the
                // editor busy at index 3 gives "abc13", so toggling busy or moving changes the
                // hash.
                CacheHash = CacheHash +
                    (IsEditorBusy ? "1" : "0") +
                    (ItemIndex).ToString();
                // Counts hash computations, one for each CheckShouldRender call.
                OwnCheckRender++;
                return CacheHash;
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - get hash on full editor presenter", SessionService,
                    nameof(GetHash)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(GetHash));
                throw;
            }
        }



        /// <summary>
        /// From Image pecess, when is end and image is processed
        /// </summary>
        protected async void OnRefreshUi()
        {
            try
            {
                // Called back by the display item once image processing ends. After disposal it
                // does nothing.
                if (!IsDisposed)
                {
                    // A change of crop mode is recorded and rendered. Switching into Crop mode
                    // also runs Refresh so the cropper is built.
                    if (Item != null && OldCrop != Item.Crop)
                    {
                        OldCrop = Item.Crop;
                        IsShouldRender = true;
                        await InvokeAsync(StateHasChanged);
                        await Task.Delay(2);
                        if (Item.Crop == Crop.Crop)
                        {
                            await Refresh(Item.UId);
                        }
                    }
                    else
                    {
                        IsShouldRender = true;
                        await InvokeAsync(StateHasChanged);
                        await Task.Delay(2);
                    }
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - refresh ui on full editor presenter", SessionService, nameof(OnRefreshUi)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(OnRefreshUi));
                throw;
            }
        }

        /// <summary>
        /// Force refres ui from method
        /// </summary>
        protected async Task ForceRefreshUi()
        {
            try
            {
                // Re-enables rendering first, so ShouldRender lets the queued render through.
                IsShouldRender = true;
                await InvokeAsync(StateHasChanged);
                if (AppEnvironment.IsMobileMaui() ||
                                AppEnvironment.IsMobileDevice == true)
                    await Task.Delay(5);
                else
                    await Task.Delay(2);
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - force refresh ui on full editor presenter", SessionService, nameof(ForceRefreshUi)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(ForceRefreshUi));
                throw;
            }
        }

        /// <summary>
        /// Click close attach item to DisplauyitemItem for destroy in displey compoenent</br>
        /// After OnClose.InvokeAsync
        /// </summary>
        /// <returns></returns>
        protected async Task CloseClick()
        {
            try
            {
                // The display item is released only when both it and Item are set. OnClose is
                // raised in every case where no exception occurs.
                if (Item != null && DisplayItem != null)
                {
                    IsEditorBusy = true;
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(5);

                    // Disposes the display item through its owning item before the parent closes
                    // the editor.
                    await Item.DisplayItemDispose(DisplayItem);

                    IsShouldRender = true;
                    await InvokeAsync(StateHasChanged);

                    await Task.Delay(5);
                }

                await OnClose.InvokeAsync();

            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - close click on full editor presenter", SessionService, nameof(CloseClick)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(CloseClick));
                throw;
            }
        }



        public void Dispose()
        {
            try
            {
                // Disposes the semaphore and marks the component as disposed, which stops later
                // refreshes and renders.
                semaphoreSlim?.Dispose();
                IsDisposed = true;
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - dispose on full editor presenter", SessionService, nameof(Dispose)).Send(null, ex, nameof(StandardEditionBaseFullPresenter) + '.' + nameof(Dispose));
                throw;
            }

        }


        /// <summary>
        /// Only sets the disposed flag; the semaphore is left to Dispose.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            IsDisposed = true;
        }
    }
}

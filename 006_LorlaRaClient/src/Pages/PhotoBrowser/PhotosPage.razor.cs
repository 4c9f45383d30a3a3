/*
 * Shows the photos of one album from Gallery.Instance, chosen by AlbumIndex, either as a thumbnail
 * grid or as a full-screen strip, and lets the user select photos up to MaxSelectItems, reporting
 * back through OnPhotosSelected and OnClose. Refresh enumerates the album, and enumerateFinished
 * lists the first 20 photos and registers a JavaScript observer on a trailing sentinel element.
 * The reference handed to that observer can call LoadImages, which appends the next 20 and
 * unregisters the observer once every album photo is listed. Each appended batch gets a
 * timer-driven job that fills Photo.BlobUrl with URLs built by JavaScript, with at most four loads
 * in flight across the page and reuse of URLs from SessionService.CacheNativePhotoWithUrl.
 * Selection lives on each Photo's IsSelected flag, and switching views swaps which observer is
 * registered and pushes or pops a browser history entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using LorlaRa.Client.Components;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.MelnoLia;
using Radzen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorlaRa.Client.Pages.PhotoBrowser
{
    /// <summary>
    /// The :int constraint means only numeric segments match this route; AlbumIndex keeps its -1
    /// default only when the component is rendered without that parameter.
    /// </summary>
    [Route("/Photos/{AlbumIndex:int}")]
    public class PhotosPage : ComponentBase, IDisposable
    {
        /// <summary>
        /// -1 means no album: Refresh skips the lookup and the enumeration, so nothing is listed.
        /// </summary>
        [Parameter]
        public int AlbumIndex { get; set; } = -1;

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private SessionService SessionService { get; set; }

        [Inject]
        private NavigationService NavigationService { get; set; }

        [Inject]
        private NotificationService NotificationService { get; set; }

        /// <summary>
        /// When true, Refresh runs once from OnInitializedAsync; otherwise it runs from
        /// OnParametersSetAsync on every parameter update.
        /// </summary>
        [Parameter] public bool IsModalView { get; set; }
        [Parameter] public EventCallback OnPhotosSelected { get; set; }
        [Parameter] public EventCallback OnClose { get; set; }
        /// <summary>
        /// 0 means no limit; a limit of 1 makes a single selection fire OnPhotosSelected right
        /// away.
        /// </summary>
        [Parameter] public int MaxSelectItems { get; set; }
        /// <summary>
        /// Remaining selections, recomputed as MaxSelectItems minus the selected count after each
        /// selection change, and only when a limit is set.
        /// </summary>
        public int PrintsLeft { get; set; }
        public bool IsInitialized { get; set; }
        public bool IsRefreshing { get; set; }
        /// <summary>
        /// The photos currently rendered; it grows as a prefix of Album.Photos in album order,
        /// because LoadImages uses its Count as the Skip offset.
        /// </summary>
        public ObservableCollection<Photo> Photos { get; set; } = new ObservableCollection<Photo>();
        public Album Album { get; set; }
        /// <summary>
        /// Element id of the sentinel div after the thumbnail grid, built from the album's index in
        /// enumerateFinished; IdFull plays the same role for the full-screen strip. The observer
        /// calls pass these ids, so they must match what BuildRenderTree renders.
        /// </summary>
        public string Id { get; set; }
        public string IdFull { get; set; }
        /// <summary>
        /// Passed to every AlbumObserverFunctions call so the script can reach the JSInvokable
        /// methods; created in OnInitializedAsync before any Refresh runs.
        /// </summary>
        private DotNetObjectReference<PhotosPage> dotNetReference { get; set; }
        private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();
        public bool ShowFullScreenView { get; set; }
        /// <summary>
        /// Set by Dispose; each batch's thumbnail timer checks it on its next tick and stops.
        /// </summary>
        private bool IsDisposed { get; set; }
        /// <summary>
        /// Track whether the thumbnail and full-screen observers are registered, so each Remove
        /// call pairs with an earlier Create and a second Create is not issued.
        /// </summary>
        private bool IsObserverSet { get; set; }
        private bool IsFullObserverSet { get; set; }
        /// <summary>
        /// Held for the duration of OnEnableFullView so photo clicks are ignored while the view
        /// switch is in progress.
        /// </summary>
        private bool LockClickEvent { get; set; }
        /// <summary>
        /// Guards only the snapshot of pending photos in SetPhotosItemJob; the load counter is
        /// guarded by loadThumbnailLock instead.
        /// </summary>
        private SemaphoreSlim loadThumbnailsSemaphore2 = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Interval of each batch's thumbnail timer and the minimum spacing between ticks that are
        /// acted on.
        /// </summary>
        private TimeSpan loadThumbnailTimerSpan2 = TimeSpan.FromSeconds(0.3);
        /// <summary>
        /// Number of URL loads in flight across all batches; changed only under loadThumbnailLock
        /// and capped at loadThumbnailMaxLoad, which is 4.
        /// </summary>
        int loadThumbnailCurrentLoad;
        int loadThumbnailMaxLoad = 4;
        private readonly object loadThumbnailLock = new object();
        /// <summary>
        /// Page sizes: FIRST_PAGE_SIZE photos are shown by enumerateFinished, and NEXT_PAGE_SIZE
        /// more are added per LoadImages call.
        /// </summary>
        private const int FIRST_PAGE_SIZE = 20;
        private const int NEXT_PAGE_SIZE = 20;


        /// <summary>
        /// Creates the .NET reference before any observer is registered and starts PrintsLeft at
        /// the full limit; a modal instance loads its album here, once. Errors are logged and
        /// rethrown to the renderer.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                dotNetReference = DotNetObjectReference.Create(this);
                PrintsLeft = MaxSelectItems;
                if (IsModalView)
                    await Refresh();
                await base.OnInitializedAsync();
            }
            catch(Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.OnInitializedAsync -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// A routed page refreshes on every parameter set, so navigating to another AlbumIndex on
        /// the same instance reloads the list.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                if (IsModalView == false)
                    await Refresh();
                await base.OnParametersSetAsync();
            }             
            catch (Exception ex)
            {
                SessionService.SendLogError("PhotosPage.OnParametersSetAsync -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Resets the page and reloads the album. The spinner is shown, the thumbnail observer is
        /// removed, the album's Photos and the page's Photos are emptied, and
        /// Gallery.Instance.Enumerate is started with enumerateFinished as its completion callback.
        /// forceRefresh, passed by the refresh icon, forces enumeration even when the album still
        /// holds more than one photo after InitializeRepresentativePhoto.
        /// </summary>
        private async Task Refresh(bool forceRefresh = false)
        {
            try
            {
                IsRefreshing = true;
                // Renders now so the spinner replaces the list while the album reloads.
                await InvokeAsync(() => StateHasChanged());
                // The observer is unregistered before the list is rebuilt; enumerateFinished
                // registers it again.
                if (IsObserverSet == true)
                {
                    await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, Id);
                    IsObserverSet = false;
                }

                if (AlbumIndex != -1 ) 
                {
                    // Albums are matched on IndexOnList, not on their position in the list; no
                    // match leaves Album null, and enumerateFinished then lists nothing.
                    Album = Gallery.Instance.Albums.FirstOrDefault(a => a.IndexOnList == AlbumIndex);
                    if (Album != null)
                    {
                        Album.Photos.Clear();
                        Album.InitializeRepresentativePhoto();
                    }
                    Photos.Clear();
                    // Enumeration runs when the album holds at most one photo at this point or
                    // when a refresh was forced. Enumerate then calls enumerateFinished itself, so
                    // the method returns here to avoid calling it twice.
                    if (Album != null && (Album.Photos.Count <= 1 || forceRefresh))
                    {
                        Gallery.Instance.Enumerate(Album, enumerateFinished);
                        return;
                    }

                    // No enumeration needed, or no album: finish at once with whatever
                    // Album.Photos holds.
                    enumerateFinished();
                }
            }
            catch(Exception ex) 
            {
                // Drops the spinner before rethrowing so the page does not stay in the refreshing
                // state.
                IsRefreshing = false;
                await InvokeAsync(() => StateHasChanged());
                SessionService.SendLogError("PhotosPage.Refresh -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Completion callback for Enumerate, also called directly by Refresh. It builds the
        /// sentinel ids, switches off the spinner, appends the first page, starts that page's URL
        /// job, and then registers the thumbnail observer on the sentinel that the render just
        /// produced. Being async void, it can't be awaited, and exceptions rethrown here don't
        /// reach the caller.
        /// </summary>
        private async void enumerateFinished()
        {
            try
            {
                // With a null Album these end with an empty index, for example
                // "PhotoObservableTrigger_".
                Id = $"PhotoObservableTrigger_{Album?.IndexOnList}";
                IdFull = $"PhotoObservableTrigger_Full_{Album?.IndexOnList}";
                IsInitialized = true;
                IsRefreshing = false;
                // Rendering before the observer is created puts the sentinel div with this Id into
                // the page, because BuildRenderTree shows the list only once IsInitialized is true
                // and IsRefreshing is false.
                await InvokeAsync(()=>StateHasChanged());

                {
                    // Takes up to 20 photos; for an album of 7 photos it takes all 7. The result
                    // is null when Album is null, which skips everything below.
                    var firstPage = Album?.Photos.Take(Math.Min(Album.Photos.Count, FIRST_PAGE_SIZE)).ToList();
                    if(firstPage != null)
                    {
                        // Photos are compared on Path and Name joined by an underscore, so a photo
                        // that is already listed is not added twice.
                        foreach (var photo in firstPage)                             
                            if (Photos.All(x => x.Path + "_" + x.Name != photo.Path + "_" + photo.Name))
                                Photos.Add(photo);
                        // Starts this batch's thumbnail job without awaiting it.
                        SetPhotosJob(firstPage);
                        // Registered only once; LoadImages removes it after the last page.
                        if(IsObserverSet == false)
                        {
                            IsObserverSet = true;
                            await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Create", dotNetReference, Id);
                        }
                    }
                }
            }
            catch(Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.enumerateFinished -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Callable from JavaScript; the message is discarded.
        /// </summary>
        [JSInvokable]
        public async Task DebugLog(string log)
        {
            
        }

        /// <summary>
        /// Called from JavaScript through the registered observer. It appends the next page of up
        /// to 20 photos from Album.Photos after those already listed and starts the URL job for
        /// that page. Once every album photo is listed, it unregisters the observer of the current
        /// view. With a null Album the count comparisons are false and page is null, so nothing
        /// happens.
        /// </summary>
        [JSInvokable]
        public async Task LoadImages()
        {
            try
            {             
                // Everything is already listed: only the observer of the visible view is removed,
                // the thumbnail Id or the full-screen IdFull.
                if (Album?.Photos.Count == Photos.Count)
                {
                    if (ShowFullScreenView == false)
                    {
                        if (IsObserverSet == true)
                        {
                            await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, Id);
                            IsObserverSet = false;
                        }
                    }
                    else if (ShowFullScreenView == true && IsFullObserverSet == true)
                    {
                        await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, IdFull);
                        IsFullObserverSet = false;
                    } 
                    return;
                }

                // Photos.Count serves as both the offset and the number already shown; for
                // example, 45 album photos with 40 listed gives Skip(40).Take(5).
                var page = Album?.Photos.Skip(Photos.Count).Take(Math.Min(Album.Photos.Count - Photos.Count, NEXT_PAGE_SIZE)).ToList();
                if (page != null)
                {
                    foreach (var photo in page)
                        Photos.Add(photo);
                    // Renders the new items before their URLs arrive; each finished load renders
                    // again.
                    StateHasChanged();
                    SetPhotosJob(page);
                }

                {
                    // Checked again after appending, so the observer goes away as soon as the last
                    // page is added rather than on one more callback.
                    if (Album?.Photos.Count == Photos.Count)
                    {
                        if (ShowFullScreenView == false)
                        {
                            if (IsObserverSet == true)
                            {
                                await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, Id);
                                IsObserverSet = false;
                            }
                        }
                        else if (ShowFullScreenView == true && IsFullObserverSet == true)
                        {
                            await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, IdFull);
                            IsFullObserverSet = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("PhotosPage.LoadImages -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Starts the URL job for one batch with an immediate SetPhotosItemJob pass, plus a
        /// System.Timers.Timer that repeats the pass every 0.3 s. The repeats pick up photos that
        /// could not start earlier because all four load slots were taken. The timer stops when
        /// SetPhotosItemJob finds nothing pending in the batch, on a tick after Dispose, or on
        /// cancellation. Each batch has its own timer and its own last-tick time, captured by the
        /// handler.
        /// </summary>
        private void SetPhotosJob(List<Photo> photos)
        {
            System.Timers.Timer loadThumbnailsTimer = null;
            DateTime? loadThumbnailTimerLast2 = null;
            try
            {
                loadThumbnailsTimer = new System.Timers.Timer()
                {
                    Interval = loadThumbnailTimerSpan2.TotalMilliseconds
                };
                // Elapsed runs on thread-pool threads, so ticks can overlap; the shared counter is
                // checked again under the lock in SetPhotosItemJob.
                loadThumbnailsTimer.Elapsed += async (object sender, System.Timers.ElapsedEventArgs e) =>
                {
                    if (IsDisposed == true)
                        loadThumbnailsTimer.Stop();
                    else if (!loadThumbnailTimerLast2.HasValue || loadThumbnailTimerLast2.Value.Add(loadThumbnailTimerSpan2) <= e.SignalTime)
                    {
                        if (CancellationTokenSource.IsCancellationRequested == false)
                        {
                            loadThumbnailTimerLast2 = e.SignalTime;
                            // When no slot is free, the batch waits for the next tick or for a
                            // finishing load's continuation.
                            if (loadThumbnailCurrentLoad < loadThumbnailMaxLoad)
                                SetPhotosItemJob(photos, loadThumbnailsTimer);
                        }
                        else
                        {
                            loadThumbnailsTimer.Stop();
                            await InvokeAsync(() => StateHasChanged());
                        }
                    }
                };
                loadThumbnailsTimer.Start();
                // The first pass runs at once rather than after the first interval; it is not
                // awaited.
                SetPhotosItemJob(photos, loadThumbnailsTimer);
            }
            catch
            {
                // A failure during setup stops the timer so it does not keep firing.
                loadThumbnailsTimer?.Stop();
            }
        }

        /// <summary>
        /// Starts URL loads for the pending photos of one batch until the page-wide limit of four
        /// in-flight loads is reached; pending means no BlobUrl yet and BlobCurrentLoad not set.
        /// Each load runs on the thread pool, and its continuation frees the slot, re-renders and
        /// calls this method again, so the batch drains as loads finish. Example: 20 pending photos
        /// with no loads in flight start four loads, and the loop breaks on the fifth.
        /// </summary>
        public async Task SetPhotosItemJob(List<Photo> photos, System.Timers.Timer loadThumbnailsTimer)
        {
            if (loadThumbnailCurrentLoad < loadThumbnailMaxLoad)
            {
                await loadThumbnailsSemaphore2.WaitAsync();
                // A snapshot of the batch's pending photos; the flags can change right after it is
                // taken, so each item is checked again under the lock.
                var TempPhotos = photos.Where(x => string.IsNullOrEmpty(x.BlobUrl) && x.BlobCurrentLoad == false).ToList();
                loadThumbnailsSemaphore2.Release();
                int cntItems = TempPhotos.Count;
                // Nothing is left to start in this batch, so its timer is stopped.
                if (cntItems == 0)
                {
                    loadThumbnailsTimer.Stop();
                    await InvokeAsync(() => StateHasChanged());
                    return;
                }

                for (int i = 0; i < cntItems; i++)
                {
                    var itemToLoad = TempPhotos[i];
                    // The check, the claim and the count happen together under the lock, so a
                    // timer tick and a continuation running at the same time can't both start the
                    // same photo or push the count past four.
                    lock (loadThumbnailLock)
                    {
                        if (loadThumbnailCurrentLoad >= loadThumbnailMaxLoad)
                            break;
                        if (itemToLoad.BlobCurrentLoad || !string.IsNullOrEmpty(itemToLoad.BlobUrl))
                            continue;
                        itemToLoad.BlobCurrentLoad = true;
                        loadThumbnailCurrentLoad++;
                    }

                    // Not awaited. ContinueWith runs whether SetPhotoBlobUrl completed or faulted,
                    // so the slot is released either way, and the recursive call then starts the
                    // next pending photo.
                    Task.Run(async () => await SetPhotoBlobUrl(itemToLoad)).ContinueWith(async taskResult =>
                    {
                        lock (loadThumbnailLock)
                            loadThumbnailCurrentLoad--;
                        await InvokeAsync(() => StateHasChanged());
                        SetPhotosItemJob(photos, loadThumbnailsTimer);
                    });
                }
            }
        }

        /// <summary>
        /// Gives the photo a displayable URL. A URL cached in
        /// SessionService.CacheNativePhotoWithUrl under Path_Name_ModifiedDate is reused; otherwise
        /// the image is read through ImageReadStream, turned into a URL by JavaScript, and cached
        /// under the same key. A photo whose stream can't be initialised is marked corrupted and
        /// deselected. A failure is retried after 300 ms while ErrorCnt is below 3, so with
        /// ErrorCnt starting at 0 a photo gets the first attempt plus three retries before the
        /// error is logged.
        /// </summary>
        private async Task SetPhotoBlobUrl(Photo photo)
        {
            string keyToCache = "";
            try
            {
                // A photo that already has a URL only triggers a re-render.
                if (string.IsNullOrWhiteSpace(photo.BlobUrl))
                {
                    string url;
                    // ModifiedDate is part of the key, so a changed file gets a new cache entry
                    // rather than the old URL.
                    if (SessionService.CacheNativePhotoWithUrl.TryGetValue(keyToCache = $"{photo.Path}_{photo.Name}_{photo.ModifiedDate}", out url))
                    {
                        photo.BlobUrl = url;
                        photo.BlobCurrentLoad = false;
                    }
                    else
                    {
                        var imageStream = new ImageReadStream();

                        try
                        {

                        // A false result marks the photo as corrupted in the else branch below.
                        if (imageStream.Initialize(photo, Gallery.Instance, true)) 
                        {
                            string url2 = "";
                            try
                            {
                                    // First attempt: reads the whole image into memory and sends
                                    // it as a base64 string to LorlaRaFunctions.GetUrlFromBase64.
                                    byte[] bytes = new byte[imageStream.Length];
                                    imageStream.Seek(0, SeekOrigin.Begin);
                                    var read = await imageStream.ReadAsync(bytes, 0, bytes.Length);
                                    string base64 = Convert.ToBase64String(bytes, 0, bytes.Length);
                                    url2 = await JSRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrlFromBase64", base64);
                            }
                            catch (Exception ex)
                            {
                                // Fallback after any failure of the base64 path: the stream is
                                // rewound and streamed to LorlaRaFunctions.GetUrl instead.
                                // leaveOpen is false, and the finally block below disposes the
                                // stream as well.
                                imageStream.Seek(0, SeekOrigin.Begin);
                                using var dotnetImageStream = new DotNetStreamReference(stream: imageStream, false);
                                url2 = await JSRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrl", dotnetImageStream);                                
                            }

                            // Setting BlobUrl and clearing BlobCurrentLoad take the photo out of
                            // every batch's pending set; ErrorCnt is reset so later failures get
                            // the full retry count.
                            photo.BlobUrl = url2;
                            photo.BlobCurrentLoad = false;
                            photo.ErrorCnt = 0;
                            // A photo flagged as corrupted is kept out of the selection even when
                            // a URL was produced.
                            if (photo.Corrupted)
                                photo.IsSelected = false;
                            SessionService.CacheNativePhotoWithUrl.TryAdd(keyToCache = $"{photo.Path}_{photo.Name}_{photo.ModifiedDate}", photo.BlobUrl);
                        }
                        else
                        {
                            // BlobCurrentLoad stays set here, so the pending filter in
                            // SetPhotosItemJob never picks this photo again; OnCheckClick and
                            // OnEnableFullView ignore corrupted photos.
                            photo.Corrupted = true;
                            photo.IsSelected = false;
                            photo.CachePath = "";
                        }
                        }
                        finally
                        {
                            // Disposed whether or not a URL was produced; on the fallback path the
                            // DotNetStreamReference is disposed first, at the end of its catch
                            // block.
                            if(imageStream != null)
                                await imageStream.DisposeAsync();
                        }
                    }
                }
                await InvokeAsync(() => StateHasChanged());
            }
            catch (Exception ex)
            {
                // Corrupted photos are not retried; any other photo waits 300 ms and tries again,
                // with ErrorCnt raised on each attempt.
                if (photo != null && photo.Corrupted == false && photo.ErrorCnt < 3)
                {
                    photo.ErrorCnt++;
                    await Task.Delay(300);
                    await SetPhotoBlobUrl(photo);
                }
                else
                    SessionService.SendLogError("PhotosPage.SetPhotoBlobUrl -> throw an unexpected exception.", ex);
            }
        }

        /// <summary>
        /// Toggles one photo's selection. Clicks are ignored while a view switch holds
        /// LockClickEvent and for corrupted photos, and a new selection is refused once
        /// MaxSelectItems is reached, though deselecting still works. Example: with a limit of 3
        /// and 3 selected, clicking an unselected photo does nothing, while clicking a selected one
        /// deselects it and sets PrintsLeft to 1. With a limit of 1, selecting a photo invokes
        /// OnPhotosSelected at once.
        /// </summary>
        private async Task OnCheckClick(Photo item)
        {
            try
            {
                if (LockClickEvent == true || item.Corrupted == true)
                    return;
                if (MaxSelectItems > 0 && GetSelectedCount() >= MaxSelectItems && !item.IsSelected)
                    return;
                item.IsSelected = !item.IsSelected;

                if (MaxSelectItems > 0) 
                    PrintsLeft = MaxSelectItems - GetSelectedCount();
                StateHasChanged();

                if (MaxSelectItems == 1 && item.IsSelected)
                    await OnPhotosSelected.InvokeAsync();
            }
            catch (Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.OnCheckClick -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Switches to the full-screen strip and scrolls to the given photo. It removes the
        /// thumbnail observer, pushes a "/full" history entry unless ignoreJsNavi is set, and
        /// renders the strip. It then registers the full-screen observer on IdFull only if album
        /// photos remain unlisted. LockClickEvent blocks re-entry until the finally block clears
        /// it, and errors are logged and swallowed rather than rethrown.
        /// </summary>
        public async Task OnEnableFullView(Photo item, bool ignoreJsNavi = false)
        {
            if (LockClickEvent == true || (item != null && item.Corrupted == true))
                return;
            LockClickEvent = true;
            try
            {
                if (IsObserverSet == true)
                {
                    await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, Id);
                    IsObserverSet = false;
                }

                ShowFullScreenView = true;

                if (!ignoreJsNavi)
                    await NavigationService.PushState("PhotosPage.OnEnableFullView", "/full");

                StateHasChanged();

                // A short pause that gives the render time to reach the page, so the IdFull
                // sentinel and the Full_ ids exist before the script looks for them.
                await Task.Delay(50);
                if (IsFullObserverSet == false)
                {
                    if (Album?.Photos.Count > Photos.Count)
                    {
                        IsFullObserverSet = true;
                        await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Create", dotNetReference, IdFull);
                    }
                }

                // ShowFullScreenView is true at this point, so the clicked photo's Full_ id is the
                // scroll target; a null item skips scrolling.
                if (item != null)
                    await JSRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToElementId", ShowFullScreenView == true ? $"Full_{item.IndexInAlbum}" : $"Thumb_{item.IndexInAlbum}");
            }
            catch (Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.OnEnableFullView -> throw an unexpected exception.", ex);
                return; 
            }
            finally
            {
                LockClickEvent = false;
            }
        }

        /// <summary>
        /// Used by the header back icon; it acts as a back click that also steps browser history
        /// back.
        /// </summary>
        public async void OnBackButtonClick()
        {
            OnBackButtonClick(false);
        }

        /// <summary>
        /// In full-screen view, returns to the thumbnail grid. It removes the full-screen observer
        /// and steps history back one entry unless ignoreJsNavi is set. After rendering, it
        /// registers the thumbnail observer again if photos remain unlisted. Outside full-screen
        /// view it invokes OnClose. Being async void, exceptions rethrown here don't reach the
        /// caller.
        /// </summary>
        public async void OnBackButtonClick(bool ignoreJsNavi)
        {
            try
            {
                if (ShowFullScreenView == true)
                {
                    if (IsFullObserverSet == true)
                    {
                        await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Remove", dotNetReference, IdFull);
                        IsFullObserverSet = false;
                    }

                    ShowFullScreenView = false;

                    if (!ignoreJsNavi)
                        await NavigationService.NativeBack("PhotosPage.OnBackButtonClick", 1);

                    StateHasChanged();

                    // The same pause as in OnEnableFullView, so the thumbnail sentinel exists
                    // before its observer is created.
                    await Task.Delay(50);
                    if (IsObserverSet == false)
                    {
                        if (Album?.Photos.Count > Photos.Count)
                        {
                            IsObserverSet = true;
                            await JSRuntime.InvokeVoidAsync("AlbumObserverFunctions.Create", dotNetReference, Id);
                        }
                    }
                    return;
                }

                await OnClose.InvokeAsync();
            }
            catch(Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.OnBackButtonClick -> throw an unexpected exception.", ex);
                throw;
            }
        }

        public bool IsAnySelected()
        {
            return GetSelectedCount() > 0;
        }

        /// <summary>
        /// Counts selected, non-corrupted photos across the whole album, not only the listed ones;
        /// returns 0 when there is no album.
        /// </summary>
        public int GetSelectedCount()
        {
            try
            {
                return Album?.Photos.Where(p => !p.Corrupted).Where(x => x.IsSelected).Count() ?? 0;
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("PhotosPage.GetSelectedCount -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Handler for the select-all button. It selects when some non-corrupted photo is
        /// unselected and the limit, if any, isn't reached. Otherwise it clears every photo,
        /// corrupted ones included, because the filter lets all photos through when selectAll is
        /// false. When selecting under a limit, photos are taken in album order and selection stops
        /// at the limit. Example: with a limit of 5, 10 photos and 2 selected, photos are marked
        /// until the count reaches 5; the next click, with 5 of 5 selected, clears them all.
        /// </summary>
        private async Task OnAllClick()
        {
            try
            {
                if (Album != null)
                {
                    var selectedCount = GetSelectedCount();
                    var selectAll = Album.Photos.Where(p => !p.Corrupted).Count() != selectedCount && (MaxSelectItems == 0 || selectedCount < MaxSelectItems);
                    foreach (var photo in Album.Photos.Where(p => !p.Corrupted || selectAll == false))
                    {
                        if (selectAll && MaxSelectItems > 0 && selectedCount >= MaxSelectItems)
                            break;
                        if (selectAll && MaxSelectItems > 0 && !photo.IsSelected)
                            selectedCount++;
                        photo.IsSelected = selectAll;
                    }
                    if(MaxSelectItems > 0)
                        PrintsLeft = MaxSelectItems - GetSelectedCount();
                    await InvokeAsync(() => StateHasChanged());
                }
            }
            catch(Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.OnAllClick -> throw an unexpected exception.", ex); 
                throw;
            }
        }

        /// <summary>
        /// Label for the select-all button, using the same test as OnAllClick: the select-all text
        /// when the next click would select, and the unselect-all text when it would clear. A
        /// missing or empty album shows select-all.
        /// </summary>
        private string GetAllClickText()
        {
            try
            {
                if (Album == null || Album.Photos.Count == 0)
                    return SessionService.Lng.MauiApp.PhotosPage.ButtonSelectAll;
                return Album.Photos.Where(p => p != null && !p.Corrupted).Where(x => x.IsSelected).Count() >= 0 &&
                    Album.Photos.Where(p => !p.Corrupted).Count() != Album.Photos.Where(p => p != null && !p.Corrupted).Where(x => x.IsSelected).Count() &&
                    (MaxSelectItems == 0 || Album.Photos.Where(p => !p.Corrupted).Where(x => x.IsSelected).Count() < MaxSelectItems) ?
                    SessionService.Lng.MauiApp.PhotosPage.ButtonSelectAll :
                    SessionService.Lng.MauiApp.PhotosPage.ButtonUnselectAll;
            }
            catch(Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.GetAllClickText -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Icon counterpart of GetAllClickText: an empty checkbox when the next click selects and a
        /// checked one when it clears; with no album the SelectAll icon is used.
        /// </summary>
        private PtMaterialIcons GetAllClickIcon()
        {
            try
            {
                if (Album == null)
                    return PtMaterialIcons.SelectAll;
                return Album.Photos.Where(p => p != null && !p.Corrupted).Where(x => x.IsSelected).Count() >= 0 &&
                    Album.Photos.Where(p => !p.Corrupted).Count() != Album.Photos.Where(p => p != null && !p.Corrupted).Where(x => x.IsSelected).Count() &&
                    (MaxSelectItems == 0 || Album.Photos.Where(p => !p.Corrupted).Where(x => x.IsSelected).Count() < MaxSelectItems) ?
                    PtMaterialIcons.CheckBoxOutlineBlank :
                    PtMaterialIcons.Checkbox;
            }
            catch(Exception ex) 
            { 
                SessionService.SendLogError("PhotosPage.GetAllClickIcon -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Text of the load button: the selected count, plus the limit when one is set, inserted
        /// into the localized format string; "Load" when there is no album.
        /// </summary>
        private string GetLoadButtonText()
        {
            try
            {
                if (Album == null)
                    return "Load";
                var photos = Album?.Photos.Where(p => !p.Corrupted).Where(x => x.IsSelected).Count();
                return MaxSelectItems > 0 ? string.Format(SessionService.Lng.MauiApp.PhotosPage.ButtonLoadOf, photos, MaxSelectItems) : string.Format(SessionService.Lng.MauiApp.PhotosPage.ButtonLoad, photos);
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("PhotosPage.GetLoadButtonText -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Marks the page as disposed so each batch timer stops on its next tick, then disposes the
        /// semaphore and the cancellation source.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            loadThumbnailsSemaphore2?.Dispose();
            CancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Debug action whose icon is shown only when SessionService reports a beta domain, a beta
        /// version or debug mode. It gathers the load counters, the page flags and album photo
        /// statistics into a PtMpkLogger entry and sends it at Info level, with notifications
        /// before and after the send or on failure.
        /// </summary>
        public void SendDebugLog()
        {
            NotificationService.Notify(new NotificationMessage()
            {
                Severity = NotificationSeverity.Info,
                Summary = "Start send log",
                Detail = "Start send log",
                Duration = 3000,
            });

            try
            {
                var ptLogger = PtMpkLogger.Create("PhotoPage log", SessionService, nameof(this.SendDebugLog));
                var loadThumbnails = new PtLogItem("Load Job info");
                loadThumbnails.AddParam(nameof(loadThumbnailCurrentLoad), loadThumbnailCurrentLoad.ToString());
                loadThumbnails.AddParam(nameof(loadThumbnailMaxLoad), loadThumbnailMaxLoad.ToString());
                ptLogger.AddInnerItem(loadThumbnails);
                var page = new PtLogItem("Page info");
                page.AddParam(nameof(PrintsLeft), PrintsLeft.ToString());
                page.AddParam(nameof(IsInitialized), IsInitialized.ToString());
                page.AddParam(nameof(IsRefreshing), IsRefreshing.ToString());
                page.AddParam(nameof(Id), Id);
                page.AddParam(nameof(IdFull), IdFull);
                page.AddParam(nameof(ShowFullScreenView), ShowFullScreenView.ToString());
                page.AddParam(nameof(IsDisposed), IsDisposed.ToString());
                page.AddParam(nameof(IsObserverSet), IsObserverSet.ToString());
                page.AddParam(nameof(IsFullObserverSet), IsFullObserverSet.ToString());
                page.AddParam(nameof(LockClickEvent), LockClickEvent.ToString());
                ptLogger.AddInnerItem(page);
                var album = new PtLogItem("Album info");
                // Album statistics include how many photos have a URL, how many have a load in
                // progress, and how many are marked corrupted.
                if (Album != null)
                {
                    album.AddParam(nameof(Album.PhotosInAlbum), Album.PhotosInAlbum.ToString());
                    album.AddParam(nameof(Album.Name), Album.Name);
                    album.AddParam("Photos count", Album.Photos.Count().ToString());
                    album.AddParam("Photos with blob", Album.Photos.Where(x => !string.IsNullOrEmpty(x.BlobUrl)).Count().ToString());
                    album.AddParam("Photos current load blob", Album.Photos.Where(x => x.BlobCurrentLoad == true).Count().ToString());
                    album.AddParam("Photos corrupted", Album.Photos.Where(x => x.Corrupted == true).Count().ToString());
                    ptLogger.AddInnerItem(album);
                }
                else
                {
                    album.AddParam("Album is null", "Is null");
                }

                ptLogger.Send(level: PtLogLevel.Info);
                NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Info,
                    Summary = "Finish send log",
                    Detail = "Finish send log",
                    Duration = 3000,
                });
            }
            catch(Exception ex) 
            {
                SessionService.SendLogError("Photos page - debug log -> Unexpected exception", ex);
                NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Info,
                    Summary = "Unexpected exception send log",
                    Detail = "Unexpected exception send log",
                    Duration = 3000,
                });
            }
        }

        /// <summary>
        /// Renders a spinner until the first enumeration has finished and while a refresh is
        /// running. Otherwise it renders a header, the photo list for the current view, and a
        /// footer with the select-all and load buttons. Each list ends with a small sentinel div
        /// whose id, Id or IdFull, is the element the observers are registered on, so it must stay
        /// after the photo items.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!IsRefreshing && IsInitialized)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex flex-column justify-content-between ptl-page-photos");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "ptl-page-container");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "ptl-content-container " + (ShowFullScreenView ? "ptl-content-container-full" : ""));

                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "d-flex flex-row ptl-title justify-content-between");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "d-flex align-items-center");
                builder.OpenComponent<PtIcon>(10);
                builder.AddComponentParameter(11, "Class", "ptl-icon-back");
                builder.AddComponentParameter(12, "Src", PtMaterialIcons.ArrowBack);
                builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, () => OnBackButtonClick()));
                builder.CloseComponent();
                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", "ptl-album-title");
                builder.AddContent(16, Album?.Name);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "d-flex align-items-center");
                // The debug log icon appears only on a beta domain, a beta version or in debug
                // mode.
                if (SessionService.IsBetaDomain || SessionService.IsBetaVersion || SessionService.IsDebugMode)
                {
                    builder.OpenComponent<PtIcon>(19);
                    builder.AddComponentParameter(20, "Class", "ptl-icon-refresh");
                    builder.AddComponentParameter(21, "Src", PtMaterialIcons.bug_report);
                    builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, () => SendDebugLog()));
                    builder.CloseComponent();
                }
                builder.OpenComponent<PtIcon>(23);
                builder.AddComponentParameter(24, "Class", "ptl-icon-refresh");
                builder.AddComponentParameter(25, "Src", PtMaterialIcons.Refresh);
                // Refresh(true) forces a new enumeration of the album.
                builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, () => Refresh(true)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                if (ShowFullScreenView)
                {
                    builder.OpenElement(27, "div");
                    builder.AddAttribute(28, "class", "ptl-full-photo-list");
                    builder.OpenElement(29, "div");
                    builder.AddAttribute(30, "class", " d-flex flex-row ptl-gallery");
                    // Full-screen strip: each listed photo is a FullPhotoItem with id
                    // Full_{IndexInAlbum}, which is the target of ScrollToElementId.
                    for (int i = 0; i < Photos.Count; i++)
                    {
                        var item = Photos[i];
                        builder.OpenElement(31, "div");
                        builder.AddAttribute(32, "class", "ptl-item");
                        builder.OpenElement(33, "div");
                        // Adds the selected class when the photo's IndexInAlbum equals its
                        // position i in Photos.
                        builder.AddAttribute(34, "class", "ptl-item-container " + (item.IndexInAlbum == i ? "ptl-item-container-selected" : ""));
                        builder.OpenComponent<FullPhotoItem>(35);
                        builder.AddComponentParameter(36, "Id", $"Full_{item.IndexInAlbum}");
                        builder.AddComponentParameter(37, "Photo", item);
                        builder.AddComponentParameter(38, "OnCheckClick", EventCallback.Factory.Create(this, () => OnCheckClick(item)));
                        builder.AddComponentParameter(39, "OnImageClick", EventCallback.Factory.Create(this, () => OnEnableFullView(item, false)));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.OpenElement(40, "div");
                    builder.AddAttribute(41, "id", IdFull);
                    builder.AddAttribute(42, "class", "h-50");
                    builder.AddAttribute(43, "style", "width: 15px; margin-right: 15px;");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(44, "div");
                    builder.AddAttribute(45, "class", "container p-0 ");
                    builder.OpenElement(46, "div");
                    builder.AddAttribute(47, "class", "row justify-content-start ptl-photos-list");
                    // Thumbnail grid, with ids of the form Thumb_{IndexInAlbum}.
                    for (int i = 0; i < Photos.Count; i++)
                    {
                        var item = Photos[i];
                        builder.OpenComponent<PhotoItem>(48);
                        builder.AddComponentParameter(49, "Id", $"Thumb_{item.IndexInAlbum}");
                        builder.AddComponentParameter(50, "Photo", item);
                        builder.AddComponentParameter(51, "OnCheckClick", EventCallback.Factory.Create(this, () => OnCheckClick(item)));
                        builder.AddComponentParameter(52, "OnImageClick", EventCallback.Factory.Create(this, () => OnEnableFullView(item, false)));
                        builder.CloseComponent();
                    }
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "id", Id);
                    builder.AddAttribute(55, "class", "w-100");
                    builder.AddAttribute(56, "style", "height: 15px;");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "ptg-footer ptl-bottom ptl-buttons");
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "container");
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "row");
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "col-12");
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "d-flex flex-row flex-wrap align-items-center justify-content-between");

                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "d-flex flex-column");
                builder.OpenComponent<MpkButtonSimple>(69);
                builder.AddComponentParameter(70, "IconPt", (PtMaterialIcons?)GetAllClickIcon());
                builder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create(this, OnAllClick));
                builder.AddComponentParameter(72, "Text", GetAllClickText());
                builder.AddComponentParameter(73, "Class", " mx-2");
                builder.AddComponentParameter(74, "UseDefaultStyle", false);
                builder.AddComponentParameter(75, "IsLinkButton", true);
                builder.AddComponentParameter(76, "LinkButtonVerticalOnMobile", true);
                builder.AddComponentParameter(77, "Style", "color: black;");
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "class", "d-flex flex-row align-items-center");
                builder.OpenComponent<MpkButton>(80);
                builder.AddComponentParameter(81, "Text", GetLoadButtonText());
                builder.AddComponentParameter(82, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                // The load button invokes OnPhotosSelected and stays disabled until at least one
                // non-corrupted photo is selected.
                builder.AddComponentParameter(83, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnPhotosSelected));
                builder.AddComponentParameter(84, "Disabled", !IsAnySelected());
                builder.AddComponentParameter(85, "Class", "ptl-load-button");
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                return;
            }

            // Spinner shown while IsRefreshing is set or before enumerateFinished has set
            // IsInitialized.
            builder.OpenComponent<MpkSpinner>(86);
            builder.AddComponentParameter(87, "Mode", MpkSpinner.Modes.Center);
            builder.CloseComponent();
        }
    }
}

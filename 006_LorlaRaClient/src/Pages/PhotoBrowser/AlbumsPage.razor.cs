/*
 * Shows the device's photo albums as a Blazor component, either as the routed "/Albums" page or as
 * a modal picker that reports the chosen album index to its parent. Loading begins in
 * OnInitializedAsync in modal mode and in OnParametersSetAsync otherwise. Refresh initializes the
 * shared Gallery and starts album enumeration, and EnumerateFinished marks the page initialized on
 * the main thread. PrepareBlobUrl then starts a timer-driven job that runs at most three
 * SetPhotoBlobUrl calls at once, each turning an album's representative photo into a browser URL
 * through JS interop and caching it in SessionService. BuildRenderTree shows a spinner until
 * loading ends, then either the album list or an empty-gallery message with refresh and settings
 * actions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Maui.ApplicationModel;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using Microsoft.JSInterop;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Texts;
using System.Collections.ObjectModel;
using System.Diagnostics.Metrics;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Devices;
using System.Timers;

namespace LorlaRa.Client.Pages.PhotoBrowser;

[Route("/Albums")]
public class AlbumsPage : ComponentBase, IDisposable
{
    /// <summary>
    /// Added as a valueless attribute on every element this component renders, so CSS selectors
    /// scoped to this component match its markup.
    /// </summary>
    private const string CssScope = "b-zyf3en5c73";

    /// <summary>
    /// While false, BuildRenderTree renders only the spinner, and OpenAlbum ignores clicks.
    /// </summary>
    public bool IsInitialized { get; set; }
    /// <summary>
    /// Set by ForceRefresh and cleared by EnumerateFinished; while true, only the spinner is
    /// rendered.
    /// </summary>
    public bool IsRefreshing { get; set; }
    /// <summary>
    /// Guards PrepareBlobUrl against re-entry and hides the refresh icon in the title while set.
    /// </summary>
    public bool IsPrepareBlobs { get; set; }

    /// <summary>
    /// Set by OnRefreshGallery so the next Refresh calls Gallery.Initialize again even when the
    /// gallery is already initialized; Refresh clears it before initializing.
    /// </summary>
    private bool ForceGalleryReinitializeAfterPermissionCheck { get; set; }
    /// <summary>
    /// When true, an empty-gallery message replaces the album list and the title's refresh icon is
    /// hidden.
    /// </summary>
    private bool ShowNoPhotosMessage { get; set; }


    [Inject] protected IJSRuntime JsRuntime { get; set; }
    [Inject] protected NavigationManager navigationManager { get; set; }
    [Inject] protected SessionService SessionService { get; set; }

    [Parameter] public bool IsModalView { get; set; }
    [Parameter] public EventCallback<int> OnAlbumSelected { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }

    /// <summary>
    /// Reads the live collection from the Gallery singleton rather than a copy, so ForceRefresh
    /// clearing Gallery's albums also empties this list.
    /// </summary>
    public ObservableCollection<Album> AlbumsList
    {
        get { return Gallery.Instance.Albums; }
    }

    /// <summary>
    /// Set only by Dispose; each thumbnail timer checks it on every tick and stops itself once it
    /// is true.
    /// </summary>
    private bool IsDisposed { get; set; }

    /// <summary>
    /// In modal mode albums load once, here; in page mode they load in OnParametersSetAsync, which
    /// also runs after initialization and again whenever parameters change. Both paths log and
    /// rethrow failures.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            if (IsModalView)
            {
                await Refresh();
            }

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.OnInitializedAsync -> throw an unexpected exception.", e, nameof(OnInitializedAsync));
            throw;
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            if (IsModalView == false)
            {
                await Refresh();
            }

            await base.OnParametersSetAsync();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.OnParametersSetAsync -> throw an unexpected exception.", e, nameof(OnParametersSetAsync));
            throw;
        }
    }

    /// <summary>
    /// Switches to the spinner first; the 2 ms delay yields so that render can happen before
    /// enumeration starts. IsRefreshing is reset only when EnumerateFinished runs.
    /// </summary>
    private async Task ForceRefresh()
    {
        IsRefreshing = true;
        StateHasChanged();
        await Task.Delay(2);

        if (Gallery.IsInitialized == false)
        {
            await Refresh();
        }
        else
        {
            // Clearing before re-enumerating keeps albums from the previous enumeration out of the
            // new result.
            Gallery.Instance?.Albums.Clear();
            Gallery.Instance?.EnumerateAlbums(EnumerateFinished);
        }
    }

    /// <summary>
    /// Either initializes the gallery and starts enumeration, which completes later through
    /// EnumerateFinished, or reuses albums already enumerated. An empty collection shows the
    /// no-photos message; otherwise the order is refreshed and thumbnail loading starts without
    /// being awaited, and the page is marked initialized straight away.
    /// </summary>
    private async Task Refresh()
    {
        try
        {
            if (Gallery.IsInitialized == false || ForceGalleryReinitializeAfterPermissionCheck)
            {
                ForceGalleryReinitializeAfterPermissionCheck = false;
                Gallery.Initialize();
                Gallery.Instance?.EnumerateAlbums(EnumerateFinished);
            }
            else
            {
                if (Gallery.Instance?.Albums.Count == 0)
                {
                    ShowNoPhotosMessage = true;
                }
                else
                {
                    Gallery.Instance?.RefreshOrderOfAlbums();
                    _ = PrepareBlobUrl();
                }

                IsInitialized = true;
                StateHasChanged();
            }
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.Refresh -> throw an unexpected exception.", e, nameof(Refresh));
            throw;
        }
    }

    /// <summary>
    /// Passed as the completion callback to EnumerateAlbums. Its body is posted to the main thread
    /// so the flag updates and StateHasChanged run there. This is the only place IsRefreshing
    /// returns to false after ForceRefresh.
    /// </summary>
    private async void EnumerateFinished()
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if(Gallery.Instance?.Albums.Count == 0)
                {
                    ShowNoPhotosMessage = true;
                }
                else
                {
                    ShowNoPhotosMessage = false;
                    Gallery.Instance?.RefreshOrderOfAlbums();
                    _ = PrepareBlobUrl();
                }

                IsInitialized = true;
                IsRefreshing = false;
                await Task.Delay(2);
                StateHasChanged();
            });
        }
        catch (Exception e)
        {
            IsRefreshing = false;
            StateHasChanged();
            await Task.Delay(2);
            SessionService.SendLogError("AlbumsPage.EnumerateFinished -> throw an unexpected exception.", e, nameof(EnumerateFinished));
            throw;
        }
    }

    /// <summary>
    /// SetPhotosJob only starts a timer and returns, so the finally clears IsPrepareBlobs right
    /// after loading starts, not when all thumbnails are done. The guard therefore stops only
    /// overlapping starts, while the timer keeps loading in the background.
    /// </summary>
    private async Task PrepareBlobUrl()
    {
        if (IsPrepareBlobs) return;

        IsPrepareBlobs = true;

        StateHasChanged();

        try
        {
            SetPhotosJob(AlbumsList);
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.PrepareBlobUrl -> throw an unexpected exception.", e, nameof(PrepareBlobUrl));
        }
        finally
        {
            IsPrepareBlobs = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Checked on each timer tick; once cancellation is requested, the tick stops its timer and
    /// re-renders.
    /// </summary>
    private System.Threading.CancellationTokenSource CancellationTokenSource { get; set; } = new();
    /// <summary>
    /// Held only while SetPhotosItemJob takes its snapshot of albums still waiting for a thumbnail.
    /// </summary>
    private SemaphoreSlim loadThumbnailsSemaphore2 = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Number of SetPhotoBlobUrl loads in flight. It is changed with Interlocked because timer
    /// ticks and task continuations update it from different threads.
    /// </summary>
    private int loadThumbnailCurrentLoad = 0;
    /// <summary>
    /// 0.3 s, used both as the timer interval (300 ms) and as the minimum gap between accepted
    /// ticks.
    /// </summary>
    private TimeSpan loadThumbnailTimerSpan2 = TimeSpan.FromSeconds(0.3);
    /// <summary>
    /// Upper bound on concurrent thumbnail loads that SetPhotosItemJob enforces.
    /// </summary>
    private int loadThumbnailMaxLoad = 3;

    /// <summary>
    /// The timer and the time of the last accepted tick are locals captured by the Elapsed handler,
    /// so each call owns its own timer. Each tick tops up loading to three concurrent items; the
    /// extra direct call at the end starts work without waiting 300 ms for the first tick. The
    /// timer is stopped when SetPhotosItemJob finds nothing left to load, on cancellation, or once
    /// IsDisposed is set.
    /// </summary>
    private void SetPhotosJob(ObservableCollection<Album> albums)
    {
        System.Timers.Timer loadThumbnailsTimer = null;
        DateTime? loadThumbnailTimerLast2 = null;

        try
        {
            loadThumbnailsTimer = new System.Timers.Timer() { Interval = loadThumbnailTimerSpan2.TotalMilliseconds };
            loadThumbnailsTimer.Elapsed += async (object? sender, ElapsedEventArgs? e) =>
            {
                if (IsDisposed)
                {
                    loadThumbnailsTimer.Stop();
                    return;
                }

                // Drops ticks that arrive early: if the last accepted tick was at 10.000 s, a tick
                // at 10.299 s is skipped and one at 10.300 s is accepted.
                if (loadThumbnailTimerLast2 == null || loadThumbnailTimerLast2.Value.Add(loadThumbnailTimerSpan2) <= e.SignalTime)
                {
                    if (!CancellationTokenSource.IsCancellationRequested)
                    {
                        loadThumbnailTimerLast2 = e.SignalTime;

                        if (loadThumbnailCurrentLoad < loadThumbnailMaxLoad)
                        {
                            // Not awaited, so the handler returns at once and the next tick is
                            // never held up by a load.
                            SetPhotosItemJob(albums, loadThumbnailsTimer);
                        }
                    }
                    else
                    {
                        loadThumbnailsTimer.Stop();
                        await InvokeAsync(StateHasChanged);
                    }
                }
            };
            loadThumbnailsTimer.Start();

            SetPhotosItemJob(albums, loadThumbnailsTimer);
        }
        catch
        {
            loadThumbnailsTimer?.Stop();
        }
    }

    /// <summary>
    /// Snapshots the albums whose representative photo has no BlobUrl and is not already loading.
    /// If none remain, it stops the timer, which ends the job. Otherwise it claims load slots: with
    /// 10 pending albums and a counter of 0, i=0..2 raise the counter to 1, 2, 3; at i=3 it reaches
    /// 4, is put back to 3, and the loop stops. Each finished load frees a slot and calls this
    /// method again, so loading chains until the snapshot is empty.
    /// </summary>
    public async Task SetPhotosItemJob(ObservableCollection<Album> albums, System.Timers.Timer loadThumbnailsTimer)
    {
        if (loadThumbnailCurrentLoad >= loadThumbnailMaxLoad)
        {
            return;
        }

        await loadThumbnailsSemaphore2.WaitAsync();

        var albumsToLoad = albums.Where(x => string.IsNullOrEmpty(x.RepresentativePhoto.BlobUrl) && x.RepresentativePhoto.BlobCurrentLoad == false).ToList();

        loadThumbnailsSemaphore2.Release();

        var itemCount = albumsToLoad.Count;

        if (itemCount == 0)
        {
            loadThumbnailsTimer.Stop();
            await InvokeAsync(StateHasChanged);
            return;
        }

        for (int i = 0; i < itemCount; i++)
        {
            if (System.Threading.Interlocked.Increment(ref loadThumbnailCurrentLoad) > loadThumbnailMaxLoad)
            {
                System.Threading.Interlocked.Decrement(ref loadThumbnailCurrentLoad);
                break;
            }

            var itemToLoad = albumsToLoad[i];
            // Marked before the task starts so the next snapshot, from a tick or a continuation,
            // skips this photo instead of loading it twice.
            itemToLoad.RepresentativePhoto.BlobCurrentLoad = true;

            _ = Task.Run(async () =>
            {
                await SetPhotoBlobUrl(itemToLoad.RepresentativePhoto);
            })
            .ContinueWith(async (Task taskResult) =>
            {
                // Runs whether the load succeeded or threw, so a failed load still returns its
                // slot.
                System.Threading.Interlocked.Decrement(ref loadThumbnailCurrentLoad);
                await InvokeAsync(StateHasChanged);
                SetPhotosItemJob(albums, loadThumbnailsTimer);
            });
        }
    }

    /// <summary>
    /// The cache key joins path, name and modified date, so a photo changed since it was cached
    /// gets a new key and is loaded again. On a cache hit the stored URL is reused. Otherwise the
    /// image is read through ImageReadStream and converted to a URL by a JS function. When
    /// Initialize fails, the photo is marked corrupted and BlobCurrentLoad stays true, so
    /// SetPhotosItemJob never picks it up again.
    /// </summary>
    private async Task SetPhotoBlobUrl(Photo photo)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(photo.BlobUrl))
            {
                if (SessionService.CacheNativePhotoWithUrl.TryGetValue($"{photo.Path}_{photo.Name}_{photo.ModifiedDate}", out string blobUrl) == true)
                {
                    photo.BlobUrl = blobUrl;
                    photo.BlobCurrentLoad = false;
                }
                else
                {
                    ImageReadStream imageStream = new ImageReadStream();

                    try
                    {
                        if (Gallery.Instance == null)
                        {
                            SessionService.SendLogError("AlbumsPage.SetPhotoBlobUrl -> Gallery.Instance == null", null, nameof(SetPhotoBlobUrl));
                        }

                        if (imageStream.Initialize(photo, Gallery.Instance, true) == true)
                        {
                            string url = "";

                            try
                            {
                                byte[] bytes = new byte[imageStream.Length];

                                imageStream.Seek(0, System.IO.SeekOrigin.Begin);
                                // The whole image is read into one array and sent to JS as base64,
                                // which returns the URL.
                                await imageStream.ReadAsync(bytes, 0, bytes.Length);
                                string base64image = Convert.ToBase64String(bytes, 0, bytes.Length);
                                url = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrlFromBase64", base64image);
                            }
                            catch (Exception e)
                            {
                                // Fallback when the base64 path throws: the stream is rewound and
                                // handed to JS by reference, so JS reads it directly; the using
                                // disposes the reference when the catch block ends.
                                imageStream.Seek(0, System.IO.SeekOrigin.Begin);

                                using var dotnetImageStream = new DotNetStreamReference((System.IO.Stream)imageStream);

                                url = await JsRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrl", dotnetImageStream);
                            }
                          
                            photo.BlobUrl = url;
                            photo.BlobCurrentLoad = false;
                            photo.ErrorCnt = 0;

                            if (photo.Corrupted == true)
                            {
                                photo.IsSelected = false;
                            }

                            // TryAdd keeps whichever URL was stored first if two loads finish with
                            // the same key.
                            SessionService.CacheNativePhotoWithUrl.TryAdd($"{photo.Path}_{photo.Name}_{photo.ModifiedDate}", photo.BlobUrl);
                        }
                        else
                        {
                            photo.Corrupted = true;
                            photo.IsSelected = false;
                            photo.CachePath = "";
                        }
                    }
                    finally
                    {
                        if (imageStream != null)
                        {
                            await imageStream.DisposeAsync();
                        }
                    }
                }
            }

            await InvokeAsync(StateHasChanged);
        }
        catch (Exception e)
        {
            // Retries after 300 ms while ErrorCnt is 0, 1 or 2, which gives four attempts in
            // total. When the fourth attempt fails, ErrorCnt is 3, so the last branch logs the
            // error. Photos already marked corrupted are neither retried nor logged.
            if (photo?.Corrupted == false && photo?.ErrorCnt < 3)
            {
                photo.ErrorCnt++;
                await Task.Delay(300);
                await SetPhotoBlobUrl(photo);
            }
            else if (photo == null)
            {
                SessionService.SendLogError("AlbumsPage.SetPhotoBlobUrl -> throw an unexpected exception. (Photo == null)", e, nameof(SetPhotoBlobUrl));
            }
            else if (photo.Corrupted == false)
            {
                SessionService.SendLogError("AlbumsPage.SetPhotoBlobUrl -> throw an unexpected exception. (Photo.Corrupted == false)", e, nameof(SetPhotoBlobUrl));
            }
        }
    }

    /// <summary>
    /// Clicks before initialization are ignored. A page opens "/Photos/{IndexOnList}", while a
    /// modal passes the same index to its parent through OnAlbumSelected.
    /// </summary>
    private async Task OpenAlbum(Album item)
    {
        try
        {
            if (!IsInitialized)
            {
                return;
            }
            else if (!IsModalView)
            {
                navigationManager.NavigateTo($"/Photos/{item.IndexOnList}", false, false);
            }
            else
            {
                await OnAlbumSelected.InvokeAsync(item.IndexOnList);
            }
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.OpenAlbum -> throw an unexpected exception.", e, nameof(OpenAlbum));
            throw;
        }
    }

    /// <summary>
    /// Bound to the refresh buttons of both empty-gallery messages. It returns to the spinner and
    /// forces Refresh to re-initialize the gallery, so albums made visible since the last load are
    /// enumerated. Refresh is started without being awaited.
    /// </summary>
    private void OnRefreshGallery()
    {
        try
        {
            IsInitialized = false;
            ForceGalleryReinitializeAfterPermissionCheck = true;
            StateHasChanged();
            Refresh();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.OnRefreshGallery -> throw an unexpected exception.", e, nameof(OnRefreshGallery));
            throw;
        }
    }

    /// <summary>
    /// Opens this app's page in the operating system settings through MAUI AppInfo, from the
    /// Android access message.
    /// </summary>
    private void OnGoToSettings()
    {
        try
        {
            AppInfo.ShowSettingsUI();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AlbumsPage.OnGoToSettings -> throw an unexpected exception.", e, nameof(OnGoToSettings));
            throw;
        }
    }

    /// <summary>
    /// Running timers notice IsDisposed on their next tick and stop.
    /// </summary>
    public void Dispose()
    {
        IsDisposed = true;
        loadThumbnailsSemaphore2.Dispose();
        CancellationTokenSource.Dispose();
    }

    /// <summary>
    /// Sequence numbers are fixed literals per call site, as Blazor's diffing requires. The shell
    /// uses 0–10 and each render helper has its own range (20–40, 50–76, 80–95, 100–106), so the
    /// ranges never overlap.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsRefreshing || !IsInitialized)
        {
            builder.OpenComponent<MpkSpinner>(0);
            builder.AddComponentParameter(1, "Mode", MpkSpinner.Modes.Center);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-column justify-content-between ptl-page-albums");
        builder.AddAttribute(4, CssScope);
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "ptg-page-container ptl-page-container");
        builder.AddAttribute(7, CssScope);
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "container p-0 ptl-content-container");
        builder.AddAttribute(10, CssScope);

        RenderTitle(builder);

        if (ShowNoPhotosMessage)
        {
            // On Android with major version 13 or higher, an empty gallery shows the access
            // message with a settings button instead of the plain no-photos message.
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major >= 13)
            {
                RenderAndroidAccessMessage(builder);
            }
            else
            {
                RenderNoPhotosMessage(builder);
            }
        }
        else
        {
            RenderAlbumList(builder);
        }

        // These three calls close the three div elements opened at the top of the shell.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderTitle(RenderTreeBuilder builder)
    {
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "d-flex flex-row ptl-title justify-content-between");
        builder.AddAttribute(22, CssScope);

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "d-flex align-items-center");
        builder.AddAttribute(25, CssScope);
        builder.OpenComponent<PtIcon>(26);
        builder.AddComponentParameter(27, "Class", "ptl-icon-back");
        builder.AddComponentParameter(28, "Src", PtMaterialIcons.ArrowBack);
        // Wraps the parent's OnClose so the back icon forwards the click to it.
        builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, OnClose));
        builder.CloseComponent();
        builder.OpenElement(30, "span");
        builder.AddAttribute(31, "class", "ptl-album-title");
        builder.AddAttribute(32, CssScope);
        builder.AddContent(33, SessionService.Lng.MauiApp.PhotosPage.GalleryTitle);
        builder.CloseElement();
        builder.CloseElement();

        // The refresh icon appears only when the gallery is initialized, no thumbnail job is
        // starting, and the list is shown.
        if (Gallery.IsInitialized && !IsPrepareBlobs && !ShowNoPhotosMessage)
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex align-items-center");
            builder.AddAttribute(36, CssScope);
            builder.OpenComponent<PtIcon>(37);
            builder.AddComponentParameter(38, "Class", "ptl-icon-refresh");
            builder.AddComponentParameter(39, "Src", PtMaterialIcons.Refresh);
            builder.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create(this, ForceRefresh));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderAndroidAccessMessage(RenderTreeBuilder builder)
    {
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "d-flex flex-column w-100 h-100 justify-content-between align-items-center ptl-album-message");
        builder.AddAttribute(52, CssScope);

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "d-flex flex-column w-100 h-100 justify-content-center align-items-center");
        builder.AddAttribute(55, CssScope);
        builder.OpenComponent<PtIcon>(56);
        builder.AddComponentParameter(57, "Src", PtMaterialIcons.PhotoLibrary);
        builder.AddComponentParameter(58, "Class", "ptl-icon-gallery");
        builder.CloseComponent();
        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "ptl-album-message-text");
        builder.AddAttribute(61, CssScope);
        builder.AddContent(62, SessionService.Lng.MauiApp.WelcomePage.PhotosAndroidAccessMessage.ToSolutionText(AppEnvironment.Brand));
        builder.CloseElement();
        builder.OpenComponent<MpkButton>(63);
        builder.AddComponentParameter(64, "Class", "ptl-album-message-button ptl-album-message-button-settings");
        builder.AddComponentParameter(65, "IconPt", PtMaterialIcons.Settings);
        builder.AddComponentParameter(66, "Text", SessionService.Lng.MauiApp.Buttons.Settings);
        builder.AddComponentParameter(67, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnGoToSettings));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "d-flex flex-row");
        builder.AddAttribute(70, CssScope);
        builder.OpenComponent<MpkButton>(71);
        builder.AddComponentParameter(72, "Class", "ptl-album-message-button");
        builder.AddComponentParameter(73, "IconPt", PtMaterialIcons.Refresh);
        builder.AddComponentParameter(74, "ButtonType", MpkButtonType.Additional);
        builder.AddComponentParameter(75, "Text", SessionService.Lng.MauiApp.Buttons.Refresh);
        builder.AddComponentParameter(76, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefreshGallery));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderNoPhotosMessage(RenderTreeBuilder builder)
    {
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "d-flex flex-column w-100 h-100 justify-content-center align-items-center ptl-album-message");
        builder.AddAttribute(82, CssScope);
        builder.OpenComponent<PtIcon>(83);
        builder.AddComponentParameter(84, "Src", PtMaterialIcons.PhotoLibrary);
        builder.AddComponentParameter(85, "Class", "ptl-icon-gallery");
        builder.CloseComponent();
        builder.OpenElement(86, "div");
        builder.AddAttribute(87, "class", "ptl-album-message-text");
        builder.AddAttribute(88, CssScope);
        builder.AddContent(89, SessionService.Lng.MauiApp.PhotosPage.NoPhotosInGallery);
        builder.CloseElement();
        builder.OpenComponent<MpkButton>(90);
        builder.AddComponentParameter(91, "Class", "ptl-album-message-button");
        builder.AddComponentParameter(92, "IconPt", PtMaterialIcons.Refresh);
        builder.AddComponentParameter(93, "ButtonType", MpkButtonType.Additional);
        builder.AddComponentParameter(94, "Text", SessionService.Lng.MauiApp.Buttons.Refresh);
        builder.AddComponentParameter(95, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefreshGallery));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderAlbumList(RenderTreeBuilder builder)
    {
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "row justify-content-start pl-1 pr-1 m-1 mt-3 ptl-album-list");
        builder.AddAttribute(102, "style", "background-color: transparent;");
        builder.AddAttribute(103, CssScope);

        // Every album reuses sequence numbers 104–106, as loops in Blazor do. Each lambda captures
        // its own iteration's item, so every AlbumItem opens its own album.
        foreach (var item in AlbumsList)
        {
            builder.OpenComponent<AlbumItem>(104);
            builder.AddComponentParameter(105, "Album", item);
            builder.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create(this, () => OpenAlbum(item)));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}

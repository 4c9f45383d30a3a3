/*
 * Runs the shared photo-editor page flow. It takes files from a browser input or a native gallery,
 * makes thumbnails, uploads the originals to Azure Blob Storage, starts server processing and
 * manages modals tied to the URL, while product-specific steps stay abstract. StartMultiUpload
 * hands a selection to PrepareWebUpload or PrepareNativeUpload. LoadThumbnails and UploadPhotos
 * each run a timer that starts a bounded number of background jobs, and loadThumbnailsFinished
 * limits upload concurrency. All jobs read the item states in EditorData.Items and the page
 * CancellationTokenSource. UploadFinish settles the UI state, persists EditorData and sends the
 * upload log, and each modal pushes a URL postfix that PtOnParametersSetAsync maps back onto
 * CurrentModal.
 */
using System.Net;
using Azure;
using Azure.Storage;
using Azure.Storage.Blobs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using DorroLor.Communication;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Editors.Components;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NodaTime.Extensions;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using Radzen;
using Logger = LorlaRa.Client.Helpers.Logger;

#pragma warning disable CS8618

namespace LorlaRa.Client.Pages.Editors;

/// <summary>
/// T is the concrete page type. It appears in every error log text, and
/// OnNativeModalPhotoSelectUpload compares it with StandardEditorPrintsPage to choose the prints
/// upload path over the generic multi upload.
/// </summary>
public abstract class StandardEditorBasePage<T> : StandardEditorBasePage
    where T : StandardEditorBasePage
{
    [Inject] protected FileApiService FileApiService { get; set; }

    /// <summary>
    /// Not injected: OnInitialized builds it from FileApiService and JsRuntime, so it stays null
    /// until that has run, and every upload path passes it on.
    /// </summary>
    protected FileApiJavaScriptService FileApiJavaScriptService { get; set; }

    [Inject] private ProductApiService ProductApiService { get; set; }

    [Inject] public Editors2JsService EditorsJsService { get; set; }

    /// <summary>
    /// Route value used to build the product URL in GoBack. PtOnInitializedAsync sets it to null
    /// when no product with this friendly id is found in the session.
    /// </summary>
    [Parameter] public int? ProductFriendlyId { get; set; }

    /// <summary>
    /// Passed to the web thumbnail and JavaScript upload calls, which read the selected browser
    /// files through this InputFile reference.
    /// </summary>
    protected InputFile refFileInput;

    /// <summary>
    /// Starts at the environment default; PtOnInitializedAsync adds an extra allowance for Pro
    /// edition shops before any upload runs.
    /// </summary>
    protected int MaxFileSize { get; set; } = AppEnvironment.UploadFileMaxSize;

    protected int MaxFilesToSend { get; set; } = AppEnvironment.UploadFileLimit;

    protected int ThumbnailMaxSize { get; set; } = 512;

    /// <summary>
    /// At most 2 parallel thumbnail jobs on a mobile device and 5 otherwise. A null IsMobileDevice
    /// falls to false through the ?? and so counts as desktop.
    /// </summary>
    protected int MaxSimultaneouslyLoadThumbnails => AppEnvironment.IsMobileDevice ?? false ? 2 : 5;

    /// <summary>
    /// Mobile devices get 3 parallel uploads, iOS MAUI included, since both inner branches give 3.
    /// Desktop, or an unknown device type (null), gets 5.
    /// </summary>
    protected int MaxSimultaneouslyUploadFiles =>
        AppEnvironment.IsMobileDevice ?? false
            ? AppEnvironment.IsMobileMauiiOS()
                ? 3
                : 3
            : 5;

    protected int FilesToUploadWithView => 50;

    /// <summary>
    /// Key of this page's JavaScript cropper observer: PtOnAfterRenderAsync registers it with
    /// Cropper2PtPageFunctions.Init and DisposeAsync removes it with
    /// Cropper2PtPageFunctions.Remove.
    /// </summary>
    protected Guid UId { get; set; } = Guid.NewGuid();

    protected float ImageQuality = 0.8f;

    /// <summary>
    /// Created in OnInitialized and handed to the JavaScript cropper observer, which can then call
    /// back into JsCallerRefreshAllCroppers.
    /// </summary>
    protected DotNetObjectReference<StandardEditorBasePage<T>> dotNetReference { get; set; }

    private bool IsPageCropperObserverInitialized { get; set; }

    /// <summary>
    /// Turned false by the session, data, shop or product checks. When it is still false at the end
    /// of PtOnInitializedAsync the page redirects away, and both parameter-set handlers return
    /// early.
    /// </summary>
    private bool CanStartEditor { get; set; } = true;

    /// <summary>
    /// Read from JavaScript during initialization. While false, also when that call throws,
    /// UploadPhotosJob sends every file through the .NET blob client path instead of the JavaScript
    /// upload.
    /// </summary>
    private bool isAzureStorageJsEnabled;

    /// <summary>
    /// Chooses which storage access UploadPhotos prepares before the upload timer starts: only a
    /// SAS token (JavaScript) or the container client as well (DotNet).
    /// </summary>
    public StandardEditorBasePage.UploadTypes UploadType { get; set; } = StandardEditorBasePage.UploadTypes.JavaScript;

    /// <summary>
    /// Shared by GetSasToken, GetBlob and the JavaScript upload path. UploadFinish and the error
    /// paths set it to null so that the next request fetches a fresh token.
    /// </summary>
    protected GetSasTokenResponse AzureSasToken { get; set; }
    protected BlobContainerClient BlobContainerClient { get; set; }

    protected Dictionary<string, object> InputAttributes { get; set; } = new();
    protected Dictionary<string, object> LabelAttributes { get; set; } = new();

    /// <summary>
    /// Serializes GetBlob so that concurrent upload jobs create the SAS token and the container
    /// client only once. The retry paths release it before they recurse.
    /// </summary>
    private SemaphoreSlim GetBlobSemaphore { get; set; } = new(1, 1);

    /// <summary>
    /// Serializes GetSasToken for the same reason: without it, parallel callers could each request
    /// a token from FileApiService.
    /// </summary>
    private SemaphoreSlim GetAzureSasTokenSemaphore { get; set; } = new(1, 1);

    protected LastUploadSources LastUploadSource { get; set; } = LastUploadSources.WebInput;

    protected StandardEditorBasePage.State CurrentState { get; set; } = StandardEditorBasePage.State.Prepare;

    protected MpkProduct ProductShop { get; set; }

    protected string BaseEditorUrl { get; set; }

    /// <summary>
    /// Without a loaded product the plain Crop option applies. On a mobile device or in MAUI the
    /// product's mobile crop options are used; otherwise its normal crop options.
    /// </summary>
    public CropOptions CropOptions
    {
        get
        {
            if (ProductShop == null) return CropOptions.Crop;
            return AppEnvironment.IsMobileDevice == true
                   || AppEnvironment.IsMobileMaui()
                ? ProductShop.CropOptionsForMobile
                : ProductShop.CropOptions;
        }
    }

    protected Pages.PhotoBrowser.PhotosPage PhotosPage { get; set; }

    protected EditorStandard EditorData { get; set; }

    public Components.UsePhotoPresenter UsePhotoPresenter { get; set; }

    protected bool IsDisposed { get; set; }

    protected bool IsPreparing { get; set; }

    protected bool IsBusy { get; set; }

    protected bool IsOrderAddToBasket { get; set; }

    protected bool AdvancedLogging { get; set; }

    protected StandardEditorPhotoOptionsPresenter.EditorOption CurrentOption { get; set; }

    protected List<OptionItem> CurrentDataUsedOptions { get; set; }

    protected string CurrentDataPriceText { get; set; }

    protected string CurrentDataItemsCountText { get; set; }

    protected bool AddToBasketRequested { get; set; }

    protected bool IsModalManageAllActive { get; set; }

    #region Abstract members

    protected abstract Task RefreshInfo();

    protected abstract Task RefreshChildRequest();

    protected abstract bool IsCurrentManageItemAvailable();

    protected abstract void HideFileInfoModal();

    protected abstract void ShowFileInfoModal();

    protected abstract Task AddToBasketClick(bool isAfterExceptionTry = false, bool redirectToBasket = true);

    protected abstract Task TryAgainUpload();

    protected abstract ValueTask PrepareWebUpload(bool isTryAgain = false);

    protected abstract Task PrepareNativeUpload(bool isTryAgain = false);

    #endregion

    #region RefreshUi

    /// <summary>
    /// An async void helper, so callers cannot await it or observe its exceptions. It only queues a
    /// render on the component's dispatcher.
    /// </summary>
    protected async void RefreshUi() =>
        await InvokeAsync(StateHasChanged);

    /// <summary>
    /// Does nothing when the state is unchanged. On a change it renders twice, 2 ms and then 10 ms
    /// later, so the new state also reaches markup that updates after the first render.
    /// </summary>
    protected virtual async Task ManageUiState(StandardEditorBasePage.State state)
    {
        if (CurrentState != state)
        {
            BaseLogConsole($"Change UI state: {state}");
            CurrentState = state;
            await Task.Delay(2);
            await InvokeAsync(StateHasChanged);
            await Task.Delay(10);
            await InvokeAsync(StateHasChanged);
        }
    }

    #endregion

    #region GoBack

    /// <summary>
    /// Used when back button is visible on editor
    /// </summary>
    protected async Task GoBack()
    {
        // Cancelling the page token first makes both upload timers and all running jobs stop at
        // their next cancellation check. IsRefreshing then blocks a second back tap from
        // navigating twice.
        CancellationTokenSource.Cancel(true);
        if (IsRefreshing) return;
        IsRefreshing = true;

        // Set editor item's to canceled
        if (EditorData != null && EditorData.EditorTypes != EditorTypes.AdvanceEditor)
        {
            // Items of the Advance editor are left untouched; the other editors' items are flagged
            // as disposed so their own pending work ends.
            for (int i = 0; i < EditorData.Items.Count; i++)
            {
                EditorData.Items[i].IsDisposed = true;
            }
        }

        // Refresh UI and wait for any changes (to update SessionClientModel)
        await InvokeAsync(StateHasChanged);
        // The render and the short delay give the flagged items time to update the session model
        // before the page navigates away.
        await Task.Delay(2);

        // If the product page is in the navigation history, the page goes back to it. Otherwise,
        // for example when the editor was opened directly, it navigates forward to the product URL
        // under the current shop route.
        if (NavigationService.CanBackNavigateTo($"/p/{ProductFriendlyId}"))
        {
            // We are back to product page
            await NavigationService.NativeBack("StandardEditorBasePage.GoBack_1");
        }
        else
        {
            // We are not back to product page, so this is first page (Can happens on direct entry to editor)
            var shopRoute = this.GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString());
            NavigationService.NavigateTo($"{shopRoute}p/{ProductFriendlyId}", "StandardEditorBasePage.GoBack_2", false, true);
        }
    }

    #endregion

    #region BaseLogConsole

    /// <summary>
    /// Writes only on a beta domain, in session debug mode or in a debug build, so release users
    /// get no debug log. A given stopwatch appends its elapsed time to the message.
    /// </summary>
    protected void BaseLogConsole(string message, System.Diagnostics.Stopwatch? stopwatch = null)
    {
        if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
        {
            Logger.LogDebug(message + " " + (stopwatch != null ? $"(Elapsed: {stopwatch.Elapsed})" : "") + ")");
        }
    }

    #endregion

    #region GetBlob

    /// <summary>
    /// Returns a SAS token that stays valid for at least five more minutes and fetches a new one
    /// when needed. It returns null when the server keeps giving an empty or unusable token after
    /// maxAttempts retries. Example: InitializeAzureSasToken calls it with 0 and 2, so attempts 0,
    /// 1 and 2 are tried, three fetches in all, before null comes back.
    /// </summary>
    protected async Task<GetSasTokenResponse?> GetSasToken(int attempts, int maxAttempts)
    {
        try
        {
            await GetAzureSasTokenSemaphore.WaitAsync();

            if (AzureSasToken == null)
            {
                // We are not yet go SAS-TOKEN for EditorData
                AzureSasToken = await FileApiService.GetAzureStorage2SasToken(
                    SessionService.Shop.ShopNumber,
                    SessionService.Order.Uid,
                    new Uri(SessionService.Order.StorageUri));

                // A token counts as unusable when it is null, when its container does not exist,
                // or when its SasToken string is empty. Each such case waits 500 ms and retries.
                if (AzureSasToken == null || AzureSasToken?.ContainerNotExists == true || string.IsNullOrEmpty(AzureSasToken?.SasToken))
                {
                    if (attempts < maxAttempts)
                    {
                        AzureSasToken = null;
                        await Task.Delay(500);
                        // The semaphore is released before the recursive call so the nested call
                        // can acquire it. Without this the retry would wait on itself forever.
                        GetAzureSasTokenSemaphore.Release();
                        return await GetSasToken(attempts + 1, maxAttempts);
                    }
                    else
                    {
                        return null;
                    }
                }

                return AzureSasToken;
            }

            // A cached token is reused only while its EndTime lies more than five minutes ahead.
            // Example: a token ending four minutes from now fails the check, so it is cleared and
            // a fresh fetch starts with attempts reset to 1.
            if (AzureSasToken?.EndTime > DateTimeOffset.UtcNow.AddMinutes(5))
            {
                return AzureSasToken;
            }
            else
            {
                // SAS-TOKEN ending and we need new one
                AzureSasToken = null;
                GetAzureSasTokenSemaphore.Release();
                return await GetSasToken(1, maxAttempts);
            }
        }
        catch (Exception generalException)
        {
            // Detect error status code
            HttpStatusCode? statusCode = null;
            // Cancellation is rethrown at once, unlogged and without retry. For an
            // MpkRestException the status code is kept so that the retry decision below can see a
            // server error.
            if (generalException is OperationCanceledException)
            {
                throw;
            }
            else if (generalException is MpkRestException mpkRestException)
            {
                statusCode = mpkRestException.StatusCode;
            }

            // Handle invalid error
            SessionService.SendLogError($"StandardEditorBasePage.GetBlob (Page Type: {typeof(T)}) -> throw an unexpected exception.",
                generalException, "GetSasToken");

            AzureSasToken = null;
            BlobContainerClient = null; 

            // Retries after 500 ms only while the page is alive, attempts remain and the error was
            // not HTTP 500. A 500 response or the last attempt rethrows to the caller after the
            // token and the container client have been cleared.
            if (IsDisposed == false && attempts < maxAttempts && statusCode != HttpStatusCode.InternalServerError)
            {
                await Task.Delay(500);
                GetAzureSasTokenSemaphore.Release();
                return await GetSasToken(attempts + 1, maxAttempts)!;
            }

            throw;
        }
        finally
        {
            try
            {
                // After a retry path has released and the nested call has released again, the
                // count can already be at its maximum of 1. SemaphoreSlim then throws
                // SemaphoreFullException, which the empty catch absorbs.
                GetAzureSasTokenSemaphore.Release();
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Makes sure a SAS token and a BlobContainerClient exist and returns the blob client for
    /// fileName. With onlyInitializeBlob it prepares the container and returns null. Unlike
    /// GetSasToken it does not check the expiry of a token that is already cached. Example: an
    /// upload job passes 0 and 4, allowing up to five attempts.
    /// </summary>
    protected async Task<BlobClient?> GetBlob(string fileName, int attempts, int maxAttempts, bool onlyInitializeBlob = false)
    {
        try
        {
            await GetBlobSemaphore.WaitAsync();

            if (AzureSasToken == null)
            {
                // We are not yet go SAS-TOKEN for EditorData
                AzureSasToken = await FileApiService.GetAzureStorage2SasToken(
                    SessionService.Shop.ShopNumber, 
                    SessionService.Order.Uid, 
                    new Uri(SessionService.Order.StorageUri));

                if (AzureSasToken == null || AzureSasToken?.ContainerNotExists == true || string.IsNullOrEmpty(AzureSasToken?.SasToken))
                {
                    if (attempts < maxAttempts)
                    {
                        BlobContainerClient = null;
                        AzureSasToken = null;
                        await Task.Delay(500);
                        GetBlobSemaphore.Release();
                        return await GetBlob(fileName, attempts + 1, maxAttempts);
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            if (BlobContainerClient == null)
            {
                // The container client is built once per token from the token's storage URI and
                // SAS credential. Every later call reuses it until UploadFinish or an error clears
                // it.
                BlobContainerClient = new BlobContainerClient(new Uri(AzureSasToken.StorageUri), new AzureSasCredential(AzureSasToken.SasToken), BlobClientOptions);
            }

            return !onlyInitializeBlob ? BlobContainerClient.GetBlobClient(fileName) : null;
        }
        catch (Exception generalException)
        {
            // Handle invalid error
            if (generalException is OperationCanceledException)
            {
                throw;
            }

            SessionService.SendLogError($"StandardEditorBasePage.GetBlob (Page Type: {typeof(T)}) -> throw an unexpected exception.",
                generalException, "GetBlob");

            // Clearing both the token and the client forces the retry, and any later call, to
            // start from a new token fetch.
            AzureSasToken = null;
            BlobContainerClient = null;

            if (IsDisposed == false && attempts < maxAttempts)
            {
                await Task.Delay(500);
                GetBlobSemaphore.Release();
                return await GetBlob(fileName, attempts + 1, maxAttempts)!;
            }

            throw;
        }
        finally
        {
            try
            {
                GetBlobSemaphore.Release();
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Drops the cached token and container, then builds them again with an empty file name and
    /// onlyInitializeBlob set, so no blob client is created. With 0 and 2 it makes up to three
    /// attempts.
    /// </summary>
    protected async Task InitializeBlobs()
    {
        AzureSasToken = null;
        BlobContainerClient = null;
        await GetBlob(@"", 0, 2, true);
    }

    /// <summary>
    /// Forces a fresh SAS token for the JavaScript upload path, with up to three attempts; the
    /// container client is left as it is.
    /// </summary>
    protected async Task InitializeAzureSasToken()
    {
        AzureSasToken = null;
        await GetSasToken(0, 2);
    }

    #endregion

    #region UploadLog

    protected PtMpkLogger UploadLog { get; set; }

    protected Guid? UploadLogUid { get; set; }

    /// <summary>
    /// Create new PtLog item for event: Resource upload!
    /// </summary>
    protected void UploadLogCreate()
    {
        // Each upload gets a new Uid that is set as the log reference. ServerItemProcessing error
        // logs reuse UploadLogUid, so they can be matched to this upload.
        UploadLogUid = Guid.NewGuid();
        UploadLog = new PtMpkLogger("Upload info", SessionService, "UploadLogCreate");
        UploadLog.SetReference(nameof(UploadLog), UploadLogUid);
        UploadLog.AddParams("Upload Uid", UploadLogUid.ToString()!);
    }

    #endregion

    #region DetectSelectedFiles

    protected bool FilesUploadWithoutView { get; set; } = false;

    /// <summary>
    /// Native files take priority over web files. When neither has any files it returns -1; for
    /// example an empty native list together with null web args gives -1.
    /// </summary>
    protected int HandleFileCount
    {
        get
        {
            if (HandleNativeFiles?.Count > 0)
            {
                return HandleNativeFiles.Count;
            }

            if (HandleWebFiles?.FileCount > 0)
            {
                return HandleWebFiles.FileCount;
            }

            return -1;
        }
    }

    private bool IsClickedStartMultiUpload { get; set; }

    /// <summary>
    /// Hands a file selection to the matching prepare step. Both steps run one after the other if
    /// both lists are given. Errors are logged as PtLogLevel.Error and swallowed, so the caller
    /// never sees them.
    /// </summary>
    protected async Task StartMultiUpload(InputFileChangeEventArgs argsWeb, List<Photo>? argsNative)
    {
        // Check is service has started
        if (IsClickedStartMultiUpload) return;

        try
        {
            // The flag blocks a second selection until this one has been prepared; finally clears
            // it even after an error.
            IsClickedStartMultiUpload = true;

            // Get file's
            HandleNativeFiles = argsNative;
            HandleWebFiles = argsWeb;

            // Are we on Maui
            if (HandleNativeFiles != null)
            {
                // Maui selection detected
                await PrepareNativeUpload();
            }

            // Are we in browser
            if (HandleWebFiles != null)
            {
                // Browser selection detected
                await PrepareWebUpload();
            }
        }
        catch (Exception generalException)
        {
            var log = new PtMpkLogger("StartMultiUpload", SessionService, "StartMultiUpload");
            log.SetException(generalException);
            log.Send(null, null, null, PtLogLevel.Error);
        }
        finally
        {
            IsClickedStartMultiUpload = false;
        }
    }

    protected abstract Task StartPrintsUpload(InputFileChangeEventArgs? argsWeb, List<Photo>? argsNative, bool ignoreQuestion);

    #endregion

    #region LoadThumbnails

    /// <summary>
    /// Guards only the snapshot taken in LoadThumbnailsJob, so that parallel jobs pick their items
    /// one after another.
    /// </summary>
    private SemaphoreSlim loadThumbnailsSemaphore = new(1, 1);

    /// <summary>
    /// Interval of the thumbnail timer: 0.5 s in MAUI and 0.2 s in the browser. The same span also
    /// sets the minimum gap between handled ticks.
    /// </summary>
    private TimeSpan loadThumbnailTimerSpan = AppEnvironment.IsMaui() == true
                                                  ? TimeSpan.FromSeconds(0.5)
                                                  : TimeSpan.FromSeconds(0.2);

    /// <summary>
    /// Set to false while the full-screen presenter is open. Finished thumbnail jobs chain a next
    /// job only while it is true, and the next timer tick after the presenter closes sets it back
    /// to true.
    /// </summary>
    private bool loadThumbnailFullPresenterIsClosedCache2 = true;

    /// <summary>
    /// Signal time of the last handled tick, used to skip ticks that arrive closer together than
    /// the timer span.
    /// </summary>
    private DateTime? loadThumbnailTimerLast;

    private System.Timers.Timer loadThumbnailsTimer;

    /// <summary>
    /// Number of thumbnail jobs running: raised in LoadThumbnailsJob before a job starts and
    /// lowered in its continuation.
    /// </summary>
    private int loadThumbnailSimultaneouslyCurrent2 = 0;

    /// <summary>
    /// Tells the upload side that thumbnail work is over. While false, uploads are limited to one
    /// at a time and UploadPhotos never ends its timer.
    /// </summary>
    private bool loadThumbnailsFinished = false;

    /// <summary>
    /// Starts thumbnail creation for every item in UploadPrepare and, without awaiting it, starts
    /// UploadPhotos, so thumbnails and uploads overlap. The first job batch starts right away; a
    /// repeating timer then starts more jobs, ends the phase by setting loadThumbnailsFinished, or
    /// calls UploadFinish on cancellation.
    /// </summary>
    protected async Task LoadThumbnails()
    {
        // On FilesUploadWithoutView no thumbnail must be created!
        if (FilesUploadWithoutView)
        {
            // Without a view no thumbnails are needed, so the phase counts as finished at once and
            // uploads go ahead at full concurrency.
            loadThumbnailsFinished = true;
            UploadPhotos();
            return;
        }

        // Create a log scope
        var uploadThumbnailsLogItem = new PtLogItem("Thumbnails load").SetSource("StandardEditorBasePage.LoadThumbnails");
        try
        {
            loadThumbnailSimultaneouslyCurrent2 = 0;
            loadThumbnailsFinished = false;

            // Create a temp predicate to simple all next calls
            Func<EditorStandardItem, bool> loadThumbnailsPredicate = x =>
                x.Photo?.FileHandleExists == true &&
                x.Photo.State == OrderResourcePhotoStates.UploadPrepare &&
                !x.Photo.CancellationTokenSource.IsCancellationRequested;

            // Correct them by current app environment
            CurrentThumbnailsFilesToUpload = 0;
            CurrentThumbnailsFilesUploading = 0;
            // The total count drives the thumbnail progress display.
            // CurrentThumbnailsFilesUploading is raised by each job's completion callback.
            CurrentThumbnailsFilesToUpload = EditorData.Items.Count(loadThumbnailsPredicate);

            // We have a state that files exists, but no item are enables, so we can go directly to server processing
            if (CurrentThumbnailsFilesToUpload == 0)
            {
                // Nothing is waiting for a thumbnail, but items already in OnStorage are sent to
                // server processing, and the UI goes back to Prepare without starting a timer.
                int files = EditorData.Items.Count(x =>
                    x.Photo?.State == OrderResourcePhotoStates.OnStorage);

                if (files != 0)
                {
                    // This scenario can happens on some rare occasions, when the browser comes back to a premature state,
                    // so we go back to prepare phase
                    await ServerProcessing(files);
                    await ManageUiState(StandardEditorBasePage.State.Prepare);
                    return;
                }
            }

            // Set our file's as UI
            await ManageUiState(StandardEditorBasePage.State.UploadThumbnail);
            if (EditorData.EditorTypes == EditorTypes.AdvanceEditor)
            {
                EditorData.RefreshItemsUi();
            }

            // We not need to iterate over all files, we only need to check one we are doing
            Func<EditorStandardItem, bool> loadThumbnailsTimerPredicate = x =>
            {
                // The phase stays open while any item with a file handle, not cancelled, is still
                // in UploadPrepare or UploadServerProcessing.
                if (x.Photo?.FileHandleExists == true)
                {
                    if (x.Photo.State == OrderResourcePhotoStates.UploadPrepare ||
                        x.Photo.State == OrderResourcePhotoStates.UploadServerProcessing)
                    {
                        return !x.Photo.CancellationTokenSource.IsCancellationRequested;
                    }
                }

                return false;
            };

            // System.Timers.Timer raises Elapsed on the thread pool and repeats, so every render
            // from the handler has to go through InvokeAsync.
            loadThumbnailsTimer = new System.Timers.Timer
            {
                Interval = loadThumbnailTimerSpan.TotalMilliseconds
            };
            loadThumbnailsTimer.Elapsed += async (sender, e) =>
            {
                if (IsDisposed)
                {
                    // Detected editor page goes to native home
                    loadThumbnailsTimer.Stop();
                    return;
                }

                // Ticks can overlap because the async handler returns at its first await. Example:
                // with a 0.2 s span, a tick 150 ms after the last handled one is skipped.
                if (loadThumbnailTimerLast == null ||
                    loadThumbnailTimerLast.Value.Add(loadThumbnailTimerSpan) <= e.SignalTime)
                {
                    // Test for complete cancellation
                    if (!CancellationTokenSource.IsCancellationRequested)
                    {
                        loadThumbnailTimerLast = e.SignalTime;
                        await InvokeAsync(StateHasChanged);

                        if (EditorData.Items.Any(loadThumbnailsPredicate))
                        {
                            int takeElements = 1;

                            // While the full-screen presenter is open only one item is taken per
                            // tick. Otherwise the free slots are taken, as computed below.
                            if (CurrentModal == ModalViews.FullPresenter)
                            {
                                loadThumbnailFullPresenterIsClosedCache2 = false;
                            }
                            else
                            {
                                if (loadThumbnailFullPresenterIsClosedCache2 == false)
                                {
                                    loadThumbnailFullPresenterIsClosedCache2 = true;
                                }

                                // Calculated next item to create
                                var restSimultaneously = MaxSimultaneouslyLoadThumbnails - loadThumbnailSimultaneouslyCurrent2;
                                // Example: 5 allowed with 3 running gives 2. A zero or negative
                                // result starts nothing because of the check that follows.
                                takeElements = restSimultaneously;
                            }

                            if (takeElements > 0)
                            {
                                LoadThumbnailsJob(EditorData.Items, takeElements, loadThumbnailsPredicate, uploadThumbnailsLogItem);
                            }
                        }

                        // Test for end
                        if (EditorData.Items.Count(loadThumbnailsTimerPredicate) == 0)
                        {
                            loadThumbnailsTimer.Stop();
                            await InvokeAsync(StateHasChanged);

                            uploadThumbnailsLogItem.AddStep("End Timer - Start UploadPhotos to server");
                            loadThumbnailsFinished = true;
                        }
                    }
                    else
                    {
                        // After cancellation this timer stops and calls UploadFinish itself,
                        // because the upload phase may not reach its end test.
                        uploadThumbnailsLogItem.AddStep("End Timer - Cancellation Token requested");
                        loadThumbnailsTimer.Stop();
                        await InvokeAsync(StateHasChanged);

                        await UploadFinish();
                    }
                }
            };

            uploadThumbnailsLogItem.AddStep("Start asynchronous job's", $"Simultaneously load items: {MaxSimultaneouslyLoadThumbnails}");
            loadThumbnailsTimer.Start();
            // Starts the first batch at the full limit without awaiting it, so work begins before
            // the first tick.
            LoadThumbnailsJob(EditorData.Items, MaxSimultaneouslyLoadThumbnails, loadThumbnailsPredicate, uploadThumbnailsLogItem);
            // Not awaited, so the upload timer starts alongside. Until loadThumbnailsFinished is
            // set it uploads only one photo at a time.
            UploadPhotos();
        }
        catch (Exception generalException)
        {
            if (generalException is OperationCanceledException)
            {
                uploadThumbnailsLogItem.AddStep("OperationCanceled");
                throw;
            }

            uploadThumbnailsLogItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", generalException);
            throw;
        }
        finally
        {
            // Add upload thumbnail log
            if (UploadLog != null)
            {
                // The thumbnail log item is attached to the upload log even when an exception
                // leaves the method.
                UploadLog.AddInnerItem(uploadThumbnailsLogItem);
            }
        }
    }

    #endregion

    #region LoadThumbnailsJob

    /// <summary>
    /// Starts thumbnail work for up to takeItems items that match the predicate. Each item runs on
    /// Task.Run through its web or native file handle. A continuation lowers the running count and,
    /// while slots are free and the presenter has not been open, starts one more job, so the work
    /// keeps moving between timer ticks.
    /// </summary>
    private async Task LoadThumbnailsJob(List<EditorStandardItem> items, int takeItems,
        Func<EditorStandardItem, bool> predicate, PtLogItem uploadThumbnailsJobLogItem)
    {
        try
        {
            // Find items to copy and work on
            await loadThumbnailsSemaphore.WaitAsync();

            // Create a copy to prevent TimeStamp exception (Can happens on very rare occasions!)
            var partItemsToUpload = Enumerable.Where(items, predicate).Take(takeItems).ToList();
            loadThumbnailsSemaphore.Release();
            for (int i = 0; i < partItemsToUpload.Count; i++)
            {
                if (!CancellationTokenSource.IsCancellationRequested)
                {
                    var uploadFile = partItemsToUpload[i];

                    // Provide next job if thumbnail creation are available
                    if (CurrentModal == ModalViews.FullPresenter)
                    {
                        // With the full-screen presenter open, at most two jobs may run; the job
                        // ends as soon as more than one is already running.
                        if (loadThumbnailSimultaneouslyCurrent2 > 1)
                        {
                            return;
                        }
                    }

                    // An item already in UploadServerProcessing ends the whole job, including any
                    // items left in the snapshot.
                    if (uploadFile.Photo.State == OrderResourcePhotoStates.UploadServerProcessing)
                    {
                        // Although this the unusual case the item not exists any longer, so prevent an asynchronous job here
                        return;
                    }

                    // Count asynchronous task's
                    loadThumbnailSimultaneouslyCurrent2++;

                    // The running count is raised before the job is created, so timer ticks and
                    // chained jobs see the slot as taken at once.
                    Task? thumbnailTask = null;

                    // Items with a browser file handle get their thumbnail through the InputFile
                    // reference. The callback raises the progress count and is meant to run
                    // synchronously.
                    if (uploadFile.Photo.WebFileHandle != null && uploadFile.Photo.State == OrderResourcePhotoStates.UploadPrepare)
                    {
                        uploadThumbnailsJobLogItem.AddStep("* Load thumbnail - start", $"Photo name: {uploadFile.Photo.Name} (State: {uploadFile.Photo.State} Uid: {uploadFile.Photo.UId}, size: {uploadFile.Photo.SizeInMB:F2})");

                        thumbnailTask = Task.Run(async Task() =>
                            {
                                await uploadFile.SetWebThumbnailPhoto(EditorsJsService, refFileInput, ThumbnailMaxSize, MaxFileSize, ImageQuality,
                                    () =>
                                    {
                                        // IMPORTANT: We must do synchronously work here!
                                        CurrentThumbnailsFilesUploading++;
                                    }, UploadLog);
                            }, CancellationToken.None);
                    }

                    // Any item still in UploadPrepare without a web task uses its native file
                    // handle instead.
                    if (thumbnailTask == null && uploadFile.Photo.State == OrderResourcePhotoStates.UploadPrepare)
                    {
                        uploadThumbnailsJobLogItem.AddStep("* Load thumbnail - start", $"Photo name: {uploadFile.Photo.Name} (State: {uploadFile.Photo.State} Uid: {uploadFile.Photo.UId}, size: {uploadFile.Photo.SizeInMB:F2})");

                        thumbnailTask = Task.Run(async Task() =>
                        {
                            await uploadFile.SetNativeThumbnailPhoto(EditorsJsService, uploadFile.Photo.NativeFileHandle, ThumbnailMaxSize, MaxFileSize, ImageQuality,
                                () =>
                                {
                                    // IMPORTANT: We must do synchronously work here!
                                    CurrentThumbnailsFilesUploading++;
                                }, UploadLog);
                        }, CancellationToken.None);
                    }

                    if (thumbnailTask != null)
                    {
                        // Runs after the thumbnail task, with the page token. The 10 ms delay
                        // comes before the running count is lowered.
                        thumbnailTask.ContinueWith(async (task) =>
                        {
                            await Task.Delay(10);

                            loadThumbnailSimultaneouslyCurrent2--;
                            if (!CancellationTokenSource.IsCancellationRequested)
                            {
                                uploadThumbnailsJobLogItem.AddStep("* Load thumbnail - end", $"Photo name: {uploadFile.Photo.Name} (State: {uploadFile.Photo.State}, Uid: {uploadFile.Photo.UId})");

                                // Chains only one more job, and only if pending items remain, the
                                // presenter is closed, its flag is back to true, and the limit
                                // minus the running count is above zero.
                                if (EditorData.Items.Any(predicate))
                                {
                                    if (CurrentModal == ModalViews.FullPresenter)
                                    {
                                        loadThumbnailFullPresenterIsClosedCache2 = false;
                                    }
                                    else if (loadThumbnailFullPresenterIsClosedCache2 == true)
                                    {
                                        if (MaxSimultaneouslyLoadThumbnails - loadThumbnailSimultaneouslyCurrent2 > 0)
                                        {
                                            _ = LoadThumbnailsJob(EditorData.Items, 1, predicate, uploadThumbnailsJobLogItem);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                uploadThumbnailsJobLogItem.AddStep("* Load thumbnail - cancel (1)", $"Photo name: {uploadFile.Photo.Name} (Uid: {uploadFile.Photo.UId})");
                            }
                        }, CancellationTokenSource.Token);
                    }
                }
                else
                {
                    // Items left in a cancelled snapshot are only logged and not started.
                    uploadThumbnailsJobLogItem.AddStep("* Load thumbnail - cancel (2)");
                }
            }
        }
        catch (Exception generalException)
        {
            if (generalException is OperationCanceledException)
            {
                uploadThumbnailsJobLogItem.AddStep("OperationCanceled");
                throw;
            }

            uploadThumbnailsJobLogItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", generalException);
            throw;
        }
    }

    #endregion

    #region UploadPhotos

    private SemaphoreSlim uploadThumbnailsSemaphore = new(1, 1);

    /// <summary>
    /// Counts of items waiting for a thumbnail and of finished thumbnails, shown as progress during
    /// the thumbnail phase.
    /// </summary>
    protected int CurrentThumbnailsFilesToUpload { get; set; }

    protected int CurrentThumbnailsFilesUploading { get; set; }

    /// <summary>
    /// Fast upload tick: 0.4 s in MAUI and 0.2 s in the browser, used once thumbnails are finished.
    /// </summary>
    private TimeSpan uploadPhotosTimerSpan = AppEnvironment.IsMaui() == true
                                                 ? TimeSpan.FromSeconds(0.4)
                                                 : TimeSpan.FromSeconds(0.2);

    /// <summary>
    /// Slow upload tick of 2 s in either environment, used while thumbnails are still being made or
    /// when no view is shown.
    /// </summary>
    private TimeSpan uploadPhotosTimerWhenThumbnailsSpan = AppEnvironment.IsMaui() == true
                                                               ? TimeSpan.FromSeconds(2)
                                                               : TimeSpan.FromSeconds(2);

    private System.Timers.Timer uploadPhotosTimer;

    private DateTime? uploadPhotosTimerLast;

    private SemaphoreSlim uploadPhotosSemaphore = new(1, 1);

    /// <summary>
    /// Counts of photos to upload and of uploads finished, raised by each upload's completion
    /// callback and shown as progress.
    /// </summary>
    protected int CurrentFilesToUpload { get; set; }

    protected int CurrentFilesUploading { get; set; }

    /// <summary>
    /// Number of uploads running: raised in UploadPhotosJob and lowered in the upload completion
    /// callback.
    /// </summary>
    private int uploadSimultaneouslyCurrent = 0;

    private int uploadLastEditorDataUpdateItem = 0;

    /// <summary>
    /// Create a signal task for photo view
    /// </summary>
    protected async Task UploadPhotos()
    {
        // Check is service has started
        if (UploadPhotosStarted) return;
        // Runs only once at a time. The flag is cleared in UploadFinish and on the early return
        // for an empty upload.
        uploadLastEditorDataUpdateItem = 0;

        // Initialize this value (We must wait for all work to be done!)
        UploadPhotosStarted = true;

        // Create a log scope
        var uploadPhotosLog = new PtLogItem("Photo server upload").SetSource("StandardEditorBasePage.UploadPhotos");
        try
        {
            // The ready predicate picks items whose thumbnail finished and has a blob URL. The
            // timer predicate also counts items still making thumbnails, so the phase does not end
            // while such an item could still become ready.
            uploadSimultaneouslyCurrent = 0;

            // Create a temp predicate to simple all next calls
            Func<EditorStandardItem, bool> uploadServerPredicate = x =>
                x.Photo?.FileHandleExists == true &&
                x.Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail &&
                !string.IsNullOrEmpty(x.Photo.FileThumbnailBlobUrl) &&
                !x.Photo.CancellationTokenSource.IsCancellationRequested;

            // A photo whose thumbnail is still loading (its job runs alongside) is to upload too
            Func<EditorStandardItem, bool> uploadServerTimerPredicate = x =>
                x.Photo?.FileHandleExists == true &&
                !x.Photo.CancellationTokenSource.IsCancellationRequested &&
                (x.Photo.State == OrderResourcePhotoStates.UploadPrepare ||
                 x.Photo.State == OrderResourcePhotoStates.UploadThumbnail ||
                 x.Photo.State == OrderResourcePhotoStates.UploadServerProcessing ||
                 ((x.Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail ||
                   x.Photo.State == OrderResourcePhotoStates.UploadStorage) &&
                  !string.IsNullOrEmpty(x.Photo.FileThumbnailBlobUrl)));

            // We must change all values if only native gallery detected / or compatible, so that
            // our item state are allowed
            if (FilesUploadWithoutView == true)
            {
                // Without a view, items upload straight from UploadPrepare, and thumbnail states
                // no longer count as pending.
                uploadServerPredicate = x =>
                    x.Photo?.FileHandleExists == true &&
                    !x.Photo.CancellationTokenSource.IsCancellationRequested &&
                    x.Photo.State == OrderResourcePhotoStates.UploadPrepare;

                uploadServerTimerPredicate = x =>
                    x.Photo?.FileHandleExists == true &&
                    !x.Photo.CancellationTokenSource.IsCancellationRequested &&
                    (x.Photo.State == OrderResourcePhotoStates.UploadPrepare ||
                     x.Photo.State == OrderResourcePhotoStates.UploadServerProcessing ||
                     x.Photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail ||
                     x.Photo.State == OrderResourcePhotoStates.UploadStorage);
            }

            // Correct them by current app environment
            CurrentFilesToUpload = 0;
            CurrentFilesUploading = 0;
            // The total comes from the wider timer predicate, so it already includes items whose
            // thumbnails are still loading.
            CurrentFilesToUpload = EditorData.Items.Count(uploadServerTimerPredicate);

            // We have a state that files exists, but no item are enables, so we can go directly to server processing
            if (CurrentFilesToUpload == 0)
            {
                // This scenario can happens on some rare occasions, when the browser comes back to a premature state,
                // so we go back to prepare phase
                await ServerProcessing(EditorData.Items.Count(x => x.Photo?.State == OrderResourcePhotoStates.OnStorage));
                // Nothing was pending, so any OnStorage items were sent to server processing. The
                // UI returns to Prepare and the flag is cleared so a later call can run.
                await ManageUiState(StandardEditorBasePage.State.Prepare);
                UploadPhotosStarted = false;
                return;
            }

            // Refresh UI (to reflect selected files)
            if (loadThumbnailsFinished == true || FilesUploadWithoutView == true)
            {
                // While thumbnails are still loading the UI stays in UploadThumbnail;
                // UploadPhotosJob switches it to UploadServer once they finish.
                await ManageUiState(StandardEditorBasePage.State.UploadServer);
            }

            if (EditorData.EditorTypes == EditorTypes.AdvanceEditor)
            {
                EditorData.RefreshItemsUi();
            }

            // Prepare storage access for the selected upload type
            if (UploadType == StandardEditorBasePage.UploadTypes.JavaScript)
            {
                // The JavaScript type only needs a token, while the DotNet type prepares the
                // container client as well.
                await InitializeAzureSasToken();
            }
            else if (UploadType == StandardEditorBasePage.UploadTypes.DotNet)
            {
                await InitializeBlobs();
            }

            // The timer starts fast only if thumbnails were already finished with a view.
            // Otherwise it starts at 2 s and switches to the fast span on the first tick after
            // thumbnails finish.
            var interval = TimeSpan.Zero;

            // Very very important to handle a good delay after thumbnails complete
            if (loadThumbnailsFinished == true && FilesUploadWithoutView == false)
            {
                interval = uploadPhotosTimerSpan;
            }
            else
            {
                interval = uploadPhotosTimerWhenThumbnailsSpan;
            }

            uploadPhotosTimer = new System.Timers.Timer
            {
                Interval = interval.TotalMilliseconds
            };
            uploadPhotosTimer.Elapsed += async (sender, e) =>
            {
                if (IsDisposed)
                {
                    // Detected editor page goes to native home
                    uploadPhotosTimer.Stop();
                    return;
                }

                // A tick is handled only if at least the interval minus 5 ms has passed since the
                // last one. Example: with 200 ms, a tick 196 ms later is handled and one 190 ms
                // later is skipped.
                if (uploadPhotosTimerLast == null ||
                    uploadPhotosTimerLast.Value.Add(interval).AddMilliseconds(-5) <= e.SignalTime)
                {
                    // Test for complete cancellation
                    if (!CancellationTokenSource.IsCancellationRequested)
                    {
                        uploadPhotosTimerLast = e.SignalTime;

                        if (loadThumbnailsFinished == true && FilesUploadWithoutView == false)
                        {
                            await InvokeAsync(StateHasChanged);

                            // The switch happens once: the local interval and the timer interval
                            // both change, so the skip check above uses the new span too.
                            if (interval == uploadPhotosTimerWhenThumbnailsSpan)
                            {
                                interval = uploadPhotosTimerSpan;
                                uploadPhotosTimer.Interval = interval.TotalMilliseconds;
                            }
                        }

                        // The end test runs only after thumbnails finish or when no view is shown,
                        // so an item still waiting for its thumbnail cannot end the phase early.
                        if (loadThumbnailsFinished == true || FilesUploadWithoutView == true)
                        {
                            // Test for end
                            if (EditorData.Items.Count(uploadServerTimerPredicate) == 0)
                            {
                                uploadPhotosLog.AddStep("End Timer - Upload finish");
                                uploadPhotosTimer.Stop();
                                await UploadFinish();
                                return;
                            }
                        }

                        if (EditorData.Items.Any(uploadServerPredicate))
                        {
                            // Up to MaxSimultaneouslyUploadFiles uploads while thumbnails are
                            // done, and only 1 while they are still loading, so uploads do not
                            // compete with thumbnail work.
                            int takeItemsUntilSimultaneouslySameTime = MaxSimultaneouslyUploadFiles;

                            // Correct some values by loadThumbnailsFinished state!
                            if (!loadThumbnailsFinished)
                            {
                                takeItemsUntilSimultaneouslySameTime = 1;
                            }
                            
                            // Example: 5 allowed with 2 running starts 3 more. While thumbnails
                            // load, 1 allowed with 1 running starts none.
                            var restSimultaneously = takeItemsUntilSimultaneouslySameTime - uploadSimultaneouslyCurrent;

                            if (restSimultaneously > 0)
                            {
                                UploadPhotosJob(EditorData.Items, restSimultaneously, uploadServerPredicate, uploadPhotosLog);
                            }
                        }
                        else
                        {
                            EditorData.Items.Where(uploadServerTimerPredicate).ToList();
                            // Currently none task available, so return :)
                        }
                    }
                    else
                    {
                        // On cancellation the timer stops and UploadFinish settles the Cancelled
                        // state.
                        uploadPhotosLog.AddStep("End Timer - Cancellation Token requested");
                        uploadPhotosTimer.Stop();
                        await InvokeAsync(StateHasChanged);

                        await UploadFinish();
                    }
                }
            };

            uploadPhotosLog.AddStep("Start asynchronous job's", $"Simultaneously load items: {MaxSimultaneouslyUploadFiles}");
            uploadPhotosTimer.Start();

            // For some very unusual cases, where user add some files and both event timers start to seems to be
            // parallel, there seems to be a race between jobs (Currently only on LoadThumbnails view!)
            var takeItems = MaxSimultaneouslyUploadFiles;
            // The first batch follows the same rule: a single upload until thumbnails finish,
            // otherwise the full limit.
            if (!loadThumbnailsFinished)
            {
                takeItems = 1;
            }
            
            UploadPhotosJob(EditorData.Items, takeItems, uploadServerPredicate, uploadPhotosLog);
        }
        catch (Exception generalException)
        {
            // We have selected multiple file's, app start processing each file and stop it as state settings opens as the selection activity closes
            // We must close all async work without error's!
            foreach (var photo in EditorData.Items)
            {
                // On failure, each live photo moves to the error state of its stage: thumbnail,
                // storage (UploadPrepare counts as storage) or server processing. Photos without a
                // Photo, or Deleted or Cancelled, are skipped.
                if (photo.Photo == null) continue;
                if (photo.Photo.State == OrderResourcePhotoStates.Deleted) continue;
                if (photo.Photo.State == OrderResourcePhotoStates.Cancelled) continue;

                if (photo.Photo.State == OrderResourcePhotoStates.UploadThumbnail)
                {
                    photo.Photo.State = OrderResourcePhotoStates.ErrorUploadThumbnail;
                }
                else if (photo.Photo.State == OrderResourcePhotoStates.UploadStorage ||
                         photo.Photo.State == OrderResourcePhotoStates.UploadPrepare)
                {
                    photo.Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                }
                else if (photo.Photo.State == OrderResourcePhotoStates.UploadServerProcessing)
                {
                    photo.Photo.State = OrderResourcePhotoStates.ErrorUploadServerProcessing;
                }
            }
            // Runs UploadFinish without awaiting it, so the UI state settles even though the
            // exception is rethrown below.
            _ = UploadFinish();

            if (generalException is OperationCanceledException)
            {
                uploadPhotosLog.AddStep("OperationCanceled");
                throw;
            }

            uploadPhotosLog.SwitchTo(PtLogLevel.Error, "Unexpected exception", generalException);
            throw;
        }
        finally
        {
            // Add upload thumbnail log
            if (UploadLog != null)
            {
                UploadLog.AddInnerItem(uploadPhotosLog);
            }
        }
    }

    #endregion

    #region UploadPhotosJob

    /// <summary>
    /// Start an asynchronous job for upload JOB.
    /// </summary>
    private async Task UploadPhotosJob(List<EditorStandardItem> items, int takeItems,
        Func<EditorStandardItem, bool> predicate, PtLogItem uploadPhotosJobLogItem)
    {
        // Starts up to takeItems storage uploads from a snapshot. It uses the .NET blob client
        // unless JavaScript storage is enabled and the item has a browser file handle. Each
        // upload's completion callback frees its slot and persists the item; the continuation then
        // triggers server processing for prints editors and chains a job for any free slots.
        try
        {
            // Some thumbnails are unloaded when browser goes background, we must prevent this by force a state transfer
            if (loadThumbnailsFinished == true || FilesUploadWithoutView == true)
            {
                // A browser sent to the background can leave the UI in UploadThumbnail after
                // thumbnails finished, so the state is moved on here.
                if (CurrentState == State.UploadThumbnail)
                {
                    await ManageUiState(State.UploadServer);
                }
            }

            // The snapshot under the semaphore keeps two jobs from picking the same items at the
            // same moment.
            await uploadPhotosSemaphore.WaitAsync();

            // Create a copy to prevent TimeStamp exception (Can happens on very rare occasions!)
            var partItemsToUpload = items.Where(predicate).Take(takeItems).ToList();

            uploadPhotosSemaphore.Release();
            for (int index = 0; index < partItemsToUpload.Count; index++)
            {
                if (!CancellationTokenSource.IsCancellationRequested)
                {
                    var uploadFile = partItemsToUpload[index];

                    // An item already in UploadStorage ends the whole job, together with any items
                    // left in the snapshot.
                    if (uploadFile.Photo.State == OrderResourcePhotoStates.UploadStorage)
                    {
                        // Although this the unusual case the item not exists any longer, so prevent an asynchronous job here
                        return;
                    }

                    uploadPhotosJobLogItem.AddStep("* Upload photo - start", $"Photo name: {uploadFile.Photo.Name} (State: {uploadFile.Photo.State}, Uid: {uploadFile.Photo.UId}, size: {uploadFile.Photo.SizeInMB:F2})");

                    if (uploadFile.Photo.State != OrderResourcePhotoStates.UploadStorage)
                    {
                        // Count asynchronous task's
                        uploadSimultaneouslyCurrent++;

                        Task? sizingTask = null;

                        // The JavaScript upload is used only when enabled and the item has a
                        // browser file handle; native files always use the .NET blob client.
                        // GetBlob is awaited inside the loop, so blob clients are created one at a
                        // time.
                        if (isAzureStorageJsEnabled == false)
                        {
                            var fileEnd = $@"{uploadFile.Photo.UId}{uploadFile.Photo.FileExt}";
                            // The blob name is the photo UId followed by its file extension. Up to
                            // five GetBlob attempts are allowed.
                            var blob = await GetBlob(fileEnd, 0, 4);

                            sizingTask = Task.Run(() => uploadFile.UploadStorageDotNet(SessionService, blob, FileApiService, FileApiJavaScriptService, () =>
                                {
                                }, async () =>
                                {
                                    // The completion callback, not the continuation, frees the
                                    // concurrency slot and raises the finished count, then stores
                                    // the updated item in the session.
                                    CurrentFilesUploading++;
                                    uploadSimultaneouslyCurrent--;
                                    await SessionService.UpdateEditorStandardDataItem(EditorData, uploadFile);
                                }, UploadLog, 1, FilesUploadWithoutView), CancellationTokenSource.Token);
                        }
                        else
                        {
                            if (uploadFile.Photo.WebFileHandle != null)
                            {
                                // The JavaScript path takes the current SAS token and the
                                // InputFile reference instead of a blob client.
                                sizingTask = Task.Run(() => uploadFile.UploadStorageJavaScript(SessionService, refFileInput, AzureSasToken, FileApiService, FileApiJavaScriptService, () =>
                                    {
                                    }, async () =>
                                    {
                                        CurrentFilesUploading++;
                                        uploadSimultaneouslyCurrent--;
                                        await SessionService.UpdateEditorStandardDataItem(EditorData, uploadFile);
                                    }, UploadLog, 1, FilesUploadWithoutView), CancellationTokenSource.Token);
                            }
                            else
                            {
                                var fileEnd = $@"{uploadFile.Photo.UId}{uploadFile.Photo.FileExt}";
                                var blob = await GetBlob(fileEnd, 0, 4);

                                sizingTask = Task.Run(() => uploadFile.UploadStorageDotNet(SessionService, blob, FileApiService, FileApiJavaScriptService, () =>
                                {
                                }, async () =>
                                {
                                    CurrentFilesUploading++;
                                    uploadSimultaneouslyCurrent--;
                                    await SessionService.UpdateEditorStandardDataItem(EditorData, uploadFile);
                                }, UploadLog, 1, FilesUploadWithoutView), CancellationTokenSource.Token);
                            }
                        }

                        // Runs after the upload task if the page token was not cancelled.
                        // RefreshInfo and a render run in both of its branches.
                        sizingTask.ContinueWith(async (task) =>
                            {
                                if (!CancellationTokenSource.IsCancellationRequested)
                                {
                                    // Without a view, items of the prints and print-pack editors
                                    // get a default quantity of 1 after upload.
                                    if (FilesUploadWithoutView == true)
                                    {
                                        // Transform item to print
                                        if (EditorData.EditorTypes == EditorTypes.PrintsEditor || EditorData.EditorTypes == EditorTypes.PrintPackEditor)
                                        {
                                            // Default quantity of one (many items per product could be priced)
                                            uploadFile.Quantity = 1;
                                        }
                                    }

                                    // For prints and print-pack editors, each finished upload
                                    // starts the page's server processing without awaiting it.
                                    if (EditorData.EditorTypes == EditorTypes.PrintsEditor || EditorData.EditorTypes == EditorTypes.PrintPackEditor)
                                    {
                                        ServerProcessing();
                                    }

                                    uploadPhotosJobLogItem.AddStep("* Upload photo - end", $"Photo name: {uploadFile.Photo.Name} (State: {uploadFile.Photo.State}, Uid: {uploadFile.Photo.UId})");

                                    // Chains a job for the free slots, using the same
                                    // one-at-a-time limit while thumbnails are still loading.
                                    if (EditorData.Items.Any(predicate))
                                    {
                                        int takeItemsUntilSimultaneouslySameTime = MaxSimultaneouslyUploadFiles;
                                            
                                        // Correct some values by loadThumbnailsFinished state!
                                        if (!loadThumbnailsFinished)
                                        {
                                            takeItemsUntilSimultaneouslySameTime = 1;
                                        }

                                        var restSimultaneously = takeItemsUntilSimultaneouslySameTime - uploadSimultaneouslyCurrent;

                                        if (restSimultaneously > 0)
                                        {
                                            _ = UploadPhotosJob(EditorData.Items, restSimultaneously, predicate, uploadPhotosJobLogItem);
                                        }
                                    }
                                } else
                                {
                                    uploadPhotosJobLogItem.AddStep("* Upload photo - cancel (1)", $"Photo name: {uploadFile.Photo.Name} (Uid: {uploadFile.Photo.UId})");
                                }
                                  
                                await RefreshInfo();
                                _ = InvokeAsync(StateHasChanged);
                            }, CancellationTokenSource.Token);
                    }
                }
                else
                {
                    uploadPhotosJobLogItem.AddStep("* Load thumbnail - cancel (2)");
                }
            }
        }
        catch (Exception generalException)
        {
            if (generalException is OperationCanceledException)
            {
                uploadPhotosJobLogItem.AddStep("OperationCanceled");
                throw;
            }

            uploadPhotosJobLogItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", generalException);
            throw;
        }
    }

    #endregion

    #region UploadFinish

    /// <summary>
    /// Guard against running UploadFinish twice at once, since the timers and UploadPhotos' error
    /// path can all call it. Finally clears it.
    /// </summary>
    private bool UploadFinishInvoked { get; set; }

    /// <summary>
    /// Settles the result of an upload round. Cancellation gives Cancelled; any cancelled item also
    /// gives Cancelled; upload or file-access errors give Errors; otherwise the result is success
    /// and the state is Prepare. It then clears the storage credentials, sends the upload log and
    /// persists EditorData.
    /// </summary>
    protected virtual async Task UploadFinish()
    {
        if (UploadFinishInvoked) return;

        UploadFinishInvoked = true;
        // Clearing this lets the next selection start UploadPhotos again.
        UploadPhotosStarted = false;
        await Task.Delay(10);

        // Create a log scope
        var logItem = new PtLogItem("Upload finish").SetSource("StandardEditorBasePage.UploadFinish");
        try
        {
            if (!IsDisposed)
            {
                IsPreparing = false;

                await RefreshInfo();

                // The page token was cancelled. Without a view, each item that is uploading or has
                // its own token cancelled, and has no upload error, is marked Cancelled for
                // display.
                if (CancellationTokenSource.IsCancellationRequested)
                {
                    // Find all item's that maybe currently uploading and set it to canceled state
                    foreach (var photo in EditorData.Items)
                    {
                        if (photo.Photo?.FileHandleExists ?? false)
                        {
                            if (photo.Photo.IsUploading || photo.Photo.CancellationTokenSource.IsCancellationRequested)
                            {
                                if (FilesUploadWithoutView && photo.Photo != null && photo.Photo.IsUploadError == false)
                                {
                                    photo.Photo.State = OrderResourcePhotoStates.Cancelled;
                                    photo.DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
                                }
                            }
                        }
                    }

                    logItem.AddStep("Upload cancelled (1)");
                    await ManageUiState(State.Cancelled);
                }
                else
                {
                    // This can't be catched by cancellation token, we must ensure, that no canceled items are shown as success
                    if (EditorData.Items.Any(x => x.Photo != null && x.Photo.FileHandleExists &&
                                                  x.Photo.State == OrderResourcePhotoStates.Cancelled))
                    {
                        // An item can reach Cancelled without the page token, so a cancelled item
                        // still keeps the round from being shown as a success.
                        logItem.AddStep("Upload cancelled (2)");
                        await ManageUiState(State.Cancelled);
                    } else if (EditorData.Items.Any(x => x.Photo != null && (x.Photo.FileHandleExists && x.Photo.IsUploadError || x.HasFileAccessError)))
                    {
                        // A file-access error also opens the file-access modal; other upload
                        // errors only switch to Errors.
                        if (EditorData.Items.Any(x => x.Photo != null && x.HasFileAccessError))
                        {
                            logItem.AddStep("Some items has upload error 1");
                            await ManageUiState(State.Errors);
                            await OnModalFileAccessShow();
                        }
                        else
                        {
                            logItem.AddStep("Some items has upload error 2");
                            await ManageUiState(State.Errors);
                        }
                    }
                    else
                    {
                        // On success without a view, every item's base info is refreshed and the
                        // flag is cleared, so later selections make thumbnails again.
                        logItem.AddStep("Success state");

                        // Refresh all upload data!
                        if (FilesUploadWithoutView == true)
                        {
                            foreach (var item in EditorData.Items.Where(x => x.Photo != null))
                            {
                                item.RefreshBaseInfo();
                            }

                            FilesUploadWithoutView = false;
                            await InvokeAsync(StateHasChanged);
                            await Task.Delay(10);
                        }
                        
                        await ManageUiState(State.Prepare);
                    }

                    // Runs in every outcome except page cancellation, which returns the UI to
                    // Cancelled without a child refresh.
                    await RefreshChildRequest();

                    if (EditorData.EditorTypes == EditorTypes.AdvanceEditor)
                    {
                        EditorData.RefreshItemsUi();
                    }

                    // Reset Azure SAS Token and container client
                    AzureSasToken = null;
                    // Both are cleared so that the next upload round fetches a new token and
                    // container client.
                    BlobContainerClient = null;

                    if (UploadLog != null)
                    {
                        // Records each photo's name and final state in the upload log.
                        var item = new PtLogItem("Upload final info").SetSource("StandardEditorBasePage.UploadFinish");
                        foreach (var photo in EditorData.Items.Where(x => x.Photo != null))
                        {
                            item.AddStep("File: " + photo.Photo?.Name, $"State: {photo.Photo?.State}");
                        }

                        UploadLog.AddInnerItem(item);
                    }
                }
            }
            // Refresh always!
            await Task.Delay(2);
            // Renders even when the page is disposed, when the whole branch above is skipped.
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception generalException)
        {
            if (generalException is OperationCanceledException)
            {
                logItem.AddStep("OperationCanceled");
                throw;
            }

            logItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", generalException);
            throw;
        }
        finally
        {
            // A render and log delivery happen even after an exception. The upload log is sent
            // once and then set to null.
            await InvokeAsync(StateHasChanged);
            // Add upload thumbnail log
            if (UploadLog != null)
            {
                try
                {
                    UploadLog.AddInnerItem(logItem);
                    UploadLog.Send(null, null, null, PtLogLevel.Info);
                    UploadLog = null;
                }
                catch (Exception)
                {
                    // If sending fails, a new upload log is created so that later steps still have
                    // a log to write to.
                    UploadLogCreate();
                }
            }

            UploadFinishInvoked = false;
            // EditorData is always persisted to the session last, whatever the outcome.
            await SessionService.UpdateEditorStandardData(EditorData, false);
        }
    }

    #endregion

    #region ServerProcessing

    /// <summary>
    /// True between the start of UploadPhotos and UploadFinish or its early return; a second
    /// UploadPhotos call returns while it is set.
    /// </summary>
    private bool UploadPhotosStarted;

    private int serverProcessingLastEditorDataUpdateItem = 0;
    private SemaphoreSlim ServerProcessingSemaphore = new(1, 1);

    /// <summary>
    /// Starts server processing for OnStorage items near the front of the list, in list order,
    /// unless no view is shown. Example: takeElements 3 scans the first 8 items and processes only
    /// the OnStorage ones among them.
    /// </summary>
    protected async Task ServerProcessing(int takeElements)
    {
        if (FilesUploadWithoutView)
        {
            return;
        }

        // This job must work in original order!
        await ServerProcessingSemaphore.WaitAsync();
        // The semaphore covers only starting the work: the ServerItemProcessing calls are not
        // awaited, so items are processed at the same time.
        var takeItems = EditorData.Items.Take(takeElements + 5).ToList();

        for (int i = 0; i < takeItems.Count; i++)
        {
            var file = takeItems[i];
            if (file.Photo != null && file.Photo.State == OrderResourcePhotoStates.OnStorage)
            {
                ServerItemProcessing(file);
            }
        }
        ServerProcessingSemaphore.Release();
    }

    /// <summary>
    /// Runs server processing for one item and then persists it. The non-Advance editors pass
    /// callbacks for progress, errors, info refresh and completion; the Advance editor passes
    /// callbacks that do nothing.
    /// </summary>
    protected async Task ServerItemProcessing(EditorStandardItem item)
    {
        if (EditorData.EditorTypes != EditorTypes.AdvanceEditor)
        {
            await item.ServerProcessing(FileApiService, FileApiJavaScriptService, SessionService, async () =>
                {
                    // Only when we are on single state (Because of upload simultaneously state!)
                    if (!FilesUploadWithoutView)
                    {
                        // The progress callback renders only while some item is still uploading,
                        // and only when a view is shown.
                        if (EditorData.Items.Any(x => x.Photo?.IsUploading == true))
                        {
                            await InvokeAsync(StateHasChanged);
                        }
                    }
                }, async (errorArgs) =>
                {
                    // A non-empty error text marks a failure. An error that arrives after the page
                    // is already in Errors, or for an item already OnServer, leaves the state
                    // alone but is still logged.
                    if (!string.IsNullOrEmpty(errorArgs))
                    {
                        // Take care, only change state on none error state!
                        // We can have some async jobs, which completes, after error occurred!
                        if (CurrentState != State.Errors && item.Photo.State != OrderResourcePhotoStates.OnServer)
                        {
                            // A file-access error on any item also opens the file-access modal.
                            if (EditorData.Items.Any(x => x.Photo != null && x.HasFileAccessError))
                            {
                                await ManageUiState(State.Errors);
                                await OnModalFileAccessShow();
                            }
                            else
                            {
                                await ManageUiState(State.Errors);
                            }

                            await Task.Delay(2);
                            await InvokeAsync(StateHasChanged);
                        }

                        try
                        {
                            // The error is sent with the upload Uid as its reference, so it can be
                            // matched to the upload log; a logging failure is ignored.
                            var logger = new PtMpkLogger("Server processing", SessionService, "ServerItemProcessing")
                                .SetSource("StandardEditorBasePage.ServerProcessing");
                            logger.SetReference(nameof(UploadLog), UploadLogUid);
                            logger.AddParams("Upload Uid", UploadLogUid.ToString()!);
                            logger.AddParams("Name", item.Photo.Name);
                            logger.AddParams("UId", item.Photo.UId.ToString());
                            logger.AddParams("State", item.Photo.State.ToString());
                            logger.Log.Level = PtLogLevel.Error;
                            logger.SetDetails(errorArgs);
                            logger.Send(null, null, "ServerItemProcessing");
                        } catch (Exception) {
                            // ignored
                        }
                    }
                },
                () =>
                {
                    RefreshInfo();
                },
                async () =>
                {
                    // Completion renders and, if an add to basket was requested while uploads were
                    // still running, retries it 500 ms after the last upload has finished.
                    serverProcessingLastEditorDataUpdateItem++;
                    InvokeAsync(StateHasChanged);

                    if (AddToBasketRequested == true) {
                        // Test for complete, then perform add to basket again (Last state)
                        if (!EditorData.Items.Any(x => x.Photo != null && x.Photo.IsUploading)) {
                            await Task.Delay(500);
                            AddToBasketRequested = false;
                            AddToBasketClick();
                        }
                    }
                }, FilesUploadWithoutView, currentTry: 1);
        }
        else
        {
            // The Advance editor gets callbacks that do nothing and false for the no-view flag.
            await item.ServerProcessing(FileApiService, FileApiJavaScriptService, SessionService, () => { },
                (errorArgs) => { },
                () => { },
                () => { }, false, currentTry: 1);
        }

        // The item is persisted after processing, on either path.
        await SessionService.UpdateEditorStandardDataItem(EditorData, item);
    }

    #endregion

    #region State handling

    /// <summary>
    /// Tells which modal is open. Each show method sets it together with a URL postfix from
    /// GetPostfix, and PtOnParametersSetAsync sets it back from the URL.
    /// </summary>
    protected ModalViews CurrentModal { get; set; }

    /// <summary>
    /// Set on the first validation modal; used only for the back-button binding of the main modal.
    /// </summary>
    protected bool IsAfterFirstValidation { get; set; } = false;

    protected string ModalErrorTitle { get; set; }

    protected string ModalErrorMessage { get; set; }

    protected string ModalErrorOkButton { get; set; } = "Ok";

    /// <summary>
    /// Optional action that OnModalErrorMessageHide runs before it resets the error modal.
    /// </summary>
    protected EventCallback? ModalErrorCustomAction { get; set; }

    #endregion

    #region Modal handling

    /// <summary>
    /// Pushes the Validation postfix so the modal has its own URL; a later navigation to that URL
    /// is sent back by PtOnParametersSetAsync.
    /// </summary>
    protected async Task ModalValidationShow()
    {
        CurrentModal = ModalViews.Validation;

        // Just for back reference binding onto ModalMain back button
        IsAfterFirstValidation = true;

        var url = GetPostfix(CurrentModal);
        await NavigationService.PushState("StandardEditorBasePage.ModalValidationShow_1", url);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Closes the modal through a native back step, so the pushed URL leaves the history too.
    /// </summary>
    protected async Task ModalValidationHide()
    {
        CurrentModal = ModalViews.None;
        await NativeBack("StandardEditorPrintsPage.ModalValidationHide_1");

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Unlike the other show methods it does not render. The button text changes only when one is
    /// given and is reset to "Ok" on hide.
    /// </summary>
    protected async Task OnModalErrorMessageShow(string title, string message, string? okButton = null,
        EventCallback? customAction = null)
    {
        CurrentModal = ModalViews.Error;

        ModalErrorTitle = title;
        ModalErrorMessage = message;

        if (!string.IsNullOrEmpty(okButton))
        {
            ModalErrorOkButton = okButton;
        }

        ModalErrorCustomAction = customAction;
        var url = GetPostfix(CurrentModal);
        await NavigationService.PushState("StandardEditorBasePage.OnModalErrorMessageShow_1", url);
    }

    /// <summary>
    /// This is an abstract because of maybe custom implicit transformation calls.
    /// </summary>
    /// <returns></returns>
    protected abstract Task OnModalManageAllHide(bool invokeNativeBack = true);

    /// <summary>
    /// The custom action runs before the reset, so it still sees the modal's title and message.
    /// </summary>
    protected async Task OnModalErrorMessageHide()
    {
        if (ModalErrorCustomAction != null)
        {
            await ModalErrorCustomAction.Value.InvokeAsync();
        }

        CurrentModal = ModalViews.None;
        ModalErrorTitle = string.Empty;
        ModalErrorMessage = string.Empty;
        ModalErrorOkButton = "Ok";

        await NativeBack("StandardEditorPrintsPage.OnModalErrorMessageHide_1");

        await InvokeAsync(StateHasChanged);
    }

    protected Guid FullPresenterItemUId { get; set; }

    protected EditorStandardItem FullPresenterItem { get; set; }

    /// <summary>
    /// Opens the full-screen presenter only when no other modal is open, and remembers the item and
    /// its UId. An editor option, if given, becomes the current option.
    /// </summary>
    protected virtual async Task FullPresenterModalShow(EditorStandardItem item, StandardEditorPhotoOptionsPresenter.EditorOption? editorOption = null)
    {
        if (CurrentModal == ModalViews.None)
        {
            if (editorOption != null) CurrentOption = editorOption.Value;
            FullPresenterItem = item;
            FullPresenterItemUId = item.UId;
            CurrentModal = ModalViews.FullPresenter;
            var url = GetPostfix(CurrentModal);
            await NavigationService.PushState("StandardEditorBasePage.FullPresenterModalShow_1", url);
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Before closing, every non-deleted item with a crop set resizes its cropper to its mini
    /// display item, so the list shows crops made in the presenter.
    /// </summary>
    protected async Task FullPresenterModalClose()
    {
        if (CurrentModal == ModalViews.FullPresenter)
        {
            foreach (var item in EditorData.Items.Where(x =>
                         x.Photo != null &&
                         x.Photo.State != OrderResourcePhotoStates.Deleted &&
                         x.CropInfo.IsSet))
            {
                item.CropperResize(item.MiniDisplayItem);
            }

            CurrentModal = ModalViews.None;
            await NativeBack("StandardEditorPrintsPage.FullPresenterModalClose_1");
            await RefreshChildRequest();
        }
    }

    /// <summary>
    /// After a back navigation out of the full view, each Editor display item still alive is
    /// disposed. The second check only refreshes and resizes an item whose disposal did not mark it
    /// disposed; errors in both steps are ignored.
    /// </summary>
    protected async Task ManualCleanAfterBackFromFullPresenterView()
    {
        foreach (var item in EditorData.Items)
        {
            if (item.Photo != null && item.Photo.State != OrderResourcePhotoStates.Deleted)
            {
                foreach (var disItem in item.DisplayItems)
                {
                    if (disItem.IsDisposed == false && disItem.Type == EditorStandardItem.DisplayItem.Types.Editor)
                    {
                        try
                        {
                            item.DisplayItemDispose(disItem);
                            await Task.Delay(2);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }

                    if (disItem.IsDisposed == false && disItem.Type == EditorStandardItem.DisplayItem.Types.Editor)
                    {
                        try
                        {
                            item.DisplayItemsRefreshUi();
                            item.CropperResize(disItem);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty here. PtOnParametersSetAsync calls it when the URL ends with the AddFrom postfix, so
    /// any override decides what happens then.
    /// </summary>
    protected virtual async Task SetSelectionModeViewState(bool value, bool force = false, bool ignoreJsNav = false)
    {
    }

    protected virtual async Task SetSelectionModeViewState(EditorStandardItem item, bool ignoreJsNav = false)
    {
    }

    /// <summary>
    /// Closes the selector modal only if it is the open one; other modals stay untouched.
    /// </summary>
    protected async Task OnModalSelectionModeViewHide()
    {
        if (CurrentModal == ModalViews.SelectorChoose)
        {
            CurrentModal = ModalViews.None;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// With ignoreJsNavi set, the modal is shown from a URL already reached, so no state is pushed;
    /// PtOnParametersSetAsync uses that path.
    /// </summary>
    protected virtual void OnModalAddPhotosFromBasketShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.AddPhotosFromBasket;
        string url = GetPostfix(CurrentModal);
        if (!ignoreJsNavi) NavigationService.PushState("StandardEditorBasePage.OnModalAddPhotosFromBasketShow_1", url);
    }

    /// <summary>
    /// Closes the file-access modal and steps back past its pushed URL.
    /// </summary>
    protected async Task OnModalFileAccessClose()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("StandardEditorBasePage.OnModalFileAccessClose");
    }

    protected async Task OnModalFileAccessShow()
    {
        CurrentModal = ModalViews.FileAccessError;
        var url = GetPostfix(CurrentModal);
        await NavigationService.PushState("StandardEditorBasePage.OnModalFileAccessShow_1", url);

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Editable copy of the product options while the options modal is open;
    /// OnModalOptionAndPriceClose writes its selections back to EditorData.
    /// </summary>
    protected List<Option>? ModalCacheOptions { get; set; }

    /// <summary>
    /// Requires a loaded ProductShop. True if any option is enabled, if there is more than one
    /// price, or if the product is promoted. Example: no enabled options and one price on a product
    /// that is not promoted gives false.
    /// </summary>
    protected bool ModalOptionAndPriceShowEnabled
    {
        get
        {
            if (ProductShop.Options?.Count(x => x.Enabled) > 0)
            {
                return true;
            }

            if (ProductShop.Prices?.Count > 1)
            {
                return true;
            }

            return ProductShop.PromotedProduct;
        }
    }

    /// <summary>
    /// async void, so a caller cannot await it. The JSON round trip makes a deep copy, so changes
    /// in the modal do not touch ProductShop.Options before the user confirms.
    /// </summary>
    protected async void ModalOptionAndPriceShow(bool ignoreJsNavi = false)
    {
        if (ModalOptionAndPriceShowEnabled)
        {
            // Clear cache
            ModalCacheOptions?.Clear();
            // Assign MPK product option items to cache (Cloning does not work here!)
            ModalCacheOptions = JsonConvert.DeserializeObject<List<Option>>(JsonConvert.SerializeObject(ProductShop.Options));

            // Set saved data
            if (ModalCacheOptions != null && ModalCacheOptions.Count > 0)
            {
                // Each copied option preselects its first enabled item whose Id is among the
                // options used now; options without a match keep their default selection.
                foreach (var optionItem in ModalCacheOptions)
                {
                    var optionCached = optionItem.Items
                        .Where(x => x.Enabled)
                        .FirstOrDefault(x => CurrentDataUsedOptions.Any(o => o.Id == x.Id));
                    if (optionCached != null)
                    {
                        optionItem.SelectedItem = optionCached;
                    }
                }
            }

            CurrentModal = ModalViews.OptionAndPrice;
            var url = GetPostfix(CurrentModal);

            if (!ignoreJsNavi)
                await NavigationService.PushState("StandardEditorBasePage.ModalOptionAndPriceShow_1", url);
        }
    }

    protected void OptionItemClick(OptionItem item, Option option)
    {
        option.SelectedItem = item;
        StateHasChanged();
    }

    /// <summary>
    /// Writes back only when the copy has options, joining the selected items of the enabled
    /// options. Example: selections with codes A and B give OptionCodes "A,B"; names are joined the
    /// same way.
    /// </summary>
    protected async Task OnModalOptionAndPriceClose()
    {
        // Test for changes
        if (ModalCacheOptions != null && ModalCacheOptions.Count > 0)
        {
            // Sync cache data with current values
            var usedOptions = ModalCacheOptions.Where(x => x.Enabled).Select(x => x.SelectedItem).ToList();
            var usedOptionsCode = string.Join(",", usedOptions.Select(x => x.Code));
            var usedOptionsName = string.Join(",", usedOptions.Select(x => x.Name));
            EditorData.OptionCodes = usedOptionsCode;
            EditorData.OptionNames = usedOptionsName;

            await RefreshChildRequest();
        }

        // The modal closes with a native back step either way.
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("StandardEditorBasePage.OnModalOptionAndPriceClose_1");
    }

    /// <summary>
    /// Opens the native album list; with ignoreJsNavi the URL is already there, so nothing is
    /// pushed.
    /// </summary>
    protected async Task OnNativeModalAlbumSelectShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.NativeAlbumSelect;
        if (!ignoreJsNavi) await NavigationService.PushState("StandardEditorBasePage.OnNativeModalAlbumSelectShow", GetPostfix(CurrentModal));
        await InvokeAsync(StateHasChanged);
    }

    protected async Task OnNativeModalAlbumSelectHide(int? index)
    {
        // An index other than null or -1 opens that album's photo picker. Otherwise the modal
        // closes and every gallery selection is cleared, so nothing picked stays selected next
        // time.
        if (index != null && index != -1)
        {
            NativeModalPhotoSelectAlbumIndex = index.Value;
            await OnNativeModalPhotoSelectShow();
        }
        else
        {
            CurrentModal = ModalViews.None;
            await NavigationService.NativeBack("StandardEditorBasePage.OnNativeModalAlbumSelectHide");

            if (Gallery.IsInitialized && Gallery.Instance != null)
            {
                foreach (var photo in Gallery.Instance.Albums.SelectMany(a => a.Photos).Where(p => p.IsSelected))
                {
                    photo.IsSelected = false;
                }
            }

            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Index of the chosen album. It is added to the photo-picker URL, and PtOnParametersSetAsync
    /// matches against it.
    /// </summary>
    [Parameter] public int NativeModalPhotoSelectAlbumIndex { get; set; } = 0;

    protected async Task OnNativeModalPhotoSelectShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.NativePhotoSelect;
        // The picker URL ends with the album index, for example the Album postfix followed by /2
        // for album 2.
        if (!ignoreJsNavi) await NavigationService.PushState("StandardEditorBasePage.OnNativeModalAlbumSelectShow", $"{GetPostfix(CurrentModal)}/{NativeModalPhotoSelectAlbumIndex}");
        await InvokeAsync(StateHasChanged);
    }

    protected async Task OnNativeModalPhotoSelectHide()
    {
        // Going back from the photo picker lands on the album list, and all gallery selections are
        // cleared.
        CurrentModal = ModalViews.NativeAlbumSelect;
        await NavigationService.NativeBack("StandardEditorBasePage.OnNativeModalPhotoSelectHide");
        if (Gallery.IsInitialized && Gallery.Instance != null)
        {
            foreach (var photo in Gallery.Instance.Albums.SelectMany(a => a.Photos).Where(p => p.IsSelected))
            {
                photo.IsSelected = false;
            }
        }

        await InvokeAsync(StateHasChanged);
    }

    protected async Task OnNativeModalPhotoSelectUpload()
    {
        // The selected photos are captured before their flags are cleared, since clearing would
        // empty the selection.
        var selectedPhotos = Gallery.Instance?.Albums.SelectMany(x => x.Photos).Where(p => p.IsSelected).ToList();
        await ClearNativePhotoSelectInfo(selectedPhotos?.ToArray());
        // Navigating back to BaseEditorUrl closes both picker levels before the upload starts on
        // the editor page itself.
        CurrentModal = ModalViews.None;

        // Terminate PhotoSelect modal view
        await NavigationService.BackNavigateTo(BaseEditorUrl, "StandardEditorPrintsPage.OnNativeModalPhotoSelectUpload_1");
        await InvokeAsync(StateHasChanged);
        await Task.Delay(5);

        // Prints pages wait 100 ms more and use StartPrintsUpload without the question prompt;
        // every other page type uses StartMultiUpload with native files only.
        if (selectedPhotos != null && selectedPhotos.Count > 0)
        {
            // Start upload service
            if (typeof(T) == typeof(StandardEditorPrintsPage))
            {
                await Task.Delay(100);
                await StartPrintsUpload(null, selectedPhotos, false);
            }
            else await StartMultiUpload(null, selectedPhotos);
        }
    }

    protected async Task ClearNativePhotoSelectInfo(LorlaRa.Client.PlatformsBase.Photo[]? photos)
    {
        // We need a task block here!
        if (photos != null)
        {
            for (int i = 0; i < photos.Length; i++)
            {
                photos[i].IsSelected = false;
            }
        }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Flags every item as disposed before the base cleanup, so item work still running can see
    /// that the page is gone.
    /// </summary>
    public override void Dispose()
    {
        if (EditorData != null)
        {
            for (int i = 0; i < EditorData.Items.Count; i++)
            {
                EditorData.Items[i].IsDisposed = true;
            }
        }

        base.Dispose();
    }

    /// <summary>
    /// Also removes this page's JavaScript cropper observer. A failure there is logged, so the base
    /// disposal still runs.
    /// </summary>
    public override async ValueTask DisposeAsync()
    {
        if (EditorData != null)
        {
            for (int i = 0; i < EditorData.Items.Count; i++)
            {
                EditorData.Items[i].IsDisposed = true;
            }
        }

        try
        {
            await JsRuntime.InvokeVoidAsync(@"Cropper2PtPageFunctions.Remove", UId);
        }
        catch (Exception generalException)
        {
            SessionService.SendLogError($"StandardEditorBasePage.DisposeAsync (Page Type: {typeof(T)}) -> throw an unexpected exception.", generalException, "DisposeAsync");
        }

        await base.DisposeAsync();
    }

    #endregion

    #region OnAfterRender

    /// <summary>
    /// OwnRenders is counted only in debug builds.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (AppEnvironment.IsDebug())
        {
            OwnRenders++;
        }

        base.OnAfterRender(firstRender);
    }

    #endregion

    #region PtOnInitializedAsync

    protected override void OnInitialized()
    {
        try
        {
            // Without a user, an order or a shop the editor cannot start; PtOnInitializedAsync
            // then only redirects.
            if (SessionService.User == null ||
                SessionService.Order == null ||
                SessionService.Shop == null)
            {
                CanStartEditor = false;
            }

            // The .NET reference and the JavaScript file service are created here, before any
            // render or upload can use them.
            dotNetReference = DotNetObjectReference.Create(this);

            FileApiJavaScriptService = new FileApiJavaScriptService(FileApiService, JsRuntime);

            base.OnInitialized();
        }
        catch (Exception generalException)
        {
            PtMpkLogger.Create("Editor base page - OnInitialized - Error", SessionService, "StandardEditorBasePage.OnInitialized")
                .Error("Unexpected exception - OnInitialized", generalException, nameof(OnInitialized))
                .AddParams("Page Type", typeof(T).ToString())
                .Send(null, null, "OnInitialized");

            throw;
        }
    }

    /// <summary>
    /// Loads the editor data from the session, fixes photo states left by an interrupted session,
    /// drops items that can no longer be restored, checks shop and product, and sets file limits
    /// and the JavaScript storage flag. Whenever CanStartEditor is false at the end, finally
    /// redirects: to the product or home page before the data is confirmed, back afterwards.
    /// </summary>
    protected override async Task PtOnInitializedAsync()
    {
        // Stays true until the editor data is loaded and its resources are preloaded; it chooses
        // the redirect target in finally.
        bool redirectToShop = true;
        Product? baseProduct = null;

        try
        {
            if (CanStartEditor)
            {
                EditorData = await SessionService.GetEditorStandardData();
                // Missing session data is logged as an error and the page leaves through the
                // redirect in finally.
                if (EditorData == null)
                {
                    CanStartEditor = false;
                    PtMpkLogger.Create("Editor base page - PtOnInitializedAsync - Error", SessionService, "StandardEditorBasePage.PtOnInitializedAsync")
                        .Error("Load null editor data from memory - PtOnInitializedAsync", nameof(PtOnInitializedAsync))
                        .AddParams("Page Type", typeof(T).ToString())
                        .Send(null, null, "PtOnInitializedAsync");
                    return;
                }

                // A Temporary photo of the saved draft is taken up again in the state its storage shows.
                foreach (var item in EditorData.Items.Where(x => x.Photo?.State == OrderResourcePhotoStates.Temporary))
                    item.Photo.State = item.Photo.Storage != null ? OrderResourcePhotoStates.OnServer : OrderResourcePhotoStates.OnStorage;

                // Preload already stored resources as local blob links
                try
                {
                    // Each resource already on the server with storage gets a background task that
                    // turns its 512-size link into a local blob URL, caches it by UId and, if the
                    // item's cropper has not begun initializing and its image is not yet a blob
                    // URL, swaps the mini image. Errors are ignored.
                    var usedResourcesCount = EditorData.UsedResources.Count;
                    if (usedResourcesCount > 0)
                    {
                        for (int i = 0; i < usedResourcesCount; i++)
                        {
                            var resource = EditorData.UsedResources[i];
                            if (resource.Storage != null && resource.State == OrderResourcePhotoStates.OnServer)
                            {
                                _ = Task.Factory.StartNew(async Task() =>
                                {
                                    // A UId already in the cache is skipped, so reopening the
                                    // editor does not create the blob URLs again.
                                    if (SessionService.CacheOrderPhotoWithUrlBol.ContainsKey(resource.UId)) return;

                                    var link = resource.GetLink(OrderResourceSize.File512, SessionService.Order.StorageUri, false);
                                    if (string.IsNullOrEmpty(link)) return;

                                    var blobUrl = await JsRuntime.InvokeAsync<string>("Editors2Functions.CreateBlobByLink", link);
                                    if (!string.IsNullOrEmpty(blobUrl))
                                    {
                                        SessionService.CacheOrderPhotoWithUrlBol.TryAdd(resource.UId, blobUrl);
                                        var item = EditorData.Items.FirstOrDefault(x => x.Photo?.UId == resource.UId);
                                        if (item != null && item.MiniDisplayItem != null)
                                        {
                                            if (item.MiniDisplayItem.Cropper == null ||
                                                item.MiniDisplayItem.Cropper != null && !item.MiniDisplayItem.Cropper.IsStartInitialization)
                                            {
                                                if (!item.MiniDisplayItem.ImageUrl.Contains("blob:http"))
                                                {
                                                    item.MiniDisplayItem.ImageUrl = blobUrl;
                                                }
                                            }
                                        }
                                    }
                                });
                            }
                        }

                        // Example: 20 resources wait 140 ms. This gives the unawaited preload
                        // tasks a head start before initialization continues.
                        await Task.Delay(usedResourcesCount * 7);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                redirectToShop = false;

                // A friendly id that matches no product is set to null, so later navigation does
                // not use it.
                if (ProductFriendlyId.HasValue)
                {
                    baseProduct = ProductHelper.SearchProduct(SessionService, null, ProductFriendlyId.Value);
                    if (baseProduct == null)
                    {
                        ProductFriendlyId = null;
                    }
                }

                // Editor data that belongs to a different product than the route product stops the
                // editor. The ids and the version check are logged for diagnosis.
                if (baseProduct != null && EditorData?.ProductId != baseProduct.Id)
                {
                    CanStartEditor = false;
                    PtMpkLogger.Create("Editor base page - PtOnInitializedAsync - Error", SessionService, "StandardEditorBasePage.PtOnInitializedAsync")
                        .Error("Can't start editor - PtOnInitializedAsync", nameof(PtOnInitializedAsync))
                        .AddParams("Page Type", typeof(T).ToString())
                        .AddParams("baseProduct != null", (baseProduct != null).ToString())
                        .AddParams("EditorData?.ProductId != baseProduct.Id", (EditorData?.ProductId != baseProduct.Id).ToString())
                        .AddParams("EditorData?.ProductVersion != (baseProduct.PreviewVersion ?? baseProduct.CurrentVersion)",
                            (EditorData?.ProductVersion != (baseProduct.PreviewVersion ?? baseProduct.CurrentVersion)).ToString())
                        .Send(null, null, "PtOnInitializedAsync");
                    return;
                }

                // Remove items which can't be restored
                if (EditorData.EditorTypes == EditorTypes.PrintsEditor || EditorData.EditorTypes == EditorTypes.PrintPackEditor)
                {
                    if (EditorData != null)
                    {
                        // For prints and print-pack editors: OnStorage items always stay, OnServer
                        // items without storage are removed, and other items are removed when
                        // their UId is among the order files.
                        Func<EditorStandardItem, bool> isInvalidItem = x =>
                        {
                            if (x.Photo != null && x.Photo.State == OrderResourcePhotoStates.OnStorage) return false;
                            if (x.Photo?.State == OrderResourcePhotoStates.OnServer && x.Photo?.Storage == null) return true;
                            return SessionService.Order.Files.Any(r => r.UId == x.Photo?.UId);
                        };

                        if (EditorData.Items.Any(x =>
                                (x.Photo == null || x.Photo.State != OrderResourcePhotoStates.OnStorage) &&
                                x?.Photo?.Storage == null))
                        {
                            // Removes one matching item per pass until none is left; the list is
                            // never changed while it is being enumerated.
                            do
                            {
                                var invalidItem = EditorData.Items.FirstOrDefault(isInvalidItem);
                                if (invalidItem != null)
                                {
                                    EditorData.Items.Remove(invalidItem);
                                }
                            } while (EditorData.Items.Any(isInvalidItem));
                        }
                    }
                }

                if (EditorData.EditorTypes == EditorTypes.AdvanceEditor && EditorData != null)
                {
                    // The Advance editor drops every photo that is neither OnStorage nor has
                    // storage data.
                    Func<EditorStandardItem, bool> isNotStoredItem = x =>
                        x.Photo != null &&
                        x.Photo.State != OrderResourcePhotoStates.OnStorage &&
                        x.Photo.Storage == null;

                    if (EditorData.Items.Any(isNotStoredItem))
                    {
                        do
                        {
                            var notStoredItem = EditorData.Items.FirstOrDefault(isNotStoredItem);
                            if (notStoredItem != null)
                            {
                                EditorData.Items.Remove(notStoredItem);
                            }
                        } while (EditorData.Items.Any(isNotStoredItem));
                    }
                }

                // Reset interrupted thumbnail creation
                foreach (var item in EditorData.Items)
                {
                    // Thumbnail creation interrupted by the last session is reset to OnStorage
                    // when the item has no storage yet.
                    if (item.Photo?.State == OrderResourcePhotoStates.UploadThumbnail)
                    {
                        if (item.Photo?.Storage == null)
                        {
                            item.Photo.State = OrderResourcePhotoStates.OnStorage;
                        }
                    }
                }

                // Editor data from another shop, or for a product not in the session's sales
                // channel, stops the editor.
                if (EditorData.ShopNumber != SessionService.Shop.ShopNumber)
                {
                    CanStartEditor = false;
                }
                else if (!ProductHelper.IsProductExistsInSessionSalesChannel(SessionService, EditorData.ProductId))
                {
                    CanStartEditor = false;
                }
            }

            if (!CanStartEditor)
            {
                return;
            }

            // Kept so that OnNativeModalPhotoSelectUpload can navigate back to the editor after
            // the pickers.
            BaseEditorUrl = NavigationService.CurrentUrl;
            if (SessionService.IsDebugMode)
            {
                AdvancedLogging = true;
            }

            int fileSizeExtension = 0;
            if (SessionService.Subscription.Edition == MpkEdition.Pro)
            {
                fileSizeExtension = (int)SessionService.Shop.SingleFileSizeLimit;
            }

            // Example: a Pro shop with SingleFileSizeLimit 4 gets UploadFileMaxSize plus 100;
            // other editions keep UploadFileMaxSize.
            MaxFileSize = AppEnvironment.UploadFileMaxSize + fileSizeExtension * 25;
            SessionService.ReferenceMainLayout.DisplayTop = false;

            // The product is loaded at the version saved with the editor data; if none is found,
            // the editor cannot start.
            ProductShop = await SessionService.GetMpkProduct(EditorData.ProductId, EditorData.ProductVersion, true);
            if (ProductShop == null)
            {
                CanStartEditor = false;
            }

            try
            {
                // If the JavaScript check throws, the flag stays false and uploads use the .NET
                // blob client.
                isAzureStorageJsEnabled = await JsRuntime.InvokeAsync<bool>("LorlaRaNpm.AzureStorageFunctionIsEnabled");
            }
            catch (Exception)
            {
                // ignored
            }

            await base.PtOnInitializedAsync();
        }
        catch (Exception generalException)
        {
            SessionService.SendLogError($"StandardEditorBasePage.PtOnInitializedAsync (Page Type: {typeof(T)})", generalException, "PtOnInitializedAsync");
            CanStartEditor = false;
            throw;
        }
        finally
        {
            if (!CanStartEditor)
            {
                if (redirectToShop)
                {
                    if (baseProduct != null)
                    {
                        await RedirectToProduct(baseProduct, "StandardEditorBasePage.PtOnInitializedAsync_1", true);
                    }
                    else
                    {
                        await RedirectToHomePage("StandardEditorBasePage.PtOnInitializedAsync_1", null, null, true, false, false, false);
                    }
                }
                else
                {
                    // Once the editor data has been confirmed, a failed start goes back through
                    // GoBack instead of redirecting.
                    await GoBack();
                }
            }
        }
    }

    #endregion

    #region PtOnParameterSet

    /// <summary>
    /// Builds the attributes of the hidden file input and its label from the current state on each
    /// parameter set.
    /// </summary>
    protected override void PtOnParameterSet()
    {
        try
        {
            if (IsRedirecting || !CanStartEditor)
            {
                return;
            }

            // Initialize inputFile Attributes (Disabled correct editor states!)
            InputAttributes.Clear();
            LabelAttributes.Clear();
            // A file limit of exactly 1 leaves out "multiple", so the browser allows only a single
            // file.
            if (MaxFilesToSend != 1)
            {
                InputAttributes.TryAdd("multiple", "");
            }

            InputAttributes.TryAdd("Id", $"ptInput");
            InputAttributes.TryAdd("class", $"ptg-file-input");
            // Makes the input invisible and tiny and takes it out of pointer events; only its
            // label receives clicks.
            InputAttributes.TryAdd("style", $"opacity: 0; width: 0.0001rem; height: 0.0001rem; pointer-events: none;");

            // The desktop accept list and an explicit file type are used only when the device is
            // known not to be mobile; an unknown device gets the mobile accept list.
            if (AppEnvironment.IsMobileDevice.HasValue && !AppEnvironment.IsMobileDevice.Value)
            {
                InputAttributes.TryAdd("accept", AppEnvironment.ImageInputDesktopAccept);
                InputAttributes.TryAdd("type", "file");
            }
            else
            {
                InputAttributes.TryAdd("accept", AppEnvironment.ImageInputMobileAccept);
            }

            // Outside the Prepare state both the input and the label are disabled, so no new files
            // can be picked during an upload.
            if (CurrentState != State.Prepare)
            {
                InputAttributes.TryAdd("disabled", "");
                LabelAttributes.TryAdd("disabled", "");
            }

            // An Advance editor with exactly one item takes a single file.
            if (EditorData?.EditorTypes == EditorTypes.AdvanceEditor)
            {
                // Show only one file selector
                if (EditorData?.Items.Count == 1 && InputAttributes.ContainsKey("multiple"))
                {
                    InputAttributes.Remove("multiple");
                }
            }

            base.PtOnParameterSet();
        }
        catch (Exception generalException)
        {
            SessionService.SendLogError($"StandardEditorBasePage.PtOnParameterSet (Page Type: {typeof(T)}) -> throw an unexpected exception.", generalException, "PtOnParameterSet");
            throw;
        }
    }

    #endregion

    #region PtOnParametersSetAsync

    protected override async Task PtOnParametersSetAsync()
    {
        try
        {
            if (IsRedirecting || !CanStartEditor)
            {
                return;
            }

            // A page token cancelled by GoBack is replaced. TryReset returns false for a source
            // already cancelled, so in that case a new source is created.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    if (!CancellationTokenSource.TryReset())
                    {
                        CancellationTokenSource = new();
                    }

                    _ = CancellationTokenSource.IsCancellationRequested;
                }
                catch
                {
                    // ignored
                }
            }

            // Test for required url
            if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.AddPhotosFromBasket),
                    StringComparison.InvariantCultureIgnoreCase))
            {
                // The branches are checked in order against the end of the URL and open the modal
                // that owns that postfix without pushing state again. The Error and Validation
                // URLs are stepped back from instead of being reopened, and a URL that matches no
                // branch closes every modal.
                OnModalAddPhotosFromBasketShow(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.NativeAlbumSelect),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                // Reopens the album list from its URL without pushing state again.
                await OnNativeModalAlbumSelectShow(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.NativePhotoSelect),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                // On the bare Album URL the picker is shown and the photos page leaves any full
                // view.
                await OnNativeModalPhotoSelectShow(true);

                if (PhotosPage != null)
                {
                    PhotosPage.OnBackButtonClick(true);
                }
            }
            else if (NavigationService.Uri.Contains(GetPostfix(ModalViews.NativePhotoSelect),
                         StringComparison.InvariantCultureIgnoreCase)
                     &&
                     NavigationService.Uri.EndsWith("/full"))
            {
                // Full view are shown directly
                if (PhotosPage != null)
                {
                    // A URL with the Album postfix that ends in /full opens the photos page's full
                    // view directly.
                    await PhotosPage.OnEnableFullView(null, true);
                }
            }
            else if (NavigationService.Uri.Contains(GetPostfix(ModalViews.NativePhotoSelect),
                         StringComparison.InvariantCultureIgnoreCase)
                     &&
                     NavigationService.Uri.EndsWith($"/{NativeModalPhotoSelectAlbumIndex}"))
            {
                // Full view not active, but album selection
                await OnNativeModalPhotoSelectShow(true);

                // A URL that ends with the current album index shows the picker and leaves full
                // view if it is open.
                if (PhotosPage != null && PhotosPage.ShowFullScreenView)
                {
                    PhotosPage.OnBackButtonClick(true);
                }
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.SelectorChoose),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                if (EditorData?.EditorTypes == EditorTypes.AdvanceEditor)
                {
                    // For the Advance editor the item overload is called with a null item and
                    // JavaScript navigation skipped; other editors use the boolean overload.
                    await SetSelectionModeViewState(null, true);
                }
                else
                {
                    await SetSelectionModeViewState(true, ignoreJsNav: true);
                }
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.OptionAndPrice),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                // Restores the options modal from its URL without pushing state again.
                ModalOptionAndPriceShow(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.Error),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                await NavigationService.NativeBack("StandardEditorBasePage.PtOnParameterSetAsync_1");
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.Validation),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                await NavigationService.NativeBack("StandardEditorBasePage.PtOnParameterSetAsync_2");
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.FullPresenter),
                         StringComparison.InvariantCultureIgnoreCase))
            {
                // The full view is brought back only if the derived page reports its current item
                // as available; otherwise the page steps back.
                if (!IsCurrentManageItemAvailable())
                {
                    await NavigationService.NativeBack("StandardEditorBasePage.PtOnParameterSetAsync_3");
                }
                else
                {
                    // Bring back is a special case, where current item are protected and must be hold
                    BringBackFullPresenterModalShow();
                }
            }
            else if (NavigationService.Uri.EndsWith("file-info"))
            {
                // The file-info URL opens the info modal only on top of the full-screen presenter.
                if (CurrentModal == ModalViews.FullPresenter)
                {
                    ShowFileInfoModal();
                }
            }
            else if (NavigationService.Uri.EndsWith("pp"))
            {
                // URLs ending in pp or tc route to the photo presenter's privacy-policy or terms
                // consent handlers, when a presenter exists.
                if (UsePhotoPresenter != null)
                    await UsePhotoPresenter.OnConsentPrivacyPolicyClick(true);
            }
            else if (NavigationService.Uri.EndsWith("tc"))
            {
                if (UsePhotoPresenter != null)
                    await UsePhotoPresenter.OnConsentTermsAndConditionsClick(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.PrintsManageAll),
                         StringComparison.InvariantCultureIgnoreCase)
                     && !IsModalManageAllActive)
            {
                // A manage-all URL without an active manage-all view is stepped back from.
                await NavigationService.NativeBack("StandardEditorBasePage.PtOnParameterSetAsync_311");
            }
            else
            {
                // Test for complete close all windows!
                if (CurrentModal != ModalViews.None)
                {
                    // Leaving the full view cleans up its editor display items and hides the
                    // file-info modal.
                    if (CurrentModal == ModalViews.FullPresenter)
                    {
                        await ManualCleanAfterBackFromFullPresenterView();
                        HideFileInfoModal();
                    }

                    if (CurrentModal == ModalViews.PrintsManageAll)
                    {
                        // Closes manage-all without another native back, because the navigation
                        // has already happened.
                        OnModalManageAllHide(false);
                    }

                    // Special case: We have user deletion question close all items view
                    if (CurrentModal == ModalViews.DeleteAllQuestion &&
                        NavigationService.Uri.EndsWith(GetPostfix(ModalViews.PrintsManageAll),
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        // After a delete-all question on the manage-all URL, the manage-all view
                        // comes back if items remain; with no items left the page steps back and
                        // manage-all ends.
                        if (EditorData.Items.Count > 0)
                        {
                            CurrentModal = ModalViews.PrintsManageAll;
                        }
                        else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.PrintsManageAll),
                                     StringComparison.InvariantCultureIgnoreCase))
                        {
                            await NavigationService.NativeBack("StandardEditorBasePage.PtOnParameterSetAsync_31");
                            IsModalManageAllActive = false;
                        }
                    }
                }

                if (UsePhotoPresenter != null)
                    await UsePhotoPresenter.OnConsentModalClose(true);

                // All modals are closed except an active manage-all view, which stays open.
                CurrentModal = ModalViews.None;
                if (IsModalManageAllActive == true)
                {
                    CurrentModal = ModalViews.PrintsManageAll;
                }

                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
            }

            // Reset layout (Safari Back Navigation left without intercept phone title part)
            if (SessionService.ReferenceMainLayout != null && SessionService.ReferenceMainLayout.DisplayTop == true)
            {
                // Hides the layout's top part again if a back navigation showed it.
                SessionService.ReferenceMainLayout.DisplayTop = false;
                await SessionService.ReferenceMainLayout.RefreshAsync();
            }

            await base.PtOnParametersSetAsync();
        }
        catch (Exception generalException)
        {
            SessionService.SendLogError($"StandardEditorBasePage.PtOnParametersSetAsync (Page Type: {typeof(T)}) -> throw an unexpected exception.", generalException, "PtOnParametersSetAsync");
            throw;
        }
    }

    #endregion

    #region PtOnAfterRenderAsync

    protected override async Task PtOnAfterRenderAsync(bool firstRender)
    {
        try
        {
            await base.PtOnAfterRenderAsync(firstRender);

            // The cropper observer is registered once, after initialization, with editor data
            // present and no refresh running. It receives the .NET reference and the page UId.
            if (!IsPageCropperObserverInitialized && !IsRefreshing)
            {
                if (IsInitialized && EditorData != null)
                {
                    await JsRuntime.InvokeVoidAsync(@"Cropper2PtPageFunctions.Init", dotNetReference, UId);
                    IsPageCropperObserverInitialized = true;
                }
            }
        }
        catch (Exception generalException)
        {
            SessionService.SendLogError($"StandardEditorBasePage.PtOnAfterRenderAsync (Page Type: {typeof(T)}) -> throw an unexpected exception.", generalException, "PtOnAfterRenderAsync");
            throw;
        }
    }

    #endregion

    #region JsCallerRefreshAllCroppers

    /// <summary>
    /// Called from JavaScript. Each live, initialized cropper of a non-deleted item is hidden,
    /// resized after 5 ms and shown again on a background task. On failure the resize is retried
    /// once and then logged. Items set to Crop also re-render every live display item.
    /// </summary>
    [JSInvokable]
    public async Task JsCallerRefreshAllCroppers()
    {
        try
        {
            // A disposed page ignores the call, because its items may already be gone.
            if (!IsDisposed)
            {
                for (var i = 0; i < EditorData.Items.Count; i++)
                {
                    var item = EditorData.Items[i];
                    if (item != null && item.Photo != null && item.Photo.State != OrderResourcePhotoStates.Deleted &&
                        item.CropInfo != null)
                    {
                        for (var j = 0; j < item.DisplayItems.Count; j++)
                        {
                            var displayItem = item.DisplayItems[j];

                            if (displayItem != null && displayItem.IsDisposed == false)
                            {
                                if (displayItem.Cropper != null)
                                {
                                    if (displayItem.Cropper.IsInitialized)
                                    {
                                        if (!displayItem.Cropper.IsDisposed)
                                        {
                                            _ = Task.Factory.StartNew(async Task() =>
                                            {
                                                try
                                                {
                                                    // Hiding the cropper during the resize stops the
                                                    // user from seeing it jump; the flag is cleared
                                                    // again after the resize.
                                                    displayItem.HideCropper = true;
                                                    displayItem.RefreshUiEvent.Invoke();
                                                    await Task.Delay(5);
                                                    await item.CropperResize(displayItem);
                                                    displayItem.HideCropper = false;
                                                    displayItem.RefreshUiEvent.Invoke();
                                                }
                                                catch (Exception)
                                                {
                                                    try
                                                    {
                                                        await item.CropperResize(displayItem);
                                                    }
                                                    catch (Exception generalException)
                                                    {
                                                        SessionService.SendLogError($"StandardEditorBasePage.JsCallerRefreshAllCroppers (Page Type: {typeof(T)}) -> fatal error on resize cropper's", generalException, "JsCallerRefreshAllCroppers");
                                                    }
                                                }
                                            });
                                        }
                                    }
                                }

                                if (item.Crop == Crop.Crop)
                                {
                                    displayItem.RefreshUiEvent.Invoke();
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception generalException)
        {
            SessionService.SendLogError($"StandardEditorBasePage.JsCallerRefreshAllCroppers (Page Type: {typeof(T)}) -> throw an unexpected exception.", generalException, "JsCallerRefreshAllCroppers");
            throw;
        }
    }

    #endregion

    #region GetHostUrlWithPostfix

    /// <summary>
    /// Maps each modal to the URL postfix that the show methods push and that
    /// PtOnParametersSetAsync matches. None maps to an empty string.
    /// </summary>
    protected string GetPostfix(ModalViews mv)
    {
        switch (mv)
        {
            case ModalViews.None: return "";
            case ModalViews.SelectorChoose: return "/AddFrom";
            case ModalViews.AddPhotosFromBasket: return "/MyOrder";
            case ModalViews.NativeAlbumSelect: return "/MyDevice";
            case ModalViews.NativePhotoSelect: return "/Album";
            case ModalViews.FullPresenter: return "/FullView";
            case ModalViews.OptionAndPrice: return "/Options";
            case ModalViews.Validation: return "/Validation";
            case ModalViews.Error: return "/Error";
            case ModalViews.FileAccessError: return "/FileAccessError";
            case ModalViews.TransformationInfo: return "/TransformationInfo";
            case ModalViews.PrintsManageAll: return "/PrintsManageAll";
            case ModalViews.DeleteAllQuestion: return "/DeleteAllQuestion";
            // Any enum value without a postfix throws, so a modal added without a postfix fails
            // the first time it is shown.
            default: throw new ArgumentOutOfRangeException(nameof(mv), mv, null);
        }
    }

    #endregion

    protected abstract Task OnModalAddPhotosFromBasketClose(MyFilesDialogResult result);

    #region ModalViews

    /// <summary>
    /// Modal views of the editor; each value has its own URL postfix in GetPostfix.
    /// </summary>
    protected enum ModalViews
    {
        None = 0,
        SelectorChoose = 1,
        AddPhotosFromBasket = 2,
        NativeAlbumSelect = 3,
        NativePhotoSelect = 4,
        FullPresenter = 5,
        OptionAndPrice = 6,
        Validation = 7,
        Error = 8,
        FileAccessError = 9,
        TransformationInfo = 10,
        PrintsManageAll = 11,
        DeleteAllQuestion = 12
    }

    #endregion

    #region DEV options

    protected abstract Task InitializeWebFiles();

    protected abstract Task InitializeNativeFiles();

    protected abstract Task ServerProcessing();

    protected abstract Task BringBackFullPresenterModalShow();

    #endregion

    #region LastUploadSources

    /// <summary>
    /// Where a selection came from: the browser input or the native gallery.
    /// </summary>
    protected enum LastUploadSources
    {
        WebInput,
        Native
    }

    /// <summary>
    /// Set by StartMultiUpload and read by HandleFileCount. Native files win when both are set.
    /// </summary>
    protected InputFileChangeEventArgs HandleWebFiles { get; set; }
    protected List<Photo> HandleNativeFiles { get; set; } = null;

    /// <summary>
    /// Counts the renders of this page (debug only)
    /// </summary>
    protected int OwnRenders { get; set; }

    #endregion
}

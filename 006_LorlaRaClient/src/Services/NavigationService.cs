/*
 * Mirrors the browser history of a Blazor app in NavigationHistory, a list of NavigationItem
 * entries in which the item with IsActive set marks the current position. InitializeCatchAction
 * must run first: it stores the NavigationManager, browser helper and JS runtime that most other
 * members dereference, and hands JavaScript a DotNetObjectReference so it can call the JSInvokable
 * methods. App-driven moves (NavigateTo, BackNavigateTo, NativeBack) and browser-driven ones
 * (AddHistoryEntry, PopStateEvent and the others) update the same list. Adding a new entry cuts
 * off the entries after the active one. Nearly every change raises OnRefreshEvent, and
 * NavigationLog collects a text line for each step.
 */
using LorlaRa.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace LorlaRa.Client.Services;

public class NavigationService
{
    #region Properties


    /// <summary>
    /// These three stay null until InitializeCatchAction assigns them, so calling a member that
    /// uses them before then throws a NullReferenceException.
    /// </summary>
    private NavigationManager? navigationManager;
    private BrowserHelperService? browserHelperService;
    private IJSRuntime? JsRuntime;

    public EventHandler? OnRefreshEvent { get; set; }

    /// <summary>
    /// Oldest entry first; entries after the active one are forward history, which a new navigation
    /// discards.
    /// </summary>
    public List<NavigationItem> NavigationHistory { get; set; } = new();

    public List<string> NavigationLog { get; set; } = new();

    public NavigationService()
    {
    }

    /// <summary>
    /// Handed to JavaScript so it can call back into this instance's JSInvokable methods.
    /// </summary>
    private DotNetObjectReference<NavigationService>? dotNetReference { get; set; }

    public bool IsInitialized { get; set; } = false;

    #endregion


    #region Public methods 

    public Uri BaseUri => new(navigationManager.BaseUri);

    public string Uri => navigationManager.Uri;

    public string CurrentUrl
    {
        get
        {
            var currentUrl = navigationManager.Uri.Replace(navigationManager.BaseUri, "");
            if (currentUrl.Contains('?'))
                currentUrl = currentUrl.Remove(currentUrl.IndexOf('?'));

            return currentUrl;
        }
    }

    /// <summary>
    /// This method should be called at the end of Main MudLayout.OnAfterRender RazorComponent !
    /// </summary>
    /// <param name="initPrefix">Prefix added to url on the first entry in the page browser history</param>
    public async Task InitializeCatchAction(NavigationManager nManager, BrowserHelperService bHelperService, IJSRuntime jsRuntime, string initPrefix = "")
    {
        // Repeated calls, such as one on every render, return here so the callback is not
        // registered twice and no second initialization entry is added.
        if (IsInitialized)
            return;

        try
        {
            navigationManager = nManager;
            browserHelperService = bHelperService;
            JsRuntime = jsRuntime;
            dotNetReference = DotNetObjectReference.Create(this);

            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.CatchBackButtonAction", dotNetReference);

            // A slash is added because CurrentUrl has none: with initPrefix "" and CurrentUrl
            // "shop" the entry is "/shop", with PosId Guid.Empty, and it is active by the
            // constructor's default.
            var item = new NavigationItem(initPrefix + "/" + CurrentUrl, "Initialization", Guid.Empty);
            NavigationLog.Add("### History ### Initialization: " + item.Url);
            NavigationHistory.Add(item);

            // This is set only after every step succeeds. If one throws, the empty catch swallows
            // the exception and IsInitialized stays false, so the next call runs the whole setup
            // again.
            IsInitialized = true;
        }

        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Moves the active marker by step entries; with the active item at index 3, step -2 activates
    /// index 1. A target outside the list, or no active item, leaves the list unchanged, but
    /// OnRefreshEvent is still raised.
    /// </summary>
    private void GoInHistory(int step = -1)
    {
        var currentNavItem = NavigationHistory.FirstOrDefault(i => i.IsActive);
        if (currentNavItem != null)
        {
            var currentNavItemIndex = NavigationHistory.IndexOf(currentNavItem);
            if (currentNavItemIndex + step < NavigationHistory.Count
                && currentNavItemIndex + step >= 0)
            {
                currentNavItem.IsActive = false;
                currentNavItem = NavigationHistory[(currentNavItemIndex + step)];
                currentNavItem.IsActive = true;
            }
        }

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);
    }

    public void Reload()
    {
        // forceLoad and replace are both true, so the same URL is fully reloaded without adding a
        // browser history entry; NavigationHistory is not touched.
        navigationManager.NavigateTo(navigationManager.Uri, true, true);
        NavigationLog.Add("Reload: " + navigationManager.Uri);
    }

    public async Task ClearParams()
    {
        var paramsIndex = navigationManager.Uri.IndexOf('?');
        if (paramsIndex != -1)
        {
            var fromUrl = navigationManager.Uri;
            var newUrl = navigationManager.Uri.Remove(paramsIndex);

            NavigationLog.Add("Clear params: from " + fromUrl + " to " + newUrl);

            // Only the browser URL changes through the helper; the history entry keeps its URL
            // with the query string.
            await browserHelperService.ChangeUrl(newUrl);
        }
    }

    public string ClearParamsFromUrl(string url)
    {
        var paramsIndex = url.IndexOf('?');
        return paramsIndex != -1 ? url.Remove(paramsIndex) : url;
    }

    /// <summary>
    /// Scans from the newest entry, not the active one, and returns the first URL whose query-free
    /// part does not contain urlToSkip, ignoring case. If every entry contains it, the oldest URL
    /// is returned, and an empty list throws ArgumentOutOfRangeException at index 0.
    /// </summary>
    public string GetUrlBefore(string urlToSkip)
    {
        for (var i = NavigationHistory.Count - 1; i >= 0; i--)
        {
            if (!NavigationHistory[i].UrlWithoutParams.Contains(urlToSkip, StringComparison.InvariantCultureIgnoreCase))
            {
                return NavigationHistory[i].Url;
            }
        }

        return NavigationHistory[0].Url;
    }

    public async Task ChangeUrl(string newUrl)
    {
        NavigationLog.Add("Change url to: " + newUrl);
        await browserHelperService.ChangeUrl(newUrl);
    }

    /// <summary>
    /// async void: exceptions from SetState are caught and logged here, and the history is updated
    /// before the navigation actually happens.
    /// </summary>
    public async void NavigateTo(string url, string debugInfo, bool forceLoad = false, bool replaceInHistory = false)
    {
        NavigationLog.Add($"NavigateTo: {url}; (dI: {debugInfo}; force: {forceLoad}; replace: {replaceInHistory})");
        var currentNavItem = NavigationHistory.FirstOrDefault(i => i.IsActive);
        if (currentNavItem != null)
        {
            currentNavItem.IsActive = false;

            // Truncates forward history: with [A, B*, C, D], C and D are removed before the new
            // entry is added.
            int i = NavigationHistory.IndexOf(currentNavItem) + 1;
            while (i < NavigationHistory.Count)
                NavigationHistory.RemoveAt(i);
        }

        // Replacing reuses the current entry and keeps its PosId. Without an active entry a new
        // one is appended, even when replaceInHistory is true.
        if (replaceInHistory && currentNavItem != null)
        {
            currentNavItem.Url = url;
            currentNavItem.DebugInfo = "NavigateTo (replaceInHistory); CallFrom: " + debugInfo;
            currentNavItem.IsActive = true;
        }
        else
        {
            currentNavItem = new NavigationItem(url, "NavigateTo; CallFrom: " + debugInfo, Guid.NewGuid(), isActive: true);
            NavigationHistory.Add(currentNavItem);
        }

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);

        // The list is updated and listeners are refreshed before NavigationManager navigates, so
        // handlers already see the new active entry.
        navigationManager.NavigateTo(url, forceLoad, replaceInHistory);
        
        try
        {
            // Sends the entry's PosId to JS; PopStateEvent finds entries by the posId it is given.
            await SetState(debugInfo + ".NavigateTo", currentNavItem.PosId);
        }
        catch (Exception ex)
        {
            NavigationLog.Add("NavigateTo SetState failed: " + ex.Message);
        }
    }

    public async Task NavigateOutsideApp(string url, string debugInfo)
    {
        NavigationLog.Add($"NavigateOutsideApp: {url}; (dI: {debugInfo})");

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);

        await browserHelperService.Redirect(url);
    }

    public async Task NativeBack(string debugInfo, int step = 1)
    {
        // The step is forced negative, so 2 and -2 both go back two entries. This method itself
        // leaves NavigationHistory unchanged.
        NavigationLog.Add($"### History ### Native Back ({-Math.Abs(step)}) (dI: {debugInfo})");

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);

        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.HistoryGo", -Math.Abs(step));
    }

    /// <summary>
    /// Looks back from the active entry, or from the last one if none is active, for the nearest
    /// URL ending with url, ignoring case; stepLimit 0 means no limit. Example: [A, B, C, D*] with
    /// url "B" finds B at step 2, so stepLimit 1 returns false and 2 returns true.
    /// </summary>
    public bool CanBackNavigateTo(string url, int stepLimit = 0)
    {
        var currentNavItem = NavigationHistory.FirstOrDefault(i => i.IsActive) ?? NavigationHistory.LastOrDefault();
        if (currentNavItem == null)
            return false;

        var currentNavItemIndex = NavigationHistory.IndexOf(currentNavItem);
        if (currentNavItemIndex == 0)
            return false;

        int stepCount = 0;
        for (var i = currentNavItemIndex - 1; i >= 0; i--)
        {
            stepCount++;
            if (NavigationHistory[i].UrlWithoutParams.EndsWith(url, StringComparison.CurrentCultureIgnoreCase))
            {
                if (stepLimit == 0 || stepCount <= stepLimit)
                    return true;
                else
                    return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same backward search as CanBackNavigateTo. It then goes back natively by the index
    /// distance or, when no match lies within stepLimit, navigates forward to url.
    /// </summary>
    public async Task BackNavigateTo(string url, string debugInfo, int stepLimit = 0, bool replaceInHistoryIfFailed = false)
    {
        NavigationLog.Add($"BackNavigateTo: {url}; (dI: {debugInfo})");

        var currentNavItem = NavigationHistory.FirstOrDefault(i => i.IsActive) ?? NavigationHistory.LastOrDefault();
        if (currentNavItem == null)
            return;

        var currentNavItemIndex = NavigationHistory.IndexOf(currentNavItem);
        // At the first entry, or with an empty list, the method returns without navigating at all.
        if (currentNavItemIndex == 0)
            return;

        int indexToNavigate = 0;
        bool canNavigate = false;

        int stepCount = 0;                
        for (var i = currentNavItemIndex - 1; i >= 0; i--)
        {
            var checkedNavItem = NavigationHistory[i];

            stepCount++;

            if (checkedNavItem.UrlWithoutParams.EndsWith(url, StringComparison.CurrentCultureIgnoreCase))
            {
                indexToNavigate = i;
                canNavigate = stepLimit == 0 || stepCount <= stepLimit;
                break;
            }
        }

        if (canNavigate)
        {
            // Example: active index 3 and a match at index 1 give NativeBack with step 2, which
            // calls HistoryGo with -2.
            await NativeBack(debugInfo, (currentNavItemIndex - indexToNavigate));
        }
        else
        {
            // NavigateTo is async void and runs without being awaited. replaceInHistoryIfFailed
            // lets this fallback overwrite the current entry instead of adding one.
            NavigateTo(url, debugInfo + "-BackNavigateTo", forceLoad: false, replaceInHistory: replaceInHistoryIfFailed);
        }
    }

    public async Task ShowModal(Guid id)
    {
        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.MpkModalOpen", "pt-body", id);

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);
    }

    public async Task HideModal(Guid? id)
    {
        // A null id is sent as the string "nonSet" instead of null.
        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.MpkModalClose", "pt-body", id == null ? "nonSet" : id);

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);
    }


    /// <summary>
    /// Doda url do historii z nowym PosId
    /// </summary>
    public async Task PushState(string debugInfo, string urlPostfix)
    {
        // Before initialization this does nothing. Each pushed state gets a fresh Guid, which is
        // not recorded in NavigationHistory here.
        if (IsInitialized)
        {
            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.HistoryPushState", debugInfo, urlPostfix, Guid.NewGuid().ToString());

            if (OnRefreshEvent != null)
                OnRefreshEvent(this, EventArgs.Empty);
        }
    }


    /// <summary>
    /// Zastępuje ostation url w historii z podanym PosId
    /// </summary>
    public async Task ReplaceState(string debugInfo, string urlPostfix, Guid posId)
    {
        if (IsInitialized)
        {
            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.HistoryReplaceState", debugInfo, urlPostfix, posId.ToString());

            if (OnRefreshEvent != null)
                OnRefreshEvent(this, EventArgs.Empty);
        }
    }


    public async Task SetState(string debugInfo, Guid posId)
    {
        if (IsInitialized)
        {
            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.HistorySetState", debugInfo, posId.ToString());

            if (OnRefreshEvent != null)
                OnRefreshEvent(this, EventArgs.Empty);
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Called from JavaScript for a new browser history entry. It truncates forward history like
    /// NavigateTo and appends an active entry.
    /// </summary>
    [JSInvokable]
    public void AddHistoryEntry(string url, string posId, string debugInfo)
    {
        var currentNavItem = NavigationHistory.FirstOrDefault(i => i.IsActive);
        if (currentNavItem != null)
        {
            currentNavItem.IsActive = false;

            int i = NavigationHistory.IndexOf(currentNavItem) + 1;
            while (i < NavigationHistory.Count)
                NavigationHistory.RemoveAt(i);
        }

        // A blank posId becomes Guid.Empty. A non-blank string that is not a GUID makes the Guid
        // constructor throw FormatException after the forward entries were already removed.
        currentNavItem = new NavigationItem(url, "AddHistory: " + debugInfo, string.IsNullOrWhiteSpace(posId) ? Guid.Empty : new Guid(posId), isActive: true);

        NavigationLog.Add("### History ### JS Add: " + currentNavItem.DebugInfo + " => " + currentNavItem.Url);
        NavigationHistory.Add(currentNavItem);

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);
    }

    [JSInvokable]
    public void ReplaceHistoryEntry(string newUrl, string posId, string debugInfo)
    {
        var currentNavItem = NavigationHistory.FirstOrDefault(x => x.IsActive);
        if (currentNavItem != null)
        {
            // Only the URL changes; the entry keeps its PosId, DebugInfo and position.
            currentNavItem.Url = newUrl;
        }
        else
            NavigationLog.Add("### History ### JS Replace: Something went wrong and there isn't active element on history list");

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);
    }

    [JSInvokable]
    public void HistorySetState(string newUrl, string posId, string debugInfo)
    {
        var currentNavItem = NavigationHistory.FirstOrDefault(x => x.IsActive);
        if (currentNavItem != null)
        {
            // Same update as ReplaceHistoryEntry: only the active entry's URL is overwritten.
            currentNavItem.Url = newUrl;
        }
        else
            NavigationLog.Add("### History ### JS SetState: Something went wrong and there isn't active element on history list");

        if (OnRefreshEvent != null)
            OnRefreshEvent(this, EventArgs.Empty);
    }

    /// <summary>
    /// Resolves a browser back or forward move, first by PosId and then by URL. Example with [A, B,
    /// C*]: a posId matching A moves the marker by -2. Without a PosId match, a newUrl equal to B's
    /// moves it by -1.
    /// </summary>
    [JSInvokable]
    public void PopStateEvent(string newUrl, string posId, string debugInfo)
    {
        try
        {
            var currentNavItem = NavigationHistory.FirstOrDefault(x => x.IsActive);
            NavigationItem destNavItem = null;

            if (!string.IsNullOrWhiteSpace(posId))
            {
                // A posId that is not a GUID throws FormatException here. There is no catch, so
                // the exception propagates, but the finally block still raises OnRefreshEvent.
                Guid destPosId = new Guid(posId);
                destNavItem = NavigationHistory.FirstOrDefault(i => i.PosId.Equals(destPosId));
            }

            if (currentNavItem != null)
            {
                int currentNavItemIndex = NavigationHistory.IndexOf(currentNavItem);

                if (destNavItem != null)
                {
                    int destNavItemIndex = NavigationHistory.IndexOf(destNavItem);

                    NavigationLog.Add($"### History ### JS GO({destNavItemIndex - currentNavItemIndex}) ({debugInfo}): {newUrl}");
                    // GoInHistory raises OnRefreshEvent itself and the finally block raises it
                    // again, so listeners see two refreshes on this path.
                    GoInHistory(destNavItemIndex - currentNavItemIndex);
                    return;
                }
                else
                {
                    // Compares query-free URLs exactly and case-sensitively. An equal URL keeps
                    // the position and only writes a log line.
                    if (currentNavItem.UrlWithoutParams != newUrl)
                    {
                        if (currentNavItemIndex > 0)
                        {
                            int goBackNavItemIndex = -1;
                            // The backward search runs first, so a URL present both behind and
                            // ahead resolves to the nearest earlier entry.
                            for (var i = currentNavItemIndex - 1; i >= 0; i--)
                            {
                                if (NavigationHistory[i].UrlWithoutParams == newUrl)
                                {
                                    goBackNavItemIndex = i;
                                    break;
                                }
                            }

                            if (goBackNavItemIndex != -1)
                            {
                                NavigationLog.Add($"### History ### MANUAL MODE - JS Back(-{currentNavItemIndex - goBackNavItemIndex}) by URL ({debugInfo}): {newUrl}");

                                GoInHistory(goBackNavItemIndex - currentNavItemIndex);
                                return;
                            }
                        }

                        if (currentNavItemIndex < NavigationHistory.Count - 1)
                        {
                            int goForwardNavItemIndex = -1;
                            for (var i = currentNavItemIndex + 1; i < NavigationHistory.Count; i++)
                            {
                                if (NavigationHistory[i].UrlWithoutParams == newUrl)
                                {
                                    goForwardNavItemIndex = i;
                                    break;
                                }
                            }

                            if (goForwardNavItemIndex != -1)
                            {
                                NavigationLog.Add($"### History ### MANUAL MODE - JS Forward({goForwardNavItemIndex - currentNavItemIndex}) by URL ({debugInfo}-{posId}): {newUrl}");
                                GoInHistory(goForwardNavItemIndex - currentNavItemIndex);
                                return;
                            }
                        }

                        NavigationLog.Add($"### History ### MANUAL MODE - JS Unknown action ({debugInfo}-{posId}): {newUrl}");
                    }
                    else
                    {
                        NavigationLog.Add($"### History ### MANUAL MODE - JS Replace (keepPosition by URL) ({debugInfo}-{posId}): {newUrl}");
                    }
                }
            }
            else
                NavigationLog.Add("### History ### JS Replace: Something went wrong and there isn't active element on history list");
        }
        finally
        {
            // Runs on every path, including the early returns and a thrown exception.
            if (OnRefreshEvent != null)
                OnRefreshEvent(this, EventArgs.Empty);
        }
    }

    #endregion



    /// <summary>
    /// Entries are mutable so replace operations can rewrite the URL and move IsActive in place.
    /// </summary>
    public class NavigationItem
    {
        public string Url { get; set; }
        public string DebugInfo { get; set; }
        public bool IsActive { get; set; }
        public Guid PosId { get; set; }

        public string UrlWithoutParams
        {
            get
            {
                // Example: "/shop/list?id=5" gives "/shop/list"; a URL without '?' is returned
                // unchanged.
                var paramsIndex = Url.IndexOf('?');
                return paramsIndex != -1 ? Url.Remove(paramsIndex) : Url;
            }
        }

        public NavigationItem(string url, string debugInfo, Guid posId, bool isActive = true)
        {
            this.Url = url;
            this.DebugInfo = debugInfo;
            this.IsActive = isActive;
            this.PosId = posId;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}

/*
 * Runs the app's start screen: it renders brand-specific sections, and any tap on them starts a
 * server handshake that decides where the app goes next. OnInitialized, OnInitializedAsync and
 * OnParametersSetAsync prepare the layout, language, version text and the navigation and
 * permission helpers. Tapping calls TapToStart, which handshakes, follows any server URL the
 * response points to, and sets the beta flag. It then picks a shop number and, if one exists,
 * checks permissions and acts on the version response; otherwise it opens shop selection. IsBusy,
 * IsInitialized and CurrentCheckSection are the state BuildRenderTree reads to draw the page, the
 * spinner and the hidden tap-cycle area.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.Common;
using MelnoLia.CosmosDb.Model.Texts;
using System.Security.Authentication;
using LorlaRa.Client.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using Microsoft.Maui.Networking;
using Device = LorlaRa.Client.PlatformsBase.Device;

namespace LorlaRa.Client.Pages.Main;

[Route("/welcome")]
public class WelcomePage : ComponentBase
{
    /// <summary>
    /// Added to every rendered element so scoped CSS rules match. The literal markup strings below
    /// repeat the same attribute text, so they must change together with this constant.
    /// </summary>
    private const string CssScopeAttribute = "b-w5uciowyyb";

    [Inject]
    private SessionService SessionService { get; set; } = default!;
    [Inject]
    private MauiApiService MauiApiService { get; set; } = default!;
    [Inject]
    private NavigationService navigationService { get; set; } = default!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    [Inject]
    private BrowserHelperService BrowserHelperService { get; set; } = default!;
    [Inject]
    private MauiDialogService dialogService { get; set; } = default!;
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    /// <summary>
    /// Starts true so only the spinner is drawn until OnInitializedAsync finishes; TapToStart sets
    /// it again while a handshake runs.
    /// </summary>
    public bool IsBusy { get; set; } = true;
    /// <summary>
    /// Gates all page content in BuildRenderTree; only OnInitializedAsync sets it, after language
    /// selection succeeds.
    /// </summary>
    public bool IsInitialized { get; set; }

    /// <summary>
    /// Steps of the hidden tap cycle on the fifth section; each value also picks the CSS suffix
    /// "-first", "-second" or "-third".
    /// </summary>
    public enum CheckSection
    {
        First,
        Second,
        Third
    }

    public CheckSection CurrentCheckSection { get; set; }

    /// <summary>
    /// Static, so it is shared by every instance for the life of the process. Any navigation out of
    /// TapToStart clears it, so on a later visit an up-to-date handshake no longer leads straight
    /// to the shop.
    /// </summary>
    public static bool FirstNavigation { get; set; } = true;
    /// <summary>
    /// Guards against a second handshake starting while one is still in progress from an earlier
    /// tap.
    /// </summary>
    private bool TapToStartClicked { get; set; }

    /// <summary>
    /// Each tap on the fifth section advances the cycle one step: First to Second, Second to Third,
    /// then Third back to First. The third tap also enables test shops and starts the normal flow,
    /// so three taps in a row begin a run with test shops enabled.
    /// </summary>
    public async Task TapToCheck()
    {
        if (CurrentCheckSection == CheckSection.First)
        {
            CurrentCheckSection = CheckSection.Second;
        }
        else if (CurrentCheckSection == CheckSection.Second)
        {
            CurrentCheckSection = CheckSection.Third;
        }
        else if (CurrentCheckSection == CheckSection.Third)
        {
            CurrentCheckSection = CheckSection.First;
            AppEnvironment.EnableTestShops = true;
            await TapToStart();
        }
        // Re-renders so the fifth section's CSS class follows the new step.
        StateHasChanged();
    }

    public async Task TapToStart()
    {
        try
        {
            // A repeated tap returns here while a run is in progress; the finally block still runs
            // on this path.
            if (TapToStartClicked)
            {
                return;
            }
            TapToStartClicked = true;
            IsBusy = true;

            #region Reset CSS from openSSL update
            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ResetIndexCss");
            #endregion

            #region HandShake
            // The installation token, the first preferred language and the app version and brand
            // are sent with every handshake attempt below. An empty string stands in when there is
            // no language.
            string installationToken = Device.Instance.InstallationToken();
            string lastShopNo = Device.Instance.GetLastShopNumber();
            string[] appLanguages = Device.Instance.GetPreferredLanguageCodes();

            MauiHandshakeResponse? handshake = null;

            try
            {
                handshake = await MauiApiService.MauiHandshake(installationToken,
                    AppEnvironment.UserAgent.ApplicationVersion, AppEnvironment.Brand,
                    appLanguages?.FirstOrDefault() ?? "");
            }
            catch (Exception)
            {
                // The handshake is still null in this block, because the assignment never
                // happened. Without internet the app goes to the no-internet page; otherwise it
                // retries once against CommonAddresses.UrlAppMpk. An exception from that retry
                // goes to the outer catches.
                switch (handshake)
                {
                    case null when Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess != NetworkAccess.Internet:
                        navigationService.NavigateTo("/noInternet", "WelcomePage.TapToStart_5");
                        return;
                    case null:
                        #region Try with New / Alternative Url
                        var url = CommonAddresses.UrlAppMpk.ToString();
                        MauiApiService.client.ReplaceHttpClientBaseAddress(url);
                        AppEnvironment.GetServerUrl = url;
                        handshake = await MauiApiService.MauiHandshake(installationToken,
                            AppEnvironment.UserAgent.ApplicationVersion, AppEnvironment.Brand,
                            appLanguages?.FirstOrDefault() ?? "");
                        #endregion
                        break;
                }
            }

            // Covers a call that returned null instead of throwing. It is raised as
            // HttpRequestException so the user gets the connection-failure message from the
            // matching catch.
            if (handshake == null)
            {
                throw new HttpRequestException("Handshake is NULL without any exception");
            }

            // Follows server redirects until the response names the server already in use. For
            // example, if the client is on A and the response names B, which A's URL does not
            // contain, the client switches to B and handshakes again. If that response names B
            // again, the else branch ends the loop. The match is a substring test on the URL.
            while (handshake != null && !SessionService.IsBetaVersion)
            {
                #region Try with alternative if required URL is provided
                if (!string.IsNullOrWhiteSpace(handshake.ServerUrl) && (MauiApiService.client.ClientUrl == null || !MauiApiService.client.ClientUrl.ToString().Contains(handshake.ServerUrl)))
                {
                    // The flag is taken from the response that asked for the switch. If it becomes
                    // true, the loop condition stops after the next handshake, even if that
                    // response names yet another URL.
                    SessionService.IsBetaVersion = handshake.ReportAsBetaServer;
                    MauiApiService.client.ReplaceHttpClientBaseAddress(handshake.ServerUrl);
                    AppEnvironment.GetServerUrl = handshake.ServerUrl;
                    handshake =
                        await MauiApiService.MauiHandshake(installationToken,
                            AppEnvironment.UserAgent.ApplicationVersion, AppEnvironment.Brand,
                            appLanguages?.FirstOrDefault() ?? "");
                }
                else
                {
                    // When the client URL is null the flag keeps its value; otherwise it is true
                    // only if the URL contains "-beta".
                    SessionService.IsBetaVersion =
                        MauiApiService.client.ClientUrl?.ToString().Contains("-beta") ?? SessionService.IsBetaVersion;
                    break;
                }
                #endregion
            }

            // Repeated after the loop because the loop can also end through its condition, from a
            // null handshake or a beta flag, without reaching the else branch.
            SessionService.IsBetaVersion =
                MauiApiService.client.ClientUrl?.ToString().Contains("-beta") ?? SessionService.IsBetaVersion;

            #endregion

            await SessionService.AutoSelectLanguage(appLanguages ?? Array.Empty<string>(), false);

            // A shop number stored on the device takes precedence; the handshake's ShopNumber is
            // used only when none is stored.
            if (string.IsNullOrWhiteSpace(lastShopNo))
                lastShopNo = handshake?.ShopNumber ?? string.Empty;

            // This marker value counts as no shop, which sends the flow to shop selection.
            if (lastShopNo.Equals("underconstruction", StringComparison.InvariantCultureIgnoreCase))
                lastShopNo = string.Empty;


            // Goes toward a shop only with a handshake and a shop number. It also needs either the
            // first navigation of this process or a pending update, RC or disabled response.
            if (handshake != null && !string.IsNullOrWhiteSpace(lastShopNo) &&
                (FirstNavigation || handshake.VersionResponse != MauiHandshakeResponse.VersionResponses.UpToDate))
            {
                // Permissions are requested only on the path to a shop; both photo and drive
                // access are needed to continue.
                var result = await PermissionHelper.SetPermissionToPhotos();

                if (result is { AccessToPhotos: true, AccessToDrive: true })
                {
                    // RC mode and the change-shop back action are reset, and the session is
                    // cleared, before any of the version cases run; only the RC case turns the RC
                    // flag back on.
                    SessionService.IsRCVersion = false;
                    SessionService.EnableChangeShopAsBackAction = true;
                    await SessionService.ClearSessionInfo(true);

                    switch (handshake.VersionResponse)
                    {
                        case MauiHandshakeResponse.VersionResponses.UpToDate:
                            FirstNavigation = false;
                            // Example: shop "1234" with user token "abc" gives the route
                            // "/1234?iToken=abc".
                            navigationService.NavigateTo($"/{lastShopNo}?iToken={handshake.UserToken}", "WelcomePage.TapToStart_1");
                            break;
                        // For an optional update, Install opens the store link and Cancel
                        // continues to the shop. If the message box cannot be shown, the await
                        // yields false, so the flow continues to the shop.
                        case MauiHandshakeResponse.VersionResponses.OptionalUpdateAvailable:
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                if (await (((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(SessionService.Lng.MauiApp.WelcomePage.UpdateTitle,
                                        string.IsNullOrWhiteSpace(handshake.ResponseMessage)
                                            ? SessionService.Lng.MauiApp.WelcomePage.OptionalUpdateMessage.ToSolutionText(
                                                AppEnvironment
                                                    .Brand)
                                            : handshake.ResponseMessage,
                                        SessionService.Lng.MauiApp.Buttons.Cancel,
                                        SessionService.Lng.MauiApp.Buttons.InstallButton) ?? Task.FromResult(false)) == true)
                                {
                                    var success = await Launcher.Default.TryOpenAsync(
                                        handshake.AppShopUrl);

                                    // When the store link cannot be opened, an error box is shown
                                    // and the user stays on this page.
                                    if (success == false)
                                        ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(
                                            SessionService.Lng.MauiApp.WelcomePage.OpenShopErrorTitle,
                                            SessionService.Lng.MauiApp.WelcomePage.OpenShopErrorMessage,
                                            SessionService.Lng.MauiApp.Buttons.Ok);
                                }
                                else
                                {
                                    FirstNavigation = false;
                                    navigationService.NavigateTo(
                                        $"/{lastShopNo}?iToken={handshake.UserToken}",
                                        "WelcomePage.TapToStart_2");
                                }
                            });
                            break;
                        // No navigation happens in either branch, so a required update keeps the
                        // user on this page, whether they cancel or open the store.
                        case MauiHandshakeResponse.VersionResponses.ObligatoryUpdateAvailable:
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                if (await (((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(SessionService.Lng.MauiApp.WelcomePage.UpdateTitle,
                                        string.IsNullOrWhiteSpace(handshake.ResponseMessage)
                                            ? SessionService.Lng.MauiApp.WelcomePage.ObligatoryUpdateMessage.ToSolutionText(
                                                AppEnvironment
                                                    .Brand)
                                            : handshake.ResponseMessage,
                                        SessionService.Lng.MauiApp.Buttons.Cancel,
                                        SessionService.Lng.MauiApp.Buttons.InstallButton) ?? Task.FromResult(false)) == true)
                                {
                                    var success = await Launcher.Default.TryOpenAsync(
                                        handshake.AppShopUrl);

                                    if (success == false)
                                        ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(
                                            SessionService.Lng.MauiApp.WelcomePage.OpenShopErrorTitle,
                                            SessionService.Lng.MauiApp.WelcomePage.OpenShopErrorMessage,
                                            SessionService.Lng.MauiApp.Buttons.Ok);
                                }
                            });
                            break;
                        case MauiHandshakeResponse.VersionResponses.TreateAsRCVersion:
                            // The message box is not awaited, so navigation to the shop goes ahead
                            // while it is shown.
                            SessionService.IsRCVersion = true;

                            if (!string.IsNullOrWhiteSpace(handshake.ResponseMessage))
                            {
                                ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(SessionService.Lng.MauiApp.WelcomePage.GeneralMessageTitle,
                                    handshake.ResponseMessage, SessionService.Lng.MauiApp.Buttons.Ok);
                            }

                            FirstNavigation = false;
                            navigationService.NavigateTo($"/{lastShopNo}?iToken={handshake.UserToken}", "WelcomePage.TapToStart_3");
                            break;
                        // The server's message is shown and the user stays on this page; no
                        // navigation follows.
                        case MauiHandshakeResponse.VersionResponses.TemporaryDisabled:
                            ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(SessionService.Lng.MauiApp.WelcomePage.GeneralMessageTitle,
                                handshake.ResponseMessage, SessionService.Lng.MauiApp.Buttons.Ok);
                            break;
                        default:
                            // Reaches the general catch, which logs and rethrows it while internet
                            // is available.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else if (!result.AccessToPhotos && !result.PhotoInfoShown)
                {
                    dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle,
                        SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                }
                else if (!result.AccessToDrive && !result.DriveInfoShown && !result.PhotoInfoShown)
                {
                    dialogService.DisplayAlert(
                        SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle,
                        SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(
                            AppEnvironment.Brand), "OK");
                }

                // Re-renders so the page reflects any state set in the branches above.
                StateHasChanged();
            }
            else
            {
                // No usable shop was found, or the user returned with no update pending. Talrenia
                // asks for location before showing its own shop search, and the other brands show
                // the generic selection.
                FirstNavigation = false;
                // The status bar call runs right after navigation in both branches, using the main
                // page found at that moment.
                if (AppEnvironment.Brand == MpkBrand.Talrenia)
                {
                    SessionService.IsLocationAvailable = await PermissionHelper.SetLocationPermission();
                    navigationService.NavigateTo("/SearchTalreniaShop", "WelcomePage.TapToStart_5", false);
                    ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ChangeStatusBarColor(true);
                }
                else
                {
                    navigationService.NavigateTo("/selectShop", "WelcomePage.TapToStart_4");
                    ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ChangeStatusBarColor(true);
                }
            }

            // The guard is released before the one-second pause, and the spinner stays visible
            // during the pause until the finally block clears IsBusy.
            TapToStartClicked = false;
            await Task.Delay(1000);
        }
        catch (HttpRequestException reqException)
        {
            // Also catches the exception raised for a null handshake.
            TapToStartClicked = false;
            ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(SessionService.Lng.MauiApp.WelcomePage.ConnectionFailureTitle,
                SessionService.Lng.MauiApp.WelcomePage.ConnectionFailureMessage,
                SessionService.Lng.MauiApp.Buttons.Ok);
        }
        catch (AuthenticationException)
        {
            // TLS or certificate failures during the handshake show the SSL message instead of the
            // general connection message.
            TapToStartClicked = false;
            ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ShowMessageBox(SessionService.Lng.MauiApp.WelcomePage.SslErrorTitle,
                SessionService.Lng.MauiApp.WelcomePage.SslErrorMessage,
                SessionService.Lng.MauiApp.Buttons.Ok);
        }
        catch (Exception error)
        {
            TapToStartClicked = false;

            // Without internet the failure becomes a move to the no-internet page; with internet
            // it is logged and rethrown to the caller.
            if (Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                navigationService.NavigateTo("/noInternet", "WelcomePage.TapToStart_5");
            }
            else
            {
                SessionService.SendLogError("MAUI (WelcomePage): TapToStart Exception", error, "TapToStart");
                throw;
            }

            await Task.Delay(1000);
        }
        finally
        {
            // Runs on every exit, including the early return and the rethrow, so the spinner is
            // hidden after any run.
            IsBusy = false;
        }
    }

    /// <summary>
    /// Runs before the asynchronous setup: it colours the status bar for the Talrenia brand, hides
    /// the main layout's top area if a layout is registered, and builds the first part of the
    /// version text.
    /// </summary>
    protected override void OnInitialized()
    {
        ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ChangeStatusBarColor(AppEnvironment.Brand == MpkBrand.Talrenia);
        base.OnInitialized();

        CurrentCheckSection = CheckSection.First;

        if (SessionService.ReferenceMainLayout != null)
        {
            SessionService.ReferenceMainLayout.DisplayTop = false;
            SessionService.ReferenceMainLayout.Refresh();
        }

        // Example: version "2.1" with build "45" gives "2.1 (45)"; OnInitializedAsync later
        // appends the language.
        VersionInfo = $"{AppInfo.VersionString} ({AppInfo.BuildString})";

        // Sets the starting beta flag from the configured server address; TapToStart recomputes it
        // from the URL actually in use.
        SessionService.IsBetaVersion = MpkClient.HttpClientServer.Contains("-beta");

    }

    /// <summary>
    /// Both guards run only while their helper is uninitialized, so repeated parameter updates do
    /// not set them up again. TapToStart depends on both for navigation and permission prompts.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // After a restart of the app, the navigation can be uninitialized at this point
        if (!navigationService.IsInitialized)
        {
            await navigationService.InitializeCatchAction(NavigationManager, BrowserHelperService,
                JsRuntime);
        }

        if (!PermissionHelper.IsInitialized)
        {
            PermissionHelper.Initialize(SessionService, dialogService);
        }

        await base.OnParametersSetAsync();
    }

    public string VersionInfo { get; set; }

    /// <summary>
    /// Picks the UI language from the device's preferred languages before content appears, then
    /// reveals the page. Any failure is logged and rethrown.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            string[] appLanguages = Device.Instance.GetPreferredLanguageCodes();
            await SessionService.AutoSelectLanguage(appLanguages, true);
            await base.OnInitializedAsync();
            // Appends the first preferred language, or "-" when there is none. Example: "2.1 (45)"
            // becomes "2.1 (45) [de]".
            VersionInfo += $" [{(appLanguages.Length != 0 ? appLanguages[0] : "-")}]";
            IsInitialized = true;

            IsBusy = false;
            // Yields briefly, then asks for a render through the dispatcher so the content appears
            // and the spinner goes away.
            await Task.Delay(2);
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception error)
        {
            SessionService.SendLogError("MAUI (WelcomePage): Initialize Exception", error, "OnInitializedAsync");
            throw;
        }


    }

    /// <summary>
    /// Sequence numbers are fixed constants tied to each source position so the renderer can match
    /// old and new frames. They must stay unique and unchanged per position; the gaps between them
    /// do not matter.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The outer class depends only on the brand, so the spinner below is still placed inside a
        // styled container before initialization.
        builder.AddAttribute(1, "class", AppEnvironment.Brand == MpkBrand.Talrenia ? "ptl-welcome-talrenia" : "ptl-welcome");
        builder.AddAttribute(2, CssScopeAttribute);

        if (IsInitialized)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row ptl-welcome-first-page " +
                (AppEnvironment.Brand == MpkBrand.MPK
                    ? "ptl-welcome-first-page-mpk"
                    : AppEnvironment.Brand == MpkBrand.Talrenia
                        ? "ptl-welcome-first-page-talrenia"
                        : "ptl-welcome-first-page-lanralin"));
            builder.AddAttribute(5, CssScopeAttribute);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "ptl-first-section");
            // The first three sections all start the flow with TapToStart, so a tap anywhere
            // across them has the same effect.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create(this, TapToStart));
            builder.AddAttribute(9, CssScopeAttribute);
            if (AppEnvironment.Brand == MpkBrand.MPK)
            {
                builder.AddMarkupContent(10, "<img src=\"./images/logos/MPKWeLovePhotos.svg\" alt=\"Mobile Photo Kiosk\" class=\"ptl-claim\" b-w5uciowyyb>");
            }
            else if (AppEnvironment.Brand == MpkBrand.Talrenia)
            {
                builder.AddMarkupContent(11, "<img src=\"./images/logos/MPKTalrenia.svg\" alt=\"Talrenia\" class=\"ptl-claim\" b-w5uciowyyb>");
            }
            else
            {
                builder.AddMarkupContent(12, "<img src=\"./images/logos/MPKLanralin.svg\" alt=\"Lanralin\" class=\"ptl-claim\" b-w5uciowyyb>");
            }
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "ptl-second-section");
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create(this, TapToStart));
            builder.AddAttribute(17, CssScopeAttribute);
            builder.OpenElement(18, "span");
            builder.AddAttribute(19, "class", "ptl-advertisment-text");
            builder.AddAttribute(20, CssScopeAttribute);
            builder.AddContent(21, SessionService.Lng.MauiApp.WelcomePage.WelcomeText);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "ptl-third-section");
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create(this, TapToStart));
            builder.AddAttribute(26, CssScopeAttribute);
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "ptl-tap-info");
            builder.AddAttribute(29, CssScopeAttribute);
            builder.OpenComponent<PtIcon>(30);
            builder.AddComponentParameter(31, "Src", PtMaterialIcons.TouchApp);
            builder.AddComponentParameter(32, "Class", "ptl-tap-info-icon");
            builder.CloseComponent();
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "ptl-tap-info-text");
            builder.AddAttribute(36, CssScopeAttribute);
            builder.AddContent(37, SessionService.Lng.MauiApp.WelcomePage.TapToStart);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "ptl-fourth-section");
            builder.AddAttribute(41, CssScopeAttribute);
            // Shows a warning if there is no internet, or if there is internet without WiFi or
            // Ethernet, which is treated as metered. Otherwise the brand's bottom logo is shown;
            // Talrenia shows none.
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet ||
                Connectivity.Current.NetworkAccess == NetworkAccess.Internet &&
                !Connectivity.Current.ConnectionProfiles.Any(c => c is ConnectionProfile.Ethernet or ConnectionProfile.WiFi))
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "ptl-metered-info-container");
                builder.AddAttribute(44, CssScopeAttribute);
                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "ptl-metered-info-icons");
                builder.AddAttribute(47, CssScopeAttribute);
                builder.OpenComponent<PtIcon>(48);
                builder.AddComponentParameter(49, "Src", PtMaterialIcons.NetworkCheck);
                builder.AddComponentParameter(50, "Class", "ptl-info-icon");
                builder.CloseComponent();
                builder.OpenComponent<PtIcon>(52);
                builder.AddComponentParameter(53, "Src", PtMaterialIcons.Info);
                builder.AddComponentParameter(54, "Class", "ptl-info-icon");
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "ptl-metered-info-texts");
                builder.AddAttribute(58, CssScopeAttribute);
                // Inside the banner, internet access means a connection without WiFi or Ethernet,
                // which gets the metered warning; otherwise the no-internet warning is shown.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    builder.OpenElement(59, "span");
                    builder.AddAttribute(60, "class", "ptl-metered-info-text");
                    builder.AddAttribute(61, CssScopeAttribute);
                    builder.AddContent(62, SessionService.Lng.MauiApp.WelcomePage.MetteredConnectionWarning);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(63, "span");
                    builder.AddAttribute(64, "class", "ptl-metered-info-text");
                    builder.AddAttribute(65, CssScopeAttribute);
                    builder.AddContent(66, SessionService.Lng.MauiApp.WelcomePage.NoInternetConnectionWarning);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (AppEnvironment.Brand == MpkBrand.MPK)
            {
                builder.AddMarkupContent(67, "<img src=\"./images/logos/MelnoLia.svg\" alt=\"MelnoLia\" class=\"ptl-bottomLogo\" b-w5uciowyyb>");
            }
            else if (AppEnvironment.Brand != MpkBrand.Talrenia)
            {
                builder.AddMarkupContent(68, "<img src=\"./images/logos/Dravonor.svg\" alt=\"DravoNor\" class=\"ptl-bottomLogo\" b-w5uciowyyb>");
            }
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "ptl-version-info-text");
            builder.AddAttribute(71, CssScopeAttribute);
            builder.OpenElement(72, "span");
            builder.AddAttribute(73, CssScopeAttribute);
            builder.AddContent(74, VersionInfo);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(76, "div");
            // The suffix follows CurrentCheckSection, and the click handler advances it, so each
            // tap changes this element's class.
            builder.AddAttribute(77, "class", "ptl-fifth-section ptl-fifth-section" +
                (CurrentCheckSection == CheckSection.First
                    ? "-first"
                    : CurrentCheckSection == CheckSection.Second ? "-second" : "-third"));
            builder.AddAttribute(78, "onclick", EventCallback.Factory.Create(this, TapToCheck));
            builder.AddAttribute(79, CssScopeAttribute);
            builder.CloseElement();

            builder.CloseElement();
        }

        // Drawn outside the IsInitialized check so it appears before the content exists and over
        // it during a handshake.
        if (IsBusy)
        {
            builder.OpenComponent<MpkSpinner>(80);
            builder.AddComponentParameter(81, "Mode", MpkSpinner.Modes.Center);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}

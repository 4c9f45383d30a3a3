/*
 * Lets the user choose a shop to open by typing its number, scanning a QR code, searching nearby
 * shops, finding a product or opening the brand's demo shop. OnInitialized hides the layout's top
 * area and prefills ShopNumber from the device's last stored shop. OnInitializedAsync then picks
 * the UI language, resets page CSS through JS interop and clears the busy state. Each button
 * handler blocks re-entry with its own bool flag. The handlers that open a shop first request
 * photo and drive permission, then reset session state and navigate, or otherwise show one
 * permission alert.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Maui.Controls;
using LorlaRa.Client.Components;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.PhotoBrowser;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using Device = LorlaRa.Client.PlatformsBase.Device;

namespace LorlaRa.Client.Pages.Main;

[Route("/selectShop")]
public partial class SelectShopPage : ComponentBase
{
    /// <summary>
    /// Blazor fills these injected services before OnInitialized runs.
    /// </summary>
    [Inject] SessionService SessionService { get; set; }
    [Inject] MauiApiService MauiApiService { get; set; }
    [Inject] NavigationService navigationService { get; set; }
    [Inject] MauiDialogService dialogService { get; set; }
    [Inject] IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// IsInitialized and IsBusy change only after OnInitializedAsync has finished its awaited
    /// steps.
    /// </summary>
    public bool IsInitialized { get; set; }
    /// <summary>
    /// Both flags start true only when a stored shop number survives the checks in OnInitialized.
    /// </summary>
    public bool ShowOpenShopButton { get; set; }
    public bool ShowOtherShopSearchButtons { get; set; }

    public string ShopNumber { get; set; }

    /// <summary>
    /// Starts true so the page counts as busy from its first render until async initialization
    /// completes.
    /// </summary>
    bool _isBusy = true;
    public bool IsBusy
    {
        get { return _isBusy; }
        set { _isBusy = value; }
    }
    /// <summary>
    /// The status bar colour flag is true only for the Talrenia brand, and the null-conditional
    /// chain skips the call unless the main page is a NavigationPage currently showing a MainPage.
    /// </summary>
    protected override void OnInitialized()
    {
        (((Application.Current.MainPage as NavigationPage)?.CurrentPage) as MainPage)?.ChangeStatusBarColor(AppEnvironment.Brand == MpkBrand.Talrenia);

        base.OnInitialized();

        if (SessionService.ReferenceMainLayout != null)
        {
            // Refresh follows the flag change so the layout redraws without its top area.
            SessionService.ReferenceMainLayout.DisplayTop = false;
            SessionService.ReferenceMainLayout.Refresh();
        }

        ShopNumber = Device.Instance.GetLastShopNumber();

        // The stored value "underconstruction", in any casing, counts as no shop, so both buttons
        // stay hidden.
        if (ShopNumber.Equals("underconstruction", StringComparison.InvariantCultureIgnoreCase))
            ShopNumber = string.Empty;

        // For example, a stored "1234" shows both buttons, while an empty or whitespace value
        // hides both.
        ShowOpenShopButton = !string.IsNullOrWhiteSpace(ShopNumber);
        ShowOtherShopSearchButtons = !string.IsNullOrWhiteSpace(ShopNumber);
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var culture = Device.Instance.GetPreferredLanguageCodes();
            await SessionService.AutoSelectLanguage(culture, false);

            await base.OnInitializedAsync();

            await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ResetIndexCss");
            IsInitialized = true;
            IsBusy = false;

            // A short delay yields before the re-render, and InvokeAsync runs StateHasChanged on
            // the renderer's dispatcher.
            await Task.Delay(2);
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception e)
        {
            // The exception is logged and then rethrown, so the failure still reaches Blazor.
            SessionService.SendLogError("MAUI (WelcomePage): Initialize Exception", e);
            throw;
        }
    }

    public void OnInputShopNumber(ChangeEventArgs value)
    {
        // The button follows whether the raw input is non-blank, and a null or non-string value
        // hides it.
        ShowOpenShopButton = !string.IsNullOrWhiteSpace(value.Value as string);

        StateHasChanged();
    }

    bool IsOnShopSelectClicked { get; set; }
    async Task OnShopSelectClick()
    {
        // The flag drops repeat taps while a previous tap is still being handled.
        if (IsOnShopSelectClicked)
            return;

        try
        {
            IsOnShopSelectClicked = true;

            var accessPhotos = await PermissionHelper.SetPermissionToPhotos();

            // Navigation needs both photo and drive access. Otherwise at most one alert appears:
            // the photo alert first, and the storage alert only if that one is skipped and the
            // drive info was neither shown nor ignored.
            if (accessPhotos.AccessToDrive && accessPhotos.AccessToPhotos)
            {
                var iToken = Device.Instance.InstallationToken();
                // Session state is reset and ShopNumber stored before navigating, so the shop page
                // starts without the previous sales channel.
                SessionService.EnableChangeShopAsBackAction = false;
                SessionService.SalesChannel = null;
                await SessionService.ClearSessionInfo();
                Device.Instance.SetLastShopNumber(ShopNumber);

                // The route is the shop number with the installation token as a query, for example
                // "/1234?iToken=<token>". The second argument labels the calling site.
                navigationService.NavigateTo($"/{ShopNumber}?iToken={iToken}", $"{nameof(SelectShopPage)}.{nameof(OnShopSelectClick)}_1");
            }
            else if (!accessPhotos.AccessToPhotos && !accessPhotos.PhotoInfoShown)
                dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
            else if (!accessPhotos.AccessToDrive && !accessPhotos.DriveInfoShown && !accessPhotos.DriveInfoIgnore)
                dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle, SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");

            StateHasChanged();
            // The flag is cleared before the one-second delay, so the delay does not block the
            // next tap.
            IsOnShopSelectClicked = false;

            await Task.Delay(1000);
        }
        catch
        {
            // Exceptions end here without a rethrow. Resetting the flag lets the user tap again.
            IsOnShopSelectClicked = false;
            await Task.Delay(1000);
        }
    }

    async Task OnBackToOtherOptionsClick()
    {
        // Clears the typed number and hides the open button so the other options show again.
        ShopNumber = string.Empty;
        ShowOpenShopButton = false;
        StateHasChanged();
    }

    bool OnScanQrCodeClicked { get; set; }
    async Task OnScanQrCodeClick()
    {
        if (OnScanQrCodeClicked) return;

        try
        {
            OnScanQrCodeClicked = true;

            // When camera permission is refused, no popup opens and the page just refreshes.
            bool permissionCamera = await PermissionHelper.SetPermissionsToCamera();

            if (permissionCamera)
            {
                object popupResult = await Application.Current.MainPage.ShowPopupAsync(new ScannerPopupPage());

                // A dismissed popup gives null or blank text, and then nothing further happens.
                var resultValue = popupResult?.ToString();

                if (!string.IsNullOrWhiteSpace(resultValue))
                {
                    var accessPhotos = await PermissionHelper.SetPermissionToPhotos();

                    if (accessPhotos.AccessToDrive && accessPhotos.AccessToPhotos)
                    {
                        // Keeps the text after the last "/" and removes "apps?s=". For example, a
                        // scanned "x/apps?s=ABC" gives "ABC", while a bare "ABC" stays unchanged.
                        var shopToken = resultValue.Substring(resultValue.LastIndexOf("/", StringComparison.Ordinal) + 1).Replace("apps?s=", "");
                        var iToken = Device.Instance.InstallationToken();
                        SessionService.EnableChangeShopAsBackAction = false;
                        SessionService.SalesChannel = null;
                        await SessionService.ClearSessionInfo();
                        // The scanned token is stored as the last shop number, so the next visit
                        // to this page prefills it.
                        Device.Instance.SetLastShopNumber(shopToken);

                        navigationService.NavigateTo($"/{shopToken}?iToken={iToken}", $"{nameof(SelectShopPage)}.{nameof(OnScanQrCodeClick)}_1");
                    }
                    else if (!accessPhotos.AccessToPhotos && !accessPhotos.PhotoInfoShown)
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                    else if (!accessPhotos.AccessToDrive && !accessPhotos.DriveInfoShown && !accessPhotos.DriveInfoIgnore)
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle, SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                }
            }

            StateHasChanged();
            OnScanQrCodeClicked = false;

            await Task.Delay(1000);
        }
        catch (Exception e)
        {
            OnScanQrCodeClicked = false;
            // Unlike OnShopSelectClick, this handler rethrows after clearing its flag.
            throw;
        }
    }

    async Task OnShowNearestShopsByBrandClick()
    {
        // Runs exactly the same flow as the nearest-shops button.
        await OnShowNearestShopsClick();
    }

    bool OnShowNearestShopsClicked { get; set; }
    async Task OnShowNearestShopsClick()
    {
        if (OnShowNearestShopsClicked)
            return;

        try
        {
            OnShowNearestShopsClicked = true;

            // The permission result is kept on the session for later pages.
            SessionService.IsLocationAvailable = await PermissionHelper.SetLocationPermission();

            await SessionService.ClearSessionInfo();
            // The route segment is 1 when location is available and 0 otherwise.
            navigationService.NavigateTo($"/SearchShop/{(SessionService.IsLocationAvailable ? 1 : 0)}", $"{nameof(SelectShopPage)}.{nameof(OnShowNearestShopsClick)}_1");
            (((Application.Current.MainPage as NavigationPage)?.CurrentPage) as MainPage)?.ChangeStatusBarColor(true);

            OnShowNearestShopsClicked = false;

            await Task.Delay(1000);
        }
        catch (Exception e)
        {
            OnShowNearestShopsClicked = false;
            await Task.Delay(1000);
            throw;
        }
    }

    bool OnFindProductClicked { get; set; }
    async Task OnFindProductClick()
    {
        if (OnFindProductClicked)
            return;

        try
        {
            OnFindProductClicked = true;

            SessionService.IsLocationAvailable = await PermissionHelper.SetLocationPermission();

            await SessionService.ClearSessionInfo();
            // Segment 2 is used whatever the location result, which is still stored on the
            // session.
            navigationService.NavigateTo($"/SearchShop/2", $"{nameof(SelectShopPage)}.{nameof(OnFindProductClick)}_1");
            (((Application.Current.MainPage as NavigationPage)?.CurrentPage) as MainPage)?.ChangeStatusBarColor(true);

            OnFindProductClicked = false;

            await Task.Delay(1000);
        }
        catch (Exception e)
        {
            OnFindProductClicked = false;
            await Task.Delay(1000);
            throw;
        }
    }

    bool OnCheckDemoClicked { get; set; }
    async Task OnCheckDemoClick()
    {
        if (OnCheckDemoClicked)
            return;

        try
        {
            OnCheckDemoClicked = true;

            var accessPhotos = await PermissionHelper.SetPermissionToPhotos();

            if (accessPhotos.AccessToPhotos && accessPhotos.AccessToDrive)
            {
                // Unlike the other shop paths, the session is cleared before the channel settings
                // are reset.
                await SessionService.ClearSessionInfo();
                SessionService.EnableChangeShopAsBackAction = false;
                SessionService.SalesChannel = null;
                // Each brand has its own demo shop: MPK opens 1000, Talrenia opens 1070, and every
                // other brand opens 1050.
                navigationService.NavigateTo(AppEnvironment.Brand == MpkBrand.MPK ? "/1000" : AppEnvironment.Brand == MpkBrand.Talrenia ? "/1070" : "/1050", $"{nameof(SelectShopPage)}.{nameof(OnCheckDemoClick)}_1");
                StateHasChanged();
            }
            else if (!accessPhotos.AccessToPhotos && !accessPhotos.PhotoInfoShown)
                dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
            else if (!accessPhotos.AccessToDrive && !accessPhotos.DriveInfoShown && !accessPhotos.DriveInfoIgnore)
                dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle, SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");

            OnCheckDemoClicked = false;
            await Task.Delay(1000);
        }
        catch (Exception e)
        {
            OnCheckDemoClicked = false;
            await Task.Delay(1000);
            throw;
        }
    }

    private async void AddTodoOnEnter(KeyboardEventArgs eventArgs)
    {
        // Pressing Enter in the input runs the same flow as tapping the open button, including its
        // re-entry guard.
        if (eventArgs.Key == "Enter")
        {
            await OnShopSelectClick();
        }
    }
}

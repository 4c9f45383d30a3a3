#if IOS
using Microsoft.Maui.Controls;
#endif
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Maui.Devices.Sensors;
using LorlaRa.Client.Components;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Helpers;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.BlazorComponents.Helpers;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Main;

[Route("back-from-error")]
[Route("{ConfigParameter}")]
[Route("{ConfigParameter}/s")]
[Route("{ConfigParameter}/privacy")]
[Route("{ConfigParameter}/terms")]
[Route("{ConfigParameter}/delivery")]
[Route("{ConfigParameter}/company")]
public class HomePage : BasePage
{
    private string OurShopsTextId { get; set; } = Guid.NewGuid().ToString();
    [Parameter] [SupplyParameterFromQuery(Name = "ChannelTake")] public int QueryChannelTake { get; set; }

    #region StartData Fetching

    private List<SalesChannelSelectListItem> salesChannelsCache = new List<SalesChannelSelectListItem>();
    private List<SalesChannelSelectListItem> salesChannelsDisplay = new List<SalesChannelSelectListItem>();

    private async Task setSalesChannelsData()
    {
        salesChannelsDisplay.Clear();

        var channels = SessionService.Shop?.Channels
            .Where(x => x.Searchable && 
                        x.Availability.IsAvailable(AppEnvironment.GetPtPlatform()));
        
        if (channels is null)
        {
            await RedirectToHomePage("HomePage.setSalesChannelsData_0");
            return;
        }
        
        salesChannelsCache = QueryChannelTake != 0
            ? channels.Take(QueryChannelTake).Select(x => new SalesChannelSelectListItem(SessionService, SessionService.Shop, x)).ToList()
            : channels.Select(x => new SalesChannelSelectListItem(SessionService, SessionService.Shop, x)).ToList();

        salesChannelsDisplay.AddRange(OrderSalesChannels(salesChannelsCache));

        foreach (var salesChannel in salesChannelsDisplay)
        {
            await salesChannel.InitLinks(SessionService, salesChannel.SalesChannel, salesChannel.Shop);
        }

        if (SessionService.IsGeoAvailable && SessionService.Latitude.HasValue && SessionService.Longitude.HasValue)
        {
            foreach (var c in salesChannelsDisplay.Where(c =>
                         c.SalesChannel.LocationType != LocationType.PhysicalShop &&
                         c.SalesChannel.GpsLocation != null &&
                         c.SalesChannel.GpsLocation.Latitude != 0 && c.SalesChannel.GpsLocation.Longitude != 0))
            {
                c.DistanceKm = c.SalesChannel.GpsLocation.DistanceInMeters(new GpsLocation(SessionService.Latitude.Value, SessionService.Longitude.Value)) / 1000;
            }
        }

        sortChannelItems = DropDownEnumItem<ChannelSortingTypes>.GenerateFromLngEnum(LngCommon.Enums.ChannelSortingTypes);
    }

    protected override async Task PtOnInitializedAsync()
    {
        if (Microsoft.Maui.Controls.Application.Current.MainPage is Microsoft.Maui.Controls.NavigationPage page)
        {
            if (page.CurrentPage is MainPage mainPage)
            {
                mainPage.ChangeStatusBarColor(true);
            }
        }
        
        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ResetIndexCss");

        await base.PtOnInitializedAsync();
    }

    protected override async Task PtOnParametersSetAsync()
    {
        try
        {
            await setSalesChannelsData();

            if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.PrivacyPolicy)))
            {
                await OnModalPrivacyPolicyShow(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.CompanyData)))
            {
                await OnModalCompanyDataShow(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.Terms)))
            {
                await OnModalTermsConditionsShow(true);
            }
            else if (NavigationService.Uri.EndsWith(GetPostfix(ModalViews.DeliveryAndPayment)))
            {
                await OnModalDeliveryAndPaymentsShow(true);
            }
            else if (NavigationService.Uri.EndsWith("/s"))
            {
                await Button_OurShopsClick(true);
            }
            else
            {
                CurrentModal = ModalViews.None;
            }
            
            IsInitialized = true;
            OurShopsNeedToScroll = true;
            await base.PtOnParametersSetAsync();
        }
        catch (Exception e)
        {
            PtMpkLogger
                .Create("Unexpected exception - parameter set on home page", SessionService, nameof(PtOnParametersSetAsync))
                .Send(null, e, $"{nameof(HomePage)}.{nameof(PtOnParametersSetAsync)}");
            throw;
        }
    }

    #endregion

    private bool OurShopsNeedToScroll { get; set; }
    private bool OurShopsClicked { get; set; }

    protected override async Task PtOnAfterRenderAsync(bool firstRender)
    {
        if (OurShopsNeedToScroll && OurShopsClicked)
        {
            if (salesChannelsCache.Count != 1)
            {
                if (SalesChannelFriendlyId == null)
                {
                    await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToElementId", OurShopsTextId);
                }
            }
        }

        OurShopsNeedToScroll = false;
        OurShopsClicked = false;

        await base.PtOnAfterRenderAsync(firstRender);
    }

    private async Task Button_OurShopsClick(bool ignoreJsNavi = false)
    {
        if (!SessionService.IsGeoAvailable)
        {
            try
            {
                if (await PermissionHelper.SetLocationPermission())
                {
                    Location location = await LocationHelper.GetLocation();
                    if (location != null)
                    {
                        SessionService.Latitude = Convert.ToDecimal(location.Latitude);
                        SessionService.Longitude = Convert.ToDecimal(location.Longitude);
                        SessionService.IsGeoAvailable = SessionService.Latitude != default(decimal) && SessionService.Longitude != default(decimal);
                    }
                }
            }
            catch (Exception e)
            {
                PtMpkLogger
                    .Create("Unexpected exception - get geolocation on home page", SessionService, nameof(Button_OurShopsClick))
                    .Send(null, e, $"{nameof(HomePage)}.{nameof(Button_OurShopsClick)}");
                SessionService.IsGeoAvailable = false;
            }
        }
        
        OurShopsClicked = true;

        await SessionService.SalesChannelClear();
        SalesChannelFriendlyId = null;

        CurrentModal = ModalViews.LocationList;
        if (ignoreJsNavi == false)
        {
            await NavigationService.PushState("HomePage.Button_OutShopsClick", "/s");
        }
            
        await setSalesChannelsData();
        await Task.Delay(2);
        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToElementId", OurShopsTextId);

        if (SessionService.ReferenceMainLayout != null) await SessionService.ReferenceMainLayout.RefreshAsync();
    }

    private bool isListRefreshing = false;

    private string filterChannel = null;

    private string FilterChannel
    {
        get => filterChannel;
        set
        {
            filterChannel = value;
            OnChannelFilterChange(value);
        }
    }

    private string filterCategoriesAndProducts = null;

    private string FilterCategoriesAndProducts
    {
        get => filterCategoriesAndProducts;
        set
        {
            filterCategoriesAndProducts = value;
        }
    }

    private List<DropDownEnumItem<ChannelSortingTypes>> sortChannelItems;

    private MpkButtonPopup filtersChannelDesktopPopup;
    private MpkButtonPopup filtersProductsDesktopPopup;

    private string ShopTitleNumber
    {
        get
        {
            if (SalesChannelFriendlyId.HasValue && (SessionService.Shop == null || SessionService.Shop.Channels.Count > 1))
            {
                return $"#{ShopNumber}-{SalesChannelFriendlyId.Value}";
            }

            return "#" + ShopNumber;
        }
    }

    private string ShopTitleNumberWithoutHash
    {
        get
        {
            if (SalesChannelFriendlyId.HasValue && (SessionService.Shop == null || SessionService.Shop.Channels.Count > 1))
            {
                return $"{ShopNumber}-{SalesChannelFriendlyId.Value}";
            }

            return ShopNumber ?? "";
        }
    }

    private string ShopTitleDescription => SessionService.SalesChannel?.Description ?? "";

    private bool ShowBottomButtons => salesChannelsCache.Count == 1 || SalesChannelFriendlyId.HasValue;

    private async Task SetSalesChannel(SalesChannel salesChannel)
    {
        await SetSalesChannel(salesChannel.Uid);
    }

    private async Task SetSalesChannel(Guid salesChannelUid)
    {
        try
        {
            await SetRedirectingFlag();
            await SessionService.SetSalesChannel(salesChannelUid);
            SessionService.ReferenceMainLayout?.RefreshAsync();

            if (SessionService.SalesChannel == null)
            {
                throw new Exception($"{Lng.App.Base.Exceprion_SalesChannelNotFound} (UId: {salesChannelUid})");
            }

            await RedirectionToCategory(null, "HomePage.SetSalesChannel_1", false, false);
        }
        catch (Exception e)
        {
            PtMpkLogger
                .Create("Unexpected exception - set sales channel on home page", SessionService, nameof(SetSalesChannel))
                .AddParams("SalesChannelUid", $"{salesChannelUid}")
                .Send(null, e, $"{nameof(HomePage)}.{nameof(SetSalesChannel)}");
            throw;
        }
    }

    private async Task OnChannelFilterChange(string value)
    {
        try
        {
            isListRefreshing = true;
            await InvokeAsync(StateHasChanged);

            await using (new PtDelay(30))
            {
                if (string.IsNullOrEmpty(value))
                {
                    salesChannelsDisplay.Clear();
                    salesChannelsDisplay.AddRange(OrderSalesChannels(salesChannelsCache));
                }
                else
                {
                    var filtered = salesChannelsCache.Where(x =>
                        (!string.IsNullOrEmpty(x.SalesChannel.Name) && x.SalesChannel.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase)) ||
                        (!string.IsNullOrEmpty(x.SalesChannel.Description) && x.SalesChannel.Description.Contains(value, StringComparison.InvariantCultureIgnoreCase)) ||
                        (x.SalesChannel.Parent != null && !string.IsNullOrEmpty(x.SalesChannel.ExternalName) && x.SalesChannel.ExternalName.Contains(value, StringComparison.InvariantCultureIgnoreCase)) ||
                        (!string.IsNullOrEmpty(x.SalesChannel.SearchDescription) && x.SalesChannel.SearchDescription.Contains(value, StringComparison.InvariantCultureIgnoreCase)) ||
                        (x.DeliveryMethod != null && x.DeliveryMethod.Any(d => LngCommon.Enums.DeliveryMethods[d.DeliveryMethod].Contains(value, StringComparison.InvariantCultureIgnoreCase))))
                        .ToList();

                    salesChannelsDisplay.Clear();
                    salesChannelsDisplay.AddRange(OrderSalesChannels(filtered));
                }
            }

            isListRefreshing = false;
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception e)
        {
            SessionService.SendLogError($"{nameof(HomePage)}.{nameof(OnChannelFilterChange)}", e, nameof(OnChannelFilterChange));
            throw;
        }
    }

    private IEnumerable<SalesChannelSelectListItem> OrderSalesChannels(List<SalesChannelSelectListItem> channels)
    {
        return channels
            .OrderByDescending(x => x.SalesChannel.LocationType == LocationType.PhysicalShop)
            .ThenBy(x => x.SalesChannel.Name);
    }

    private async Task OnChanelSortChange(DropDownEnumItem<ChannelSortingTypes> value)
    {
        filtersChannelDesktopPopup.Close();
    }

    protected string GetPostfix(ModalViews mv)
    {
        switch (mv)
        {
            case ModalViews.None:
                return "";
            case ModalViews.PrivacyPolicy:
                return "/privacy";
            case ModalViews.Terms:
                return "/terms";
            case ModalViews.DeliveryAndPayment:
                return "/delivery";
            case ModalViews.CompanyData:
                return "/company";
            default:
                throw new ArgumentOutOfRangeException(nameof(mv), mv, null);
        }
    }

    public ModalViews CurrentModal { get; set; }

    private async Task OnModalPrivacyPolicyShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.PrivacyPolicy;
        if (!ignoreJsNavi)
        {
            await NavigationService.PushState("HomePage.OnModalPrivacyPolicyShow_1", GetPostfix(CurrentModal));
        }
    }

    public async void OnModalPrivacyPolicyClose()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("HomePage.OnModalPrivacyPolicyClose_1", 1);
    }

    private async Task OnModalTermsConditionsShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.Terms;
        if (!ignoreJsNavi)
        {
            await NavigationService.PushState("HomePage.OnModalTermsConditionsShow_1", GetPostfix(CurrentModal));
        }
    }

    public async void OnModalTermsConditionsClose()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("HomePage.OnModalTermsConditionsClose_1", 1);
    }

    private async Task OnModalDeliveryAndPaymentsShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.DeliveryAndPayment;
        if (!ignoreJsNavi)
        {
            await NavigationService.PushState("HomePage.OnModalDeliveryAndPaymentsShow_1", GetPostfix(CurrentModal));
        }
    }

    public async void OnModalDeliveryAndPaymentsClose()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("HomePage.OnModalDeliveryAndPaymentsClose_1", 1);
    }

    private CompanyData ModalCompanyGetData
    {
        get
        {
            if (SessionService.SalesChannel?.Seller != null && SessionService.SalesChannel.UseCustomSeller)
            {
                return SessionService.SalesChannel.Seller;
            }

            return SessionService.Shop.Company;
        }
    }

    private async Task OnModalCompanyDataShow(bool ignoreJsNavi = false)
    {
        CurrentModal = ModalViews.CompanyData;
        if (!ignoreJsNavi)
        {
            await NavigationService.PushState("HomePage.OnModalCompanyDataShow_1", GetPostfix(CurrentModal));
        }

        await InvokeAsync(StateHasChanged);
    }

    private async Task OnModalCompanyDataClose()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("HomePage.OnModalCompanyDataClose_1", 1);
        await InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (shouldRender && !IsRefreshing && SessionService.Shop != null && IsInitialized)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column ptl-page-home");
            builder.AddAttribute(2, "style", "margin-top: auto; margin-bottom: auto");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column ptl-home-container");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "ptg-page-container ptl-content " + (ShowBottomButtons ? "ptl-content-with-buttons" : ""));
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "container-fluid container-md ptl-container");
            builder.AddAttribute(12, "style", "height: 100%;");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row");
            builder.AddAttribute(16, "style", "height: 100%");

            RenderAppInfoColumn(builder, 18);

            builder.AddMarkupContent(136, "<div class=\"col-1 d-none d-lg-block\"><div style=\"width: 1px; height: 100%; margin-left: auto; margin-right: auto; border-right: 1px Solid #ced4da\"></div></div>");

            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", " col-12 col-lg-7 ptl-only-first-col");
            builder.AddAttribute(139, "style", "z-index: 2;");

            if (CurrentModal != ModalViews.LocationList)
            {
                RenderShopOverview(builder, 141);
            }
            else
            {
                RenderLocationList(builder, 421);
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(446, "WaveFooter");
            builder.AddAttribute(447, "IsHomePage", "true");
            builder.AddAttribute(448, "Id", JsManageWavePosition_ElementId);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<MpkModal>(450);
            builder.AddComponentParameter(451, "IsActive", CurrentModal == ModalViews.PrivacyPolicy);
            builder.AddComponentParameter(452, "Class", "ptl-modal");
            builder.AddComponentParameter(453, "OnClose", EventCallback.Factory.Create(this, OnModalPrivacyPolicyClose));
            builder.AddComponentParameter(454, "Title", Lng.CommonApp.DialogTitlePrivacyPolicy);
            builder.AddComponentParameter(455, "Type", MpkModal.ModalType.Right);
            builder.AddComponentParameter(456, "ChildContent", new RenderFragment(RenderPrivacyPolicyContent));
            builder.CloseComponent();

            builder.OpenComponent<MpkModal>(459);
            builder.AddComponentParameter(460, "IsActive", CurrentModal == ModalViews.Terms);
            builder.AddComponentParameter(461, "Class", "ptl-modal");
            builder.AddComponentParameter(462, "OnClose", EventCallback.Factory.Create(this, OnModalTermsConditionsClose));
            builder.AddComponentParameter(463, "Title", Lng.CommonApp.DialogTitleTermsAndConditions);
            builder.AddComponentParameter(464, "Type", MpkModal.ModalType.Right);
            builder.AddComponentParameter(465, "ChildContent", new RenderFragment(RenderTermsContent));
            builder.CloseComponent();

            builder.OpenComponent<MpkModal>(468);
            builder.AddComponentParameter(469, "IsActive", CurrentModal == ModalViews.DeliveryAndPayment);
            builder.AddComponentParameter(470, "Class", "ptl-modal");
            builder.AddComponentParameter(471, "OnClose", EventCallback.Factory.Create(this, OnModalDeliveryAndPaymentsClose));
            builder.AddComponentParameter(472, "Type", MpkModal.ModalType.Right);
            builder.AddComponentParameter(473, "ChildContent", new RenderFragment(RenderDeliveryAndPaymentContent));
            builder.CloseComponent();

            builder.OpenComponent<MpkModal>(475);
            builder.AddComponentParameter(476, "IsActive", CurrentModal == ModalViews.CompanyData);
            builder.AddComponentParameter(477, "Class", "ptl-modal");
            builder.AddComponentParameter(478, "StyleContent", "max-width: 600px !important;");
            builder.AddComponentParameter(479, "OnClose", EventCallback.Factory.Create(this, OnModalCompanyDataClose));
            builder.AddComponentParameter(480, "Title", Lng.MainApp.PresenterCompanyData.Title);
            builder.AddComponentParameter(481, "Type", MpkModal.ModalType.Right);
            builder.AddComponentParameter(482, "ChildContent", new RenderFragment(RenderCompanyDataContent));
            builder.CloseComponent();

            if (IsRedirecting)
            {
                builder.OpenComponent<MpkSpinner>(485);
                builder.AddComponentParameter(486, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }
        }
        else if (SessionService.Shop == null && !SessionService.IsMauiMobileApp)
        {
            builder.OpenComponent<MpkSpinner>(487);
            builder.AddComponentParameter(488, "Mode", MpkSpinner.Modes.Full);
            builder.CloseComponent();
        }
        else if (SessionService.IsMauiMobileApp)
        {
            builder.OpenComponent<MpkSpinner>(489);
            builder.AddComponentParameter(490, "Mode", MpkSpinner.Modes.CenterWithText);
            builder.AddComponentParameter(491, "InfoText", Lng.MainApp.PageHome.LoadingDataInfo);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MpkSpinner>(492);
            builder.AddComponentParameter(493, "Mode", MpkSpinner.Modes.Center);
            builder.CloseComponent();
        }
    }

    private void RenderAppInfoColumn(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-4 d-none d-lg-block");
        builder.AddAttribute(2, "style", "z-index: 2;");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-fill flex-column h-100");

        if (SessionService.Subscription?.Edition != MpkEdition.Pro || !SessionService.Shop.WhiteLabeling)
        {
            if (SessionService.Brand == MpkBrand.Lanralin)
            {
                builder.AddMarkupContent(5, "<img src=\"./images/logos/lanralin/Lanralin_LOGO_404040.svg\" alt=\"Lanralin\" class=\"ptl-claim\">");
            }

            if (SessionService.Brand == MpkBrand.Talrenia)
            {
                builder.AddMarkupContent(6, "<img src=\"./images/logos/talrenia/Talrenia_LOGO_404040.svg\" alt=\"Talrenia\" class=\"ptl-claim\">");
            }
            else
            {
                builder.AddMarkupContent(7, "<img src=\"./images/logos/mpk/MPKClaim_3.0_curve.svg\" alt=\"Mobile Photo Kiosk\" class=\"ptl-claim\">");
            }
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column flex-fill justify-content-end w-100 h-100 ptl-app-info");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "container-fluid p-0");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-12 p-0 ");
        builder.OpenElement(16, "table");
        builder.AddAttribute(17, "style", "width: 100%;");

        builder.OpenElement(18, "tr");
        builder.OpenElement(19, "td");
        builder.AddAttribute(20, "style", "width: 1px; padding-right: 15px;");
        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "class", "ptl-text-top");
        builder.AddContent(23, Lng.MainApp.PageHome.AppInfoQrCode.ToUpper());
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(24, "td");
        builder.OpenElement(25, "span");
        builder.AddAttribute(26, "class", "ptl-text-top");
        builder.AddContent(27, Lng.MainApp.PageHome.AppInfoShopNumber.ToUpper());
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(28, "tr");
        builder.OpenElement(29, "td");
        builder.AddAttribute(30, "style", "width: 1px; padding-right: 15px; overflow: hidden;");
        builder.OpenElement(31, "img");
        builder.AddAttribute(32, "src", SessionService.Shop.GetQrCodeUrl(SalesChannelFriendlyId));
        builder.AddAttribute(33, "class", "ptl-img-qrcode");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(34, "td");
        builder.AddAttribute(35, "style", "height: 1px;");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "d-flex flex-column justify-content-between w-100 h-100");
        builder.OpenElement(38, "span");
        builder.AddAttribute(39, "class", "ptl-text-shopnumber");
        builder.AddContent(40, ShopTitleNumberWithoutHash);
        builder.CloseElement();
        builder.OpenElement(41, "span");
        builder.AddAttribute(42, "class", "ptl-text-shoptext");
        builder.AddContent(43, Lng.MainApp.PageHome.AppInfoText.ToSolutionText(SessionService.Brand));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "row");
        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "col-12 p-0");
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "d-flex flex-row flex-wrap");

        if (SessionService.Brand == MpkBrand.Lanralin)
        {
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "d-flex flex-row flex-wrap w-100 pt-3");
            RenderStoreLink(builder, 52, "https://apps.example/android/partner-app", SessionService.LngCommon.InternalSection.LinkIconGooglePlayButton);
            RenderStoreLink(builder, 53, "https://apps.example/ios/partner-app", SessionService.LngCommon.InternalSection.LinkIconAppStoreButton);
            builder.CloseElement();
        }

        if (SessionService.Brand == MpkBrand.Talrenia)
        {
            builder.AddMarkupContent(54, "<div class=\"d-flex flex-row flex-wrap w-100 pt-3\"></div>");
        }
        else
        {
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "d-flex flex-row flex-wrap w-100 pt-3");
            RenderStoreLink(builder, 57, "https://apps.example/android/photo-kiosk", SessionService.LngCommon.InternalSection.LinkIconGooglePlayButton);
            RenderStoreLink(builder, 58, "https://apps.example/ios/photo-kiosk", SessionService.LngCommon.InternalSection.LinkIconAppStoreButton);
            RenderStoreLink(builder, 59, "https://apps.example/appgallery/photo-kiosk", SessionService.LngCommon.InternalSection.LinkIconAppGalleryButton);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }

    private static void RenderStoreLink(RenderTreeBuilder builder, int sequence, string href, string iconSrc)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", href);
        builder.OpenElement(2, "img");
        builder.AddAttribute(3, "src", iconSrc);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderShopOverview(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row ptl-only-first-row");
        builder.AddAttribute(2, "style");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-12 order-2 d-none d-md-block order-md-2");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-12");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-row flex-wrap justify-content-between");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex flex-column ptl-texts-info");
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "ptl-text-store-value d-lg-none");
        builder.AddContent(15, new MarkupString(ShopTitleNumber));
        builder.CloseElement();

        if (SessionService.SalesChannel != null && SalesChannelFriendlyId.HasValue)
        {
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "ptl-text-shop-name");
            builder.AddContent(18, SessionService.SalesChannel.ExternalName);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "ptl-text-shop-name");
            builder.AddContent(21, SessionService.Shop.ShopName);
            builder.CloseElement();
        }

        builder.OpenElement(22, "span");
        builder.AddAttribute(23, "class", "ptl-text-address-or-avabilitydescription");
        builder.AddContent(24, new MarkupString(ShopTitleDescription));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (SessionService.Brand != MpkBrand.Talrenia && (salesChannelsCache.Count == 1 || SalesChannelFriendlyId.HasValue))
        {
            var selected = salesChannelsDisplay.FirstOrDefault(x => x.SalesChannel.FriendlyId == SalesChannelFriendlyId) ?? salesChannelsDisplay.First();
            RenderSelectedChannelInfo(builder, 25, selected);
        }

        var bannerSvgWidth = SessionService.Brand != MpkBrand.Talrenia ? BannerHelper.DefaultShopBannerSvgWidth : BannerHelper.TalreniaShopBannerSvgWidth;
        var bannerSvgHeight = SessionService.Brand != MpkBrand.Talrenia ? BannerHelper.DefaultShopBannerSvgHeight : BannerHelper.TalreniaShopBannerSvgHeight;

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-12 order-1 order-md-3 " + (SessionService.Brand == MpkBrand.Talrenia ? "ptl-svg-talrenia-shop-presenter" : "ptl-svg-shop-presenter"));

        if (SessionService.Shop.Banner?.Count > 0)
        {
            builder.OpenComponent<ShopCarouselPresenter>(28);
            builder.AddComponentParameter(29, "BannerSvgWidth", bannerSvgWidth);
            builder.AddComponentParameter(30, "BannerSvgHeight", bannerSvgHeight);
            builder.AddComponentParameter(31, "Shop", SessionService.Shop);
            builder.CloseComponent();
        }
        else if (SessionService.Shop.ShopBanner != null)
        {
            builder.OpenComponent<SvgBannerPresenter>(32);
            builder.AddComponentParameter(33, "BannerSvgWidth", bannerSvgWidth);
            builder.AddComponentParameter(34, "BannerSvgHeight", bannerSvgHeight);
            builder.AddComponentParameter(35, "Banner", SessionService.Shop.ShopBanner);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<SvgLogoBannerTextPresenter>(36);
            builder.AddComponentParameter(37, "Logo", SessionService.Shop.Logo);
            builder.AddComponentParameter(38, "BannerSvgWidth", bannerSvgWidth);
            builder.AddComponentParameter(39, "BannerSvgHeight", bannerSvgHeight);
            builder.AddComponentParameter(40, "LogoBackground", SessionService.Shop.LogoBackground);
            builder.AddComponentParameter(41, "LogoBackgroundBrightness", SessionService.Shop.LogoBackgroundBrightness);
            builder.AddComponentParameter(42, "LogoFirstLineText", SessionService.Shop.LogoFirstLineText);
            builder.AddComponentParameter(43, "LogoFirstLineSize", SessionService.Shop.LogoFirstLineSize);
            builder.AddComponentParameter(44, "LogoSecondLineText", SessionService.Shop.LogoSecondLineText);
            builder.AddComponentParameter(45, "LogoSecondLineSize", SessionService.Shop.LogoSecondLineSize);
            builder.CloseComponent();
        }

        var showDesktopActions = SessionService.Brand != MpkBrand.Talrenia || (!AppEnvironment.IsMaui() && AppEnvironment.IsMobileDevice != true);

        if (showDesktopActions)
        {
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "col-12 d-flex justify-content-between align-items-center ptl-menu-shop");
            builder.OpenElement(48, "span");
            builder.AddAttribute(49, "class", "ms-2 ptl-text-store-value d-lg-none");
            builder.AddContent(50, new MarkupString(ShopTitleNumber));
            builder.CloseElement();
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "w-100");
            RenderSalesChannelMenu(builder, 53, 5);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        if (SessionService.Brand == MpkBrand.Talrenia)
        {
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "ptl-text-shop-name order-4 order-md-4 mt-2");
            builder.OpenElement(56, "span");
            builder.AddAttribute(57, "id", OurShopsTextId);
            builder.AddContent(58, Lng.MainApp.PageHome.OurTerminalsSection);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "col-12 order-5 order-md-5 d-flex p-0 mt-2");
            builder.OpenComponent<PtMapPoints>(61);
            builder.AddComponentParameter(62, "Class", "mt-2");
            builder.AddComponentParameter(63, "GpsLocation", SessionService.GpsLocation);
            builder.AddComponentParameter(64, "GpsViewPoints", SessionService.Terminals);
            builder.AddComponentParameter(65, "DisplayLocalizeMeButton", false);
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (showDesktopActions)
        {
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "col-12 order-5 order-md-5 d-flex flex-column flex-wrap align-items-center justify-content-center my-4");
            RenderStartShoppingButton(builder, 68);
            RenderOtherShopsButton(builder, 69);
            builder.CloseElement();
        }

        builder.CloseElement();

        if (SessionService.Brand == MpkBrand.Talrenia && (AppEnvironment.IsMaui() || AppEnvironment.IsMobileDevice != false))
        {
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "col-12 order-5 order-md-5 d-flex flex-column flex-wrap align-items-center justify-content-center mb-4");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-12 d-flex justify-content-between align-items-center ptl-menu-shop");
            RenderStartShoppingButton(builder, 74);
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "style", "position: absolute; right: 0px; height: 37px; margin-bottom: 4px;");
            RenderSalesChannelMenu(builder, 77, 1);
            builder.CloseElement();
            builder.CloseElement();
            RenderOtherShopsButton(builder, 78);
            builder.CloseElement();
        }

        builder.CloseRegion();
    }

    private void RenderSelectedChannelInfo(RenderTreeBuilder builder, int sequence, SalesChannelSelectListItem selected)
    {
        const string itemClass = "d-flex flex-row justify-content-start align-items-center ptl-info-item";
        const string desktopItemClass = "d-flex flex-row justify-content-start align-items-center ptl-info-item me-3";
        var showOpenHours = selected.SalesChannel.LocationType != LocationType.PhysicalShop && !string.IsNullOrEmpty(selected.SalesChannel.OpenHourDescription);

        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-block d-md-none col-12 order-4 order-md-3 ptl-shipings-info");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container-fluid ptl-container");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");

        if (showOpenHours)
        {
            RenderInfoItem(builder, 6, "col-12 align-items-center ptl-info-item ", itemClass, "width: 100%;", PtMaterialIcons.Schedule, selected.SalesChannel.OpenHourDescription, true);
        }
        if (selected.CanStorePickup)
        {
            RenderInfoItem(builder, 7, "col-12 align-items-center ptl-info-item", itemClass, null, PtMaterialIcons.Storefront, Lng.MainApp.PageHome.PickUp, false);
        }
        if (selected.CanParcelPointPickup)
        {
            RenderInfoItem(builder, 8, "col-12 align-items-center ptl-info-item", itemClass, null, PtMaterialIcons.Inventory, Lng.MainApp.PageHome.ParcelPoint, false);
        }
        if (selected.MinimalShippingCost.HasValue)
        {
            RenderInfoItem(builder, 9, "col-12 align-items-center ptl-info-item", itemClass, null, PtMaterialIcons.LocalShipping, Lng.MainApp.PageHome.Shipping, false);
        }
        if (selected.CanOnlinePayment)
        {
            RenderInfoItem(builder, 10, "col-12 align-items-center ptl-info-item", itemClass, null, PtMaterialIcons.CreditCard, Lng.MainApp.PageHome.OnlinePayment, false);
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-none d-md-grid col-12 order-4 order-md-3 ptl-shipings-info");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex flex-row flex-wrap ptl-flex");

        if (showOpenHours)
        {
            RenderInfoItem(builder, 15, null, itemClass, "width: 100%;", PtMaterialIcons.Schedule, selected.SalesChannel.OpenHourDescription, true);
        }
        if (selected.CanStorePickup)
        {
            RenderInfoItem(builder, 16, null, desktopItemClass, null, PtMaterialIcons.Storefront, Lng.MainApp.PageHome.PickUp, false);
        }
        if (selected.CanParcelPointPickup)
        {
            RenderInfoItem(builder, 17, null, desktopItemClass, null, PtMaterialIcons.Inventory, Lng.MainApp.PageHome.ParcelPoint, false);
        }
        if (selected.MinimalShippingCost.HasValue)
        {
            RenderInfoItem(builder, 18, null, desktopItemClass, null, PtMaterialIcons.LocalShipping, Lng.MainApp.PageHome.Shipping, false);
        }
        if (selected.CanOnlinePayment)
        {
            RenderInfoItem(builder, 19, null, desktopItemClass, null, PtMaterialIcons.CreditCard, Lng.MainApp.PageHome.OnlinePayment, false);
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }

    private static void RenderInfoItem(RenderTreeBuilder builder, int sequence, string wrapperClass, string itemClass, string itemStyle, PtMaterialIcons icon, string text, bool isMarkup)
    {
        builder.OpenRegion(sequence);

        if (wrapperClass != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", wrapperClass);
        }

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", itemClass);
        if (itemStyle != null)
        {
            builder.AddAttribute(4, "style", itemStyle);
        }

        builder.OpenComponent<PtIcon>(5);
        builder.AddComponentParameter(6, "Src", icon);
        builder.AddComponentParameter(7, "Class", "ptl-info-icon");
        builder.CloseComponent();

        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "ptl-info-text");
        if (isMarkup)
        {
            builder.AddContent(10, new MarkupString(text));
        }
        else
        {
            builder.AddContent(11, text);
        }
        builder.CloseElement();
        builder.CloseElement();

        if (wrapperClass != null)
        {
            builder.CloseElement();
        }

        builder.CloseRegion();
    }

    private void RenderSalesChannelMenu(RenderTreeBuilder builder, int sequence, int iconMax)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SalesChannelMenu>(0);
        builder.AddComponentParameter(1, "BasePage", this);
        builder.AddComponentParameter(2, "EnabledGoBack", true);
        builder.AddComponentParameter(3, "IconMax", iconMax);
        builder.AddComponentParameter(4, "Shop", SessionService.Shop);
        builder.AddComponentParameter(5, "OnModalCompanyData", EventCallback.Factory.Create(this, () => OnModalCompanyDataShow()));
        builder.AddComponentParameter(6, "OnModalPrivacyPolicyClick", EventCallback.Factory.Create(this, () => OnModalPrivacyPolicyShow()));
        builder.AddComponentParameter(7, "OnModalTermsAndConditionsClick", EventCallback.Factory.Create(this, () => OnModalTermsConditionsShow()));
        builder.AddComponentParameter(8, "OnModalDeliveryAndPaymentClick", EventCallback.Factory.Create(this, () => OnModalDeliveryAndPaymentsShow()));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderStartShoppingButton(RenderTreeBuilder builder, int sequence)
    {
        var buttonText = Lng.MainApp.PageHome.ButtonStartShopping;
        if (SessionService.Order?.ProductsCount > 0)
        {
            buttonText = Lng.MainApp.PageHome.ButtonContinueShopping;
        }

        var goToShops = !SalesChannelFriendlyId.HasValue && salesChannelsDisplay.Count != 1;
        Func<Task> onClick = goToShops
            ? () => Button_OurShopsClick()
            : () => SetSalesChannel(SessionService.Order?.SalesChannel.SalesChannelId ?? SessionService.SalesChannel?.Uid ?? salesChannelsDisplay.First().SalesChannel.Uid);

        builder.OpenRegion(sequence);
        builder.OpenComponent<MpkButton>(0);
        builder.AddComponentParameter(1, "Class", "mx-1 mx-sm-2 mx-md-3 mt-2 w-100");
        builder.AddComponentParameter(2, "ButtonType", MpkButtonType.Primary);
        builder.AddComponentParameter(3, "Text", buttonText);
        builder.AddComponentParameter(4, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddComponentParameter(5, "IconPt", PtMaterialIcons.ShoppingCart);
        builder.AddComponentParameter(6, "IconLocation", MpkButtonIconAlign.Right);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderOtherShopsButton(RenderTreeBuilder builder, int sequence)
    {
        if (SalesChannelFriendlyId.HasValue && salesChannelsDisplay.Count > 1)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MpkButton>(0);
            builder.AddComponentParameter(1, "ButtonType", MpkButtonType.Link);
            builder.AddComponentParameter(2, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Button_OurShopsClick()));
            builder.AddComponentParameter(3, "Text", Lng.MainApp.PageHome.ButtonOtherShops);
            builder.AddComponentParameter(4, "Class", "mx-1 mx-sm-2 mx-md-3");
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }

    private void RenderLocationList(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row ptl-only-first-row");
        builder.AddAttribute(2, "style");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-12 order-4 order-md-4 ptl-store-list ptl-texts-info");

        if (salesChannelsCache.Count != 1 && !SalesChannelFriendlyId.HasValue)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "ptl-text-shop-name");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "id", OurShopsTextId);
            builder.AddContent(9, Lng.MainApp.PageHome.OurStoresSection);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex flex-column ptl-content mt-2");

            foreach (var salesChannel in salesChannelsDisplay)
            {
                builder.OpenComponent<SalesChannelItemPresenter>(12);
                builder.AddComponentParameter(13, "SalesChannelSelectListItem", salesChannel);
                builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, (object args) =>
                {
                    SetSalesChannel(salesChannel.SalesChannel);
                }));
                builder.CloseComponent();
            }

            if (isListRefreshing)
            {
                builder.OpenComponent<Spinner>(15);
                builder.AddComponentParameter(16, "SpinnerType", Spinner.Type.Embedded);
                builder.AddComponentParameter(17, "Smoky", true);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(18, "<div class=\"col-12 order-5 order-md-5 d-flex flex-column flex-wrap align-items-center justify-content-center my-4\"></div>");
        builder.CloseElement();

        builder.CloseRegion();
    }

    private void RenderPrivacyPolicyContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextViewerPresenter>(0);
        builder.AddComponentParameter(1, "Text", SessionService.Shop?.ShopPrivacyPolicy);
        builder.CloseComponent();
    }

    private void RenderTermsContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextViewerPresenter>(0);
        builder.AddComponentParameter(1, "Text", SessionService.Shop?.ShopTermsAndCondition);
        builder.CloseComponent();
    }

    private static void RenderDeliveryAndPaymentContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DeliveryAndPaymentPresenter>(0);
        builder.CloseComponent();
    }

    private void RenderCompanyDataContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CompanyDataPresenter>(0);
        builder.AddComponentParameter(1, "Company", ModalCompanyGetData);
        builder.CloseComponent();
    }

    public enum ModalViews
    {
        None,
        PrivacyPolicy,
        Terms,
        DeliveryAndPayment,
        CompanyData,
        LocationList
    }
}

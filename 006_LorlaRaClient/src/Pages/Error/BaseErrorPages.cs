/*
 * Backs the error pages: it works out which shop, sales channel and brand the visitor came from,
 * and redirects back to the shop or the welcome page. On initialization it makes sure navigation
 * is ready and picks a language, then marks the page initialized so that derived pages stop
 * showing a spinner. Each time parameters are set it re-parses the route's ConfigParameter into
 * ShopNumber and SalesChannelFriendlyId, falling back to the shop held by SessionService. Decode
 * sets the beta, debug, custom-domain and brand state on the shared SessionService from the host
 * name. RedirectToHomePage builds a shop route from these values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.Common;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using System.Text;

namespace LorlaRa.Client.Pages.Error
{
    public class BaseErrorPages : ComponentBase
    {
        [Inject]
        public SessionService SessionService { get; set; }

        /// <summary>
        /// Language texts come through SessionService, so the choice made by AutoSelectLanguage in
        /// OnInitializedAsync is what every error page renders with.
        /// </summary>
        public LngService Lng => SessionService.Lng;
        public LngCommonService LngCommon => SessionService.LngCommon;
        [Inject]
        protected NavigationService NavigationService { get; set; }
        [Inject]
        protected NavigationManager navigationManager { get; set; }
        [Inject]
        protected BrowserHelperService BrowserHelperService { get; set; }
        [Inject]
        public ShopApiService ShopApiService { get; set; }

        [Inject]
        protected IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// ErrorPage reads the caught exception from this cascaded boundary and calls Recover on it
        /// before navigating away.
        /// </summary>
        [CascadingParameter(Name = "ErrorBoundary")]
        public ErrorBoundary ErrorBoundary { get; set; }

        [Parameter]
        public string ConfigParameter { get; set; }

        /// <summary>
        /// When the "lng" query value is present, it overrides any language already selected in the
        /// session during OnInitializedAsync.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "lng")]
        public string Language { get; set; }

        /// <summary>
        /// Set only at the end of OnInitializedAsync; ErrorPage and NotFoundPage render a full
        /// spinner while it is false.
        /// </summary>
        protected bool IsInitialized { get; set; }

        /// <summary>
        /// Decode only applies this "brand" query value on known hosts, and only in debug builds or
        /// on the Azure host, if it parses case-insensitively as an MpkBrand.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "brand")]
        public string ParamBrand { get; set; }

        protected string ShopNumber { get; set; }
        protected int? SalesChannelFriendlyId { get; set; }

        #region CustomDomain
        /// <summary>
        /// Static, so every instance of every error page shares one value; when true,
        /// RedirectToHomePage leaves the shop route out entirely.
        /// </summary>
        private static bool ShopHasCustomDomain { get; set; }
        #endregion

        /// <summary>
        /// When the session already holds a shop, only its shop number and sales channel id are
        /// copied, and the brand and flags stay untouched. Otherwise the values are cleared, the
        /// host is normalised, the config parameter is parsed and the session flags are derived
        /// from the host.
        /// </summary>
        protected async Task Decode()
        {
            if (SessionService.Shop != null)
            {
                ShopNumber = SessionService.Shop.ShopNumber;
                SalesChannelFriendlyId = SessionService.SalesChannel?.FriendlyId;
                return;
            }

            ShopNumber = null;
            SalesChannelFriendlyId = null;

            var uri = NavigationService.BaseUri;
            var host = uri.Host;
            if (uri.Host.StartsWith("www.", StringComparison.InvariantCultureIgnoreCase))
            {
                host = host.Substring(4);
            }

            // This call may still fill ShopNumber from the config parameter even though no shop is
            // in the session.
            DecodeConfigParameter();

            if (host.Contains("-beta", StringComparison.InvariantCultureIgnoreCase))
            {
                SessionService.IsBetaDomain = true;
            }

            // Localhost marks debug mode only outside MAUI; inside MAUI the same host still falls
            // into the known-host branch below.
            if (host.Contains(CommonAddresses.HostLocalhost, StringComparison.InvariantCultureIgnoreCase) && !AppEnvironment.IsMaui())
            {
                SessionService.IsDebugMode = true;
            }

            // The first matching host wins. A host that matches none of the known hosts is treated
            // as a custom domain with no brand.
            if (host.Contains(CommonAddresses.HostLanralin, StringComparison.InvariantCultureIgnoreCase))
            {
                SessionService.Brand = MpkBrand.Lanralin;
            }
            else if (host.Contains(CommonAddresses.HostTalrenia, StringComparison.InvariantCultureIgnoreCase))
            {
                SessionService.Brand = MpkBrand.Talrenia;
            }
            else if (host.Contains(CommonAddresses.HostMobilePhotoKiosk, StringComparison.InvariantCultureIgnoreCase) ||
                host.Contains(CommonAddresses.HostAzure, StringComparison.InvariantCultureIgnoreCase) ||
                host.Contains(CommonAddresses.HostMobilePhotoKiosk2, StringComparison.InvariantCultureIgnoreCase) ||
                host.Contains(CommonAddresses.HostMobile, StringComparison.InvariantCultureIgnoreCase) ||
                host.Contains(CommonAddresses.HostLocalhost, StringComparison.InvariantCultureIgnoreCase))
            {
                // Known non-branded hosts start with no brand, which ParamBrand may replace under
                // the conditions below.
                SessionService.Brand = MpkBrand.None;

                if (!string.IsNullOrEmpty(ParamBrand) &&
                    (AppEnvironment.IsDebug() ||
                     host.Contains(CommonAddresses.HostAzure, StringComparison.InvariantCultureIgnoreCase)) &&
                    Enum.TryParse(ParamBrand, true, out MpkBrand paramBrand))
                {
                    SessionService.Brand = paramBrand;
                }
            }
            else
            {
                SessionService.IsCustomDomain = true;

                SessionService.Brand = MpkBrand.None;
            }
        }

        /// <summary>
        /// Splits ConfigParameter on '-'. "1234" gives shop 1234. "abc-12345" gives shop 12345,
        /// because its last segment has at least four characters. "abc-1234-7" gives shop 1234 and
        /// sales channel 7, because the short last segment is read as the channel.
        /// </summary>
        protected void DecodeConfigParameter()
        {
            ShopNumber = null;
            SalesChannelFriendlyId = null;

            if (!string.IsNullOrEmpty(ConfigParameter))
            {
                var configArray = ConfigParameter.Split(@"-");
                if (configArray.Length > 0)
                {
                    if (configArray.Length == 1)
                    {
                        if (configArray[0].IsNumeric())
                        {
                            ShopNumber = configArray[0];
                        }
                    }
                    else if (configArray.Last().Length >= 4)
                    {
                        if (configArray.Last().IsNumeric())
                        {
                            ShopNumber = configArray.Last();
                        }
                    }
                    else
                    {
                        // Shop number is mandatory, but Id of Sales channel is optional
                        var shopNumberTmp = configArray[configArray.Length - 2];
                        // The shop candidate also needs four or more numeric characters, so
                        // "x-12-5" sets neither the shop nor the channel.
                        if (shopNumberTmp.Length >= 4 && shopNumberTmp.IsNumeric())
                        {
                            ShopNumber = shopNumberTmp;
                        }

                        // The channel id is parsed only after a shop number was found, so a
                        // channel never appears without a shop.
                        if (!string.IsNullOrEmpty(ShopNumber) && configArray.Last().IsNumeric())
                        {
                            SalesChannelFriendlyId = int.Parse(configArray.Last());
                        }
                    }
                }
            }

            // Values the parameter did not supply fall back to the shop and sales channel already
            // in the session.
            if (string.IsNullOrEmpty(ShopNumber) && SessionService.Shop != null)
            {
                ShopNumber = SessionService.Shop.ShopNumber;
            }

            if (!SalesChannelFriendlyId.HasValue && SessionService.SalesChannel != null)
            {
                SalesChannelFriendlyId = SessionService.SalesChannel.FriendlyId;
            }
        }

        /// <summary>
        /// Navigation is initialized once. An explicit lng value always wins; browser detection
        /// runs only when no language has been selected yet.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (!NavigationService.IsInitialized)
            {
                await NavigationService.InitializeCatchAction(navigationManager, BrowserHelperService, JsRuntime);
            }

            // Failures from language selection are caught and ignored, so the page still reaches
            // IsInitialized and renders.
            try
            {
                if (string.IsNullOrEmpty(SessionService.Lng.SelectedLng) || !string.IsNullOrEmpty(Language))
                {
                    if (!string.IsNullOrEmpty(Language))
                    {
                        await SessionService.AutoSelectLanguage(Language);
                    }
                    else
                    {
                        await SessionService.AutoSelectLanguageByBrowser();
                    }
                }
            }
            catch (Exception)
            {
            }

            await base.OnInitializedAsync();

            IsInitialized = true;
        }

        protected override async Task OnParametersSetAsync()
        {
            // Re-parsed on every parameter change, because the same page instance can be reused
            // with a different route value.
            DecodeConfigParameter();

            // Hides the top section of the main layout, refreshing it only when it is currently
            // shown.
            if (SessionService.ReferenceMainLayout?.DisplayTop ?? false)
            {
                SessionService.ReferenceMainLayout.DisplayTop = false;
                await SessionService.ReferenceMainLayout.RefreshAsync();
            }
            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Leaves the app for the welcome base URL in the given language.
        /// </summary>
        public async Task RedirectToCustomerPage(string lng, string debugInfo)
        {
            var url = BasePage.GetWelcomeMpkBaseUrl(NavigationService, lng);
            await NavigationService.NavigateOutsideApp(url, debugInfo);
        }

        /// <summary>
        /// Builds the shop route from shopNumber, or from the session shop when it is null, and
        /// collapses "//" to "/". It then appends the optional iToken query and trims trailing
        /// slashes. Because the trim runs after the token is added, a route ending in '/' keeps
        /// that slash before "?iToken=…" and loses it when no token is given.
        /// </summary>
        public async Task RedirectToHomePage(string debugInfo, string shopNumber = null, string salesChannelFriendlyId = null, bool replaceInHistory = true, bool forceLoad = false, string iToken = null)
        {
            var sb = new StringBuilder();
            if (!ShopHasCustomDomain)
            {
                sb.Append(BasePage.GetShopRoute(SessionService, shopNumber ?? SessionService.Shop.ShopNumber, salesChannelFriendlyId));
            }

            sb = sb.Replace("//", "/");

            if (!string.IsNullOrEmpty(iToken))
            {
                var character = '?';
                sb.Append($"{character}iToken={iToken}");
            }

            var newUrl = sb.ToString();
            newUrl = newUrl.TrimEnd('/');

            // Defaults replace the current history entry and navigate without a forced reload.
            NavigationService.NavigateTo(newUrl, debugInfo, forceLoad, replaceInHistory);
        }
    }
}

using Azure.Core;
using Azure.Storage.Blobs.Models;
using LorlaRa.Client.Components;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Shared;
using LorlaRa.Shared.Interfaces;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using System.Net.Mail;
using System.Net.WebSockets;
using System.Text.Json.Serialization;
using System.Web;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json.Converters;
using Microsoft.Maui.Platform;
using Newtonsoft.Json.Linq;
using Radzen;



#if !DEBUG
using System.Net.Http;
using System.Net.Http.Json;
#endif



namespace LorlaRa.Client.Services;


public partial class SessionService
{

    private static JsonSerializerSettings? _settingsNewtonsoft = null;
    public readonly ShopApiService shopApiService;
    private readonly SubscriptionApiService subscriptionApiService;
    private readonly TerminalApiService terminalApiService;
    private readonly ResourceApiService resourceApiService;
    public readonly OrderApiService orderApiService;
    private readonly UserApiService userApiService;
    private readonly SystemApiService systemApiService;
    private readonly BrowserHelperService browserHelperService;
    private readonly ProductApiService productApiService;
    private readonly LngApiService lngApiService;
    private readonly PaymentProviderApiService paymentProviderApiService;

    private bool? bindableShopPromoTextVisible = null;
    private static JsonSerializerSettings SettingsNewtonsoft
    {
        get
        {
            if (_settingsNewtonsoft != null) return _settingsNewtonsoft;
            _settingsNewtonsoft = new JsonSerializerSettings
            {
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                TypeNameHandling = TypeNameHandling.None,
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            return _settingsNewtonsoft;
        }
    }

    public static bool IsDebugMode { get; set; }
    public decimal? Longitude {  get; set; }
    public decimal? Latitude { get; set; }
    public bool IsGeoAvailable { get; set; }
    public GpsLocation GpsLocation
    {
        get
        {
            if (!IsGeoAvailable || Latitude == null || Longitude == null) return new GpsLocation();
            return new GpsLocation(Latitude.Value, Longitude.Value);
        }
    }

    public MpkBrand Brand
    {
        get{ return BrandStatic; }
        set{ BrandStatic = value; }
    }
    public static bool IsBetaDomain { get; set; }
    public static bool IsCustomDomain { get; set; }
    public bool IsBeta()
    {
        return IsBetaVersion;
    }
    public MpkShop? Shop { get; set; }
    public List<PaymentProviderDisplay>? ShopPaymentProviderDisplays { get; set; } = default;
    public Dictionary<Guid, List<PaymentProviderDisplay>>? ChannelsPaymentProviderDisplays { get; set; } = null;
    public PtSubscriptionTypeMpk? Subscription { get; set; } = null;
    public SalesChannel? SalesChannel { get; set; }
    public MpkOrder? Order { get; private set; }
    public MpkAppUser? User { get; private set; }
    public string? NativeAppUserAuthorizationToken { get; set; } = null;
    public bool? IsShopAnyActiveCoupon { get; set; } = default;

    public bool BindableShopPromoTextVisible
    {
        get
        {
            if (bindableShopPromoTextVisible != null) return bindableShopPromoTextVisible.Value;
            if (Shop != null)
            {
                bindableShopPromoTextVisible = string.IsNullOrEmpty(Shop.PromoHeaderText.Text) ? false : true;
                return bindableShopPromoTextVisible.Value;
            }
            return false;
        }
        set => bindableShopPromoTextVisible = value;
    }

    public bool AllowOwnerAccess()
    {
        if (Order != null)
        {
            if (Order.SharedUId == null) return true;
            if (Order.UserUId == User?.Uid) return true;
        }
        return false;
    }
    
    public PtTimeZone? ShopTimeZone { get; private set; }
    public PtTimeZone? UserTimeZone { get; private set; }

    public OrderMode OrderMode { get; set; } = OrderMode.Standard;
    public bool IgnoreReCheckoutOrderRestriction { get; set; }
    public BrowserStorageUserData? UserBrowserStorageData { get; private set; }
    public BasePage? ReferenceBasePage { get; private set; }
    public Type? ReferenceBasePageType { get; private set; }
    public MainLayout? ReferenceMainLayout { get; private set; }
    public BreadCrumbPresenter? BreadCrumbPresenter { get; set; }
    public bool IsFirstStart { get; set; } = true;

    public List<ShopParcelSize> ShopParcelSizes { get; private set; } = new List<ShopParcelSize>();
    public List<TalreniaTerminalInfo> Terminals { get; set; } = new List<TalreniaTerminalInfo>();
    public bool IsMauiApp => AppEnvironment.IsMaui();
    public bool IsMauiMobileApp => AppEnvironment.IsMobileMaui();
    public bool EnableChangeShopAsBackAction { get; set; } = false;
    public bool IsLocationAvailable { get; set; }
    public bool IsRCVersion { get; set; }
    public bool IsBetaVersion { get; set; }

    public Dictionary<Guid, MpkResource> ShopResources { get; private set; } = new Dictionary<Guid, MpkResource>();
    public Dictionary<Guid, MpkResource> SharedResources { get; private set; } = new Dictionary<Guid, MpkResource>();

    private Dictionary<Guid, DateTime> CacheListResourcesNotFound { get; set; } = new Dictionary<Guid, DateTime>();
    private Dictionary<KeyValuePair<Guid, int>, MpkProductCache> CacheProducts { get; set; } = new Dictionary<KeyValuePair<Guid, int>, MpkProductCache>();
    private DateTime DateLastAuthorizationTokenRefresh { get; set; } = DateTime.MinValue;

    public List<ProductKind> SelectedProductFilters { get; set; }
    public List<ShopDeliveryFilter> SelectedDeliveryFilters { get; set; } = new List<ShopDeliveryFilter>();
    public List<ShopOtherFilter> SelectedOtherFilters { get; set; } = new List<ShopOtherFilter>();
    public string SelectedCountryIsoCode { get; set; }
    public ShopSearchSortBy SelectedSortBy { get; set; } = ShopSearchSortBy.ProductDate;
    public string SearchValue { get; set; }

    public bool FilterSettingsAvailable { get; set; }
    public CultureInfo UserCulture { get; set; }
    public async Task InitializeUserCulture()
    {
        if (UserCulture == null)
        {
            UserCulture = CultureInfo.CurrentCulture;
        }
    }
    public bool? DebugQueryParamIsMobileDevice { get; set; }

    public List<CacheLng> CachedLng = new List<CacheLng>();
    private readonly string PATH_USER_UID = "UserIdentity";
    private readonly string PATH_INSTANT_SOCIAL_REDIRECT_URL = "InstantSocialRedirectUrl";
    private readonly string PATH_LAST_MPK_SHOP_NUMBER = "LastShop";
    private readonly string PATH_USER_REG_REMEMBER = "UserRegRemember";
    private readonly string PATH_USER_REG_TOKEN = "UserRegToken";
    private readonly string PATH_USER_NATIVE_TOKEN = "UserNativeToken";

    private readonly string PATH_USER_TEMP_UID = "UserTempUId";

    private readonly string PATH_EDITOR = "Editor";
    private readonly string PATH_EDITORITEM = "EditorItem";
    private readonly string PATH_EDITORUSEDRESOURCES = "EditorResource";
    private readonly string PATH_API_LNG = "CacheLng";
    private readonly string PATH_MPKSHOP = "CacheMpkShop";

    public SessionService(ShopApiService shopApiService, SubscriptionApiService subscriptionApiService, 
                          ResourceApiService resourceApiService, OrderApiService orderApiService,
                          UserApiService userApiService, BrowserHelperService browserHelperService,
                          LogApiService logApiService, SystemApiService systemApiService, ProductApiService productApiService,
                          LngApiService lngApiService, PaymentProviderApiService paymentProviderApiService, TerminalApiService terminalApiService)
    {
        this.shopApiService = shopApiService;
        this.subscriptionApiService = subscriptionApiService;
        this.resourceApiService = resourceApiService;
        this.orderApiService = orderApiService;
        this.userApiService = userApiService;
        this.browserHelperService = browserHelperService;
        this.productApiService = productApiService;
        this.lngApiService = lngApiService;
        if (LogApiService == null)
        {
            LogApiService = logApiService;
        }
        this.systemApiService = systemApiService;
        this.paymentProviderApiService = paymentProviderApiService;
        this.terminalApiService = terminalApiService;
    }

    public async Task ClearSessionInfo(bool clearFilter = false)
    {
        await ShopClear();
        await SalesChannelClear();
        await OrderClear();
        await UserClear();
        if (clearFilter)
        {
            SelectedProductFilters = new List<ProductKind>();
            SelectedDeliveryFilters = new List<ShopDeliveryFilter>();
            SelectedOtherFilters = new List<ShopOtherFilter>();
            SelectedCountryIsoCode = string.Empty;
            SearchValue = string.Empty;
            SelectedSortBy = ShopSearchSortBy.ProductDate;
            FilterSettingsAvailable = false;
        }
    }

    private LngService? lng;
    private bool IsLngCacheInitialized { get; set; } = false;
    public LngService Lng
    {
        get
        {
            if (lng == null)
            {
                lng = new LngService()
                {
                    LngIsoCode = LngResource.ReferenceResourceKey,
                    SelectedLng = "en-US",
                    SelectedCulture = new CultureInfo("en-US"),
                    SelectedRegion = new RegionInfo("en-US")
                };
            }
            return lng;
        }
    }

    private LngCommonService? lngCommon;
    public LngCommonService LngCommon
    {
        get
        {
            if (lngCommon == null)
            {
                lngCommon = new LngCommonService()
                {
                    LngIsoCode = LngResource.ReferenceResourceKey,
                    SelectedLng = "en-US",
                    SelectedCulture = new CultureInfo("en-US")
                };
            }
            return lngCommon;
        }
    }
    private LngCountryService? lngCountries;
    public LngCountryService LngCountries
    {
        get
        {
            if (lngCountries == null)
            {
                lngCountries = new LngCountryService()
                {
                    LngIsoCode = LngResource.ReferenceResourceKey,
                    SelectedLng = "en-US",
                    SelectedCulture = new CultureInfo("en-US")
                };
            }
            return lngCountries;
        }
    }

    public async Task InitializeCachedLng()
    {
        CachedLng.Clear();
        var ResultLngCacheList = await GetApiCacheLng();
        if (ResultLngCacheList != null)
        {
            foreach (var cacheLng in ResultLngCacheList)
            {
                this.CachedLng.Add(cacheLng);
            }
        }
    }
    public CultureInfo? GetBestCacheCulture(string[] userLanguages, CacheLng.LngType lngType)
    {
        // Iterar sobre el arreglo de idiomas para encontrar una coincidencia
        foreach (var userLanguage in userLanguages)
        {
            var filteredCacheLng = CachedLng.Where(x => x.Type == lngType);


            CultureInfo? userCulture = null;
            try
            {
                if (userLanguage.Contains(";"))
                {
                    userCulture = new CultureInfo(userLanguage.Substring(0, userLanguage.IndexOf(';')));
                }
                else
                {
                    userCulture = new CultureInfo(userLanguage);
                }

            }
            catch
            {
                continue;
            }



            // Buscar coincidencia exacta
            CacheLng? result = filteredCacheLng.FirstOrDefault(r => r.CultureInfo?.Equals(userCulture) == true);
            if (result != null) return result?.CultureInfo;

            // Buscar coincidencia usando el idioma padre si no es una cultura neutral
            if (!userCulture.IsNeutralCulture)
            {
                result = filteredCacheLng.FirstOrDefault(r => r.CultureInfo?.Equals(userCulture.Parent) == true);
                if (result != null) return result?.CultureInfo;
            }

            // Buscar coincidencia solo por el código de dos letras del idioma
            result = filteredCacheLng.FirstOrDefault(r => r.CultureInfo?.TwoLetterISOLanguageName == userCulture.TwoLetterISOLanguageName);
            if (result != null) return result?.CultureInfo;
        }

        return null;
    }

    public CultureInfo? GetBestMauiLngFileCulture(string[] userLanguages, List<string> fileList)
    {

        try
        {
            var cultures = fileList
                .Select(x => Path.GetFileName(x).Replace("lng_", "").Replace("lngtalrenia_", "").Replace(".txt", ""))
                .Select(x => new CultureInfo(x))
                .ToList();


            // Iterar sobre el arreglo de idiomas para encontrar una coincidencia
            foreach (var userLanguage in userLanguages)
            {

                CultureInfo? userCulture = null;
                try
                {
                    if (userLanguage.Contains(";"))
                    {
                        userCulture = new CultureInfo(userLanguage.Substring(0, userLanguage.IndexOf(';')));
                    }
                    else
                    {
                        userCulture = new CultureInfo(userLanguage);
                    }

                }
                catch
                {
                    continue;
                }

                // Buscar coincidencia exacta
                CultureInfo? result = cultures.FirstOrDefault(r => r.Equals(userCulture) == true);
                if (result != null) return result;

                // Buscar coincidencia usando el idioma padre si no es una cultura neutral
                if (!userCulture.IsNeutralCulture)
                {
                    result = cultures.FirstOrDefault(r => r.Equals(userCulture.Parent) == true);
                    if (result != null) return result;
                }

                // Buscar coincidencia solo por el código de dos letras del idioma
                result = cultures.FirstOrDefault(r => r.TwoLetterISOLanguageName == userCulture.TwoLetterISOLanguageName);
                if (result != null) return result;
            }
        }
        catch (Exception) 
        {
        
        }

        return null;
    }



    public async Task AutoSelectLanguageByBrowser()
    {
        try
        {
            if (Lng?.SelectedLng == null) return;
            AppEnvironment.BrowserLanguage = await browserHelperService.GetLanguage();
            AppEnvironment.BrowserLanguages = await browserHelperService.GetLanguages();
            await AutoSelectLanguage(AppEnvironment.BrowserLanguages, false);
            LngSelectionCounter++;
            return;
        }
        catch (Exception ex)
        {
            PtMpkLogger.Create("Unexpected exception - auto select language by browser", this, nameof(AutoSelectLanguageByBrowser))
            .AddParams("BrowserLanguage", AppEnvironment.BrowserLanguage)
            .AddParams("BrowserLanguages", string.Join(", ", AppEnvironment.BrowserLanguages ?? []))
            .Send(
                exception: ex
                , source: "SessionService.AutoSelectLanguageByBrowser"
                , level: PtLogLevel.Error
            );
            return;
        }
    }

    public async Task AutoSelectLanguage(string? forceLng = null)
    {

        await AutoSelectLanguage(string.IsNullOrWhiteSpace(forceLng) ? new string[0] : new string[] { forceLng }, false);


    }



}

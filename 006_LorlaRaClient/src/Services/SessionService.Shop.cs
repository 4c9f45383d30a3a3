/*
 * Applies UI translations and loads the active shop and its subscription, terminals and payment
 * providers into shared session state. Language selection first applies the three translation sets
 * (app, common, countries) from a local cache, then optionally asks the API for newer ones, adds
 * those to the cache and persists it. Shop loading prefers a cached shop whose ETag still matches
 * the server, otherwise fetches from the API, then derives parcel sizes, pro features, time zone
 * and resource links. The shop is refreshed against the current subscription, and
 * SubscriptionInitialize or SubscriptionReload refresh it again once a subscription arrives, so
 * either call order ends consistent.
 */
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared;
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Localization;
using static LorlaRa.Shared.Localization.SectionsApp.MauiSectionApp;
using Newtonsoft.Json;
using NodaTime;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using System.Globalization;

namespace LorlaRa.Client.Services
{
    public partial class SessionService
    {
        /// <summary>
        /// Picks and applies translations for the requested languages, ordered by preference. With
        /// checkOnlyLocal set, only cached translations are used and no API call or cache write
        /// happens. Failures at any stage are caught and logged rather than thrown.
        /// </summary>
        public async Task AutoSelectLanguage(string[] languages, bool checkOnlyLocal = false)
        {
            // Browser language lookups are best effort: if either call throws, the remaining steps
            // still run and the AppEnvironment values keep whatever they held before.
            try
            {
                AppEnvironment.BrowserLanguage = await browserHelperService.GetLanguage();
                AppEnvironment.BrowserLanguages = await browserHelperService.GetLanguages();
            }
            catch (Exception) { }

            try
            {
                var requestLang =  languages.Length > 0 ? languages[0] : null;
                if (Lng?.SelectedLng == null && Lng?.SelectedLng == requestLang)
                    return;

                CacheLng? cachedLngInterface = null;
                CacheLng? cachedLngCommonInterface = null;
                CacheLng? cachedLngCountriesInterface = null;

                try
                {
                    // The flag is set before awaiting initialization, so later calls skip the
                    // cache load even if this one throws partway through.
                    if (!IsLngCacheInitialized)
                    {
                        IsLngCacheInitialized = true;
                        await InitializeCachedLng();
                    }

                    #region Maui Welcome Page
                    try
                    {
                        // The bundled welcome page text is loaded only when the cache holds no
                        // translations at all, so a first-run screen still has text before any
                        // translation is available.
                        if (CachedLng.Count == 0)
                        {
                            var cultureInfo =  GetBestMauiLngFileCulture(languages, AppEnvironment.MauiWelcomePageFiles);
                            if (cultureInfo != null)
                            {
                                var fileName = cultureInfo.Name + ".txt";
                                var fileContentJson = string.Empty;

                                // A brand-specific file is tried first, falling back to the shared
                                // file. For culture "de-DE", brand-specific is
                                // "wwwroot/lngRes/lng<brand in lower case>_de-DE.txt" and the
                                // fallback is "wwwroot/lngRes/lng_de-DE.txt".
                                if (AppEnvironment.Brand != MpkBrand.None)
                                {
                                    fileContentJson = await AppEnvironment.MauiReadFileContent("wwwroot/lngRes/lng" + AppEnvironment.Brand.ToString().ToLower() + "_" + fileName);
                                }
                                if(string.IsNullOrEmpty(fileContentJson))
                                    fileContentJson = await AppEnvironment.MauiReadFileContent("wwwroot/lngRes/lng_" + fileName);

                                if (!string.IsNullOrEmpty(fileContentJson))
                                {
                                    var welcomePage = JsonConvert.DeserializeObject<PageWelcome>(fileContentJson);
                                    Lng.MauiApp.WelcomePage = welcomePage;
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                    #endregion

                    #region Lng
                    // The best culture is chosen separately per translation type, so the app,
                    // common and country sets can end up in different cultures if the cache holds
                    // different ones. The entry itself is then matched by exact culture name.
                    var lngCultureInfo = GetBestCacheCulture(languages, CacheLng.LngType.Lng);
                    if (lngCultureInfo != null)
                    {
                        cachedLngInterface = CachedLng.FirstOrDefault(x => x.Type == CacheLng.LngType.Lng && x.CultureInfo?.Name == lngCultureInfo?.Name);
                        if (cachedLngInterface != null)
                        {
                            var lngService = cachedLngInterface.GetValue<LngService>();

                            Lng.SetValues(lngService, LngSharedBaseService.Types.App);
                            Lng.SetSelectedInfo(lngService);
                            // The page's document language follows the two-letter code of the
                            // applied culture, e.g. "de" for de-DE.
                            await browserHelperService.SetDocumentLanguage(Lng.SelectedCulture.TwoLetterISOLanguageName);
                            Logger.LogConsole($"Lng Set -> from cache: {cachedLngInterface!.TranslationId}-{cachedLngInterface!.Culture} (UId: {cachedLngInterface!.UId} eTag: {cachedLngInterface!.ETag})");
                        }
                    }
                    #endregion

                    #region LngCommon
                    var lngCommonCultureInfo = GetBestCacheCulture(languages, CacheLng.LngType.LngCommon);
                    if (lngCommonCultureInfo != null)
                    {
                        cachedLngCommonInterface = CachedLng.FirstOrDefault(x => x.Type == CacheLng.LngType.LngCommon && x.CultureInfo?.Name == lngCommonCultureInfo?.Name);
                        if (cachedLngCommonInterface != null)
                        {
                            var lngService = cachedLngCommonInterface.GetValue<LngCommonService>();

                            LngCommon.SetValues(lngService);
                            LngCommon.SetSelectedInfo(lngService);
                            Logger.LogConsole($"LngCommon Set -> from cache: {cachedLngCommonInterface!.TranslationId}-{cachedLngCommonInterface!.Culture} (UId: {cachedLngCommonInterface!.UId} eTag: {cachedLngCommonInterface!.ETag})");
                        }
                    }
                    #endregion

                    #region LngCountries
                    var lngCountriesCultureInfo = GetBestCacheCulture(languages, CacheLng.LngType.LngCountries);
                    if (lngCountriesCultureInfo != null)
                    {
                        cachedLngCountriesInterface = CachedLng.FirstOrDefault(x => x.Type == CacheLng.LngType.LngCountries && x.CultureInfo?.Name == lngCountriesCultureInfo?.Name);
                        if (cachedLngCountriesInterface != null)
                        {
                            var lngService = cachedLngCountriesInterface.GetValue<LngCountryService>();

                            LngCountries.SetValues(lngService);
                            LngCountries.SetSelectedInfo(lngService);
                            Logger.LogConsole($"LngCountries Set -> from cache: {cachedLngCountriesInterface!.TranslationId}-{cachedLngCountriesInterface!.Culture} (UId: {cachedLngCountriesInterface!.UId} eTag: {cachedLngCountriesInterface!.ETag})");
                        }
                    }
                    #endregion

                    // The API receives the translations just applied from the cache, so it sees
                    // what the client already holds; each part of its result is applied only when
                    // non-null.
                    if (!checkOnlyLocal)
                    {
                        var apiNewestLng = await lngApiService.GetBestTranslations3Async(Lng, LngCommon, LngCountries, languages);

                        if (apiNewestLng != null)
                        {
                            //Lng
                            if (apiNewestLng.Value.Resource != null)
                            {
                                await browserHelperService.SetDocumentLanguage(apiNewestLng.Value.Resource.SelectedCulture.TwoLetterISOLanguageName);
                                Lng.SetValues(apiNewestLng.Value.Resource, LngSharedBaseService.Types.App);
                                Lng.SetSelectedInfo(apiNewestLng.Value.Resource);
                                Logger.LogConsole($"Lng Set -> from api: {apiNewestLng.Value.Resource.TranslationId}-{apiNewestLng.Value.Resource.SelectedCulture} (UId: {apiNewestLng.Value.Resource.TranslationCosmosUId} eTag: {apiNewestLng.Value.Resource.ETag})");

                                // Each API result is recorded with its culture, ETag and UId so a
                                // later call can serve it from cache; the entry is added in memory
                                // only and persisted by the single UpdateApiCacheLng call below.
                                var cachedLng = new CacheLng()
                                {
                                    Type = CacheLng.LngType.Lng,
                                    Culture = Lng.SelectedCulture.Name,
                                    TranslationId = Lng.TranslationId,
                                    ETag = Lng.ETag,
                                    UId = Lng.TranslationCosmosUId,
                                    DateCreate = DateTimeOffset.Now,
                                };
                                cachedLng.SetValue(Lng);
                                CachedLng.Add(cachedLng);
                            }

                            //LngCommon
                            if (apiNewestLng.Value.ResourceCommon != null)
                            {
                                LngCommon.SetValues(apiNewestLng.Value.ResourceCommon);
                                LngCommon.SetSelectedInfo(apiNewestLng.Value.ResourceCommon);
                                Logger.LogConsole($"LngCommon Set -> from api: {apiNewestLng.Value.ResourceCommon.TranslationId}-{apiNewestLng.Value.ResourceCommon.SelectedCulture} (UId: {apiNewestLng.Value.ResourceCommon.TranslationCosmosUId} eTag: {apiNewestLng.Value.ResourceCommon.ETag})");

                                var cachedLng = new CacheLng()
                                {
                                    Type = CacheLng.LngType.LngCommon,
                                    Culture = LngCommon.SelectedCulture.Name,
                                    TranslationId = LngCommon.TranslationId,
                                    ETag = LngCommon.ETag,
                                    UId = LngCommon.TranslationCosmosUId,
                                    DateCreate = DateTimeOffset.Now,
                                };
                                cachedLng.SetValue(LngCommon);
                                CachedLng.Add(cachedLng);
                            }

                            //LngCountries
                            if (apiNewestLng.Value.ResourceLngCountry != null)
                            {
                                LngCountries.SetValues(apiNewestLng.Value.ResourceLngCountry);
                                LngCountries.SetSelectedInfo(apiNewestLng.Value.ResourceLngCountry);
                                Logger.LogConsole($"LngCountries Set -> from api: {apiNewestLng.Value.ResourceLngCountry.TranslationId}-{apiNewestLng.Value.ResourceLngCountry.SelectedCulture} (UId: {apiNewestLng.Value.ResourceLngCountry.TranslationCosmosUId} eTag: {apiNewestLng.Value.ResourceLngCountry.ETag})");

                                var cachedLng = new CacheLng()
                                {
                                    Type = CacheLng.LngType.LngCountries,
                                    Culture = LngCountries.SelectedCulture.Name,
                                    TranslationId = LngCountries.TranslationId,
                                    ETag = LngCountries.ETag,
                                    UId = LngCountries.TranslationCosmosUId,
                                    DateCreate = DateTimeOffset.Now,
                                };
                                cachedLng.SetValue(LngCountries);
                                CachedLng.Add(cachedLng);
                            }

                            // Runs once after all three sets are handled, so one API response
                            // leads to one cache write regardless of how many sets it returned.
                            await UpdateApiCacheLng();
                        }
                    }

                    try
                    {
                        // UserCulture is derived from the applied translation's ISO code only when
                        // not already set, so an existing user culture wins and later calls reuse
                        // it.
                        CultureInfo culture = null;
                        if(UserCulture!= null)
                            culture = UserCulture;
                        else
                        {
                            UserCulture = new CultureInfo(Lng.LngIsoCode);
                            culture = UserCulture;
                        }

                        // RegionInfo throws for neutral cultures such as "de" without a region;
                        // the surrounding catch then leaves UserTimeZone unchanged.
                        RegionInfo info = new RegionInfo(culture.LCID);
                        UserTimeZone = new PtTimeZone(info.TwoLetterISORegionName, null, null);
                    }
                    catch (Exception) { }
                }
                catch (Exception ex)
                {
                    // With a null languages array, joining a one-element array of null logs an
                    // empty string instead of failing inside the handler.
                    PtMpkLogger.Create("Unexpected exception - auto select language by browser load data from cache", this, nameof(AutoSelectLanguage))
                        .AddParams("Languages", string.Join(", ", languages ?? new string[1]))
                        .Send(null, ex, "SessionService.AutoSelectLanguage (Cache)", PtLogLevel.Error);
                    // A failure during the cached path drops the stored translation cache, so the
                    // next call starts from the API instead of reusing possibly corrupt entries.
                    await RemoveApiCacheLng();
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - auto select language by browser load data", this, nameof(AutoSelectLanguage))
                    .AddParams("Languages", string.Join(", ", languages ?? new string[1]))
                    .Send(null, ex, "SessionService.AutoSelectLanguage", PtLogLevel.Error);
            }
        }

        /// <summary>
        /// Loads the shop into session state and returns false only when the API returns no shop;
        /// API exceptions are logged and rethrown, while failures after the shop is set are logged
        /// and ignored. Preview shops never read from or write to the shop cache.
        /// </summary>
        public async Task<bool> ShopInitialize(string shopNumber, bool isPreview, CancellationToken cancellationToken = default)
        {
            MpkShop? tempShop = null;

            // If not preview, try to load main page from cache
            if (!isPreview)
            {
                try
                {
                    var cachedShops = await GetCacheMpkShops();
                    if (cachedShops != null )
                    {
                        var mainPageFromCache = cachedShops.FirstOrDefault(x => x.ShopNumber == shopNumber);
                        if (mainPageFromCache != null)
                        {
                            var shopFromCache = mainPageFromCache.GetValue();
                            if (shopFromCache != null && shopFromCache.ShopNumber == shopNumber)
                            {
                                // The cached copy is used only if the server reports the same
                                // ETag; on any mismatch or null ETag, tempShop stays null and the
                                // shop is fetched from the API below.
                                var newestETag = await shopApiService.GetShopETagAsync(
                                    shopNumber: shopFromCache.ShopNumber,
                                    currentETag: shopFromCache.ETag,
                                    brand: Brand,
                                    systemId: shopFromCache.SystemId,
                                    cancellationToken: cancellationToken
                                );

                                if (newestETag?.Equals(shopFromCache.ETag) ?? false)
                                {
                                    // Local derived values are rebuilt because the cached copy
                                    // holds only stored data.
                                    shopFromCache.RefreshLocalValues(null);
                                    tempShop = shopFromCache;
                                    Logger.LogConsole($"SessionService-ShopInitialize: Set from cache. ShopNumber: {shopFromCache.ShopNumber} \n(UId: {shopFromCache.Uid} eTag: {shopFromCache.ETag})");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PtMpkLogger.Create("Unexpected exception - initialize shop from cache", this, nameof(ShopInitialize))
                        .AddParams("ShopNumber", shopNumber)
                        .AddParams("IsPreview", isPreview.ToString())
                        .Send(null, ex, "SessionService.ShopInitialize (Cache)", PtLogLevel.Error);
                    // A failing cache read clears the shop cache so the API fetch below, and
                    // future calls, start from fresh data.
                    await RemoveCacheMpkShop();
                }
            }

            // If still null, get from backend
            if (tempShop == null)
            {
                try
                {
                    tempShop = await shopApiService.GetShopAsync(
                        shopNumber: shopNumber,
                        brand: Brand,
                        isPreview: isPreview,
                        cancellationToken: cancellationToken
                    );
                    if (tempShop == null)
                    {
                        return false;
                    }

                    if (!isPreview)
                    {
                        Logger.LogConsole($"SessionService-ShopInitialize: Set from api. ShopNumber: {tempShop.ShopNumber} \n(UId: {tempShop.Uid} eTag: {tempShop.ETag})");
                        // Only non-preview shops fetched from the API are cached, keeping preview
                        // content out of the normal cache.
                        await SaveCacheMpkShop(tempShop);
                    }
                }
                catch (Exception ex)
                {
                    PtMpkLogger.Create("Unexpected exception - initialize shop from api", this, nameof(ShopInitialize))
                        .AddParams("ShopNumber", shopNumber)
                        .AddParams("IsPreview", isPreview.ToString())
                        .Send(null, ex, "SessionService.ShopInitialize (API)", PtLogLevel.Error);

                    throw;
                }
            }

            Shop = tempShop;
            // Parcel sizes are copied into a separate session list, which ShopClear empties
            // independently of the shop.
            ShopParcelSizes = Shop.ShopParcelSizes.GetAsList().ToList();
            // Pro features are computed from whatever subscription is loaded now;
            // SubscriptionInitialize and SubscriptionReload recompute them when the subscription
            // changes.
            Shop.RefreshProFeatures(Subscription);

            // Payment provider loading is optional for initialization: on failure, the display
            // lists keep their previous values and the method still returns true.
            try
            {
                var paymentProvidersPageResponse = await paymentProviderApiService.GetPaymentProvidersAsync(Shop.ShopNumber, Shop.IsPreview);
                ShopPaymentProviderDisplays = paymentProvidersPageResponse.ShopPaymentProviderDisplays;
                ChannelsPaymentProviderDisplays = paymentProvidersPageResponse.ChannelsPaymentProviderDisplays;
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - after initialize shop on get payment provider's", this, nameof(ShopInitialize))
                    .AddParams("ShopNumber", shopNumber)
                    .AddParams("IsPreview", isPreview.ToString())
                    .Send(null, ex, "SessionService.ShopInitialize - GetShopPaymentProvidersAsync", PtLogLevel.Error);
            }

            ShopTimeZone = new PtTimeZone(tempShop.Company);
            // Resource caches are cleared so links resolved for a previously loaded shop are not
            // reused for this one.
            SharedResources.Clear();
            ShopResources.Clear();

            await SaveShopLastNumber(shopNumber);

            try
            {
                // The user's default shop is updated only when it differs, compared
                // case-insensitively, so "ab12" and "AB12" count as the same shop.
                if (User != null && !User.DefaultShopNumber.Equals(Shop.ShopNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    await UserUpdateDefaultShop(Shop.ShopNumber);
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - after initialize shop on user update default shop", this, nameof(ShopInitialize))
                    .AddParams("ShopNumber", shopNumber)
                    .AddParams("IsPreview", isPreview.ToString())
                    .Send(null, ex, "SessionService.ShopInitialize - UserUpdateDefaultShop", PtLogLevel.Error);
            }

            #region Mpk init links 
            List<ResourceLink?> mpkLinks = new List<ResourceLink?>();
            mpkLinks.Add(Shop.PromoHeaderImage);
            mpkLinks.Add(Shop.Logo);
            mpkLinks.Add(Shop.LogoBackground);
            if (Shop.Banner?.Count > 0)
            {
                foreach (var item in Shop.Banner)
                {
                    mpkLinks.Add(item);
                }
            }

            // Null links are removed and duplicates collapsed by ResourceUId, keeping the first
            // occurrence; if a banner shares the logo's UId, only the logo entry is initialized.
            mpkLinks = mpkLinks.Where(x => x != null).DistinctBy(x => x.ResourceUId).ToList();
            await InitLinkAsync(mpkLinks);
            #endregion

            return true;
        }

        /// <summary>
        /// Drops the loaded shop and its derived parcel sizes and resources; subscription,
        /// terminals and payment providers are left as they are.
        /// </summary>
        public async Task ShopClear()
        {
            Shop = null;
            ShopParcelSizes.Clear();
            SharedResources.Clear();
            ShopResources.Clear();
        }

        public async Task<string?> GetShopETag(CancellationToken cancellationToken = default)
        {
            return  await shopApiService.GetShopETagAsync(Shop.ShopNumber, Shop.ETag, Brand, Shop.SystemId, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Returns null without calling the API when no shop or subscription is loaded, so callers
        /// can treat null as nothing to compare.
        /// </summary>
        public async Task<string?> GetSubscriptionETag(CancellationToken cancellationToken = default)
        {
            if (Shop == null || Subscription == null)
                return null;

            return await subscriptionApiService.GetSubscriptionETag(Shop.ShopNumber, Subscription.Uid, Subscription.SystemId, Subscription.AccountNumber, cancellationToken);
        }

        /// <summary>
        /// Loads a subscription by explicit UId; on a null result the current Subscription and shop
        /// features stay unchanged and false is returned.
        /// </summary>
        public async Task<bool> SubscriptionInitialize(string shopNumber, Guid subscriptionUId, CancellationToken cancellationToken = default)
        {
            var subscription = await subscriptionApiService.GetSubscriptionAsync(shopNumber, subscriptionUId, cancellationToken);

            if (subscription != null)
            {
                Subscription = subscription;
                // Shop may not be loaded yet; once it is, ShopInitialize applies this subscription
                // to it.
                Shop?.RefreshProFeatures(Subscription);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Terminal loading never throws to the caller; on failure the error is sent to the log
        /// service and Terminals keeps its previous value.
        /// </summary>
        public async Task TerminalInitialize(string shopNumber, CancellationToken cancellationToken = default)
        {
            try
            {
                Terminals = await terminalApiService.GetTerminals(shopNumber, cancellationToken: cancellationToken);
            }
            catch (Exception ex)
            {
                var log = LogApiService.GetBaseLog(this);
                log.Title = "TerminalInitialize throw an unexpected exception";
                log.SetException(ex);
                SendLog(log);
            }
        }

        /// <summary>
        /// Same as SubscriptionInitialize but takes the subscription id from the loaded shop,
        /// returning false when no shop is loaded or the API returns nothing.
        /// </summary>
        public async Task<bool> SubscriptionReload(CancellationToken cancellationToken = default)
        {
            if (Shop == null)
                return false;

            var subscription = await subscriptionApiService.GetSubscriptionAsync(Shop.ShopNumber, Shop.SubscriptionId, cancellationToken);

            if (subscription != null)
            {
                Subscription = subscription;
                Shop?.RefreshProFeatures(Subscription);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the sales channel reference is reset; shop and subscription state stay loaded.
        /// </summary>
        public async Task SalesChannelClear()
        {
            SalesChannel = null;
        }
    }
}

// Stand-in for the app's server: start-up, shop, subscription, resources, system and product
// routes.
using System.Globalization;
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using static LorlaRa.Shared.Communication.MauiHandshakeResponse;

namespace Backend;

public sealed partial class Handlers
{
    /// <summary>
    /// The app's version against the store's current one, and the shop the installation's user
    /// last opened.
    /// </summary>
    private object Handshake(MauiHandshakeRequest r, Call _)
    {
        var store = state.Data.Solution.AndroidVersion ?? new MpkSolution.MobileAppVersion();
        var user = state.LoginOf(r.UserToken) is { } login ? state.Users.GetValueOrDefault(login.Auth.UserUid) : null;
        if (user?.Brand != r.Brand) user = null;
        Version.TryParse(r.AppVersion, out var app);
        Version.TryParse(store.CurrentVersion, out var current);
        return new MauiHandshakeResponse
        {
            ShopNumber = user?.DefaultShopNumber ?? string.Empty,
            UserUid = user?.Uid,
            UserName = user?.Nick ?? user?.Email,
            UserToken = r.UserToken,
            NewestVersion = store.CurrentVersion,
            AppShopUrl = store.ManufacturerShopUrl,
            ServerUrl = string.Empty,
            ResponseMessage = store.TemporaryDisabled ? store.CustomMessage : null,
            VersionResponse = store.TemporaryDisabled ? VersionResponses.TemporaryDisabled
                : app != null && current != null && app < current ? (store.IsObligatoryUpdate ? VersionResponses.ObligatoryUpdateAvailable : VersionResponses.OptionalUpdateAvailable)
                : app != null && current != null && app > current && store.IsRCVersion ? VersionResponses.TreateAsRCVersion
                : VersionResponses.UpToDate,
        };
    }

    /// <summary>
    /// One row per channel of the brand's public shops that a mobile user can order from, with its
    /// links (to the shop's resources, else the placeholder picture) and display fields set.
    /// </summary>
    private object SalesChannelsForSearch(GetSalesChannelRequest r, Call c)
    {
        var list = new List<SalesChannelSearchListItem>();
        foreach (var shop in state.Data.Shops.Where(s => s.Brand == r.Brand && s.ShopVisibility == ShopVisibility.Public))
        {
            var subscription = state.Subscription(shop);
            if (!subscription.CanBeUse && r.DebugMode != true) continue;
            var resources = state.Data.Resources.Where(x => x.ShopNumber == shop.ShopNumber).Select(x => Resource(x.Uid, c)).ToList();
            foreach (var channel in shop.Channels.Where(c => c.Searchable && c.Availability.IsAvailable(Availability.Platform.Mobile)))
            {
                var item = new SalesChannelSearchListItem
                {
                    ShopETag = shop.ETag, ShopTimestamp = shop.Timestamp, ShopNumber = shop.ShopNumber, ShopSystemId = shop.SystemId,
                    SubscriptionId = shop.SubscriptionId, ShopUId = shop.Uid, PtAccountUId = shop.PtAccountUId, Brand = shop.Brand,
                    ShopVisibility = shop.ShopVisibility, ShopBanner = shop.ShopBanner, Logo = shop.Logo, LogoBackground = shop.LogoBackground,
                    LogoBackgroundBrightness = shop.LogoBackgroundBrightness, CompanyName = shop.Company?.CompanyName, ShopName = shop.ShopName,
                    DeliveryMethod = shop.GetAvailableDeliveryMethods(channel.Uid, Availability.Platform.Mobile),
                    PaymentProviders = channel.UseCustomPaymentProviders ? channel.PaymentProviders : shop.PaymentProviders,
                    SalesChannelUId = channel.Uid, SalesChannelFriendlyId = channel.FriendlyId, ShopHasMoreThanOneSalesChannel = shop.Channels.Count > 1,
                    IconEnable = channel.IconEnable, Icon = channel.Icon, SearchName = channel.ExternalName, SearchDescription = channel.SearchDescription,
                    LocationType = channel.LocationType, SalesChannelName = channel.Name, ShortInternalName = channel.ShortInternalName,
                    ProductsStats = channel.ProductsStats, GpsLocation = channel.GpsLocation, CountriesIsoCodes = channel.CountriesIsoCodes,
                };
                item.InitSubscription(new MpkSimpleSubscription(subscription));
                item.InitLinks(new Uri(new Uri(c.BaseUrl), "resources/placeholder.svg").ToString(), resources, ResourceSize.File256);
                item.InitDisplayItems();
                list.Add(item);
            }
        }
        return new GetSalesChannelResponse { SearchSalesChannelList = list };
    }

    private object GetShop(GetShopRequest r, Call _)
    {
        var shop = state.Shop(r.ShopNumber);
        return shop.Brand == r.Brand ? new GetShopResponse(shop) : throw ApiError.NotFound;
    }

    private IEnumerable<MpkShop> ShopsOfDomain(string domain) =>
        state.Data.Shops.Where(s => s.UseCustomDomain && !string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(s.CustomDomainUrl)
                                    && s.CustomDomainUrl.Contains(domain.Trim(), StringComparison.OrdinalIgnoreCase));

    private object ShopByCustomDomain(GetShopByCustomDomainRequest r, Call _) =>
        new GetShopByCustomDomainResponse { Shop = ShopsOfDomain(r.Domain).FirstOrDefault() ?? throw ApiError.NotFound };

    private object ShopNumbersByCustomDomain(GetShopNumbersByCustomDomainRequest r, Call _) =>
        new GetShopNumbersByCustomDomainResponse { ShopsInfo = ShopsOfDomain(r.Domain).Select(s => new GetShopNumbersByCustomDomainResponse.Item { ShopNumber = s.ShopNumber, Brand = s.Brand }).ToList() };

    /// <summary>
    /// The countries the shop's channels deliver to, by ISO code, in English and in their own
    /// language.
    /// </summary>
    private object ShopCountries(GetShopAllowedCountriesRequest r, Call _)
    {
        var shop = state.Shop(r.ShopNumber);
        var regions = shop.Channels.SelectMany(c => c.CountriesIsoCodes ?? []).Append(shop.Company?.CountryIsoCode)
            .Where(c => !string.IsNullOrWhiteSpace(c)).Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(c => { try { return new RegionInfo(c); } catch (ArgumentException) { return null; } })
            .Where(c => c != null).ToList();
        return new GetShopAllowedCountriesResponse
        {
            CountriesRegionEnglish = regions.ToDictionary(c => c.TwoLetterISORegionName, c => c.EnglishName),
            CountriesRegionNative = regions.ToDictionary(c => c.TwoLetterISORegionName, c => c.NativeName),
        };
    }

    private PtSubscriptionTypeMpk SubscriptionOf(string shopNumber, Guid subscriptionUid)
    {
        var shop = state.Shop(shopNumber);
        return shop.SubscriptionId == subscriptionUid ? state.Subscription(shop) : throw ApiError.NotFound;
    }

    private object GetSubscription(GetSubscriptionRequest r, Call _) => new GetSubscriptionResponse(SubscriptionOf(r.ShopNumber, r.SubscriptionUId));

    private object GetSubscriptionETag(GetSubscriptionTimestampV2Request r, Call _) =>
        new GetSubscriptionTimestampV2Response(SubscriptionOf(r.ShopNumber, r.SubscriptionUId).ETag);

    /// <summary>
    /// A resource with its storage path made absolute on this server's address, where the files
    /// are served.
    /// </summary>
    private MpkResource Resource(Guid uid, Call c)
    {
        var resource = BackendState.Clone(state.Data.Resources.FirstOrDefault(x => x.Uid == uid) ?? throw ApiError.NotFound);
        resource.StoragePath = new Uri(new Uri(c.BaseUrl), resource.StoragePath).ToString().TrimEnd('/');
        return resource;
    }

    private object GetResource(GetResourceRequest r, Call c) => new GetResourceResponse(Resource(r.ResourceUId, c));

    private object GetResources(GetResourcesRequest r, Call c) =>
        new GetResourcesResponse((r.ResourcesUId ?? []).Where(id => state.Data.Resources.Any(x => x.Uid == id)).Select(id => Resource(id, c)).ToList());

    private object GetTerminals(GetTerminalsRequest r, Call _)
    {
        var shop = state.Shop(r.ShopNumber);
        return new GetTerminalsResponse { Terminals = state.Data.Terminals.Where(t => t.ShopNumber == shop.ShopNumber).ToList() };
    }

    /// <summary>
    /// The brand's document of a type in force now, in the culture asked for, else its language,
    /// else English.
    /// </summary>
    private PtDocument Document(MpkBrand brand, DocumentTypes type, string culture)
    {
        var language = culture?.Split('-')[0] ?? string.Empty;
        return brand != state.Data.Brand ? null : state.Data.Documents
            .Where(d => d.DocumentType == type && d.IsActive && d.DateStart <= DateTimeOffset.UtcNow)
            .OrderByDescending(d => d.Culture.Equals(culture, StringComparison.OrdinalIgnoreCase))
            .ThenByDescending(d => d.Culture.StartsWith(language + "-", StringComparison.OrdinalIgnoreCase))
            .ThenByDescending(d => d.Culture.StartsWith("en-", StringComparison.OrdinalIgnoreCase))
            .ThenByDescending(d => d.DateStart)
            .FirstOrDefault();
    }

    private object DocumentsLastDate(GetDocumentsLastDateRequest r, Call _) => new GetDocumentsLastDateResponse
    {
        TermsAndConditionsDate = Document(r.Brand, DocumentTypes.MpkAppTermsAndCondition, r.Culture)?.DateStart,
        PrivacyPolicyDate = Document(r.Brand, DocumentTypes.MpkAppPrivacyPolicy, r.Culture)?.DateStart,
    };

    private object GetDocument(GetDocumentRequest r, Call _) =>
        new GetDocumentResponse { HtmlContent = Document(r.Brand, r.DocumentType, r.Culture)?.HtmlText ?? throw ApiError.NotFound };

    /// <summary>
    /// Logs are kept (the last thousand) and shown on the console.
    /// </summary>
    private object SaveLog(PtLogRequest r, Call _)
    {
        if (r.Log == null) throw ApiError.BadRequest("no log");
        state.Logs.Add(r.Log);
        if (state.Logs.Count > 1000) state.Logs.RemoveAt(0);
        Console.WriteLine($"[app log] {r.Log.Level} shop {r.Log.ShopNumber}: {r.Log.Title} {r.Log.Details}".TrimEnd());
        return new PtLogResponse();
    }

    /// <summary>
    /// A product by id, in the version asked for (the newest for 0); the shop number, when given,
    /// must be the product's.
    /// </summary>
    private MpkProduct Product(string shopNumber, Guid id, int version) =>
        state.Data.Products.Where(p => p.Id == id && (version <= 0 || p.Version == version)
                                       && (string.IsNullOrEmpty(shopNumber) || p.ShopNumber.Equals(shopNumber, StringComparison.OrdinalIgnoreCase)))
            .MaxBy(p => p.Version) ?? throw ApiError.NotFound;

    /// <summary>
    /// No price history is kept, so the lowest price of the last 30 days is the lowest price now.
    /// </summary>
    private object GetProduct(GetProductRequest r, Call _)
    {
        var product = Product(r.ShopNumber, r.Id, r.Version);
        return new GetProductResponse(product) { MinimalPriceFrom30Days = product.Prices?.Select(p => p.Price).DefaultIfEmpty().Min() };
    }

    private static List<PaymentProviderDisplay> Displays(PaymentProviders providers) =>
        PaymentProviderDisplay.GetPaymentProvidersDisplay(providers).Where(p => p.State != PaymentProviderState.Disabled).ToList();

    private object GetPaymentProviders(GetPaymentProvidersRequest r, Call _)
    {
        var shop = state.Shop(r.ShopNumber);
        return new GetPaymentProvidersResponse
        {
            ShopPaymentProviderDisplays = Displays(shop.PaymentProviders),
            ChannelsPaymentProviderDisplays = shop.Channels.Where(c => c.UseCustomPaymentProviders).ToDictionary(c => c.Uid, c => Displays(c.PaymentProviders)),
        };
    }

    private object GetPaymentWireTransfer(GetPaymentWireTransferRequest r, Call _)
    {
        var shop = state.Shop(r.ShopNumber);
        var channel = shop.Channels.FirstOrDefault(c => c.Uid == r.SalesChannelUId);
        return new GetPaymentWireTransferResponse { WireTransfer = (channel?.UseCustomPaymentProviders == true ? channel.PaymentProviders : shop.PaymentProviders).WireTransfer };
    }
}

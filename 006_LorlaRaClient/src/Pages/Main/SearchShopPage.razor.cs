/*
 * Loads a list of shops (sales channels), narrows it by country, search words, product kinds,
 * delivery methods and other flags, sorts it by name or distance, and opens a chosen or scanned
 * shop. OnParametersSetAsync loads the list, computes distances, restores filter state saved in
 * SessionService, picks a country through GenerateCountryMap and then runs
 * SetAndDisplayFilteredQuery. That method chains the CreateQueryBy filters and SortDisplayItems
 * over an in-memory IQueryable, stores the result in SalesChannelsDisplay and recounts every
 * filter option from it. Each filter handler changes state and reruns the same pipeline. Before
 * leaving for a shop, both open handlers save the filter state into SessionService and set
 * FilterSettingsAvailable, which the next parameter pass reads back.
 */
using System.Linq;
using System.Linq.Expressions;
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Pages.PhotoBrowser;
using LorlaRa.Client.PlatformsBase;
using Device = LorlaRa.Client.PlatformsBase.Device;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Main;

[Route("/SearchShop/{StartParam:int}")]
public partial class SearchShopPage : ComponentBase
{
    [Inject] private SessionService SessionService { get; set; }
    [Inject] private MauiApiService MauiApiService { get; set; }
    [Inject] private NavigationService navigationService { get; set; }
    [Inject] private MauiDialogService dialogService { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Route values 0, 1 and 2 map to these members in order; any other int matches no case of the
    /// switch in OnParametersSetAsync, which leaves SortBy and ShowFilters as they were.
    /// </summary>
    public enum StartParamEnum { Query = 0, Geolocation, Filters }
    public enum SearchType { Query = 0, Geolocation }

    [Parameter] public int StartParam { get; set; }

    /// <summary>
    /// Full unfiltered list from the API, with DistanceKm filled in where coordinates exist;
    /// SalesChannelsDisplay is rebuilt from it by every filter run.
    /// </summary>
    public List<SalesChannelSearchListItem> SalesChannels { get; set; } = new();
    public List<SalesChannelSearchListItem> SalesChannelsDisplay { get; set; } = new();
    /// <summary>
    /// Country key to name map built by GenerateCountryMap; it is never cleared, so repeated
    /// parameter passes rely on TryAdd to skip keys already present.
    /// </summary>
    public Dictionary<string, string> CountryIsoCodes { get; set; } = new();
    public bool IsInitialized { get; set; } = false;
    public bool ShowFilters { get; set; } = false;
    public string SearchValue { get; set; }
    public string ProductFilters { get; set; }

    public string FilterCountryIsoCode { get; set; }

    /// <summary>
    /// One-shot flag so OnAfterRender pushes the restored product selection into ProductFilterTree
    /// a single time and then leaves it alone.
    /// </summary>
    public bool FirstAfterRender { get; set; } = true;
    public ShopSearchSortBy SortBy { get; set; } = ShopSearchSortBy.Name;
    public string DistanceDisplay { get; set; }
    /// <summary>
    /// These lists are both display rows and filter state: IsChecked decides which items the
    /// CreateQueryBy methods apply, and Quantity is rewritten after each run.
    /// </summary>
    public List<ShopDeliveryFilter> DeliveryFiltersDisplay { get; set; } = new();
    public List<ShopOtherFilter> OtherFiltersDisplay { get; set; } = new();
    private List<ProductKind> SelectedFilterProduct { get; set; }
    /// <summary>
    /// Holds one zero-quantity entry per non-group ProductKind followed by every stat of each
    /// displayed shop, so the same kind can appear many times.
    /// </summary>
    private List<ProductStat> ProductForFilters { get; set; } = new();
    public ProductFilterTree ProductFilterTree { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // SetLocation is awaited before the loop so GetDistance measures from the current
            // position; shops whose latitude or longitude is exactly 0 keep DistanceKm unset and
            // sort after the measured ones under Nearest.
            SalesChannels = await MauiApiService.GetSalesChannelSearchList(AppEnvironment.Brand, AppEnvironment.EnableTestShops);
            await LocationHelper.SetLocation();
            foreach (var s in SalesChannels?.Where(x => x.GpsLocation != null && x.GpsLocation.Latitude != 0 && x.GpsLocation.Longitude != 0))
            {
                s.DistanceKm = LocationHelper.GetDistance(s.GpsLocation);
            }

            // Settings saved by OnOpenSalesChannel or OnOpenScannerPopup are restored here.
            // StartParam is set to 0 (Query), whose case below keeps the restored SortBy.
            if (SessionService.FilterSettingsAvailable)
            {
                // Restoring the country here, before GenerateCountryMap, matters because that
                // method only picks a country when FilterCountryIsoCode is still empty, so the
                // saved choice survives.
                SelectedFilterProduct = SessionService.SelectedProductFilters;
                DeliveryFiltersDisplay = SessionService.SelectedDeliveryFilters;
                OtherFiltersDisplay = SessionService.SelectedOtherFilters;
                FilterCountryIsoCode = SessionService.SelectedCountryIsoCode;
                SearchValue = SessionService.SearchValue;
                SortBy = SessionService.SelectedSortBy;
                StartParam = 0;
            }

            GenerateCountryMap();

            var startParam = (StartParamEnum)StartParam;
            switch (startParam)
            {
                case StartParamEnum.Query:
                    // With restored settings, the saved SortBy is kept; otherwise a plain query
                    // start resets sorting to Name.
                    if (!SessionService.FilterSettingsAvailable) SortBy = ShopSearchSortBy.Name;
                    break;
                case StartParamEnum.Geolocation:
                    SortBy = ShopSearchSortBy.Nearest;
                    break;
                case StartParamEnum.Filters:
                    ShowFilters = true;
                    break;
            }

            // Runs only after SortBy, ShowFilters and the restored filters are set, so the first
            // list shown already reflects them.
            await SetAndDisplayFilteredQuery();

            await base.OnParametersSetAsync();
            // Set last, so it stays false if any earlier step throws; the catch below logs and
            // rethrows.
            IsInitialized = true;
        }
        catch (Exception exc)
        {
            SessionService.SendLogError("MAUI (SearchShopPage): OnParameterSetAsync Exception", exc, nameof(OnParametersSetAsync));
            throw;
        }
    }

    /// <summary>
    /// Switches the status bar colour on the hosting MainPage when it is the current page of a
    /// NavigationPage, and hides the top area of the shared main layout while this page is shown.
    /// </summary>
    protected override void OnInitialized()
    {
        ((Application.Current.MainPage as NavigationPage)?.CurrentPage as MainPage)?.ChangeStatusBarColor(true);
        base.OnInitialized();

        if (SessionService.ReferenceMainLayout != null)
        {
            SessionService.ReferenceMainLayout.DisplayTop = false;
            SessionService.ReferenceMainLayout.Refresh();
        }
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // The restored product selection can only be handed to ProductFilterTree once its
        // reference is non-null, which this check waits for; an empty or missing saved selection
        // skips it entirely.
        if (FirstAfterRender && SessionService.FilterSettingsAvailable && ProductFilterTree != null && SelectedFilterProduct != null && SelectedFilterProduct.Count > 0)
        {
            FirstAfterRender = false;
            ProductFilterTree.SelectedProducts = SelectedFilterProduct;
            ProductFilterTree.Refresh();
        }
    }

    private async Task SetAndDisplayFilteredQuery()
    {
        // The query is deferred over the in-memory list; it is evaluated twice, once by Count and
        // once by ToList inside SetDisplayItems.
        var query = SalesChannels.AsQueryable();

        query = CreateQueryByCountry(query);
        query = CreateQueryBySearch(SessionService.LngCommon, query);
        query = CreateQueryByFilterProduct(query);
        query = CreateQueryByFilterDeliveryMethod(SessionService.LngCommon, query);
        query = CreateQueryByFilterOther(SessionService.Lng, query);
        // Sorting comes last so it replaces the name-based order CreateQueryBySearch may have
        // added.
        query = SortDisplayItems(SortBy, query);

        var allItems = query.Count();

        await SetDisplayItems(query, allItems);
        // Counts are taken from the already filtered SalesChannelsDisplay, so each number reflects
        // the current combination of filters, not the full list.
        SetProductFiltersQuantities(SalesChannelsDisplay);
        SetDeliveryMethodFiltersQuantities(SalesChannelsDisplay);
        SetOtherFiltersQuantities(SalesChannelsDisplay);
    }

    /// <summary>
    /// Chooses FilterCountryIsoCode in this order: keep an existing value, else the user's region
    /// if a shop lists it, else the first country in the map, else the literal PL. For example, if
    /// shops list only DE and the region is FR, the region check fails and DE is chosen as the
    /// first map entry.
    /// </summary>
    private void GenerateCountryMap()
    {
        try
        {
            if (SalesChannels == null) return;

            // Codes are deduplicated before lookup, so each distinct code costs one
            // TryGetCountryByIsoCode call even when many shops share it.
            foreach (var isoCode in SalesChannels.Where(x => x.CountriesIsoCodes != null && x.CountriesIsoCodes?.Count > 0).SelectMany(x => x.CountriesIsoCodes).Distinct().ToList())
            {
                try
                {
                    if (SessionService.TryGetCountryByIsoCode(out var cc, isoCode) && cc.HasValue)
                    {
                        if (!string.IsNullOrEmpty(cc.Value.Key))
                            CountryIsoCodes.TryAdd(cc.Value.Key, cc.Value.Value);
                    }
                }
                catch (Exception exception)
                {
                    // A failing code is logged and skipped so one bad code does not stop the rest
                    // of the map; the region lookup below rethrows instead.
                    SessionService.SendLogError("MAUI (SearchShopPage): GenerateCountryMap usedIsoCodes Exception", exception, nameof(GenerateCountryMap));
                }
            }

            if (string.IsNullOrEmpty(FilterCountryIsoCode))
            {
                try
                {
                    if (SessionService.TryGetCountryByIsoCode(out var cc, SessionService.Lng.SelectedRegion.TwoLetterISORegionName) && cc.HasValue)
                    {
                        if (!string.IsNullOrEmpty(cc.Value.Key))
                        {
                            // The region is used only if some shop actually lists that country, so
                            // the default never selects an empty result set.
                            if (CountryIsoCodes.ContainsKey(cc.Value.Key))
                                FilterCountryIsoCode = cc.Value.Key;
                        }
                    }
                }
                catch (Exception exception)
                {
                    SessionService.SendLogError("MAUI (SearchShopPage): GenerateCountryMap GetCountryByIsoCode Exception", exception, nameof(GenerateCountryMap));
                    throw;
                }
            }

            if (string.IsNullOrEmpty(FilterCountryIsoCode))
            {
                var firstCountry = CountryIsoCodes.FirstOrDefault();
                // An empty map gives the default pair with a null key, which this comparison
                // detects; with entries, the pick is whatever Dictionary enumeration yields first.
                if (!firstCountry.Equals(default(KeyValuePair<string, string>)))
                    FilterCountryIsoCode = firstCountry.Key;
            }

            if (string.IsNullOrEmpty(FilterCountryIsoCode))
                FilterCountryIsoCode = "PL";
        }
        catch (Exception exception)
        {
            SessionService.SendLogError("MAUI (SearchShopPage): GenerateCountryMap global Exception", exception, nameof(GenerateCountryMap));
            throw;
        }
    }

    private IQueryable<SalesChannelSearchListItem> CreateQueryByCountry(IQueryable<SalesChannelSearchListItem> query)
    {
        IQueryable<SalesChannelSearchListItem> displays = query;

        if (!string.IsNullOrEmpty(FilterCountryIsoCode))
        {
            // Match is case-insensitive, so a shop listing pl still matches PL; shops with no
            // country list are always excluded while a country is set.
            displays = query.Where(x => x.CountriesIsoCodes != null && x.CountriesIsoCodes.Any(a => a.Equals(FilterCountryIsoCode, StringComparison.InvariantCultureIgnoreCase)));
        }

        return displays;
    }

    private IQueryable<SalesChannelSearchListItem> CreateQueryBySearch(LngCommonService lngCommon, IQueryable<SalesChannelSearchListItem> query)
    {
        IQueryable<SalesChannelSearchListItem> displays = query;

        // Trimming and rejoining also write back the normalised text, for example "  red   shop "
        // becomes "red shop" in SearchValue and later in the saved session value.
        SearchValue = SearchValue?.Trim();
        if (!string.IsNullOrWhiteSpace(SearchValue))
        {
            var search = SearchValue.Split(" ", StringSplitOptions.RemoveEmptyEntries);
            SearchValue = string.Join(" ", search);
            // Each word adds another Where, so a shop must match every word, while any one of the
            // five fields can satisfy a word; delivery methods match by their localised name.
            foreach (var s in search)
            {
                // Buscar en nombre del centro
                displays = displays.Where(x =>
                    (!string.IsNullOrEmpty(x.CompanyName) && x.CompanyName.Contains(s, StringComparison.InvariantCultureIgnoreCase)) ||
                    (!string.IsNullOrEmpty(x.ShopNumber) && x.ShopNumber.Contains(s, StringComparison.InvariantCultureIgnoreCase)) ||
                    (!string.IsNullOrEmpty(x.SearchName) && x.SearchName.Contains(s, StringComparison.InvariantCultureIgnoreCase)) ||
                    (!string.IsNullOrEmpty(x.SearchDescription) && x.SearchDescription.Contains(s, StringComparison.InvariantCultureIgnoreCase)) ||
                    (x.DeliveryMethod != null && x.DeliveryMethod.Any(ps => lngCommon.Enums.DeliveryMethods[ps.DeliveryMethod].Contains(s, StringComparison.InvariantCultureIgnoreCase))));
            }

            // This order is overridden by SortDisplayItems, which always applies its own OrderBy
            // afterwards.
            displays = displays.OrderBy(x => x.LocationType).ThenBy(x => x.SalesChannelName);
        }

        return displays;
    }

    private IQueryable<SalesChannelSearchListItem> CreateQueryByFilterProduct(IQueryable<SalesChannelSearchListItem> query)
    {
        IQueryable<SalesChannelSearchListItem> displays = query;

        // A null or empty selection leaves the query unchanged; the null-stats Where comes first
        // so the later Any calls never touch a null list.
        if (SelectedFilterProduct != null && SelectedFilterProduct.Count > 0)
        {
            displays = displays.Where(sc => sc.ProductsStats != null);
            // Each kind adds a Where, so a shop must have stats for all selected kinds; selecting
            // kinds A and B drops a shop that only lists A.
            foreach (var kind in SelectedFilterProduct)
            {
                displays = displays.Where(sc => sc.ProductsStats.Any(x => x.Kind == kind));
            }
        }

        return displays;
    }

    private IQueryable<SalesChannelSearchListItem> CreateQueryByFilterDeliveryMethod(LngCommonService lngCommon, IQueryable<SalesChannelSearchListItem> query)
    {
        IQueryable<SalesChannelSearchListItem> displays = query;

        // Unlike the product filter, delivery methods combine with OR: a shop passes if it offers
        // any one of the checked methods.
        List<DeliveryMethod> deliveryFilters =
            DeliveryFiltersDisplay.Where(d => d.IsChecked).Select(d => d.Value).ToList();
        if (deliveryFilters.Count > 0)
        {
            displays = displays.Where(sc => sc.DeliveryMethod != null);
            displays = displays.Where(sc => sc.DeliveryMethod.Any(x => deliveryFilters.Contains(x.DeliveryMethod)));
        }

        return displays;
    }

    private IQueryable<SalesChannelSearchListItem> CreateQueryByFilterOther(LngService lngService, IQueryable<SalesChannelSearchListItem> query)
    {
        IQueryable<SalesChannelSearchListItem> displays = query;

        var listOfOther = OtherFiltersDisplay.Where(d => d.IsChecked)
            .Select(d => d.Value).ToList();

        if (listOfOther.Count > 0)
        {
            // Other flags combine with AND, so checking both keeps only Pro-edition shops that
            // also allow online payment; an enum value not handled here throws while the query is
            // being built.
            foreach (var other in listOfOther)
            {
                switch (other)
                {
                    case ShopOtherFilterType.PremiumMember:
                        displays = displays.Where(x => x.Edition == MpkEdition.Pro);
                        break;
                    case ShopOtherFilterType.OnlinePayment:
                        displays = displays.Where(x => x.CanOnlinePayment == true);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        return displays;
    }

    private IQueryable<SalesChannelSearchListItem> SortDisplayItems(ShopSearchSortBy sortBy, IQueryable<SalesChannelSearchListItem> query)
    {
        IQueryable<SalesChannelSearchListItem> displays = query;

        // A missing location forces a fallback even when Nearest was requested: with no location,
        // or coordinates of exactly 0, sorting goes by Name; SortBySelect with a valid location
        // becomes Nearest.
        if (sortBy == ShopSearchSortBy.SortBySelect || LocationHelper.Location == null)
        {
            if(LocationHelper.Location != null && LocationHelper.Location.Latitude != 0 && LocationHelper.Location.Longitude != 0)
                sortBy = ShopSearchSortBy.Nearest;
            else
                sortBy = ShopSearchSortBy.Name;
        }

        switch (sortBy)
        {
            case ShopSearchSortBy.Nearest:
                // Union in LINQ to Objects yields the first sequence and then the second, so
                // measured shops come by ascending distance followed by unmeasured ones by name.
                displays = displays.Where(x => x.DistanceKm != null).OrderBy(x => x.DistanceKm)
                    .Union(query.Where(x => x.DistanceKm == null).OrderBy(x => x.DisplayName));
                break;
            case ShopSearchSortBy.Name:
                displays = displays.OrderBy(x => x.DisplayName);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return displays;
    }

    private void SetProductFiltersQuantities(List<SalesChannelSearchListItem> query)
    {
        ProductForFilters.Clear();
        foreach (var kind in Enum.GetValues<ProductKind>())
        {
            // Only multiples of 1000 are skipped, so 2000 is left out while 2005 gets a zero
            // entry.
            if ((int)kind % 1000 == 0) continue; // group kind descarted
            ProductForFilters.Add(new()
            {
                Kind = kind,
                Quantity = 0
            });
        }

        foreach (var shopSearchListItem in query)
        {
            if (shopSearchListItem.ProductsStats != null)
                ProductForFilters.AddRange(shopSearchListItem.ProductsStats);
        }
    }

    private void SetDeliveryMethodFiltersQuantities(List<SalesChannelSearchListItem> query)
    {
        var methods = Enum.GetValues<DeliveryMethod>();
        foreach (var method in methods)
        {
            // Missing options are added once per enum value, keeping rows restored from the
            // session with their checked state.
            if (!DeliveryFiltersDisplay.Any(d => d.Value == method))
            {
                DeliveryFiltersDisplay.Add(new()
                {
                    IsChecked = false,
                    Quantity = 0,
                    Value = method,
                    Text = SessionService.LngCommon.Enums.DeliveryMethods[method]
                });
            }
        }

        foreach (var deliveryFilter in DeliveryFiltersDisplay)
        {
            var q = query.Where(x => x.DeliveryMethod != null)
                .Where(x => x.DeliveryMethod.Any(ps => ps.DeliveryMethod == deliveryFilter.Value)).Count();
            deliveryFilter.Quantity = q;

            // An option whose count falls to zero is unchecked so it cannot keep filtering on the
            // next run; the list already shown is not recomputed here.
            if (deliveryFilter.Quantity == 0 && deliveryFilter.IsChecked)
            {
                deliveryFilter.IsChecked = false;
            }
        }
    }

    private void SetOtherFiltersQuantities(List<SalesChannelSearchListItem> query)
    {
        var others = Enum.GetValues<ShopOtherFilterType>();
        foreach (var other in others)
        {
            // Same one-time fill as the delivery options, with localised text taken from the
            // server enum texts.
            if (!OtherFiltersDisplay.Any(d => d.Value == other))
            {
                OtherFiltersDisplay.Add(new()
                {
                    IsChecked = false,
                    Quantity = 0,
                    Value = other,
                    Text = SessionService.Lng.EnumsServer.ShopOtherFilterType[other]
                });
            }
        }

        foreach (var otherFilter in OtherFiltersDisplay)
        {
            switch (otherFilter.Value)
            {
                case ShopOtherFilterType.PremiumMember:
                    // Counts are per displayed shop, so a shop matching both flags is counted once
                    // in each.
                    otherFilter.Quantity = query.Count(x => x.Edition == MpkEdition.Pro);
                    break;
                case ShopOtherFilterType.OnlinePayment:
                    otherFilter.Quantity = query.Count(x => x.CanOnlinePayment);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private async Task SetDisplayItems(IQueryable<SalesChannelSearchListItem> query, int allItems)
    {
        List<SalesChannelSearchListItem> displays = new List<SalesChannelSearchListItem>();
        // The result is materialised into a new list, so SalesChannelsDisplay does not change
        // until the next filter run.
        displays.AddRange(query.ToList());
        SalesChannelsDisplay = displays;
    }

    private async Task SelectedFilterProductChange(object listAsObject)
    {
        // Any argument that is not a List of ProductKind clears the product filter entirely;
        // otherwise the existing list instance is refilled instead of replaced.
        if (listAsObject is List<ProductKind> list)
        {
            if (SelectedFilterProduct == null) SelectedFilterProduct = new List<ProductKind>();
            SelectedFilterProduct.Clear();
            SelectedFilterProduct.AddRange(list);
        }
        else
        {
            SelectedFilterProduct = null;
        }
        await OnApplyFilterChanges();
    }

    private async Task OnDeliveryCheckChanged(DeliveryMethod method)
    {
        var filter = DeliveryFiltersDisplay.FirstOrDefault(d => d.Value == method);
        if (filter != null)
        {
            // Toggles the stored option and refilters immediately; a method with no matching
            // option row is ignored.
            filter.IsChecked = !filter.IsChecked;
            await OnApplyFilterChanges();
        }
    }

    private async Task OnOtherFilterCheckChanged(ShopOtherFilterType other)
    {
        var filter = OtherFiltersDisplay.FirstOrDefault(d => d.Value == other);
        if (filter != null)
        {
            // Same toggle-and-refilter flow as the delivery handler, for the other flags.
            filter.IsChecked = !filter.IsChecked;
            await OnApplyFilterChanges();
        }
    }

    /// <summary>
    /// Callers that pass true also close the filter panel before the list is rebuilt.
    /// </summary>
    private async Task OnApplyFilterChanges(bool hideFilters = false)
    {
        if (hideFilters)
        {
            ShowFilters = false;
        }

        await SetAndDisplayFilteredQuery();
    }

    private void OnShowFilters()
    {
        ShowFilters = !ShowFilters;
    }

    private async void OnOpenSalesChannel(SalesChannelSearchListItem listItem)
    {
        // Navigation needs both photo and storage access; when either is missing, only one
        // explanatory alert is shown, photos first, and only if that notice was not shown before.
        var infoAccess = await PermissionHelper.SetPermissionToPhotos();
        if (infoAccess.AccessToDrive && infoAccess.AccessToPhotos)
        {
            var iToken = Device.Instance.InstallationToken();
            var shopToken = listItem.HtmlUId;
            await SessionService.ClearSessionInfo(false);
            SessionService.EnableChangeShopAsBackAction = false;
            SessionService.SalesChannel = null;
            Device.Instance.SetLastShopNumber(shopToken);
            // The current filters are stored with FilterSettingsAvailable set, so returning to
            // this page restores them in OnParametersSetAsync and starts in Query mode.
            SessionService.SelectedProductFilters = SelectedFilterProduct ?? new List<ProductKind>();
            SessionService.SelectedDeliveryFilters = DeliveryFiltersDisplay;
            SessionService.SelectedOtherFilters = OtherFiltersDisplay;
            SessionService.SelectedCountryIsoCode = FilterCountryIsoCode;
            SessionService.SearchValue = SearchValue ?? "";
            SessionService.SelectedSortBy = SortBy;
            SessionService.FilterSettingsAvailable = true;
            // The shop's HtmlUId becomes the route and the installation token is passed as the
            // iToken query value; the second argument identifies this call site to the navigation
            // service.
            navigationService.NavigateTo($"/{shopToken}?iToken={iToken}", $"{nameof(SearchShopPage)}.{nameof(OnOpenSalesChannel)}_1");
        }
        else if (!infoAccess.AccessToPhotos && !infoAccess.PhotoInfoShown)
        {
            dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle,
                SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
        }
        else if (!infoAccess.AccessToDrive && !infoAccess.DriveInfoShown)
        {
            dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle,
                SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
        }
    }

    private async void OnOpenScannerPopup()
    {
        var hasPermission = await PermissionHelper.SetPermissionsToCamera();
        if (hasPermission)
        {
            var popup = new ScannerPopupPage();
            var result = await Application.Current.MainPage.ShowPopupAsync(popup);
            // A cancelled or empty scan gives a null or blank result, which skips everything
            // except the final StateHasChanged.
            var resultValue = result?.ToString();

            if (!string.IsNullOrWhiteSpace(resultValue))
            {
                var infoAccess = await PermissionHelper.SetPermissionToPhotos();
                if (infoAccess.AccessToPhotos && infoAccess.AccessToDrive)
                {
                    // Takes the text after the last slash, so a scan of a/b/SHOP1 yields SHOP1;
                    // with no slash, LastIndexOf gives -1, the start becomes 0 and the whole value
                    // is used.
                    var shopToken = resultValue.Substring(resultValue.LastIndexOf("/", StringComparison.Ordinal) + 1);
                    var iToken = Device.Instance.InstallationToken();
                    await SessionService.ClearSessionInfo(false);
                    SessionService.EnableChangeShopAsBackAction = false;
                    Device.Instance.SetLastShopNumber(shopToken);
                    SessionService.SalesChannel = null;
                    SessionService.SelectedProductFilters = SelectedFilterProduct ?? new List<ProductKind>();
                    SessionService.SelectedDeliveryFilters = DeliveryFiltersDisplay;
                    SessionService.SelectedOtherFilters = OtherFiltersDisplay;
                    SessionService.SelectedCountryIsoCode = FilterCountryIsoCode;
                    SessionService.SearchValue = SearchValue ?? "";
                    SessionService.SelectedSortBy = SortBy;
                    SessionService.FilterSettingsAvailable = true;
                    navigationService.NavigateTo($"/{shopToken}?iToken={iToken}", $"{nameof(SearchShopPage)}.{nameof(OnOpenScannerPopup)}_1");
                }
                else if (!infoAccess.AccessToPhotos && !infoAccess.PhotoInfoShown)
                {
                    dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle,
                        SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                }
                else if (!infoAccess.AccessToDrive && !infoAccess.DriveInfoShown)
                {
                    dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle,
                        SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                }
            }
        }

        // Called on every path of this async void handler, so the page re-renders after the popup
        // closes whether or not a shop was opened.
        StateHasChanged();
    }

    private async void GoBack()
    {
        // Navigates back through the web view's history via JS interop instead of the app's
        // navigation service.
        await JsRuntime.InvokeVoidAsync("history.back");
    }
}

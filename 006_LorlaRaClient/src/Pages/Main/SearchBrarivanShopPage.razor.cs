/*
 * Loads the brand's sales channels and either opens the only shop at once or shows the whole list,
 * sorted by distance when the device has a location and by name when it does not.
 * OnParametersSetAsync drives the loading. SetAndDisplayFilteredQuery sorts the list through
 * SortDisplayItems and copies it into SalesChannelsDisplay, which BuildRenderTree renders. A
 * spinner is rendered instead until IsInitialized is set. Opening a shop in OnOpenSalesChannel
 * needs photo and drive permission; it then clears session state and navigates to the shop's URL
 * with the installation token.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Maui.Devices.Sensors;
using LorlaRa.Client.Helpers;
using Microsoft.Maui.Controls;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Helpers;
using LorlaRa.Shared.Interfaces;
using LorlaRa.Client.Components;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Main;

[Microsoft.AspNetCore.Components.Route("/SearchTalreniaShop")]
public class SearchTalreniaShopPage : ComponentBase
{
	/// <summary>
	/// Holds the loaded list after partner entries are removed; distances are written into these
	/// same items.
	/// </summary>
	public List<SalesChannelSearchListItem> SalesChannels { get; set; } = [];
	/// <summary>
	/// The sorted copy that BuildRenderTree renders.
	/// </summary>
	public List<SalesChannelSearchListItem> SalesChannelsDisplay { get; set; } = [];
	/// <summary>
	/// Becomes false at the first render after FilterSettingsAvailable is true.
	/// </summary>
	public bool FirstAfterRender { get; set; } = true;

	[Inject]
	private SessionService SessionService { get; set; } = default!;
	[Inject]
	private MauiApiService MauiApiService { get; set; } = default!;
	[Inject]
	private NavigationService navigationService { get; set; } = default!;
	[Inject]
	private MauiDialogService dialogService { get; set; } = default!;
	[Inject]
	private IJSRuntime JsRuntime { get; set; } = default!;

	/// <summary>
	/// While false, BuildRenderTree renders only the spinner.
	/// </summary>
	public bool IsInitialized { get; set; }

	public string? DistanceDisplay { get; set; }

	public enum SearchType
	{
		Query,
		Geolocation
	}
	
	protected override async Task OnParametersSetAsync()
	{
		try
		{
			var res = await MauiApiService.GetSalesChannelSearchList(AppEnvironment.Brand, AppEnvironment.EnableTestShops);
			SalesChannels = res;
			if (SalesChannels != null)
			{
				// Partner entries are dropped only if at least one non-partner entry exists. For
				// example, 3 partners and 2 shops leave 2 items, but 3 partners alone stay as 3
				// items. RemoveAll changes the list returned by the service in place.
				if (SalesChannels.Count(s => s.Kind != PtSubscriptionKind.Partner) > 0)
				{
					// exclude PARTNER type, does not belong to the Edit page
					SalesChannels.RemoveAll(s => s.Kind == PtSubscriptionKind.Partner);
				}
			}

			// With exactly one shop, it opens straight away and replaces this page in history, so
			// going back skips the list. IsInitialized stays false here, so the spinner keeps
			// showing until navigation, or until access is denied and the list is shown.
			if (SalesChannels is { Count: 1 })
			{
				SalesChannelsDisplay = SalesChannels;
				OnOpenSalesChannel(SalesChannels.First(), true);
				return;
			}
			
			// The location is refreshed before the distances below are computed.
			await LocationHelper.SetLocation();
			// Channels with no GPS location or a zero latitude or longitude keep a null
			// DistanceKm, so SortDisplayItems places them in the group sorted by name.
			foreach (var channel in SalesChannels?.Where(x =>
				         x.GpsLocation != null
				         && x.GpsLocation.Latitude != 0 
				         && x.GpsLocation.Longitude != 0)!)
			{
				channel.DistanceKm = LocationHelper.GetDistance(channel.GpsLocation!);
			}
			
			await SetAndDisplayFilteredQuery();
			await base.OnParametersSetAsync();
			// Set only after SalesChannelsDisplay is filled, so the first non-spinner render
			// already has the sorted list.
			IsInitialized = true;

		}
		catch (Exception e)
		{
			// The error is logged and then rethrown, so the failure still reaches the caller.
			SessionService.SendLogError("MAUI (SearchShopPage): OnParameterSetAsync Exception", e);
			throw;
		}
	}

	protected override void OnInitialized()
	{
		// do it ASAP when open for MAUI
		(((Application.Current?.MainPage as NavigationPage)?.CurrentPage as MainPage))?.ChangeStatusBarColor(true);
		
		// is required to call base OnInitialized after a change status bar colors, because let change during the initialized event
		base.OnInitialized();

		// Hides the top part of the shared main layout for this page and redraws it, but only if a
		// layout reference has been stored.
		if (SessionService.ReferenceMainLayout != null)
		{
			SessionService.ReferenceMainLayout.DisplayTop = false;
			SessionService.ReferenceMainLayout.Refresh();
		}

	}

	protected override void OnAfterRender(bool firstRender)
	{
		if (FirstAfterRender && SessionService.FilterSettingsAvailable)
		{
			FirstAfterRender = false;
		}
	}
	
	#region search filters
	/// <summary>
	/// Sorts the whole list with no filtering and turns it into the display list.
	/// </summary>
	private async Task SetAndDisplayFilteredQuery()
	{
		IQueryable<SalesChannelSearchListItem> query = SalesChannels.AsQueryable();
	
		var orderedQuery = SortDisplayItems(query);
		var orderedQueryCount = orderedQuery.Count();
		await SetDisplayItems(orderedQuery, orderedQueryCount);
	}
	
	private IQueryable<SalesChannelSearchListItem> SortDisplayItems(IQueryable<SalesChannelSearchListItem> query)
	{
		IQueryable<SalesChannelSearchListItem> orderedQuery = query;
		// Sorting by distance is chosen only when a location exists with both coordinates
		// non-zero.
		var searchType = (LocationHelper.Location != null && LocationHelper.Location.Latitude != 0 && LocationHelper.Location.Longitude != 0) 
			? ShopSearchSortBy.Nearest 
			: ShopSearchSortBy.Name;
		
		switch (searchType)
		{
			// Union drops repeated items, so each channel appears once, in the first group that
			// holds it. For example, partners A (#2) and B (#1), shop C at 5 km, shop D at 1 km
			// and shop E with no coordinates come out as B, A, D, C, E.
			case ShopSearchSortBy.Nearest:
				//  Shops with personal shop numbers,
				//  then shops sorted by distance from search coords,
				//  then shops with no coords sorted by name
				orderedQuery = orderedQuery
					.Where(x => x.Kind == PtSubscriptionKind.Partner)
					.OrderBy(x => x.ShopNumber)
					.Union(query.Where(x => x.DistanceKm != null).OrderBy(x => x.DistanceKm))
					.Union(query.Where(x => x.DistanceKm == null).OrderBy(x => x.DisplayName));
				break;
			case ShopSearchSortBy.Name:
				// Sorted by name
				orderedQuery = orderedQuery
					.OrderBy(x => x.DisplayName);
				break;
			default:
				// Not reached, because searchType is always one of the two cases above.
				throw new ArgumentOutOfRangeException();
		}
		
		return orderedQuery;
	}
	
	private async Task SetDisplayItems(
		IQueryable<SalesChannelSearchListItem> query, 
		int allItems)
	{
		List<SalesChannelSearchListItem> resultList = new List<SalesChannelSearchListItem>();

		// ToList runs the union and sorting once, so rendering later does not re-evaluate the
		// query.
		resultList.AddRange(query.ToList());

		this.SalesChannelsDisplay = resultList;
	}
	#endregion

	/// <summary>
	/// async void, so callers do not wait for it; OnParametersSetAsync returns right after calling
	/// it for a single shop.
	/// </summary>
	private async void OnOpenSalesChannel(SalesChannelSearchListItem listItem, bool replaceInHistory = false)
	{
		// always ask for MAUI
		var res = await PermissionHelper.SetPermissionToPhotos();
		
		// Both photo and drive access are required before a shop can be opened.
		if (res is { AccessToDrive: true, AccessToPhotos: true }) 
		{
			var iToken = PlatformsBase.Device.Instance.InstallationToken();
			// default value
			var shopToken = listItem.HtmlUId;
			// Session state is cleared before navigating so the next shop starts fresh.
			await SessionService.ClearSessionInfo(false);
			SessionService.EnableChangeShopAsBackAction = false;
			// release the shop script because during enter back from other shops, is not called OnInitialize
			SessionService.SalesChannel = null;

			// The last shop number is saved only for non-partner channels.
			if (listItem.Kind != PtSubscriptionKind.Partner)
			{
				// save it in MpkPrefDefinitions
				PlatformsBase.Device.Instance.SetLastShopNumber(shopToken);
			}
			SessionService.FilterSettingsAvailable = false;
			navigationService.NavigateTo($"/{shopToken}?iToken={iToken}", "SearchShopPage.OnOpenSalesChannel_1", false, replaceInHistory);
		}
		else if (!res.AccessToPhotos && !res.PhotoInfoShown)
		{
			dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
		}
		else if (!res.AccessToDrive && !res.DriveInfoShown)
		{
			dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle, SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
		}

		// On refusal, the list is shown instead of a spinner that would never end. InvokeAsync
		// runs the re-render on the component's dispatcher after the awaited permission call.
		if (res is not { AccessToDrive: true, AccessToPhotos: true } && !IsInitialized)
		{
			IsInitialized = true;
			await InvokeAsync(StateHasChanged);
		}
	}

	async void GoBack()
	{
		// Uses browser history, so the back arrow returns to whatever page came before.
		await JsRuntime.InvokeVoidAsync("history.back");
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (!IsInitialized)
		{
			builder.OpenComponent<MpkSpinner>(0);
			builder.AddComponentParameter(1, "Mode", MpkSpinner.Modes.Center);
			builder.CloseComponent();
			return;
		}

		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "container ptl-talrenia-shop-search");

		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "row");

		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "col-12 col-lg-8");

		builder.OpenElement(8, "div");
		builder.AddAttribute(9, "class", "ptl-talrenia-shop-search-main-content");

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "d-flex flex-column h-100 w-100 ptl-container-content");

		// header with back button and title
		builder.OpenElement(12, "div");
		builder.AddAttribute(13, "class", "d-flex flex-row flex-fill");

		builder.OpenComponent<PtIcon>(14);
		builder.AddComponentParameter(15, "Src", PtMaterialIcons.ArrowBack);
		builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, () => GoBack()));
		builder.AddComponentParameter(17, "Class", "ptl-icon-go-back");
		builder.AddComponentParameter(18, "Style", "font-size: 30px; margin-left: -10px; margin-right: 5px;");
		builder.CloseComponent();

		builder.OpenElement(19, "div");
		builder.AddAttribute(20, "class", "d-flex flex-row flex-fill ptl-title-text");
		builder.OpenElement(21, "span");
		builder.AddContent(22, SessionService.Lng.MauiApp.SelectPage.SelectBrand);
		builder.CloseElement();
		builder.CloseElement();

		builder.CloseElement();

		// list of sales channels
		builder.OpenElement(23, "div");
		builder.AddAttribute(24, "class", "d-flex flex-column ptl-sales-channels-content");

		// Every item shares sequence numbers 25 to 29, so Blazor matches the rendered items by
		// their position in the list.
		foreach (var listItem in SalesChannelsDisplay)
		{
			var item = listItem;
			builder.OpenComponent<ShopSearchItemPresenter>(25);
			// The Talrenia brand uses its own banner size, and every other brand gets the default
			// size.
			builder.AddComponentParameter(26, "BannerSvgWidth", AppEnvironment.Brand != MpkBrand.Talrenia ? BannerHelper.DefaultShopBannerSvgWidth : BannerHelper.TalreniaShopBannerSvgWidth);
			builder.AddComponentParameter(27, "BannerSvgHeight", AppEnvironment.Brand != MpkBrand.Talrenia ? BannerHelper.DefaultShopBannerSvgHeight : BannerHelper.TalreniaShopBannerSvgHeight);
			builder.AddComponentParameter(28, "SalesChannel", item);
			// A click opens the shop without replacing history, so going back returns to this
			// list.
			builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => OnOpenSalesChannel(item, false)));
			builder.CloseComponent();
		}

		builder.CloseElement();

		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}
}

/*
 * Serves as the common base for routed shop pages. On first initialization it works out the shop
 * number, sales channel and brand from the host and route, signs in or creates a user, and loads
 * shop, subscription, order and channel into SessionService. Whenever a check fails it redirects
 * to a not-found, closed, under-construction or home page. Later parameter passes start throttled
 * background ETag checks that reload shop, subscription, user or order data when the server copy
 * has changed. Derived pages plug in through the Pt* hooks, and the flags IsBaseInitialized,
 * IsRedirecting and shouldRender keep a half-loaded or leaving page from rendering.
 */
using System.Text;
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using Microsoft.Maui.Devices;
using LorlaRa.Client.Pages.Developer;
using LorlaRa.Client.Pages.Main;
using LorlaRa.Client.Pages.Users;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using NodaTime.Extensions;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.Common;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using Radzen;
using Category = MelnoLia.CosmosDb.Model.Mpk.Category;

namespace LorlaRa.Client.Pages.Base;

/// <summary>
/// Implements both disposal interfaces. Dispose cancels and releases the page's token source, and
/// DisposeAsync removes the scroll-bar script handlers this page registered.
/// </summary>
public abstract class BasePage : ComponentBase, IDisposable, IAsyncDisposable
{
  /// <summary>
  /// Passed to shop, terminal, order merge and order rewrite calls, and to the subscription ETag
  /// read. Dispose cancels it, so calls still waiting on it stop together with the page.
  /// </summary>
  protected CancellationTokenSource CancellationTokenSource = new();

  /// <summary>
  /// ShouldRender reads this flag. OnParametersSet turns it off whenever base initialization has
  /// not finished or a redirect is under way, so nothing renders from incomplete session state.
  /// </summary>
  public bool shouldRender = true;

  #region Outlets

  /// <summary>
  /// Holds the shop, sales channel, user, order, subscription, brand and layout references. Every
  /// lifecycle step reads and fills this shared state.
  /// </summary>
  [Inject]
  protected SessionService SessionService { get; set; } = null!;

  [Inject]
  protected NotificationService NotificationService { get; set; } = null!;

  [Inject]
  public NavigationService NavigationService { get; set; } = null!;

  [Inject]
  protected DialogService DialogService { get; set; } = null!;

  /// <summary>
  /// Used only once, handed to NavigationService.InitializeCatchAction the first time a page
  /// initializes.
  /// </summary>
  [Inject] private NavigationManager NavigationManager { get; set; } = null!;

  [Inject]
  protected BrowserHelperService BrowserHelperService { get; set; } = null!;

  /// <summary>
  /// Both language services are read through SessionService on each access rather than injected.
  /// </summary>
  public LngService Lng => SessionService.Lng;

  public LngCommonService LngCommon => SessionService.LngCommon;

  [Inject]
  protected IJSRuntime JsRuntime { get; set; } = null!;

  /// <summary>
  /// Used by Decode to map a custom domain to the shop numbers registered for it.
  /// </summary>
  [Inject]
  public ShopApiService ShopApiService { get; set; } = null!;

  #endregion

  #region Params

  /// <summary>
  /// Route segment holding the shop number and an optional sales channel friendly id.
  /// DecodeConfigParameter parses it.
  /// </summary>
  [Parameter]
  public string ConfigParameter { get; set; } = null!;

  /// <summary>
  /// A non-empty value makes initialization select this language even when one is already selected.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "lng")]
  public string? Language { get; set; }

  /// <summary>
  /// Read only to test whether it contains the word preview, which requests preview shop data.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "shopspecifiaction")]
  public string? ShopSpecification { get; set; }

  /// <summary>
  /// Shared order UId. When set, initialization loads that order and takes the shop number from it
  /// instead of from the route.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "shared")]
  public string? SharedOrderUId { get; set; }

  /// <summary>
  /// Order UId for paying again. It is handled like SharedOrderUId but loaded through
  /// OrderReCheckoutInitialize, and the order-process checks treat it specially.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "re-checkout")]
  public string? CheckoutFinalizeOrderUId { get; set; }

  /// <summary>
  /// When present, sets SessionService.IsDebugMode to its value, either on or off.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "debug")]
  public bool? ParamDebug { get; set; }

  /// <summary>
  /// Applied only while mobile detection has not yet stored a value. It then replaces the detected
  /// value and is also kept in the session.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "debug-is-mobile")]
  public bool? ParamDebugIsMobile { get; set; }

  /// <summary>
  /// Supplies the routed page type. NeedPreventMethod, the home-page cases and the order-process
  /// checks compare against it.
  /// </summary>
  [CascadingParameter(Name = "RouteData")]
  public RouteData RouteData { get; set; } = null!;

  [CascadingParameter(Name = "ErrorBoundary")]
  public ErrorBoundary ErrorBoundary { get; set; } = null!;
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "url-success")]
  public string? ParamUrlSuccess { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "url-back")]
  public string? ParamUrlBack { get; set; }
  
  /// <summary>
  /// Honoured only on platform hosts outside the MAUI app, and there only in debug builds or on a
  /// beta host. A name that does not parse as MpkBrand leaves the default brand.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "brand")]
  public string? ParamBrand { get; set; }
  
  /// <summary>
  /// Native app token from the URL. It is copied into the session before login, cleared once it has
  /// been used, and shown masked in logs.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "iToken")]
  public string? ParamNativeAppToken { get; set; }
  
  /// <summary>
  /// These name, contact and address values are only passed to UserNativeAppCreate, when native-app
  /// login with the token fails.
  /// </summary>
  [Parameter]
  [SupplyParameterFromQuery(Name = "fName")]
  public string? ParamNativeAppFirstName { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "lName")]
  public string? ParamNativeAppLastName { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "phone")]
  public string? ParamNativeAppPhone { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "email")]
  public string? ParamNativeAppEmail { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "address")]
  public string? ParamNativeAppAddress { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "postCode")]
  public string? ParamNativeAppPostCode { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "city")]
  public string? ParamNativeAppCity { get; set; }
  
  [Parameter]
  [SupplyParameterFromQuery(Name = "country")]
  public string? ParamNativeAppCountry { get; set; }

  #endregion

  #region Atribut
  
  /// <summary>
  /// While this static flag is false, GetCategoryRoute prefixes the shop route to category links.
  /// </summary>
  private static bool ShopHasCustomDomain { get; set; }
  
  /// <summary>
  /// The ETag dates and tasks below are static, so every page instance shares them. A check started
  /// by one page throttles the same check for all other pages until its interval has passed and its
  /// task has ended.
  /// </summary>
  private static DateTime UserETagCheckDate { get; set; }
  
  private static Task? UserETagCheckTask { get; set; }
  
  private static DateTime ShopETagCheckDate { get; set; }
  
  private static Task? ShopETagCheckTask { get; set; }
  
  private static DateTime SubscriptionETagCheckDate { get; set; }
  
  private static Task? SubscriptionETagCheck { get; set; }
  
  private static DateTime OrderETagCheckDate { get; set; }
  
  /// <summary>
  /// Only this task limits order ETag checks. A new check may start on any parameters pass once the
  /// previous task has ended.
  /// </summary>
  private static Task? OrderETagTask { get; set; }

  private static DateTime SystemETagCheckDate { get; set; }
  
  /// <summary>
  /// Guards the consent check started in OnParametersSetAsync, throttled by SystemETagCheckDate.
  /// </summary>
  private static Task? SystemConsentsCheck { get; set; }
  
  
  /// <summary>
  /// Created in OnInitializedAsync and passed to the wave-position script so that JavaScript can
  /// call back into this page.
  /// </summary>
  protected DotNetObjectReference<BasePage> DotNetReference { get; set; } = null!;
  /// <summary>
  /// Filled by Decode and DecodeConfigParameter. It is replaced by the session shop number when a
  /// shop is already loaded, and by the order's shop number for shared or re-checkout links.
  /// </summary>
  public string? ShopNumber { get; private set; }
  /// <summary>
  /// Sales channel id from the route. It stays null when the route names none, and initialization
  /// then uses the first channel available on the current platform.
  /// </summary>
  public int? SalesChannelFriendlyId { get; set; }
  /// <summary>
  /// Set while a login, logout or token failure re-renders the page, so the same re-render is not
  /// requested twice.
  /// </summary>
  protected bool IsRefreshing { get; set; }
  /// <summary>
  /// While true, OnParametersSet blocks rendering and the async lifecycle hooks skip their work.
  /// Redirect helpers set it, and OnParametersSetAsync clears it at the end of every pass.
  /// </summary>
  public bool IsRedirecting { get; set; }
  /// <summary>
  /// OnAfterRenderAsync attaches the footer and wave scripts only once this is true.
  /// </summary>
  public bool IsInitialized { get; set; }
  /// <summary>
  /// SetUser turns this off on the referenced page while a confirm dialog is open, then restores
  /// the old value.
  /// </summary>
  public bool IsBackgroundTask { get; set; }
  /// <summary>
  /// Becomes true once user, shop and sales channel are all loaded and the order checks pass. The
  /// parameter and after-render steps do nothing while it is false, and several checks clear it
  /// again before redirecting.
  /// </summary>
  public bool IsBaseInitialized { get; set; }
  /// <summary>
  /// Fixed at true, so callers that branch on it always take the MAUI path.
  /// </summary>
  public bool IsMauiApp => true;
  /// <summary>
  /// These per-instance flags make each page attach the wave and footer scripts only once.
  /// </summary>
  private bool IsScrollBarFunctionsInit { get; set; }
  private bool IsFooterFunctionsInit { get; set; }

  #endregion
  
  /// <summary>
  /// Resolves ShopNumber, SalesChannelFriendlyId, the brand and the domain flags. A shop already
  /// held by the session short-circuits everything, including the brand script call at the end.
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

    var wwwuridomain = uri.Host;
    if (uri.Host.StartsWith("www.", StringComparison.InvariantCultureIgnoreCase))
      wwwuridomain = wwwuridomain.Substring(4);

    // A host containing any platform host constant, the beta marker or localhost counts as a
    // platform host whose shop comes from the route. Any other host is treated as a shop's custom
    // domain.
    if (wwwuridomain.Contains(CommonAddresses.HostMobilePhotoKiosk, StringComparison.InvariantCultureIgnoreCase) || wwwuridomain.Contains(CommonAddresses.HostLanralin, StringComparison.InvariantCultureIgnoreCase) || wwwuridomain.Contains(CommonAddresses.HostTalrenia, StringComparison.InvariantCultureIgnoreCase) || wwwuridomain.Contains(CommonAddresses.HostAzure, StringComparison.InvariantCultureIgnoreCase) ||
        wwwuridomain.Contains(CommonAddresses.HostMobilePhotoKiosk2, StringComparison.InvariantCultureIgnoreCase) || wwwuridomain.Contains(CommonAddresses.HostMobile, StringComparison.InvariantCultureIgnoreCase) || wwwuridomain.Contains("-beta", StringComparison.InvariantCultureIgnoreCase) ||
        wwwuridomain.Contains(CommonAddresses.HostLocalhost, StringComparison.InvariantCultureIgnoreCase))
    {
      
      if (wwwuridomain.Contains("-beta", StringComparison.InvariantCultureIgnoreCase))
        SessionService.IsBetaDomain = true;
      
      // Localhost turns on debug mode only outside the MAUI app.
      if (wwwuridomain.Contains(CommonAddresses.HostLocalhost, StringComparison.InvariantCultureIgnoreCase) && !AppEnvironment.IsMaui())
        SessionService.IsDebugMode = true;

      if (wwwuridomain.Contains(CommonAddresses.HostLanralin, StringComparison.InvariantCultureIgnoreCase))
      {
        SessionService.Brand = MpkBrand.Lanralin;
      }
      else if (wwwuridomain.Contains(CommonAddresses.HostTalrenia, StringComparison.InvariantCultureIgnoreCase))
      {
        SessionService.Brand = MpkBrand.Talrenia;
      }
      else
      {
        // Inside the MAUI app the brand is fixed by AppEnvironment. On the web the default is MPK
        // unless ParamBrand may override it.
        if (AppEnvironment.IsMaui())
        {
          SessionService.Brand = AppEnvironment.Brand;
        }
        else
        {
          SessionService.Brand = MpkBrand.MPK;
          if (!string.IsNullOrEmpty(ParamBrand))
          {
            if (AppEnvironment.IsDebug() || wwwuridomain.Contains("-beta", StringComparison.InvariantCultureIgnoreCase))
            {
              if (Enum.TryParse(ParamBrand, true, out MpkBrand brand))
              {
                SessionService.Brand = brand; 
              } 
            }
          }
        }
      }

      DecodeConfigParameter();
    }
    else
    {
      // IsCustomDomain is set before DecodeConfigParameter runs, so an empty route parameter does
      // not send a custom domain to the not-found page.
      SessionService.IsCustomDomain = true;
      SessionService.Brand = MpkBrand.MPK;

      DecodeConfigParameter();
      
      // withPreview asks the domain lookup to include preview shops when the shop specification
      // mentions preview.
      var withPreview = !string.IsNullOrEmpty(ShopSpecification) && ShopSpecification.Contains("preview", StringComparison.InvariantCultureIgnoreCase);
      var list = await ShopApiService.GetShopNumberByCustomDomainAsync(wwwuridomain, withPreview);
      // A domain that maps to no shop goes to the shop-not-found page.
      if (list == null || list.Count == 0)
      {
        RedirectToShopNotFoundPage(ShopNumber!, "BasePage.Decode()");
        return;
      }

      // With a route parameter, the decoded shop number is kept only if the domain's list contains
      // it, and the brand then comes from that list entry. A number not on the list is dropped
      // together with the channel.
      if (!string.IsNullOrWhiteSpace(ConfigParameter))
      {
        DecodeConfigParameter();
        if (!string.IsNullOrEmpty(ShopNumber))
        {
          if (!list.Any(x => x.ShopNumber.Equals(ShopNumber)))
          {
            ShopNumber = null;
            SalesChannelFriendlyId = null;
          }
          else
          {
            SessionService.Brand = list.First(x => x.ShopNumber == ShopNumber).Brand;
          }
        }
      }
      else if (list.Count == 1)
      {
        // Without a route parameter, a domain that maps to exactly one shop uses that shop and its
        // brand.
        var temp = list.First();
        SessionService.Brand = temp.Brand;
        ShopNumber = temp.ShopNumber;
      }
      else
      {
        // Several shops on one domain with no route parameter leave ShopNumber null, and
        // OnInitializedAsync then redirects to not-found.
        ShopNumber = null;
      }
    }
    
    try
    {
      // The lower-case brand name goes to the page script. A failing script call is swallowed, so
      // brand styling cannot stop initialization.
      await JsRuntime.InvokeVoidAsync("BrandFunctions.SetBrand", SessionService.Brand.ToString().ToLower());
    }
    catch (Exception)
    {
      // ignored
    }
  }

  /// <summary>
  /// Splits ConfigParameter on '-'. A numeric last part of four or more characters is the shop
  /// number. Otherwise a numeric second-to-last part of four or more characters is the shop number,
  /// and a numeric last part is the channel. Examples: 1234 gives shop 1234, abc-1234 gives shop
  /// 1234, abc-1234-2 gives shop 1234 and channel 2, and abc-12-3 gives neither.
  /// </summary>
  protected void DecodeConfigParameter()
  {
    ShopNumber = null;
    SalesChannelFriendlyId = null;

    // An empty ConfigParameter leaves both values unset. Only a platform host is sent to not-found,
    // because a custom domain can still resolve its shop from the domain itself.
    if (string.IsNullOrEmpty(ConfigParameter))
    {
      if (!SessionService.IsCustomDomain)
        RedirectToNotFoundPage("BasePage.DecodeConfigParameter()", true);
      return;
    }

    var splits = ConfigParameter.Split("-");
    if (splits.Length == 0)
      return;

    // any clear configParam just have a number
    if (splits.Length == 1)
    {
      // A single part only has to be numeric, so a short value such as 12 is still taken as a shop
      // number.
      if (splits[0].IsNumeric())
        ShopNumber = splits[0];

      return;
    }

    // use LastOrDefault.Length >= 4 filter for cyrilic config parmaters
    if (splits.Last().Length >= 4)
    {
      // A last part of four or more characters that is not numeric leaves both values unset, and
      // channel parsing is not attempted.
      if (splits.Last().IsNumeric())
        ShopNumber = splits.Last();

      return;
    }

    // splits[^2] is the second-to-last part. Reaching here means there are at least two parts and
    // the last one is shorter than four characters.
    var second = splits[^2];
    if (second.Length >= 4 && second.IsNumeric())
      ShopNumber = second;

    // A channel is set only after a shop number was found and IsNumeric accepted the last part.
    // That part has at most three characters here, so it fits an int.
    if (!string.IsNullOrEmpty(ShopNumber) && splits.Last().IsNumeric())
      SalesChannelFriendlyId = int.Parse(splits.Last());
  }

  /// <summary>
  /// Queues StateHasChanged through InvokeAsync, so background work such as the order ETag check
  /// can request a re-render without awaiting it.
  /// </summary>
  public void Refresh()
  {
    InvokeAsync(StateHasChanged);
  }

  /// <summary>
  /// Rendering needs both shouldRender and the base component's own rule.
  /// </summary>
  protected override bool ShouldRender()
  {
    if (!shouldRender)
      return false;

    return base.ShouldRender();
  }

  public string GetCurrentUrl()
  {
    return NavigationService.CurrentUrl;
  }

  /// <summary>
  /// Builds the key-value pairs attached to every exception log. ConfigParameter is always
  /// included; other parameters only when non-empty, and the native app token only as ***.
  /// </summary>
  private List<KeyValuePair<string, string>> GetPageParameters()
  {
    var response = new List<KeyValuePair<string, string>>();
    response.Add(new KeyValuePair<string, string>("ConfigParameter", ConfigParameter));
      
    if (RouteData != null)
      response.Add(new KeyValuePair<string, string>("PageType", RouteData.PageType.ToString()));
      
    if (!string.IsNullOrEmpty(Language))
      response.Add(new KeyValuePair<string, string>("Language", Language));
      
    if (!string.IsNullOrEmpty(ShopSpecification))
      response.Add(new KeyValuePair<string, string>("ShopSpecification", ShopSpecification));
      
    if (!string.IsNullOrEmpty(SharedOrderUId))
      response.Add(new KeyValuePair<string, string>("SharedOrderUId", SharedOrderUId));
      
    if (!string.IsNullOrEmpty(CheckoutFinalizeOrderUId))
      response.Add(new KeyValuePair<string, string>("CheckoutFinalizeOrderUId", CheckoutFinalizeOrderUId));
    
    if (!string.IsNullOrEmpty(ParamUrlSuccess))
      response.Add(new KeyValuePair<string, string>("ParamUrlSuccess", ParamUrlSuccess));
    
    if (!string.IsNullOrEmpty(ParamUrlBack))
      response.Add(new KeyValuePair<string, string>("ParamUrlBack", ParamUrlBack));
    
    if (!string.IsNullOrEmpty(ParamBrand))
      response.Add(new KeyValuePair<string, string>("ParamBrand", ParamBrand));
    
    if (!string.IsNullOrEmpty(ParamNativeAppToken))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppToken", "***"));
    
    if (!string.IsNullOrEmpty(ParamNativeAppFirstName))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppFirstName", ParamNativeAppFirstName));
    
    if (!string.IsNullOrEmpty(ParamNativeAppLastName))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppLastName", ParamNativeAppLastName));
    
    if (!string.IsNullOrEmpty(ParamNativeAppPhone))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppPhone", ParamNativeAppPhone));
    
    if (!string.IsNullOrEmpty(ParamNativeAppEmail))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppEmail", ParamNativeAppEmail));
    
    if (!string.IsNullOrEmpty(ParamNativeAppAddress))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppAddress", ParamNativeAppAddress));
    
    if (!string.IsNullOrEmpty(ParamNativeAppPostCode))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppPostCode", ParamNativeAppPostCode));
    
    if (!string.IsNullOrEmpty(ParamNativeAppCity))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppCity", ParamNativeAppCity));
    
    if (!string.IsNullOrEmpty(ParamNativeAppCountry))
      response.Add(new KeyValuePair<string, string>("ParamNativeAppCountry", ParamNativeAppCountry));
      
    return response;
  }

  /// <summary>
  /// Returns true when this component's runtime type is not the routed page type, so a
  /// BasePage-derived component that is not the routed page skips the session lifecycle.
  /// </summary>
  private bool NeedPreventMethod()
  {
    // In this case RouteData can be null
    if (RouteData == null)
      return false;
    
    // If is a correct page for current base page
    var baseClassName = GetType().Name;
    if (RouteData.PageType.Name == baseClassName)
      return false;
    
    return true;
  }

  // Inicializacia komponentu zakladna, vyuziva sa pre kontrolu sessionnych premennych
  protected override void OnInitialized()
  {
    // Each lifecycle override logs a failure together with GetPageParameters and then rethrows it.
    try
    {
      // Prevent problem occurs by not initialized component
      // https://github.com/dotnet/aspnetcore/issues/28535
      // https://github.com/dotnet/aspnetcore/issues/38809
      if (NeedPreventMethod())
        return;
      
      // A routed page starts with IsRefreshing false before any login or logout re-render.
      IsRefreshing = false;
      base.OnInitialized();
    }
    catch (Exception ex)
    {
      PtMpkLogger.Create("Unexpected exception - on initialized", SessionService, "OnInitialized")
        .AddParams(GetPageParameters())
        .Send(null, ex, "BasePage.OnInitialized");
      throw;
    }
  }

  // Inicializacia komponentu zakladna, vyuziva sa pre kontrolu sessionnych premennych
  protected override async Task OnInitializedAsync()
  {
    // Runs once per routed page instance and again from LogoutUser on the home page. It resolves
    // the shop number, picks the language, signs in or creates a user, and loads shop,
    // subscription, order and channel, then checks the order against the page type. Every failed
    // check redirects and returns early, leaving IsBaseInitialized false so the later lifecycle
    // steps do nothing.
    try
    {
      // Prevent problem occurs by not initialized component
      // https://github.com/dotnet/aspnetcore/issues/28535
      // https://github.com/dotnet/aspnetcore/issues/38809
      if (NeedPreventMethod())
        return;
      
      // NavigationService is initialized once with /shop as its path, before Decode reads its
      // BaseUri.
      if (!NavigationService.IsInitialized)
        await NavigationService.InitializeCatchAction(NavigationManager, BrowserHelperService, JsRuntime, "/shop");

      await Decode();
      // The reference lets the scroll-bar script call this page back.
      DotNetReference = DotNetObjectReference.Create(this);

      // Registers this page as the session's current page. The Pt hooks for parameters and the
      // ETag checks later run only for the page registered here.
      SessionService.ReferenceSetBasePage(this, RouteData);

      if (ParamDebug.HasValue)
        SessionService.IsDebugMode = ParamDebug.Value;

      // A home-page link that names a channel clears the session channel, so the channel from the
      // link is loaded further down.
      if (SalesChannelFriendlyId.HasValue && RouteData.PageType == typeof(HomePage))
        await SessionService.SalesChannelClear();

      // Shared and re-checkout links skip this shop-number check, because their shop number comes
      // from the order later.
      if ((string.IsNullOrEmpty(SharedOrderUId) && string.IsNullOrEmpty(CheckoutFinalizeOrderUId)))
      {
        // With no shop in the session the route must name one. When it does, the navigation query
        // parameters are cleared.
        if (SessionService.Shop == null)
        {
          if (string.IsNullOrEmpty(ShopNumber))
          {
            RedirectToNotFoundPage("BasePage.InInitializedAsync_1", false);
            return;
          }

          await NavigationService.ClearParams();
        }
        else
        {
          // A shop already loaded fills in a missing route shop number.
          if (string.IsNullOrEmpty(ShopNumber))
            ShopNumber = SessionService.Shop.ShopNumber;
        }

        // The synchronous page hook runs only when a shop number is known. Otherwise the page goes
        // to shop-not-found with the raw route parameter.
        if (!string.IsNullOrEmpty(ShopNumber))
          PtOnInitialized();
        else
        {
          Console.WriteLine("ShopNumber : " + ShopNumber + ", param: " + ConfigParameter);
          RedirectToShopNotFoundPage(ConfigParameter!, "BasePage.InInitializedAsync_2", null, nameof(OnInitializedAsync));
          return;
        }
      }
      
      //Device detection
      if (!AppEnvironment.IsMobileDevice.HasValue)
      {
        // The result is stored in the static AppEnvironment, so the script runs only until one
        // page succeeds. A failing call leaves the value unset for the next page to try.
        try
        {
          AppEnvironment.IsMobileDevice = await JsRuntime.InvokeAsync<bool>("LorlaRaFunctions.IsMobileDevice");
        }
        catch (Exception)
        {
          // ignored
        }
        
        //Simulate different device for debug
        if (ParamDebugIsMobile != null)
        {
          // The debug value is kept in the session as well as replacing the detected flag.
          SessionService.DebugQueryParamIsMobileDevice = ParamDebugIsMobile;
          AppEnvironment.IsMobileDevice = ParamDebugIsMobile.Value;
        }
      }

      // The user agent is built once per app run from MAUI DeviceInfo, with browser MAUI, and
      // always marked as a mobile device.
      if (!AppEnvironment.UserAgent.IsInitialized)
      {
        AppEnvironment.UserAgent.OS = $"{DeviceInfo.Current.Platform}, {DeviceInfo.Current.VersionString}";
        AppEnvironment.UserAgent.Browser = "MAUI";
        AppEnvironment.UserAgent.Device = $"{DeviceInfo.Current.DeviceType} {DeviceInfo.Current.Manufacturer} {DeviceInfo.Current.Model}";
        AppEnvironment.UserAgent.String = "";
        AppEnvironment.UserAgent.IsInitialized = true;
        AppEnvironment.UserAgent.IsMobileDevice = true;
      }

      // Load Web user language configuration
      if (string.IsNullOrEmpty(SessionService.Lng.SelectedLng) || !string.IsNullOrEmpty(Language))
      {
        // A lng query value always wins. Browser-based selection runs only when no language has
        // been selected yet.
        if (!string.IsNullOrEmpty(Language))
          await SessionService.AutoSelectLanguage(Language);
        else
          await SessionService.AutoSelectLanguageByBrowser();
      }

      // Set current culture in User profile
      await SessionService.InitializeUserCulture();

      // Base method OnInitialized
      await base.OnInitializedAsync();

      // Check last parameters
      if (SessionService.User != null && SessionService.Shop != null && SessionService.SalesChannel != null)
      {
        // A session that already has user, shop and channel counts as initialized. The exception
        // is an order-process page opened with a re-checkout id, which must still load that order.
        if (!RouteData.PageType.IsAssignableTo(OrderProcessBasePage.StaticType) || string.IsNullOrEmpty(CheckoutFinalizeOrderUId))
          IsBaseInitialized = true;
      }

      // The full load runs only when a shop number is known and the session was not already
      // complete.
      if (!string.IsNullOrEmpty(ShopNumber) && !IsBaseInitialized)
      {
        // Sign-in is tried in this order: a stored registered-user token; then a native app token
        // from the URL, storage or session (login first, then account creation); and finally a
        // temporary user, reused by its stored UId when that login succeeds and created for this
        // shop otherwise.
        if (SessionService.User == null)
        {
          // Kontrola prihlasenia pomocou tokenu ak je fyzicky tlac
          if (!string.IsNullOrEmpty(ParamNativeAppToken) && string.IsNullOrEmpty(SessionService.NativeAppUserAuthorizationToken))
          {
            // token z url ide do premennej vzdy
            SessionService.NativeAppUserAuthorizationToken = ParamNativeAppToken;
          }

          // A stored registered token logs in the same way as the login button, and a successful
          // login discards the URL token.
          var autoLogToken = await SessionService.GetRegisteredUserAuthorizationToken();
          if (!string.IsNullOrEmpty(autoLogToken))
          {
            var autoLogRemember = await SessionService.GetRegisteredUserRememberMeStatus();
            // login for registered user - use the same method as for login press button
            await SessionService.UserRegisteredLogin(autoLogToken, autoLogRemember ?? false, true);

            if (SessionService.User != null && !string.IsNullOrEmpty(ParamNativeAppToken))
            {
              ParamNativeAppToken = null;
            }
          }
          
          if (SessionService.User == null)
          {
            // ziskanie tokenu z prehliadaca
            var token = await SessionService.GetNativeAppUserAuthorizationToken();
            if (string.IsNullOrEmpty(SessionService.NativeAppUserAuthorizationToken) && !string.IsNullOrEmpty(token))
            {
              // Token z prehliadaca pokial nie je token iny z url aby nevznikly konflikty
              SessionService.NativeAppUserAuthorizationToken = token;
            }
            
            // Any native token, from the URL, storage or session, leads to a native-app login
            // using the session token. The URL value is cleared before that login.
            if (!string.IsNullOrEmpty(ParamNativeAppToken) || !string.IsNullOrEmpty(token) || !string.IsNullOrEmpty(SessionService.NativeAppUserAuthorizationToken))
            {
              ParamNativeAppToken = null;
              if (await SessionService.UserNativeAppLogin(SessionService.NativeAppUserAuthorizationToken))
              {
                // OK
              }
              else
              {
                // Fallback 1 - create user
                if (await SessionService.UserNativeAppCreate(ShopNumber, SessionService.NativeAppUserAuthorizationToken, ParamNativeAppFirstName, ParamNativeAppLastName, ParamNativeAppPhone, ParamNativeAppEmail, ParamNativeAppAddress, ParamNativeAppPostCode, ParamNativeAppCity, ParamNativeAppCountry, SessionService.Brand))
                {
                  // OK
                }
                else
                {
                  // Fallback 2 - temporary user
                  var temporaryUid = await SessionService.GetTemporaryUserUId();
                  // A stored temporary UId counts only when it is present and not Guid.Empty.
                  // Otherwise a new temporary user is created for this shop.
                  if (temporaryUid.HasValue && !temporaryUid.Equals(Guid.Empty))
                  {
                    if (await SessionService.UserTempLogin(temporaryUid.Value))
                    {
                      // Fallback 2.1 - login temporary user
                      // OK
                    }
                    else
                    {
                      // Fallback 2.2 - Create new temporary user
                      await SessionService.UserTempCreate(ShopNumber);
                    }
                  }
                  else
                  {
                    // Fallback 2.3 - Create new temporary user
                    await SessionService.UserTempCreate(ShopNumber);
                  }
                }
              }
            }
            else
            {
              // Fallback 3 - temporary user
              var temporaryUid = await SessionService.GetTemporaryUserUId();
              // The same temporary-user fallback runs when no native token exists at all.
              if (temporaryUid.HasValue && !temporaryUid.Equals(Guid.Empty))
              {
                if (await SessionService.UserTempLogin(temporaryUid.Value))
                {
                  // Login ok - user catch
                }
                else
                {
                  // Create new temporary user
                  await SessionService.UserTempCreate(ShopNumber);
                }
              }
              else
              {
                // Create new temporary user
                await SessionService.UserTempCreate(ShopNumber);
              }
            }
          }
        }

        // If no path above produced a user, the thrown localized message goes to the catch block,
        // which logs it and redirects.
        if (SessionService.User == null)
        {
          throw new Exception(Lng.App.Base.Exception_UserNotInitialized);
        }

        // Normal route: the shop named by the route is loaded when it differs from the session
        // shop or when preview is requested.
        if (string.IsNullOrEmpty(SharedOrderUId) && string.IsNullOrEmpty(CheckoutFinalizeOrderUId))
        {
          var withPreview = !string.IsNullOrEmpty(ShopSpecification) && ShopSpecification.Contains("preview", StringComparison.InvariantCultureIgnoreCase);

          if (SessionService.Shop?.ShopNumber != ShopNumber || withPreview)
          {
            // The old shop is cleared first. If the load leaves Shop null, the page goes to
            // shop-not-found below.
            await SessionService.ShopClear();
            await SessionService.ShopInitialize(ShopNumber!, withPreview, CancellationTokenSource.Token);
          }

          if (SessionService.Shop == null)
          {
            RedirectToShopNotFoundPage(ShopNumber, "BasePage.OnInitializedAsync_4", null, nameof(OnInitializedAsync));
            return;
          }

          // Outside preview, a shop under construction is not shown and the page redirects.
          if (SessionService.Shop.IsUnderConstruction && !SessionService.Shop.IsPreview)
          {
            RedirectToShopUnderConstructionPage(SessionService.Shop.ShopNumber, "BasePage.OnInitializedAsync_5");
            return;
          }

          // The subscription always comes from the loaded shop's SubscriptionId.
          await SessionService.SubscriptionInitialize(SessionService.Shop.ShopNumber, SessionService.Shop.SubscriptionId);

          // The property pattern is true for a null subscription as well as for a non-active one.
          // Both of these, like a payment-overdue lock, lead to the closed-shop page.
          if (SessionService.Subscription is not { State: PtSubscriptionState.Active } ||
              SessionService.Subscription?.PaymentOverdueLock == true)
          {
            RedirectToShopClosedPage(SessionService.Shop.ShopNumber, "BasePage.OnInitializedAsync_6");
            return;
          }

          // A custom domain works only for shops on the Pro edition. Other editions go to
          // not-found.
          if (SessionService.IsCustomDomain && SessionService.Subscription?.Edition != MpkEdition.Pro)
          {
            RedirectToNotFoundPage("BasePage.OnInitializedAsync_6.1", true);
            return;
          }


          // Terminal data is loaded only for the Talrenia brand.
          if (SessionService.Brand == MpkBrand.Talrenia)
          {
            await SessionService.TerminalInitialize(SessionService.Shop.ShopNumber);
          }

          // An order whose UserUId differs from the current user's Uid is cleared before the
          // user's own order is looked up.
          if (SessionService.Order != null && SessionService.Order.UserUId != SessionService.User?.Uid)
            await SessionService.OrderClear();

          // With no order in the session, the user's saved current order for this shop is loaded.
          // If that order no longer exists, the saved pointer is reset to null.
          if (SessionService.Order == null)
          {
            if (SessionService.User.ShopsData.TryGetValue(ShopNumber, out var userShopData))
            {
              if (userShopData?.CurrentOrderUid != null)
              {
                if (!await SessionService.OrderExistsInitialize(ShopNumber, userShopData.CurrentOrderUid.Value))
                {
                  await SessionService.UserUpdateCurrentOrder(SessionService.Shop.ShopNumber, null);
                }
              }
            }
          }
        }
        else
        {
          // Shared and re-checkout links carry an order UId. An unparsable UId, or an order that
          // fails to load, sends the user out of the app to the welcome page. Otherwise ShopNumber
          // becomes the order's shop.
          if (!string.IsNullOrEmpty(SharedOrderUId))
          {
            if (Guid.TryParse(SharedOrderUId, out var uid))
            {
              if (!await SessionService.OrderSharedInitialize(uid))
              {
                await RedirectToCustomerPage(SessionService.Lng.LngIsoCode, "BasePage.OnInitializedAsync_7");
                return;
              }
              else ShopNumber = SessionService.Order.ShopNumber;
            }
            else
            {
              await RedirectToCustomerPage(SessionService.Lng.LngIsoCode, "BasePage.OnInitializedAsync_8");
              return;
            }
          }
          else if (!string.IsNullOrEmpty(CheckoutFinalizeOrderUId))
          {
            if (Guid.TryParse(CheckoutFinalizeOrderUId, out var uid))
            {
              if (!await SessionService.OrderReCheckoutInitialize(uid))
              {
                await RedirectToCustomerPage(SessionService.Lng.LngIsoCode, "BasePage.OnInitializedAsync_9");
                return;
              }
              else ShopNumber = SessionService.Order.ShopNumber;
            }
            else
            {
              await RedirectToCustomerPage(SessionService.Lng.LngIsoCode, "BasePage.OnInitializedAsync_10");
              return;
            }
          }

          // Unlike the normal route, the shop is loaded here without comparing it to the session
          // shop, and never in preview.
          await SessionService.ShopInitialize(ShopNumber!, false, CancellationTokenSource.Token);

          if (SessionService.Shop == null)
          {
            RedirectToShopNotFoundPage(ShopNumber, "BasePage.OnInitializedAsync_11", null, nameof(OnInitializedAsync));
            return;
          }

          // Here, unlike on the normal route, debug builds may open a shop that is under
          // construction.
          if (SessionService.Shop.IsUnderConstruction && !SessionService.Shop.IsPreview && !AppEnvironment.IsDebug())
          {
            RedirectToShopUnderConstructionPage(SessionService.Shop.ShopNumber, "BasePage.OnInitializedAsync_12");
            return;
          }
          
          if (SessionService.Brand == MpkBrand.Talrenia)
          {
            // On this route the terminal is initialized before the subscription, and with the
            // page's cancellation token.
            await SessionService.TerminalInitialize(ShopNumber!, CancellationTokenSource.Token);
          }

          await SessionService.SubscriptionInitialize(SessionService.Shop.ShopNumber, SessionService.Shop.SubscriptionId);

          if (SessionService.Subscription is not { State: PtSubscriptionState.Active } || SessionService.Subscription?.PaymentOverdueLock == true)
          {
            RedirectToShopClosedPage(SessionService.Shop.ShopNumber, "BasePage.OnInitializedAsync_13");
            return;
          }

          if (SessionService.IsCustomDomain && SessionService.Subscription?.Edition != MpkEdition.Pro)
          {
            RedirectToNotFoundPage("BasePage.OnInitializedAsync_13.1", true);
            return;
          }
        }
      
        // Channel priority is the route channel, then the first shop channel available on the
        // current platform, then null. Example: no route channel and shop channels 3 and 5, where
        // only 5 is available, gives 5.
        var tempCheckSalesChChannelFriendlyId = SalesChannelFriendlyId ?? SessionService.Shop.Channels.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform())).FirstOrDefault()?.FriendlyId; 

        if (SessionService.SalesChannel == null)
        {
          // The pattern needs an id that is neither null nor 0. Without one the shop has no usable
          // channel and the page goes to shop-not-found.
          if (tempCheckSalesChChannelFriendlyId is { } and not 0)
          {
            await SessionService.ChangeSalesChannelByFriendlyId(tempCheckSalesChChannelFriendlyId.Value);
          }
          else
          {
            RedirectToShopNotFoundPage(SessionService.Shop.ShopNumber, "BasePage.OnInitializedAsync_14");
            return;
          }
        }
        else
        {
          // An existing session channel is switched only when the chosen id differs from it.
          if (tempCheckSalesChChannelFriendlyId is { } and not 0 && tempCheckSalesChChannelFriendlyId != SessionService.SalesChannel.FriendlyId)
          {
            await SessionService.ChangeSalesChannelByFriendlyId(tempCheckSalesChChannelFriendlyId.Value);
          }
        }

        // This only work if sales channel is loaded correct
        if (SessionService.SalesChannel == null)
        {
          // On the home page, a channel from the link that fails to load is dropped from the URL
          // and initialization runs again. The rerun has no link channel, so it uses the platform
          // default and does not run again. Other cases redirect home instead.
          if (SessionService.ReferenceBasePageType == typeof(HomePage) && SalesChannelFriendlyId.HasValue)
          {
            SalesChannelFriendlyId = null;
            await NavigationService.ChangeUrl($"{NavigationService.BaseUri}{ShopNumber}");
            await OnInitializedAsync();
          }
          else
          {
            RedirectToHomePage("BasePage.OnInitializedAsync_15", ShopNumber);
          }
          
          return;
        }
      }

      // The async page hook runs once the session is loaded, including for shared and re-checkout
      // links and for sessions that were already complete.
      await PtOnInitializedAsync();

      // Initialization counts as complete once user, shop and channel are present. The checks
      // below can clear it again.
      if (SessionService.User != null && SessionService.Shop != null && SessionService.SalesChannel != null)
        IsBaseInitialized = true;
      
      // Add catch for situation wtih error page on url load
      if (IsBaseInitialized)
      {
        // Order-process pages need an order with at least one product. Without one, the page goes
        // home and replaces the history entry.
        if ((SessionService.Order == null || SessionService.Order?.ProductsCount == 0) && RouteData.PageType.IsAssignableTo(OrderProcessBasePage.StaticType))
        {
          IsBaseInitialized = false;
          await RedirectToHomePage("BasePage.OnInitializedAsync_16", null, null, true);
          return;
        }

        // An order that is neither Prepare nor PendingPayment is cleared and the user is sent home, unless
        // the developer restore flag is set.
        if (SessionService.Order != null && SessionService.Order.OrderStatus != OrderStatus.Prepare && SessionService.Order.OrderStatus != OrderStatus.PendingPayment && !DeveloperModal.IsDevRestoreOrder)
        {
          IsBaseInitialized = false;
          await SessionService.OrderClear();
          // The order is cleared in every case, but the redirect is skipped when the page is
          // already home.
          if (RouteData.PageType != typeof(HomePage)) {
            await RedirectToHomePage("BasePage.OnInitializedAsync_17", null, null, true);
          }
          return;
        }
        
        // A pending-payment re-checkout order whose payment ended as Success, Failure or WebOrigin, or
        // was reset for a new payment (Error), may stay only on order-process pages. Any other payment
        // status clears the order.
        if (SessionService.Order != null && SessionService.OrderMode == OrderMode.ReCheckout && SessionService.Order.OrderStatus == OrderStatus.PendingPayment)
        {
          // Failed or successful re-payment
          if (SessionService.Order.PaymentStatus == PaymentStatus.Success || 
              SessionService.Order.PaymentStatus == PaymentStatus.Failed ||
              SessionService.Order.PaymentStatus == PaymentStatus.Error ||
              SessionService.Order.PaymentStatus == PaymentStatus.WebOrigin)
          {
            if (!RouteData.PageType.IsAssignableTo(OrderProcessBasePage.StaticType))
            {
              IsBaseInitialized = false;
              await RedirectToBasket("BasePage.OnInitializedAsync_18", false, true);
              return;
            }
          }
          else
          {
            // Any other payment status on a pending re-checkout order clears the order and sends
            // the user home.
            IsBaseInitialized = false;
            await SessionService.OrderClear();
            await RedirectToHomePage("BasePage.OnInitializedAsync_19", null, null, true);
            return;
          }
        }
      }
    }
    catch (Exception ex)
    {
      // Exceptions whose message contains the HTTP timeout marker are not logged. All others are
      // logged, including those with an empty message.
      if (!string.IsNullOrEmpty(ex.Message))
      {
        if (!ex.Message.Contains("net_http_request_timedout"))
        {
          PtMpkLogger.Create("Unexpected exception - on initialized async", SessionService, "OnInitializedAsync")
            .AddParams(GetPageParameters())
            .Send(null, ex, "BasePage.OnInitializedAsync");
        }
      }
      else
      {
        PtMpkLogger.Create("Unexpected exception - on initialized async", SessionService, "OnInitializedAsync")
          .AddParams(GetPageParameters())
          .Send(null, ex, "BasePage.OnInitializedAsync");
      }

      // After logging, a missing shop leads to shop-not-found and a missing user to a forced
      // reload of the home page. The exception is rethrown only when both are present.
      if (SessionService.Shop == null)
      {
        RedirectToShopNotFoundPage(ShopNumber!, "BasePage.OnInitializedAsync_20", null, nameof(OnInitializedAsync));
        return;
      }

      if (SessionService.User == null)
      {
        RedirectToHomePage("BasePage.OnInitializedAsync_21", null, null, true, true);
        return;
      }

      throw;
    }
  }

  /// <summary>
  /// Turns rendering on only for a page that is initialized and not redirecting. The synchronous
  /// page hook then runs only for the page registered in the session.
  /// </summary>
  protected override void OnParametersSet()
  {
    try
    {
      if (NeedPreventMethod())
        return;

      // parameters was not loaded correctly, base init was not finished and in this state we cannot render
      if (IsBaseInitialized && !IsRedirecting)
      {
        shouldRender = true;
        
        // Detekcia poslednej fazy re-checkoutu - nemoze sa vyuzit na hornej lište dopyt na subscriptiona
        if (SessionService.Order != null && SessionService.OrderMode == OrderMode.ReCheckout && SessionService.Order.OrderStatus == OrderStatus.PendingPayment)
        {
          // Failed or successful re-payment
          if (SessionService.Order.PaymentStatus == PaymentStatus.Success || SessionService.Order.PaymentStatus == PaymentStatus.Failed)
          {
            // Ak je preklopeny button zmizne a budem pockat na auto
            SessionService.ReferenceMainLayout.DisableAccountIcon = true;
          }
        }

        base.OnParametersSet();
        // PtOnParameterSet is skipped for any component that is not the session's current page.
        if (SessionService.ReferenceBasePageType == GetType())
          PtOnParameterSet();
      }
      else
      {
        shouldRender = false;
      }
    }
    catch (Exception ex)
    {
      PtMpkLogger.Create("Unexpected exception - on parameter set", SessionService, "OnParametersSet")
        .AddParams(GetPageParameters())
        .Send(null, ex, "BasePage.OnParameterSet");
      throw;
    }
  }

  /// <summary>
  /// After base initialization this resets layout defaults and runs the async page hook. From the
  /// second pass on, it also checks the authorization token and starts the background ETag checks.
  /// The layout is refreshed on every initialized pass.
  /// </summary>
  protected override async Task OnParametersSetAsync()
  {
    try
    {
      if (NeedPreventMethod())
        return;

      if (IsBaseInitialized && !IsRedirecting)
      {
        await base.OnParametersSetAsync();

        // Order-process pages keep their own layout; all other pages get the session defaults.
        if (!RouteData.PageType.IsAssignableTo(OrderProcessBasePage.StaticType))
          await SessionService.LayoutSetDefaultValueAsync();

        IsRefreshing = false;

        // The hook, the token check and the ETag checks run only when this page is the one
        // registered in the session.
        if (SessionService.ReferenceBasePageType == GetType())
        {
          await PtOnParametersSetAsync();

          // The first pass after start-up skips the token and ETag checks. IsFirstStart is cleared
          // at the end of that pass.
          if (!SessionService.IsFirstStart)
          {
            // catch new user authtorizationToken in Headers. Not good solution but for now works.
            if (!await SessionService.UserUpdateAuthorizationToken())
            {
              // A rejected token logs the user out: user, order and channel are cleared,
              // IsRedirecting blocks rendering, and the page goes home.
              if (!IsRefreshing)
              {
                IsRefreshing = true;
                await InvokeAsync(StateHasChanged);
              }

              // toto obsluzi situaciu ak bol pouzivatel vyhodeny z nejakeho dovodu
              await SessionService.UserClear();
              await SessionService.OrderClear();
              await SessionService.SalesChannelClear();
              IsRedirecting = true;
              await InvokeAsync(StateHasChanged);
              await RedirectToHomePage("BasePage.OnParametersSetAsync_1", null, null, true);
            }
            
            // Shop ETag check: at most one per minute across all pages, and none while an earlier
            // check task is still pending. A task in Running, WaitingForActivation, WaitingToRun
            // or WaitingForChildrenToComplete blocks a new one; any finished or Created state
            // allows it.
            if (IsBaseInitialized && SessionService.Shop != null)
              if (ShopETagCheckDate.AddMinutes(1) < DateTime.UtcNow && ((ShopETagCheckTask == null) || (ShopETagCheckTask.Status != TaskStatus.Running && ShopETagCheckTask.Status != TaskStatus.WaitingForActivation && ShopETagCheckTask.Status != TaskStatus.WaitingForChildrenToComplete && ShopETagCheckTask.Status != TaskStatus.WaitingToRun)))
                ShopETagCheckTask = Task.Run(async () =>
                {
                  try
                  {
                    // The date is stamped when the task starts, so the one-minute interval counts
                    // from the start of the previous check.
                    ShopETagCheckDate = DateTime.UtcNow;

                    // A changed shop is reloaded. If the reload fails the whole app reloads, and a
                    // shop that has become under construction outside preview redirects.
                    if (!await SessionService.IsSuccessCheckShopETag())
                    {
                      if (!await SessionService.ShopInitialize(SessionService.Shop.ShopNumber, SessionService.Shop.IsPreview, CancellationToken.None))
                      {
                        NavigationService.Reload();
                        return;
                      }

                      // fallback dynamic read redirect - situations url open params.
                      if (SessionService.Shop.IsUnderConstruction && !SessionService.Shop.IsPreview)
                        RedirectToShopUnderConstructionPage(SessionService.Shop.ShopNumber, "BasePage.OnParametersSetAsync_2");
                    }
                  }
                  catch (Exception)
                  {
                  }
                  finally
                  {
                    // The task clears its own static slot when done, so the next eligible pass can
                    // start a new check.
                    ShopETagCheckTask?.Dispose();
                    ShopETagCheckTask = null;
                  }
                });
            
            // Subscription ETag check, at most every two minutes. A changed ETag, compared
            // ignoring case, reloads the subscription and closes the shop if it is no longer
            // active or is payment-locked.
            if (IsBaseInitialized && SessionService.Shop != null && SessionService.Subscription != null)
              if (SubscriptionETagCheckDate.AddMinutes(2) < DateTime.UtcNow && ((SubscriptionETagCheck == null) || (SubscriptionETagCheck.Status != TaskStatus.Running && SubscriptionETagCheck.Status != TaskStatus.WaitingForActivation && SubscriptionETagCheck.Status != TaskStatus.WaitingForChildrenToComplete && SubscriptionETagCheck.Status != TaskStatus.WaitingToRun)))
                SubscriptionETagCheck = Task.Run(async () =>
                {
                  try
                  {
                    SubscriptionETagCheckDate = DateTime.UtcNow;
                    
                    var etag = await SessionService.GetSubscriptionETag(CancellationTokenSource.Token);
                    if (!SessionService.Subscription!.ETag.Equals(etag, StringComparison.InvariantCultureIgnoreCase))
                    {
                      if (!await SessionService.SubscriptionReload(CancellationToken.None))
                      {
                        NavigationService.Reload();
                        return;
                      }
                        
                      if (SessionService.Subscription is not { State: PtSubscriptionState.Active } || SessionService.Subscription?.PaymentOverdueLock == true)
                        RedirectToShopClosedPage(SessionService.Shop.ShopNumber, "BasePage.OnParametersSetAsync_3");
                    }
                  }
                  catch (Exception)
                  {
                  }
                  finally
                  {
                    SubscriptionETagCheck?.Dispose();
                    SubscriptionETagCheck = null;
                  }
                });

            // User data is checked at most every two minutes, only for registered users on
            // order-process pages.
            if (IsBaseInitialized && SessionService.User != null && !SessionService.User.IsNotRegisteredUser && RouteData.PageType.IsAssignableTo(OrderProcessBasePage.StaticType))
            {
              if (UserETagCheckDate.AddMinutes(2) < DateTime.UtcNow && ((UserETagCheckTask == null) || (UserETagCheckTask.Status != TaskStatus.Running && UserETagCheckTask.Status != TaskStatus.WaitingForActivation && UserETagCheckTask.Status != TaskStatus.WaitingForChildrenToComplete && UserETagCheckTask.Status != TaskStatus.WaitingToRun)))
                UserETagCheckTask = Task.Run(async () =>
                {
                  try
                  {
                    UserETagCheckDate = DateTime.UtcNow;
                    await SessionService.IsSuccessCheckUserData();
                  }
                  catch (Exception)
                  {
                  }
                  finally
                  {
                    UserETagCheckTask?.Dispose();
                    UserETagCheckTask = null;
                  }
                });

            }

            // The order ETag check needs shop, user, order and subscription. It has no time
            // interval, so it may start on any pass when no earlier check is pending.
            if (IsBaseInitialized && SessionService.Shop != null && SessionService.User != null && SessionService.Order != null && SessionService.Subscription != null)
            {
              if ((OrderETagTask == null) || (OrderETagTask.Status != TaskStatus.Running && OrderETagTask.Status != TaskStatus.WaitingForActivation && OrderETagTask.Status != TaskStatus.WaitingForChildrenToComplete && OrderETagTask.Status != TaskStatus.WaitingToRun))
                OrderETagTask = Task.Run(async () =>
                {
                  try
                  {
                    var etag = await SessionService.GetOrderETag();
                    // Test order etag change - new item reload
                    if (!SessionService.Order.ETag.Equals(etag, StringComparison.InvariantCultureIgnoreCase))
                    {
                      // A changed order ETag reloads the order. On success the main layout and the
                      // current page re-render; on failure the app reloads.
                      if (!await SessionService.OrderExistsInitialize(SessionService.Order.ShopNumber, SessionService.Order.Uid, CancellationToken.None))
                      {
                        NavigationService.Reload();
                        return;
                      }
                      
                      // raw refresh hardcode
                      SessionService.ReferenceMainLayout.Refresh();
                      SessionService.ReferenceBasePage.Refresh();
                    }
                  }
                  catch (Exception)
                  {
                  }
                  finally
                  {
                    OrderETagTask?.Dispose();
                    OrderETagTask = null;
                  }
                });
            }
            
            
            // Consent updates are checked at most every five minutes for registered users on
            // order-process pages. The task checks the initialization and user conditions again
            // before calling.
            if (IsBaseInitialized && SessionService.User != null && !SessionService.User.IsNotRegisteredUser && RouteData.PageType.IsAssignableTo(OrderProcessBasePage.StaticType))
            {
              if (SystemETagCheckDate.AddMinutes(5) < DateTime.UtcNow && ((SystemConsentsCheck == null) || (SystemConsentsCheck.Status != TaskStatus.Running && SystemConsentsCheck.Status != TaskStatus.WaitingForActivation && SystemConsentsCheck.Status != TaskStatus.WaitingForChildrenToComplete && SystemConsentsCheck.Status != TaskStatus.WaitingToRun)))
                SystemConsentsCheck = Task.Run(async () =>
                {
                  try
                  {
                    SystemETagCheckDate = DateTime.UtcNow;
                    
                    if (IsBaseInitialized && SessionService.User != null && !SessionService.User.IsNotRegisteredUser)
                    {
                      await SessionService.CheckMpkConsentsLastUpdate();
                    }
                  }
                  catch (Exception)
                  {
                  }
                  finally
                  {
                    SystemConsentsCheck?.Dispose();
                    SystemConsentsCheck = null;
                  }
                });
            }
            
            // Settings are loaded in a fire-and-forget task with failures ignored. Until
            // LogSettings is set, each pass for the current page may start another load.
            if (SessionService.LogSettings == null)
            {
              Task.Factory.StartNew(async () =>
              {
                try
                {
                  await SessionService.SetSettings();
                }
                catch (Exception)
                {
                  // ignored
                }
              });
            }
          }

          // IsFirstStart is cleared only after a pass for the session's current page.
          SessionService.IsFirstStart = false;
        }

        // Vzdy potrebne pre refresh layoutu pri filtroch eshopu a pri celom renderi
        SessionService.LayoutRefresh();
      }

      // IsRedirecting is cleared at the end of every pass, including passes that skipped all work
      // because the page was not initialized or was redirecting.
      IsRedirecting = false;
    }
    catch (Exception ex)
    {
      PtMpkLogger.Create("Unexpected exception - on parameter set async", SessionService, "OnParametersSetAsync")
        .AddParams(GetPageParameters())
        .Send(null, ex, "BasePage.OnParametersSetAsync");
      throw;
    }
  }

  /// <summary>
  /// Runs the synchronous after-render hook on every render, without the initialization check the
  /// async version uses.
  /// </summary>
  protected override void OnAfterRender(bool firstRender)
  {
    try
    {
      base.OnAfterRender(firstRender);
      PtOnAfterRender(firstRender);
    }
    catch (Exception ex)
    {
      PtMpkLogger.Create("Unexpected exception - on after render", SessionService, "OnAfterRender")
        .AddParams(GetPageParameters())
        .Send(null, ex, "BasePage.OnAfterRender");
      throw;
    }
  }
  
  
  /// <summary>
  /// Static, so the temporary-order product check runs at most once per app run, on the first
  /// non-first render of an initialized page.
  /// </summary>
  private static bool IsAfterCheckEditor { get; set; }
  
  
  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    try
    {
      if (IsBaseInitialized && !IsRedirecting)
      {
        await base.OnAfterRenderAsync(firstRender);
        await PtOnAfterRenderAsync(firstRender);

        if (IsInitialized)
        {
          // Add footer action
          if (!IsFooterFunctionsInit)
          {
            // The footer script call is not awaited, and it is attached once per page instance.
            JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ManagePtgFooter");
            IsFooterFunctionsInit = true;
          }
          
          // Add wave animation action
          if (!IsScrollBarFunctionsInit)
          {
            // The wave handler is added on a background task after a 20 ms delay, and marked as
            // added only after the script call returns.
            Task.Factory.StartNew(async () =>
            {
              await Task.Delay(20);
              await JsRuntime.InvokeVoidAsync("ScrollBarFunctions.ManageWavePositionAdd", DotNetReference, JsManageWavePosition_ElementId);
              IsScrollBarFunctionsInit = true;
            });
          }


          if (!IsAfterCheckEditor && !firstRender)
          {
            // The static flag is set before the check runs, so later pages skip it.
            IsAfterCheckEditor = true;
            SessionService.ReferenceMainLayout?.TemporaryOrderProductCheck();
          }
        }

      }
      
      // The wave position is updated after every render, even before initialization, using this
      // page's element id.
      await JsRuntime.InvokeVoidAsync("ScrollBarFunctions.ManageWavePosition", JsManageWavePosition_ElementId);
    }
    catch (Exception ex)
    {
      PtMpkLogger.Create("Unexpected exception - on after render async", SessionService, "OnAfterRenderAsync")
        .AddParams(GetPageParameters())
        .Send(null, ex, "BasePage.OnAfterRenderAsync");
      throw;
    }
  }

  /// <summary>
  /// A new GUID per page instance identifies this page's wave element to the scroll-bar script.
  /// </summary>
  public string JsManageWavePosition_ElementId { get; private set; } = Guid.NewGuid().ToString();

  /// <summary>
  /// Awaitable form of Refresh.
  /// </summary>
  public async Task OnStateHasChanged()
  {
    await InvokeAsync(StateHasChanged);
  }

  #region PageMethods

  /// <summary>
  /// Hook for derived pages, called from OnInitializedAsync once a shop number is known. It does
  /// nothing by default.
  /// </summary>
  protected virtual void PtOnInitialized()
  {
  }

  /// <summary>
  /// Hook called after the session has been loaded and before the order checks that can still
  /// redirect.
  /// </summary>
  protected virtual async Task PtOnInitializedAsync()
  {
    await Task.CompletedTask;
  }

  /// <summary>
  /// Hook called from OnParametersSet, only for the session's current page and only once
  /// initialized.
  /// </summary>
  protected virtual void PtOnParameterSet()
  {
  }

  /// <summary>
  /// The default clears the navigation query parameters. Overrides that do not call the base keep
  /// them.
  /// </summary>
  protected virtual async Task PtOnParametersSetAsync()
  {
    await NavigationService.ClearParams();
  }

  /// <summary>
  /// Hook called after every render, whether or not the page is initialized.
  /// </summary>
  protected virtual void PtOnAfterRender(bool firstRender)
  {
  }

  /// <summary>
  /// Hook called after render only for an initialized page that is not redirecting.
  /// </summary>
  protected virtual async Task PtOnAfterRenderAsync(bool firstRender)
  {
    await Task.CompletedTask;
  }

  #endregion


  #region BasePageMethods
  
  /// <summary>
  /// Raises IsRedirecting once and re-renders; repeated calls do nothing while the flag is set.
  /// </summary>
  public async Task SetRedirectingFlag()
  {
    if (!IsRedirecting)
    {
      IsRedirecting = true;
      await InvokeAsync(StateHasChanged);
    }
  }

  /// <summary>
  /// Switches the session to a newly signed-in user. When the current user is temporary and has an
  /// order with products, that order is either kept, merged into the new user's existing order
  /// after confirmation, or rewritten to the new user. In the other cases the user is simply
  /// replaced and their saved order for the shop is loaded.
  /// </summary>
  public async Task SetUser(MpkAppUser user, string authorizationToken, bool? rememberMe)
  {
    try
    {
      if (!IsRefreshing)
      {
        IsRefreshing = true;
        await InvokeAsync(StateHasChanged);
      }

      var isSuccessLogged = false;
      bool baseLogged = false;

      // A temporary user becoming a registered user with the same Uid takes the simple path and
      // keeps the current order.
      if (SessionService.User != null && SessionService.User.IsNotRegisteredUser && !user.IsNotRegisteredUser && SessionService.User.Uid == user.Uid)
      {
        baseLogged = true;
      }


      
      if (SessionService.User != null && SessionService.User.IsNotRegisteredUser)
      {
        // Register user login and every time is parameter set. This database verifications are bad
        //
        //  - Login button -> SessionService.UserUpdateCurrentOrder()
        //  - Store and Order pages -> OnParametersSetAsync()         <--
        //
        // Moving this code block to UpdateCurrentOrder method may have unpredicted consequences
        
        
        
        // Standard login with switch temporary to richt account
        // One more condition - The current order can be empty at this time.
        if (!baseLogged && SessionService.Order != null && SessionService.Order.Products.Count > 0)
        {
          // save all important variables temporary order and shopnumber to new user
          MpkAppUserShopData? currentShopData;
          // The new user's saved data for the current shop shows whether they already have an
          // order in progress.
          user.ShopsData.TryGetValue(SessionService.Shop.ShopNumber, out currentShopData);

          // zistenie ci uzivatel ima nejaku rozpracovanu objednavku
          if ((currentShopData != null) && currentShopData.CurrentOrderUid != null)
          {
            // now will verify order existence if not, then merge is not possible
            if (await SessionService.orderApiService.IsOrderEmpty(SessionService.Shop.ShopNumber, currentShopData.CurrentOrderUid.Value) is {} isOrderEmpty and false)
            {
              // Reaching this branch needs IsOrderEmpty to return exactly false; a null or true
              // result takes the else branch. When the existing order is already the session
              // order, only the order mode changes.
              if (currentShopData.CurrentOrderUid == SessionService.Order.Uid)
              {
                baseLogged = true;
                SessionService.OrderMode = OrderMode.Standard;
                await SessionService.ReferenceMainLayout.RefreshAsync();
              }
              else
              {
                // The referenced page's IsBackgroundTask is switched off while the dialog is open
                // and put back afterwards, with a layout refresh each time.
                var oldValueBasePageIsBackgroundTask = SessionService.ReferenceBasePage?.IsBackgroundTask;
                if (oldValueBasePageIsBackgroundTask is true)
                {
                  SessionService.ReferenceBasePage!.IsBackgroundTask = false;
                  await SessionService.ReferenceMainLayout.RefreshAsync();
                }

                var confirmSettings = new ConfirmDialogSettings
                {
                  CssClass = "ptg-basket-merge-dialog",
                  DialogMode = ConfirmDialogSettings.Mode.Cancellable,
                  TextDisplay = Lng.UserApp.UserSignInPage.Confirm_MergeOrderText,
                  TextButtonConfirm = Lng.UserApp.UserSignInPage.Confirm_MergeOrderButtonConfirm,
                  TextButtonCancel = Lng.UserApp.UserSignInPage.Confirm_MergeOrderButtonCancel
                };

                var result = await ConfirmDialog.ShowModal(DialogService, confirmSettings);

                if (oldValueBasePageIsBackgroundTask is not null)
                {
                  SessionService.ReferenceBasePage!.IsBackgroundTask = (bool)oldValueBasePageIsBackgroundTask;
                  await SessionService.ReferenceMainLayout.RefreshAsync();
                }
                
                // Confirming merges the temporary order into the user's existing order and drops
                // the temporary user. A failed merge shows an error and leaves the temporary user
                // signed in.
                if (result.Result.HasValue && result.Result.Value == ConfirmDialogResult.Results.Confirmed)
                {
                  if (await SessionService.MergeInitializeOrder(SessionService.Order.Uid, (Guid)currentShopData.CurrentOrderUid, user.Uid, SessionService.Shop.ShopNumber, CancellationTokenSource.Token))
                  {
                    await SessionService.UserDeleteTemp(SessionService.User);
                    await SessionService.UserClear();
                    await SessionService.UserInitialize(user, authorizationToken, rememberMe);
                    isSuccessLogged = true;
                  }
                  else
                  {
                    if (oldValueBasePageIsBackgroundTask is true)
                    {
                      SessionService.ReferenceBasePage!.IsBackgroundTask = false;
                      await SessionService.ReferenceMainLayout.RefreshAsync();
                    }

                    var errorConfirmSettings = new ConfirmDialogSettings
                    {
                      CssClass = "ptg-basket-merge-dialog",
                      DialogMode = ConfirmDialogSettings.Mode.OnlyApprove,
                      TextDisplay = Lng.UserApp.UserSignInPage.Confirm_ErrorMergeOrderText,
                      TextButtonConfirm = Lng.UserApp.UserSignInPage.Confirm_ErrorMergeOrderButtonConfirm
                    };

                    await ConfirmDialog.ShowModal(DialogService, errorConfirmSettings);

                    if (oldValueBasePageIsBackgroundTask is not null)
                    {
                      SessionService.ReferenceBasePage!.IsBackgroundTask = (bool)oldValueBasePageIsBackgroundTask;
                      await SessionService.ReferenceMainLayout.RefreshAsync();
                    }
                  }
                }
                else
                {
                  // Declining the merge switches to the new user first and then runs
                  // RestoreProductFromOrder.
                  await SessionService.UserDeleteTemp(SessionService.User);
                  await SessionService.UserClear();
                  await SessionService.UserInitialize(user, authorizationToken, rememberMe);
                  await RestoreProductFromOrder();
                  isSuccessLogged = true;
                }
              }
            }
            else
            {
              // When the new user's saved order is empty or its state is unknown, a shared session
              // order keeps the simple path, and any other order is rewritten to the new user.
              if (SessionService.Order.SharedUId != null && SessionService.Order.SharedUId != Guid.Empty)
              {
                baseLogged = true;
              }
              else
              {
                await RestoreProductFromOrder();
              }
            }
          }
          else
          {
            // With no saved order for this shop, the temporary order is rewritten to the new user.
            await RestoreProductFromOrder();
          }
        }
        else
        {
          // A temporary user whose order is missing or has no products takes the simple path.
          baseLogged = true;
        }
      }
      else
      {
        baseLogged = true;
      }
      
      
      if (baseLogged)
      {
        // The shop for the user's saved order comes from the last stored shop number, then the
        // session shop, the page's number, the user's default, and finally the literal 1000.
        var shopNumber = await SessionService.GetShopLastNumber() ?? SessionService.Shop?.ShopNumber ?? ShopNumber ?? user.DefaultShopNumber ?? "1000";

        await SessionService.UserClear();
        await SessionService.UserInitialize(user, authorizationToken, rememberMe);
        
        // A non-shared order that belongs to a different user is cleared before the new user's own
        // order is loaded.
        if (SessionService.Order != null)
        {
          if ((SessionService.Order.SharedUId is null || SessionService.Order.SharedUId == Guid.Empty) && SessionService.Order.UserUId != SessionService.User?.Uid)
            await SessionService.OrderClear();
        }

        if (SessionService.Order == null && SessionService.User != null)
        {
          if (SessionService.User.ShopsData.TryGetValue(shopNumber, out var userShopData))
          {
            if (userShopData?.CurrentOrderUid != null)
            {
              if (!await SessionService.OrderExistsInitialize(shopNumber, userShopData.CurrentOrderUid.Value))
              {
                await SessionService.UserUpdateCurrentOrder(shopNumber, null);
              }
            }
          }
        }
        
        await SessionService.UserInitialize(user, authorizationToken, rememberMe);
        isSuccessLogged = true;
      }
      
      // IsBaseInitialized is cleared, so the next OnParametersSet blocks rendering until the page
      // is initialized again.
      IsBaseInitialized = false;
      IsRefreshing = false;
      await SessionService.ReferenceMainLayout?.RefreshAsync();

      // Moves the current temporary order to the new user. On success the temporary user is
      // deleted and the order becomes the user's current order for the shop. On failure an error
      // dialog is shown, with the same IsBackgroundTask handling as the merge dialog.
      async Task RestoreProductFromOrder()
      {
        if (await SessionService.RewriteInitializeOrder(SessionService.Order.Uid, user.Uid, SessionService.Shop.ShopNumber, CancellationTokenSource.Token))
        {
          await SessionService.UserDeleteTemp(SessionService.User);
          await SessionService.UserClear();
          await SessionService.UserInitialize(user, authorizationToken, rememberMe);
          await SessionService.UserUpdateCurrentOrder(SessionService.Shop.ShopNumber, SessionService.Order.Uid);
          isSuccessLogged = true;
        }
        else
        {
          var oldValueBasePageIsBackgroundTask = SessionService.ReferenceBasePage?.IsBackgroundTask;
          if (oldValueBasePageIsBackgroundTask is true)
          {
            SessionService.ReferenceBasePage!.IsBackgroundTask = false;
            await SessionService.ReferenceMainLayout.RefreshAsync();
          }

          var errorConfirmSettings = new ConfirmDialogSettings
          {
            DialogMode = ConfirmDialogSettings.Mode.OnlyApprove,
            TextDisplay = Lng.UserApp.UserSignInPage.Confirm_ErrorRewriteOrderText,
            TextButtonConfirm = Lng.UserApp.UserSignInPage.Confirm_ErrorRewriteOrderButtonConfirm
          };

          await ConfirmDialog.ShowModal(DialogService, errorConfirmSettings);

          if (oldValueBasePageIsBackgroundTask is not null)
          {
            SessionService.ReferenceBasePage!.IsBackgroundTask = (bool)oldValueBasePageIsBackgroundTask;
            await SessionService.ReferenceMainLayout.RefreshAsync();
          }
        }
      }
    }
    catch (Exception ex)
    {
      // The log carries the user summary, and the token is written as *** when present or null
      // when empty.
      PtMpkLogger.Create("Unexpected exception - login user", SessionService, "SetUser")
        .AddParams(GetPageParameters())
        .AddParams("User", user.GetStringLog())
        .AddParams("AuthorizationToken", string.IsNullOrEmpty(authorizationToken) ? "null" : "***")
        .AddParams("RememberMe", rememberMe?.ToString() ?? "null")
        .Send(null, ex, "BasePage.LoginUser");
      throw;
    }
  }

  /// <summary>
  /// Logs the user out of the native app and the session, clears order and channel, and goes home.
  /// On the home page it runs OnInitializedAsync again instead, which signs the session in through
  /// the usual fallback chain.
  /// </summary>
  public async Task LogoutUser(string debugInfo)
  {
    try
    {
      IsRedirecting = true; // filter flickering effect
      if (!IsRefreshing)
      {
        IsRefreshing = true;
        await InvokeAsync(StateHasChanged);
      }
      
      await SessionService.UserNativeAppLogout();
      await SessionService.UserClear();
      
      // If the user-management modal is the current page, it is closed first.
      if (this.SessionService.ReferenceBasePageType == typeof(LorlaRa.Client.Pages.Users.UserManageModal))
        this.SessionService.ReferenceMainLayout?.OnModalUserManageClose();
      
      await SessionService.OrderClear();
      await SessionService.SalesChannelClear();
      SessionService.ReferenceMainLayout?.Refresh();

      if (SessionService.ReferenceBasePageType != typeof(HomePage))
      {
        await RedirectToHomePage(debugInfo);
      }
      else
      {
        // The flags are reset so the repeated OnInitializedAsync starts from a clean state.
        IsRedirecting = false;
        IsRefreshing = false;
        IsBaseInitialized = false;
        await OnInitializedAsync();
        await InvokeAsync(StateHasChanged);

        await SessionService.ReferenceMainLayout?.RefreshAsync();
      }
      SessionService.ReferenceMainLayout.Refresh();
      SessionService.ReferenceBasePage.StateHasChanged();
    }
    catch (Exception ex)
    {
      PtMpkLogger.Create("Unexpected exception - logout user",SessionService, "LogoutUser")
        .AddParams(GetPageParameters())
        .AddParams("DebugInfo", debugInfo)
        .Send(null, ex, "BasePage.LogoutUser");
      throw;
    }
  }

  public async Task RedirectTo(string url, string debugInfo,
    bool forceLoad = false, bool replaceInHistory = false)
  {
    // IsRedirecting is raised before navigating, so the page stops its lifecycle work while it is
    // leaving.
    await SetRedirectingFlag();
    NavigationService.NavigateTo(url, debugInfo, forceLoad, replaceInHistory);
  }
  
  public async Task NativeBack(string debugInfo)
  {
    // Goes back one step through native navigation.
    await NavigationService.NativeBack(debugInfo, 1);
  }

  //
  // URLs generate as functions
  //

  public string GetUrlToBasket(string? customPostfix = null)
  {
    // Needs a loaded shop and channel. Example: shop 1234 with several channels and channel 2
    // gives 1234-2/basket; customPostfix is appended as given.
    StringBuilder result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append("basket");
    if (customPostfix != null)
      result.Append(customPostfix);
   return result.ToString();
  }
  
  public string GetUrlOrderStepToCheckout()
  {
    // Example with a single-channel shop: 1234/checkout/summary. The address, delivery-payment and
    // login steps below follow the same pattern.
    StringBuilder result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append("checkout");
    result.Append("/summary");
    return result.ToString();
  }
  
  public string GetUrlOrderStepAddressData()
  {
    StringBuilder result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append("checkout");
    result.Append("/address");
    return result.ToString();
  }
  
  public string GetUrlOrderStepDeliveryAndPayment()
  {
    StringBuilder result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append("checkout");
    result.Append("/delivery-payment");
    return result.ToString();
  }
  
  public string GetUrlOrderStepUserAccountChoice()
  {
    StringBuilder result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append("checkout");
    result.Append("/login");
    
    return result.ToString();
  }
  
  public string GetUrlRedirectToAccountPage(UserManageModal.ModalContent content)
  {
    // Falls back to the page's shop number, and to no channel, when the session has none. Example:
    // shop 1234 gives 1234/user/ followed by the lower-cased content name.
    StringBuilder result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop?.ShopNumber ?? ShopNumber, SessionService.SalesChannel?.FriendlyId.ToString() ?? null));
    result.Append($"user/");
    result.Append($"{content.ToString().ToLower()}");
    return result.ToString();
  }

  /// <summary>
  /// Builds an absolute welcome link from the base URI with /shop removed, plus an optional lng
  /// query. Example: a base URI ending in /shop/ with lng sk ends in /welcome?lng=sk.
  /// </summary>
  public static string GetWelcomeMpkBaseUrl(NavigationService navigationService, string lng)
  {
    StringBuilder stringBuilder = new StringBuilder();
    
    if (navigationService.BaseUri.ToString().Contains("/shop"))
      stringBuilder.Append(navigationService.BaseUri.ToString().Replace("/shop", ""));
    else      
      stringBuilder.Append(navigationService.BaseUri);
        
    stringBuilder.Append("welcome");
    
    if (!string.IsNullOrWhiteSpace(lng))
      stringBuilder.Append($"?lng={lng}");

    return stringBuilder.ToString();
  }
  
  /// <summary>
  /// Works like GetWelcomeMpkBaseUrl, but always removes /shop and adds no language.
  /// </summary>
  public static string GetWelcomeMauiBaseUrl(NavigationService navigationService)
  {
    StringBuilder stringBuilder = new StringBuilder();
    
    stringBuilder.Append(navigationService.BaseUri.ToString().Replace("/shop", ""));
    stringBuilder.Append("welcome");
    
    return stringBuilder.ToString();
  }
  
  public static string GetSelectShopMauiBaseUrl(NavigationService navigationService)
  {
    // Starts from the base URI without /shop, then appends welcome or selectShop depending on the
    // brand.
    StringBuilder stringBuilder = new StringBuilder();
    
    stringBuilder.Append(navigationService.BaseUri.ToString().Replace("/shop", ""));
    // The Talrenia brand goes to welcome instead of shop selection.
    if (AppEnvironment.Brand == MpkBrand.Talrenia)
    {
      //Ignore detection all stack with code scanner
      stringBuilder.Append("welcome");
    }
    else
    {
      stringBuilder.Append("selectShop");
    }
    
    return stringBuilder.ToString();
  }

  /// <summary>
  /// The payment link starts from the brand's pay URL, or from the override when it is not blank,
  /// and resolves init against it. The query carries the lower-case ticket UId and the selected
  /// language. By Uri rules, init replaces the last path segment unless the pay URL ends with a
  /// slash.
  /// </summary>
  public Uri GetPaymentUrl(MpkOrder order, string? payOverrideUrl)
  {
    var payUrl = CommonAddresses.GetPayUrl(order.Brand);
    if (!string.IsNullOrWhiteSpace(payOverrideUrl))
      payUrl = payOverrideUrl;

    var parameters = new Dictionary<string, string?>
    {
      { "ticket" , order.PaymentTicketUId.ToString().ToLower() },
      { "lng" , Lng.SelectedLng }
    };

    return new Uri(QueryHelpers.AddQueryString(new Uri(new Uri(payUrl), "init").ToString(), parameters));
  }

  /// <summary>
  /// payQuery is resolved against the pay URL as a relative reference.
  /// </summary>
  public Uri GetPaymentUrl(MpkOrder order, string payQuery, string? payOverrideUrl)
  {
    var payUrl = CommonAddresses.GetPayUrl(order.Brand);
    if (!string.IsNullOrWhiteSpace(payOverrideUrl))
      payUrl = payOverrideUrl;
    
    return new Uri(new Uri(payUrl), payQuery);
  }

  /// <summary>
  /// Parcel point link on the server URL, carrying shop, operator name, delivery UId and order UId
  /// as query values.
  /// </summary>
  public Uri GetParcelPointUrl(string shopNumber, Delivery deliveryMethod, Guid orderUId)
  {
    var parameters = new Dictionary<string, string?>
    {
      { "shop", shopNumber },
      { "parcel-point-name", deliveryMethod.ParcelPointOperator },
      { "delivery-uid", deliveryMethod.Uid.ToString() },
      { "order-uid", orderUId.ToString() }
    };

    return new Uri(QueryHelpers.AddQueryString(new Uri(AppEnvironment.GetServerUrl + "parcel-point/init").ToString(), parameters));
  }

  /// <summary>
  /// Order status link on the server with the selected language and the status page button hidden.
  /// </summary>
  public Uri GetOrderStatusUri(string shopNumber, Guid orderUid)
  {
    var parameters = new Dictionary<string, string?>
    {
      { "order", orderUid.ToString() },
      { "shop", shopNumber },
      { "lng" , Lng.SelectedLng },
      { "hidebutton" , "true" }
    };

    return new Uri(QueryHelpers.AddQueryString(AppEnvironment.GetServerUrl + "order/status", parameters));
  }

  #endregion

  #region Redirects

  /// <summary>
  /// Builds the category route and navigates. EnableChangeShopAsBackAction is set only when
  /// requested.
  /// </summary>
  private void RedirectToCategory(string shopNumber, string debugInfo, int? salesChannelFriendlyId, int? catFriendlyId, bool urlHistoryReplace = false, bool enableChangeShopBackAction = false)
  {
    var url = GetCategoryRoute(shopNumber, salesChannelFriendlyId, catFriendlyId);
    if (enableChangeShopBackAction)
      SessionService.EnableChangeShopAsBackAction = enableChangeShopBackAction;
    NavigationService.NavigateTo(url, debugInfo, false, urlHistoryReplace);
  }

  /// <summary>
  /// Example: shop 1234 with one channel and pfid 7 gives 1234/ep/7; any double slash is collapsed.
  /// The advanced editor below uses ea instead of ep.
  /// </summary>
  private void RedirectToPrintsEditor(int pfid, string debugInfo, bool urlHistoryReplace = false)
  {
    var result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append($"ep/{pfid}");
    result = result.Replace("//", "/");
    NavigationService.NavigateTo(result.ToString(), debugInfo, replaceInHistory: urlHistoryReplace);
  }

  private void RedirectToAdvanceEditor(int pfid, string debugInfo, bool urlHistoryReplace = false)
  {
    var result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append($"ea/{pfid}");
    result = result.Replace("//", "/");
    NavigationService.NavigateTo(result.ToString(), debugInfo, replaceInHistory: urlHistoryReplace);
  }

  /// <summary>
  /// Does nothing when the page is already home, unless forceLoad or ignoreHomePage is set; a
  /// missing RouteData counts as not home. Example: shop 1234 with one channel builds 1234/ and
  /// navigates to 1234.
  /// </summary>
  public async Task RedirectToHomePage(string debugInfo, string? shopNumber = null, string? salesChannelFriendlyId = null,
    bool replaceInHistory = true, bool forceLoad = false,
    bool ignoreHomePage = false, bool enableChangeShopBackAction = false)
  {
    if (RouteData?.PageType is not { } type || type != typeof(HomePage) || forceLoad ||
        ignoreHomePage)
    {
      SessionService.EnableChangeShopAsBackAction = enableChangeShopBackAction;
      await SetRedirectingFlag();

      // Shop number priority is the argument, then the session shop, then the page's own number.
      var result =
        new StringBuilder(GetShopRoute(shopNumber ?? SessionService.Shop?.ShopNumber ?? ShopNumber,
          salesChannelFriendlyId));
      // Double slashes are collapsed and the trailing slash removed. With no shop number at all
      // the route / becomes an empty string.
      var url = result.ToString().Replace("//", "/").TrimEnd('/');
      NavigationService.NavigateTo(url, debugInfo, forceLoad,
        replaceInHistory);
    }
  }

  public async Task RedirectToBasket(string debugInfo, bool forceLoad = false, bool replaceInHistory = false)
  {
    await SetRedirectingFlag();
    NavigationService.NavigateTo(GetUrlToBasket(), debugInfo, forceLoad, replaceInHistory);
  }

  public async Task RedirectToOrderStepCheckout(string debugInfo, bool forceLoad = false)
  {
    await SetRedirectingFlag();
    NavigationService.NavigateTo(GetUrlOrderStepToCheckout(), debugInfo, forceLoad, false);
  }

  public async Task RedirectToOrderStepAddressData(string debugInfo, bool replaceInHistory = false)
  {
    await SetRedirectingFlag();
    NavigationService.NavigateTo(GetUrlOrderStepAddressData(), debugInfo, false, replaceInHistory);
  }

  public async Task RedirectToOrderStepDeliveryAndPayment(string debugInfo, bool replaceInHistory = false)
  {
    await SetRedirectingFlag();
    NavigationService.NavigateTo(GetUrlOrderStepDeliveryAndPayment(), debugInfo, false, replaceInHistory);
  }

  public async Task RedirectToOrderStepUserAccountChoice(string debugInfo, bool replaceInHistory = false)
  {
    await SetRedirectingFlag();
    NavigationService.NavigateTo(GetUrlOrderStepUserAccountChoice(), debugInfo, false, replaceInHistory);
  }

  /// <summary>
  /// Product groups open the category. Variant groups open their first product available on this
  /// platform by OrderIndex, falling back to the category, and any other type throws.
  /// </summary>
  protected async Task RedirectToCatalog(Category category, string debugInfo)
  {
    await SetRedirectingFlag();

    switch (category.Type)
    {
      case CategoryType.ProductGroup:
        await RedirectionToCategory(category.FriendlyId, debugInfo);
        break;
      case CategoryType.VariantGroup:
        if (category.Products.Count > 0)
        {
          var firstProduct = category.Products.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform())).OrderBy(x => x.OrderIndex).FirstOrDefault();
          if (firstProduct != null)
            RedirectToProduct(debugInfo, firstProduct.FriendlyId);
          else
            await RedirectionToCategory(category.FriendlyId, debugInfo);
        }
        else
          await RedirectionToCategory(category.FriendlyId, debugInfo);
        
        break;
      default:
        throw new ArgumentOutOfRangeException("Dev mistake.");
    }
  }

  public async Task RedirectionToCategory(int? catFriendlyId = null, string? debugInfo = "", bool urlHistoryReplace = false, bool enableChangeShopBackAction = false)
  {
    // Throws NavigationException when the session lacks a shop or channel, before the redirect
    // flag is raised.
    if (SessionService.Shop == null || SessionService.SalesChannel == null)
      throw new NavigationException($"Redirect to Category exception: Shop: {SessionService.Shop}, SalesChannel: {SessionService.SalesChannel}");

    await SetRedirectingFlag();
    RedirectToCategory(SessionService.Shop.ShopNumber, debugInfo, SessionService.SalesChannel.FriendlyId, catFriendlyId, urlHistoryReplace, enableChangeShopBackAction);
  }

  public async Task RedirectToProduct(Product product, string debugInfo, bool urlHistoryReplace = false)
  {
    await SetRedirectingFlag();
    RedirectToProduct(debugInfo, product.FriendlyId, urlHistoryReplace);
  }

  public async Task RedirectToProduct(string debugInfo, int productFriendlyId, bool urlHistoryReplace = false)
  {
    // Like category redirects, this needs a session shop and channel. Example: shop 1234 with one
    // channel and product 9 gives 1234/p/9.
    if ((SessionService.Shop == null) || (SessionService.SalesChannel == null))
      throw new NavigationException($"Redirect to Product exception: Shop: {SessionService.Shop}, SalesChannel: {SessionService.SalesChannel}");

    await SetRedirectingFlag();

    var result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append(GetProductRoute(productFriendlyId.ToString()));
    NavigationService.NavigateTo(result.ToString(), debugInfo, false, urlHistoryReplace);
  }

  public async Task RedirectToProductEditor(int pfid, string debugInfo, EditorTypes editorType, bool urlHistoryReplace = false)
  {
    await SetRedirectingFlag();
    // PrintsEditor and PrintPackEditor share the ep route, AdvanceEditor uses ea, and unknown
    // editor types throw.
    switch (editorType)
    {
      case EditorTypes.PrintsEditor:
      case EditorTypes.PrintPackEditor: RedirectToPrintsEditor(pfid, debugInfo, urlHistoryReplace); break;
      case EditorTypes.AdvanceEditor: RedirectToAdvanceEditor(pfid, debugInfo, urlHistoryReplace); break;
      case EditorTypes.NonPhotoEditor: break;
      default: throw new Exception("Product type is not recognize");
    }
  }

  public async Task RedirectToMauiShopSelectPage(string debugInfo, bool replaceInHistory = false)
  {
    await SetRedirectingFlag();

    // Navigates to shop selection, or to welcome for the Talrenia brand.
    var urlHomePageMbk = GetSelectShopMauiBaseUrl(NavigationService);
    
    NavigationService.NavigateTo(urlHomePageMbk, debugInfo);
  }
  
  public async Task RedirectToCustomerPage(string lng, string debugInfo)
  {
    await SetRedirectingFlag();

    // Leaves the app for the welcome page in the given language.
    var urlHomePageMbk = GetWelcomeMpkBaseUrl(NavigationService, lng);
    
    await NavigationService.NavigateOutsideApp(urlHomePageMbk, debugInfo);
  }
  
  public async Task RedirectToMauiWelcomePage(string debugInfo)
  {
    // Replaces the history entry and does not raise the redirect flag.
    var welcomePage = GetWelcomeMauiBaseUrl(NavigationService);
    
    NavigationService.NavigateTo(welcomePage, debugInfo, false, true);
  }

  public async Task RedirectToNotFoundPage(string debugInfo, bool urlHistoryReplace = true)
  {
    await SetRedirectingFlag();

    // Example with en selected: noway?lng=en, replacing the history entry by default.
    var result = new StringBuilder();
    result.Append("noway");
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, false, urlHistoryReplace);
  }

  /// <summary>
  /// Synchronous: it sets IsRedirecting directly, without the re-render SetRedirectingFlag
  /// requests, and always replaces the history entry. Example: shop 1234, no channel and en
  /// selected gives 1234/notfound?lng=en.
  /// </summary>
  public void RedirectToShopNotFoundPage(string shopNumber, string debugInfo, string? salesChannelFriendlyId = null, [System.Runtime.CompilerServices.CallerMemberName] string? callerMemberName = null)
  {
    Console.WriteLine($"RedirectToShopNotFoundPage -> {callerMemberName} (Uri: {NavigationService.BaseUri})");
    IsRedirecting = true;

    var result = new StringBuilder();
    result.Append(GetShopRoute(shopNumber, salesChannelFriendlyId));
    result.Append("notfound");
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, replaceInHistory: true);
  }
  
  /// <summary>
  /// Same shape as the not-found redirect, with underconstruction as the last segment.
  /// </summary>
  public void RedirectToShopUnderConstructionPage(string shopNumber, string debugInfo, string? salesChannelFriendlyId = null)
  {
    IsRedirecting = true;
    
    var result = new StringBuilder();
    result.Append(GetShopRoute(shopNumber, salesChannelFriendlyId));
    result.Append("underconstruction");
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, replaceInHistory: true);
  }
  
  /// <summary>
  /// Same shape again, with closed as the last segment.
  /// </summary>
  public void RedirectToShopClosedPage(string shopNumber, string debugInfo, string? salesChannelFriendlyId = null)
  {
    IsRedirecting = true;
    
    var result = new StringBuilder();
    result.Append(GetShopRoute(shopNumber, salesChannelFriendlyId));
    result.Append("closed");
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, replaceInHistory: true);
  }

  public async Task RedirectToAppNewVersionPage( string debugInfo)
  {
    await SetRedirectingFlag();

    var result = new StringBuilder();
    // The channel comes from the current page. Nullable ToString gives an empty string for a
    // missing id, so no channel suffix is added.
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.ReferenceBasePage?.SalesChannelFriendlyId.ToString()));
    result.Append("newversion");
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, false, replaceInHistory: true);
  }

  public async Task RedirectToOrderSuccessPage(Guid orderUId, string debugInfo)
  {
    await SetRedirectingFlag();

    // Example: shop 1234 with one channel gives 1234/checkout/end/ followed by the order UId and
    // the lng query.
    var result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.ReferenceBasePage?.SalesChannelFriendlyId.ToString()));
    result.Append("checkout/end");
    // The parts are appended directly, so the final URL has no characters between its segments.
    result.Append("/");
    result.Append(orderUId.ToString());
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, false, replaceInHistory: true);
  }

  public async Task RedirectToTalreniaOrderReturnPage(Guid orderUId, string shopNumber, string debugInfo)
  {
    await SetRedirectingFlag();

    // The route sits under the session shop route and ends in the order UId and then the given
    // shop number, followed by the language query.
    var result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.ReferenceBasePage?.SalesChannelFriendlyId.ToString()));
    result.Append("checkout/talrenia/end");
    result.Append("/");
    result.Append(orderUId.ToString());
    result.Append("/");
    result.Append(shopNumber);
    UrlAppendLanguage(result, null, true);

    NavigationService.NavigateTo(result.ToString(), debugInfo, false, replaceInHistory: true);
  }

  public async Task RedirectToSignIn(string debugInfo, bool forceLoad = false, bool replaceInHistory = false)
  {
    // Uses the session shop and, when one is loaded, its channel.
    await RedirectToSignIn(SessionService.Shop.ShopNumber, debugInfo, forceLoad, replaceInHistory, SessionService.SalesChannel?.FriendlyId.ToString() ?? null);
  }
  
  public async Task RedirectToSignIn(string shopNumber, string debugInfo, bool forceLoad = false, bool replaceInHistory = false, string? salesChannelFriendlyId = null)
  {
    await SetRedirectingFlag();
    var url = GetSignInUrl(shopNumber, salesChannelFriendlyId);
    NavigationService.NavigateTo(url, debugInfo, forceLoad, replaceInHistory);
  }

  public string GetSignInUrl(string shopNumber, string? salesChannelFriendlyId = null)
  {
    // Example: shop 1234 with several channels and channel 2 gives 1234-2/user/sign-in.
    var result = new StringBuilder(GetShopRoute(shopNumber, salesChannelFriendlyId ?? string.Empty));
    result.Append("user");
    result.Append("/");
    result.Append("sign-in");
  
    return result.ToString();
  }

  public async Task RedirectToRegister(string debugInfo, bool replaceInHistory = true)
  {
    await SetRedirectingFlag();

    // Needs a loaded shop and channel. Example: 1234/user/register for a single-channel shop.
    var result = new StringBuilder();
    result.Append(GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString()));
    result.Append("user");
    result.Append("/");
    result.Append("register");
    NavigationService.NavigateTo(result.ToString(), debugInfo, false, replaceInHistory);
  }

  /// <summary>
  /// Appends the language with ? or &amp;, depending on whether the URL already has a query. An
  /// explicit lng wins; otherwise the selected language is used only when appendFromLngService is
  /// true. Example: with en selected, notfound becomes notfound?lng=en and notfound?x=1 becomes
  /// notfound?x=1&amp;lng=en.
  /// </summary>
  private void UrlAppendLanguage(StringBuilder stringBuilder, string? lng = null, bool appendFromLngService = false)
  {
    if (stringBuilder.ToString().Contains("?"))
    {
      // Append new with
      if (!string.IsNullOrEmpty(lng))
      {
        stringBuilder.Append("&lng=");
        stringBuilder.Append(lng);
      }
      else if (appendFromLngService && !string.IsNullOrWhiteSpace(Lng.SelectedLng))
      {
        stringBuilder.Append("&lng=");
        stringBuilder.Append(Lng.SelectedLng);
      }
    }
    else
    {
      // Start append!
      if (!string.IsNullOrEmpty(lng))
      {
        stringBuilder.Append("?lng=");
        stringBuilder.Append(lng);
      }
      else if (appendFromLngService && !string.IsNullOrWhiteSpace(Lng.SelectedLng))
      {
        stringBuilder.Append("?lng=");
        stringBuilder.Append(Lng.SelectedLng);
      }
    }
  }

  /// <summary>
  /// Appends the session brand's enum name as a brand query value, using ? or &amp; in the same
  /// way.
  /// </summary>
  private void UrlAppendBrand(StringBuilder stringBuilder)
  {
    if (stringBuilder.ToString().Contains("?"))
    {
      // Append new with
      stringBuilder.Append("&brand=");
      stringBuilder.Append(SessionService.Brand); 
    }
    else
    {
      // Start append!
      stringBuilder.Append("?brand=");
      stringBuilder.Append(SessionService.Brand);
    }
  }

  /// <summary>
  /// Static version of the instance GetShopRoute, taking the session as an argument. The channel
  /// suffix is added when the loaded shop has more than one channel, or when no shop is loaded; the
  /// route always ends in a slash.
  /// </summary>
  public static string GetShopRoute(SessionService sessionService, string shopNumber, string? salesChannelFriendlyId, string? otherText = null)
  {
    var result = new StringBuilder();
    if (!string.IsNullOrEmpty(otherText))
    {
      // The optional text becomes a URL slug, joined to the shop number by a single dash.
      var encodeText = otherText.TextToUrl();
      result.Append(encodeText);
      if (!encodeText.Last().Equals('-'))
        result.Append("-");
    }

    result.Append(shopNumber);

    if (sessionService.Shop != null)
    {
      if (sessionService.Shop.Channels.Count > 1 && !string.IsNullOrEmpty(salesChannelFriendlyId))
      {
        result.Append("-");
        result.Append(salesChannelFriendlyId);
      }
    }
    else if (!string.IsNullOrEmpty(salesChannelFriendlyId))
    {
      result.Append("-");
      result.Append(salesChannelFriendlyId);
    }

    result.Append("/");
    return result.ToString();
  }

  /// <summary>
  /// Example: shop 1234 and channel 2 give 1234-2/ for a shop with two channels, 1234/ for a shop
  /// with one channel, and 1234-2/ when no shop is loaded.
  /// </summary>
  public string GetShopRoute(string shopNumber, string? salesChannelFriendlyId, string? otherText = null)
  {
    var result = new StringBuilder();
    if (!string.IsNullOrEmpty(otherText))
    {
      var encodeText = otherText.TextToUrl();
      result.Append(encodeText);
      if (!encodeText.Last().Equals('-'))
        result.Append("-");
    }
    
    result.Append(shopNumber);

    if (SessionService.Shop != null)
    {
      if (SessionService.Shop.Channels.Count > 1 && !string.IsNullOrEmpty(salesChannelFriendlyId))
      {
        result.Append("-");
        result.Append(salesChannelFriendlyId);
      }
    }
    else if (!string.IsNullOrEmpty(salesChannelFriendlyId))
    {
      result.Append("-");
      result.Append(salesChannelFriendlyId);
    }

    result.Append("/");
    return result.ToString();
  }

  /// <summary>
  /// Builds c/ followed by an optional slug and the id; an empty id leaves just c/.
  /// </summary>
  private string GetCategoryRoute(string categoryFriendlyId, string? otherText = null)
  {
    var result = new StringBuilder();
    result.Append("c");
    result.Append("/");
    if (!string.IsNullOrEmpty(otherText))
    {
      var encodeText = otherText.TextToUrl();
      result.Append(encodeText);
      if (!encodeText.Last().Equals('-'))
        result.Append("-");
    }
    if (!string.IsNullOrEmpty(categoryFriendlyId))
      result.Append(categoryFriendlyId);

    return result.ToString();
  }

  /// <summary>
  /// Both ids are converted with Nullable ToString, so missing values become empty strings.
  /// Example: shop 1234 with one channel and category 15 gives 1234/c/15.
  /// </summary>
  public string GetCategoryRoute(string shopNumber, int? salesChannelFriendlyId, int? catFriendlyId)
  {
    var result = new StringBuilder();
    if (!ShopHasCustomDomain)
    {
      result.Append(GetShopRoute(shopNumber, salesChannelFriendlyId.ToString()));
    }

    result.Append(GetCategoryRoute(catFriendlyId.ToString()));
    return result.ToString();
  }

  /// <summary>
  /// Same shape as the category route with a p/ prefix; the argument carries the product id.
  /// </summary>
  private string GetProductRoute(string categoryFriendlyId, string? otherText = null)
  {
    var result = new StringBuilder();
    result.Append("p");
    result.Append("/");
    if (!string.IsNullOrEmpty(otherText))
    {
      var encodeText = otherText.TextToUrl();
      result.Append(encodeText);
      if (!encodeText.Last().Equals('-'))
        result.Append("-");
    }
    
    if (!string.IsNullOrEmpty(categoryFriendlyId))
      result.Append(categoryFriendlyId);

    return result.ToString();
  }

  /// <summary>
  /// Changes the browser URL through NavigationService.
  /// </summary>
  public async Task SetUrl(string url)
  {
    await NavigationService.ChangeUrl(url);
  }

  #endregion

  public virtual void Dispose()
  {
    // Cancels before disposing, so calls still waiting on the token are ended first.
    CancellationTokenSource.Cancel();
    CancellationTokenSource.Dispose();
  }

  /// <summary>
  /// Removes this page's scroll-visibility and wave-position handlers from the page script.
  /// </summary>
  public virtual async ValueTask DisposeAsync()
  {
    await JsRuntime.InvokeVoidAsync("ScrollBarFunctions.ManageElementShowOnScrollVisibilityRemove");
    await JsRuntime.InvokeVoidAsync("ScrollBarFunctions.ManageWavePositionRemove");
  }
}

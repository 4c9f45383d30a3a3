/*
 * Shows a grid of category and product tiles for a catalog category picked from the route.
 * PtOnParametersSetAsync drives each load in order: it sets the layout's back handler, then
 * decodes a numeric id from the route parameter into CategoryFriendlyId, then rebuilds the item
 * list. That id is state shared by decoding, loading and the back handler. Id 0 lists the shop's
 * top-level items; any other id looks up that category and lists its children, filtered by
 * platform availability, and their images are initialized in one batch. Tile clicks are ignored
 * until a short delay after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using Microsoft.JSInterop;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Base;
using NodaTime;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Products
{
    /// <summary>
    /// The four routes cover an optional config prefix and an optional category segment; an omitted
    /// segment decodes to id 0.
    /// </summary>
    [Route("{ConfigParameter}/c/{CategoryParameter}")]
    [Route("{ConfigParameter}/c/")]
    [Route("c/{CategoryParameter}")]
    [Route("c/")]

    public class ProductsPage : BasePage
    {
        [Parameter] public string CategoryParameter { get; set; } = null;

        /// <summary>
        /// Starts at -1. It becomes 0 for an empty parameter or the parsed trailing number
        /// otherwise, and stays unchanged when the trailing segment is not numeric.
        /// </summary>
        private int CategoryFriendlyId { get; set; } = -1;

        private Category Category { get; set; } = null;

        /// <summary>
        /// Stays null when the category lookup finds nothing; BuildRenderTree then shows no grid.
        /// </summary>
        private List<Item> CategoriesAndProducts { get; set; } = null;

        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// False while items reload; a background task sets it 50 ms after loading, and
        /// OnCategoryRedirect and OnProductRedirect return early until then.
        /// </summary>
        private bool IsEnableClick { get; set; } = false;

        /// <summary>
        /// Passed to each tile as ParentParametersIsSet; it is true only after a load has finished.
        /// </summary>
        private bool IsParametersSet { get; set; } = false;

        public string CategoryTitle { get; set; } = null;

        protected override async Task PtOnParametersSetAsync()
        {
            try
            {
                // Reset first, so tiles rendered during a reload, or after an early return while
                // redirecting, see false.
                IsParametersSet = false;
                if (IsRedirecting) return;

                IsEnableClick = false;

                // OnGoBackToSalesChannelSelect decodes the parameter itself, so its result does
                // not depend on the decoding that follows.
                SessionService.LayoutSetOnGoBackEvent(OnGoBackToSalesChannelSelect());

                DecodeCategoryParameter();
                await OnRefreshItems();

                IsInitialized = true;

                // The task is not awaited, so the flag flips about 50 ms after loading and the
                // remaining steps run immediately.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(50);
                    IsEnableClick = true;
                });

                IsParametersSet = true;
                await base.PtOnParametersSetAsync();

                // Scrolling to the page's root element is best effort; any interop failure is
                // swallowed so the load still completes.
                try
                {
                    await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToElementId", "page-product-element-0");
                }
                catch (Exception) { }

            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductsPage.PtOnParametersSetAsync -> throw an unexpected exception.", ex, nameof(PtOnParametersSetAsync));
                throw;
            }
        }

        /// <summary>
        /// Example: "shoes-42" splits into ["shoes", "42"] and yields 42; "42" yields 42; "shoes"
        /// leaves the id unchanged.
        /// </summary>
        private void DecodeCategoryParameter()
        {
            try
            {
                if (string.IsNullOrEmpty(CategoryParameter))
                {
                    CategoryFriendlyId = 0;
                }
                else
                {
                    var parameter = CategoryParameter.Split("-");

                    if (parameter.Last().IsNumeric())
                    {
                        CategoryFriendlyId = int.Parse(parameter.Last());
                    }
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductsPage.DecodeCategoryParameter -> throw an unexpected exception.", ex, nameof(DecodeCategoryParameter));
                throw;
            }
        }

        /// <summary>
        /// Category is cleared for id 0, so the breadcrumb and CategoryTitle reflect the top level.
        /// </summary>
        private async Task OnRefreshItems()
        {
            try
            {
                IQueryable<Item> query = null;

                switch (CategoryFriendlyId)
                {
                    case 0:
                        {
                            Category = null;
                            query = ProductHelper.GetCategoriesAndProductsFromSessionSalesChannelQuery(SessionService, SessionService.Shop.CategoriesAndProducts);
                        }
                        break;
                    default:
                        {
                            // If no category matches, query stays null and CategoriesAndProducts
                            // becomes null below.
                            Category = ProductHelper.SearchCategory(SessionService, null, CategoryFriendlyId);

                            if (Category != null)
                            {
                                query = ProductHelper.GetCategoriesAndProductsFromSessionSalesChannelQuery(SessionService, Category.CategoriesAndProducts);
                            }
                        }
                        break;
                }

                CategoryTitle = Category?.Name;
                // Only items whose Availability reports available for the current platform, with
                // false as the second argument, are kept.
                CategoriesAndProducts = query?.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), false)).ToList();

                // When CategoriesAndProducts is null, the loop throws; the empty catch absorbs it,
                // and any failure to initialize the resources, so the page still renders.
                try
                {
                    var listResource = new List<ResourceLink>();
                    foreach (var item in CategoriesAndProducts)
                    {
                        if (item is Category c)
                        {
                            listResource.Add(c.Background);
                            listResource.Add(c.Image);
                        }

                        if (item is Product p)
                        {
                            listResource.Add(p.Image);
                        }
                    }

                    // Null links are dropped and duplicates are collapsed by ResourceUId. For
                    // example, a category whose background and image share one UId contributes a
                    // single link.
                    listResource = listResource.Where(x => x != null).DistinctBy(x=> x.ResourceUId).ToList();

                    await SessionService.InitLinkAsync(listResource);
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductsPage.OnRefreshItems -> throw an unexpected exception.", ex, nameof(OnRefreshItems));
                throw;
            }
        }

        /// <summary>
        /// Builds the layout's back action for the current route. For id 0 it goes back natively
        /// when the history one step back matches the current URL or the current URL plus "/s".
        /// Otherwise it redirects to the shop route built from the shop number and sales channel
        /// id. Any other id returns null, so no back callback is supplied for nested categories.
        /// </summary>
        private EventCallback? OnGoBackToSalesChannelSelect()
        {
            try
            {
                DecodeCategoryParameter();

                switch (CategoryFriendlyId)
                {
                    case 0:
                        {
                            if (NavigationService.CanBackNavigateTo(NavigationService.CurrentUrl + "/s", 1) || NavigationService.CanBackNavigateTo(NavigationService.CurrentUrl.ToString(), 1))
                            {
                                return EventCallback.Factory.Create(this, async () => await NativeBack($"{nameof(ProductsPage)}.{nameof(OnGoBackToSalesChannelSelect)}_1"));   
                            }
                            else
                            {
                                var route = this.GetShopRoute(SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString());
                                return EventCallback.Factory.Create(this, async () => await RedirectTo(route, $"{nameof(ProductsPage)}.{nameof(OnGoBackToSalesChannelSelect)}_1"));
                            }
                        }
                    default:
                        {
                            return null;
                        }
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductsPage.OnGoBackToSalesChannelSelect -> throw an unexpected exception.", ex, nameof(OnGoBackToSalesChannelSelect));
                throw;
            }
        }

        private async Task OnCategoryRedirect(Category category)
        {
            try
            {
                // Clicks arriving within the first 50 ms after a load are dropped.
                if (IsEnableClick == false) return;
                await RedirectToCatalog(category, $"{nameof(ProductsPage)}.{nameof(OnCategoryRedirect)}_1");
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductsPage.OnCategoryRedirect -> throw an unexpected exception.", ex, nameof(OnCategoryRedirect));
                throw;
            }
        }

        private async Task OnProductRedirect(Product product)
        {
            try
            {
                if (IsEnableClick == false) return;
                await RedirectToProduct(product, $"{nameof(ProductsPage)}.{nameof(OnProductRedirect)}_1");
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductsPage.OnProductRedirect -> throw an unexpected exception.", ex, nameof(OnProductRedirect));
                throw;
            }
        }

        /// <summary>
        /// Content renders only when rendering is allowed, no refresh is running and a load has
        /// completed; otherwise a spinner is shown.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (shouldRender && !IsRefreshing && IsInitialized)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "id", "page-product-element-0");
                builder.AddAttribute(2, "class", "d-flex flex-column justify-content-between ptl-page-products");
                // Empty attribute matching the selectors of this component's isolated stylesheet;
                // it is repeated on every element the page creates.
                builder.AddAttribute(3, "b-qgq6irhypg");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "ptg-page-container ptl-page-container");
                builder.AddAttribute(6, "b-qgq6irhypg");

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "container p-0");
                builder.AddAttribute(9, "b-qgq6irhypg");

                // The breadcrumb is not rendered inside the MAUI mobile app.
                if (!SessionService.IsMauiMobileApp)
                {
                    builder.OpenComponent<BreadCrumbPresenter>(10);
                    builder.AddComponentParameter(11, "Class", "mx-3 mx-sm-0 mx-md-3");
                    builder.AddComponentParameter(12, "Category", Category);
                    builder.CloseComponent();
                }

                // A null or empty list renders no grid, leaving only the breadcrumb and the
                // footer.
                if (CategoriesAndProducts?.Count > 0)
                {
                    builder.OpenElement(13, "div");
                    builder.AddAttribute(14, "class", "row justify-content-start pl-sm-5 pr-sm-5 m-1 mt-3 ptg-xs-extra-padding");
                    builder.AddAttribute(15, "style", "background-color: transparent;");
                    builder.AddAttribute(16, "b-qgq6irhypg");

                    foreach (var item in CategoriesAndProducts)
                    {
                        builder.OpenElement(17, "div");
                        builder.AddAttribute(18, "class", "col-12 col-sm-6 col-lg-4 p-0");
                        builder.AddAttribute(19, "b-qgq6irhypg");

                        builder.OpenElement(20, "div");
                        builder.AddAttribute(21, "class", "d-flex flex-row flex-wrap");
                        builder.AddAttribute(22, "b-qgq6irhypg");

                        builder.OpenElement(23, "div");
                        builder.AddAttribute(24, "class", "ptl-category-content m-1 mt-2 mt-md-0 m-md-3");
                        builder.AddAttribute(25, "b-qgq6irhypg");

                        // An item that is neither a Category nor a Product still gets its three
                        // empty wrapper divs.
                        if (item is Category category)
                        {
                            builder.OpenComponent<CategorySvgPrezenter>(26);
                            builder.AddComponentParameter(27, "ParentParametersIsSet", IsParametersSet);
                            builder.AddComponentParameter(28, "Category", category);
                            builder.AddComponentParameter(29, "CurrencySymbol", SessionService.Shop.CurrencySymbol);
                            builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, async () => await OnCategoryRedirect(category)));
                            // Product clicks inside a category tile call RedirectToProduct
                            // directly, so the IsEnableClick guard does not apply to them.
                            builder.AddComponentParameter(31, "OnProductClick", EventCallback.Factory.Create<Product>(this, async p => await RedirectToProduct(p, "ProductsPage.razor_1", false)));
                            builder.CloseComponent();
                        }

                        if (item is Product product)
                        {
                            builder.OpenComponent<ProductSvgPrezenter>(32);
                            builder.AddComponentParameter(33, "ParentParametersIsSet", IsParametersSet);
                            builder.AddComponentParameter(34, "Product", product);
                            builder.AddComponentParameter(35, "CurrencySymbol", SessionService.Shop.CurrencySymbol);
                            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, async () => await OnProductRedirect(product)));
                            builder.CloseComponent();
                        }

                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(37, "\r\n        ");
                // Emitted as a plain DOM element whose id comes from
                // JsManageWavePosition_ElementId.
                builder.OpenElement(38, "WaveFooter");
                builder.AddAttribute(39, "Id", JsManageWavePosition_ElementId);
                builder.AddAttribute(40, "b-qgq6irhypg");
                builder.CloseElement();

                builder.CloseElement();

                // While a redirect runs, a centered spinner is drawn after the content.
                if (IsRedirecting)
                {
                    builder.OpenComponent<MpkSpinner>(41);
                    builder.AddComponentParameter(42, "Mode", MpkSpinner.Modes.Center);
                    builder.CloseComponent();
                }
            }
            else if (SessionService.Shop == null)
            {
                // Without a loaded shop, the spinner covers the full screen.
                builder.OpenComponent<MpkSpinner>(43);
                builder.AddComponentParameter(44, "Mode", MpkSpinner.Modes.Full);
                builder.CloseComponent();
            }
            else
            {
                // A loaded shop with pending content, for example during a refresh, gets a
                // centered spinner.
                builder.OpenComponent<MpkSpinner>(45);
                builder.AddComponentParameter(46, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }
        }
    }
}

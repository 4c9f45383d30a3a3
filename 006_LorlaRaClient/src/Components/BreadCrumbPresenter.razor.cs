/*
 * Renders a breadcrumb trail for the page currently held in SessionService.ReferenceBasePage,
 * choosing the trail by that page's route type. At initialization the component registers itself
 * on SessionService, so other code can call OnRefresh to re-render it, and Dispose clears that
 * registration. BuildRenderTree wraps the trail in one scoped span and hands off to a builder for
 * each supported page type. Each builder composes home icons, slash separators and text items
 * through AddHomeIcon and AddItem. Clickable parts carry handlers that navigate through the
 * reference page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Main;
using LorlaRa.Client.Pages.Products;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Components;

public class BreadCrumbPresenter : ComponentBase, IDisposable
{
    /// <summary>
    /// Attribute placed on every element this class emits so that scoped CSS rules match; Slash
    /// repeats it inside its markup because raw markup content does not pass through AddAttribute.
    /// </summary>
    private const string ScopeAttribute = "b-bfv2ykij2o";
    private const string Slash = "<span class=\"ptl-breadcrumb-slash\" b-bfv2ykij2o>/</span>";
    /// <summary>
    /// Emitted as raw markup between some parts, giving inline whitespace between spans.
    /// </summary>
    private const string LineBreak = "\r\n";

    #region " INJECTED SERVICES "

    [Inject] private SessionService SessionService { get; set; }

    #endregion

    /// <summary>
    /// Category drives the products trail and Product drives the product details trail.
    /// </summary>
    [Parameter] public Category Category { get; set; }
    [Parameter] public Product Product { get; set; }
    [Parameter] public string ProductTitle { get; set; }
    [Parameter] public Guid? EditorOrderProductUId { get; set; }
    
    [Parameter] public string Class { get; set; }

    protected override void OnInitialized()
    {
        // The service holds a single reference, so the presenter initialized most recently is the
        // one refreshed; Dispose sets the reference back to null.
        SessionService.BreadCrumbPresenter = this;
        base.OnInitialized();
    }

    public async Task OnRefresh()
    {
        // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so callers need not be on
        // the UI context; the call is not awaited, so OnRefresh completes before the render does.
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        SessionService.BreadCrumbPresenter = null;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        BasePage page = SessionService.ReferenceBasePage;
        // With no reference page nothing is rendered, not even the outer span.
        if (page is null)
            return;

        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "ptl-breadcrumb " + Class);
        builder.AddAttribute(2, ScopeAttribute);

        // Each branch opens its own region, so every trail builder can number its frames from 0
        // without clashing; any other page type leaves the outer span empty.
        Type pageType = page.RouteData.PageType;
        if (pageType == typeof(ProductsPage))
        {
            builder.OpenRegion(3);
            BuildProductsTrail(builder, page);
            builder.CloseRegion();
        }
        else if (pageType == typeof(ProductDetailsPage))
        {
            builder.OpenRegion(4);
            BuildProductDetailsTrail(builder, page);
            builder.CloseRegion();
        }
        else if (pageType == typeof(BasketPage))
        {
            builder.OpenRegion(5);
            BuildBasketTrail(builder, page);
            builder.CloseRegion();
        }
        else if (pageType == typeof(AddressDataPage))
        {
            builder.OpenRegion(6);
            BuildAddressDataTrail(builder, page);
            builder.CloseRegion();
        }
        else if (pageType == typeof(CheckoutPage2))
        {
            builder.OpenRegion(7);
            BuildCheckoutTrail(builder, page);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    private void BuildProductsTrail(RenderTreeBuilder builder, BasePage page)
    {
        // Without a category the trail is Home / Products, and the Products title is the final,
        // non-clickable item.
        if (Category is null)
        {
            AddHomeIcon(builder, 0, RedirectToHomePage);
            builder.AddMarkupContent(1, LineBreak);
            builder.AddMarkupContent(2, Slash + LineBreak);
            AddItem(builder, 3, "ptl-item-last", page.Lng.ShopApp.ProductsPage.Title, null);
            return;
        }

        // Ancestors come root first. Example: a category C whose parent is B, whose parent is A,
        // gives [A, B] and renders Home / Products / A / B / C.
        List<Category> ancestors = GetAncestors(Category);

        AddHomeIcon(builder, 4, RedirectToHomePage);
        builder.AddMarkupContent(5, Slash + LineBreak);
        AddItem(builder, 6, "ptl-item", page.Lng.ShopApp.ProductsPage.Title,
            () => SessionService.ReferenceBasePage.RedirectionToCategory(0, "BreadCrumbPresenter.razor_5", false, false));
        builder.AddMarkupContent(7, Slash);

        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "ptl-breadcrumb-collection");
        builder.AddAttribute(10, ScopeAttribute);
        // A slash goes between ancestors but not before the first, because the slash after
        // Products is already emitted.
        for (int index = 0; index < ancestors.Count; index++)
        {
            // Declared inside the loop, so each click lambda captures its own ancestor and not the
            // last one.
            Item ancestor = ancestors[index];
            if (index != 0)
                builder.AddMarkupContent(11, Slash);
            AddItem(builder, 12, "ptl-item", ancestor.Name,
                () => SessionService.ReferenceBasePage.RedirectionToCategory(ancestor.FriendlyId, "BreadCrumbPresenter.razor_2", false, false));
        }
        // The slash before the current category is added only if there were ancestors to separate
        // it from.
        if (ancestors.Count > 0)
            builder.AddMarkupContent(13, Slash);

        Item current = Category;
        AddItem(builder, 14, "ptl-item-last", current.Name, null);
        builder.CloseElement();
    }

    private void BuildProductDetailsTrail(RenderTreeBuilder builder, BasePage page)
    {
        // Here the home icon redirects to category 0, not to the home page as in the products
        // trail.
        AddHomeIcon(builder, 0,
            () => SessionService.ReferenceBasePage.RedirectionToCategory(0, "BreadCrumbPresenter.razor_4", false, false));
        builder.AddMarkupContent(1, LineBreak);
        builder.AddMarkupContent(2, Slash + LineBreak);

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "ptl-breadcrumb-collection");
        builder.AddAttribute(5, ScopeAttribute);
        AddItem(builder, 6, "ptl-item", page.Lng.ShopApp.ProductsPage.Title,
            () => SessionService.ReferenceBasePage.RedirectionToCategory(0, "BreadCrumbPresenter.razor_5", false, false));

        // Without a product the trail ends at the Products title, which stays clickable.
        if (Product is not null)
        {
            foreach (Category category in GetAncestors(Product))
            {
                // Only ancestors of type ProductGroup appear, in root-first order; other category
                // levels are skipped.
                if (category.Type != CategoryType.ProductGroup)
                    continue;

                Item ancestor = category;
                builder.AddMarkupContent(7, Slash + LineBreak);
                AddItem(builder, 8, "ptl-item", ancestor.Name,
                    () => SessionService.ReferenceBasePage.RedirectionToCategory(ancestor.FriendlyId, "BreadCrumbPresenter.razor_6", false, false));
            }
            builder.AddMarkupContent(9, Slash + LineBreak);
            AddItem(builder, 10, "ptl-item-last", Product.ShortNameInCategory, null);
        }
        builder.CloseElement();
    }

    private void BuildBasketTrail(RenderTreeBuilder builder, BasePage page)
    {
        // Basket trail: home icon, then the basket title as the final item.
        AddCheckoutHomeIcon(builder, 0, "BreadCrumbPresenter.razor_11");
        builder.AddMarkupContent(1, Slash);
        AddItem(builder, 2, "ptl-item-last", page.Lng.MainApp.BasketPage.Title, null);
    }

    private void BuildAddressDataTrail(RenderTreeBuilder builder, BasePage page)
    {
        // Address trail: home icon, a clickable basket link, then the address data title as the
        // final item.
        AddCheckoutHomeIcon(builder, 0, "BreadCrumbPresenter.razor_12");
        builder.AddMarkupContent(1, Slash);
        AddItem(builder, 2, "ptl-item", page.Lng.MainApp.BasketPage.Title,
            () => SessionService.ReferenceBasePage.RedirectToBasket("BreadCrumbPresenter.razor_13", false, false));
        builder.AddMarkupContent(3, Slash);
        AddItem(builder, 4, "ptl-item-last", page.Lng.MainApp.AddressDataPage.Title, null);
    }

    private void BuildCheckoutTrail(RenderTreeBuilder builder, BasePage page)
    {
        // Checkout trail: home icon, a clickable basket link, then the checkout title as the final
        // item.
        AddCheckoutHomeIcon(builder, 0, "BreadCrumbPresenter.razor_14");
        builder.AddMarkupContent(1, Slash);
        AddItem(builder, 2, "ptl-item", page.Lng.MainApp.BasketPage.Title,
            () => SessionService.ReferenceBasePage.RedirectToBasket("BreadCrumbPresenter.razor_15", false, false));
        builder.AddMarkupContent(3, LineBreak);
        builder.AddMarkupContent(4, Slash + LineBreak);
        AddItem(builder, 5, "ptl-item-last", page.Lng.MainApp.PageCheckout.Title, null);
    }

    private void AddCheckoutHomeIcon(RenderTreeBuilder builder, int sequence, string source)
    {
        Func<Task> onClick = null;
        // In ReCheckout mode the home icon gets no handler, so it renders with the non-clickable
        // class.
        if (SessionService.OrderMode != OrderMode.ReCheckout)
            onClick = () => SessionService.ReferenceBasePage.RedirectionToCategory(0, source, false, false);
        AddHomeIcon(builder, sequence, onClick);
    }

    private void AddHomeIcon(RenderTreeBuilder builder, int sequence, Func<Task> onClick)
    {
        // The region lets the icon frames use fixed sequence numbers whatever sequence the caller
        // passes.
        builder.OpenRegion(sequence);
        builder.OpenComponent<PtIcon>(0);
        builder.AddComponentParameter(1, "Class", onClick != null ? "ptl-buttonicon" : "ptl-buttonicon-non-click");
        builder.AddComponentParameter(2, "Src", PtMaterialIcons.Home);
        if (onClick != null)
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The region keeps the inner sequence numbers constant, so calling this repeatedly with one
    /// sequence number inside a loop still gives the diffing a stable frame layout.
    /// </summary>
    private void AddItem(RenderTreeBuilder builder, int sequence, string cssClass, string text, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", cssClass);
        // Items without a handler render as plain text with no onclick attribute.
        if (onClick != null)
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(3, ScopeAttribute);
        builder.AddContent(4, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private async Task RedirectToHomePage()
    {
        // If no sales channel is set, a null id is passed on.
        await SessionService.ReferenceBasePage.RedirectToHomePage("BreadCrumbPresenter.razor_3", null,
            SessionService.SalesChannel?.FriendlyId.ToString(), false, false, false, false);
    }

    /// <summary>
    /// Walks Parent links upward and inserts each at the front, so the result runs from the root
    /// down to the direct parent; the item itself is excluded, and an item without a parent yields
    /// an empty list.
    /// </summary>
    private static List<Category> GetAncestors(Item item)
    {
        var ancestors = new List<Category>();
        Category parent = item.Parent;
        while (parent is not null)
        {
            ancestors.Insert(0, parent);
            item = parent;
            parent = item.Parent;
        }
        return ancestors;
    }
}

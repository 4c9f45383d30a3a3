/*
 * Draws one selectable option tile: an optional image, the item's short name and, when enabled, a
 * "+price" surcharge in the shop's currency. Click and hover events go through private handlers
 * that call the parent's callbacks only while the tile is not Disabled. Selection is not tracked
 * here: the parent decides it and passes IsSelected, which picks the CSS modifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Components;

public class ProductOptionItemPresenter : ComponentBase
{
    [Inject]
    private SessionService SessionService { get; set; }
    [Parameter] public OptionItem Item { get; set; }
    [Parameter] public bool IsSelected { get; set; }
    [Parameter] public bool ShowPrice { get; set; }
    [Parameter] public bool Disabled { get; set; } = false;

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Style { get; set; }
    [Parameter] public EventCallback OnMouseOver { get; set; }

    [Parameter] public EventCallback OnMouseOut { get; set; }

    [Parameter] public EventCallback OnClick { get; set; }

    /// <summary>
    /// The mouse events stay wired even when the tile is disabled; this guard is what stops them
    /// from reaching the parent.
    /// </summary>
    private async Task OnMouseOverAction()
    {
        if (!Disabled)
        {
            if (OnMouseOver.HasDelegate)
                await OnMouseOver.InvokeAsync();
        }

    }

    private async Task OnMouseOutAction()
    {
        if (!Disabled)
        {
            if (OnMouseOut.HasDelegate)
                await OnMouseOut.InvokeAsync();
        }
    }

    /// <summary>
    /// A disabled tile stays clickable in the DOM, but the click goes no further than this check.
    /// </summary>
    private async Task OnClickAction()
    {
        if (!Disabled)
            if (OnClick.HasDelegate)
                await OnClick.InvokeAsync();

    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Bootstrap column classes lay tiles out two, three, two or three per row at the
        // successive breakpoints; the disabled modifier is added before the caller's Class.
        builder.AddAttribute(1, "class", "col-6 col-sm-4 col-lg-6 col-xl-4 p-0 ptl-product-option-item-presenter " + (Disabled ? "ptl-product-option-item-presenter-disabled" : "") + " " + Class);
        builder.AddAttribute(2, "style", Style);

        builder.OpenElement(3, "div");
        // Produces either a "...-content-selected" or a "...-content-unselected" class, so styling
        // keys off that suffix.
        builder.AddAttribute(4, "class", "ptl-product-option-item-presenter-content ptl-product-option-item-presenter-content-" + (IsSelected ? "selected" : "unselected"));
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, OnClickAction));
        builder.AddAttribute(6, "onmouseover", EventCallback.Factory.Create(this, OnMouseOverAction));
        builder.AddAttribute(7, "onmouseout", EventCallback.Factory.Create(this, OnMouseOutAction));

        // Item must be non-null here; an item without an image simply gets no image block, and the
        // text column fills the tile.
        if (Item.Image != null)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "ptl-product-option-item-presenter-content-image");
            builder.OpenComponent<ResourceImage>(10);
            builder.AddComponentParameter(11, "ResourceLink", Item.Image);
            builder.AddComponentParameter(12, "CenterImage", true);
            builder.AddComponentParameter(13, "ResourceSize", ResourceSize.File256);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-flex flex-column flex-fill");

        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "ptl-product-option-item-presenter-content-text");
        builder.AddContent(18, Item.ShortName);
        builder.CloseElement();

        // Free options are shown without a price: an Item.Price of 0, or any value not above 0,
        // hides the line even when ShowPrice is true. A price of 5 renders as "+" followed by 5
        // formatted with the shop's currency symbol, and the symbol is null when there is no shop.
        if (ShowPrice && Item.Price > 0)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "ptl-product-option-item-presenter-content-price");
            builder.OpenElement(21, "span");
            builder.AddContent(22, "+" + Item.Price.ToCurrency(SessionService.Shop?.CurrencySymbol));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

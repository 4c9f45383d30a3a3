/*
 * Draws a product tile as an SVG: the product image in the upper band, an HTML title and
 * description inside a foreignObject below it, and a div with right and bottom offsets that holds
 * a PriceTile component. OnInitialized sets the layout values (viewBox, heights). For the promoted
 * view, OnParametersSet overrides them and also computes the displayed price. A background task
 * started from OnParametersSetAsync resolves the image link, then triggers a re-render through
 * InvokeAsync. The IsDisposed flag and the ParentParametersIsSet parameter gate both that loading
 * and rendering.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Components;

public class ProductSvgPrezenter : ComponentBase, IDisposable
{
    private const string CssScope = "b-0c300szofv";

    [Inject]
    public SessionService SessionService { get; set; }

    #region Parameters
    [Parameter]
    public Product Product { get; set; }

    [Parameter]
    public bool IsPromotedView { get; set; }

    [Parameter]
    public bool IsVariantView { get; set; }

    [Parameter]
    public bool HideDescriptionPart { get; set; }

    [Parameter]
    public bool HidePricePart { get; set; }

    [Parameter]
    public bool IgnoreSizeReduced { get; set; }

    [Parameter]
    public decimal OptionsPriceSum { get; set; }

    [Parameter]
    public string CurrencySymbol { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    /// <summary>
    /// Plain public properties rather than parameters. When ShowQuickPreview is true, the image
    /// shows QuickPreviewImageUri instead of the loaded ImageUri; Refresh re-renders after they
    /// change.
    /// </summary>
    public string QuickPreviewImageUri { get; set; }

    public bool ShowQuickPreview { get; set; }
    #endregion Parameters

    private LngService Lng => SessionService.Lng;

    private LngCommonService LngCommon => SessionService.LngCommon;

    public string ViewBoxSize { get; set; }

    public int ViewBoxHeight { get; set; }

    public int ImagePercentHeight { get; set; }

    public decimal Price { get; set; }

    public string ImageUri { get; set; }

    /// <summary>
    /// Set by Dispose. ShouldRender, both parameter hooks and the background image task check it,
    /// so a removed component neither loads nor renders.
    /// </summary>
    private bool IsDisposed { get; set; }

    /// <summary>
    /// Returning false here also suppresses the re-renders requested by Refresh and by the image
    /// task.
    /// </summary>
    protected override bool ShouldRender()
    {
        if(IsDisposed)
        {
            return false;
        }

        if(!ParentParametersIsSet)
        {
            return false;
        }

        return base.ShouldRender();
    }

    protected override void OnInitialized()
    {
        // Default layout is a 600x600 box with the image taking 75% of the height, or 600x500 with
        // 90% when the description is hidden. This runs once per instance, so later changes of
        // HideDescriptionPart are not reflected.
        ViewBoxHeight = HideDescriptionPart ? 500 : 600;
        ViewBoxSize = $"0 0 600 {ViewBoxHeight}";
        ImagePercentHeight = HideDescriptionPart ? 90 : 75;
        base.OnInitialized();
    }

    /// <summary>
    /// Defaults to true. While it is false, rendering and image loading are skipped, but
    /// OnParametersSet still updates Price and the promoted layout.
    /// </summary>
    [Parameter]
    public bool ParentParametersIsSet { get; set; } = true;

    protected override async Task OnParametersSetAsync()
    {
        if(IsDisposed)
        {
            return;
        }

        // No image is requested while the session's base page is redirecting.
        if(SessionService.ReferenceBasePage?.IsRedirecting ?? false)
        {
            return;
        }

        if(ParentParametersIsSet)
        {
            // Fire-and-forget: the link is fetched off the render path, and InvokeAsync marshals
            // StateHasChanged back to the renderer's context. Each parameter update starts a new
            // fetch.
            _ = Task.Run(async () =>
            {
                if(IsDisposed)
                {
                    return;
                }

                ImageUri = await SessionService.GetLinkAsync(Product.Image, ResourceSize.File512, true);
                await InvokeAsync(StateHasChanged);
            });
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Converts a percentage to viewBox units, truncated to int: widths scale against 600, heights
    /// against ViewBoxHeight; e.g. 75 with height 600 gives 450.
    /// </summary>
    private int CalculatePercent(int percent, bool width) => (int)(width ? percent / 100.0 * 600 : percent / 100.0 * ViewBoxHeight);

    protected override void OnParametersSet()
    {
        if(IsDisposed)
        {
            return;
        }

        // The promoted view replaces the default layout with a 350x470 box and an image band of
        // 50%.
        if(IsPromotedView)
        {
            ViewBoxSize = "0 0 350 470";
            ViewBoxHeight = 470;
            ImagePercentHeight = 50;
        }

        // Price includes the options surcharge and is what the price tag shows.
        Price = Product.MinimalPrice + OptionsPriceSum;

        base.OnParametersSet();
    }

    public void Dispose()
    {
        IsDisposed = true;
    }

    public void Refresh()
    {
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ptl-productsvgpresenter");
        // Clicks anywhere on the tile are forwarded to the parent's OnClick callback.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddAttribute(3, "style", "position: relative");
        builder.AddAttribute(4, CssScope);
        {
            builder.OpenElement(5, "svg");
            builder.AddAttribute(6, "width", "100%");
            builder.AddAttribute(7, "height", "100%");
            builder.AddAttribute(8, "viewBox", ViewBoxSize);
            builder.AddAttribute(9, "preserveAspectRatio", "xMinYMid meet");
            builder.AddAttribute(10, "xmlns", "http://www.w3.org/2000/svg");
            builder.AddAttribute(11, "xmlns:xlink", "http://www.w3.org/1999/xlink");
            builder.AddAttribute(12, CssScope);

            if(Product.Image != null)
            {
                RenderImage(builder);
            }

            if(!HideDescriptionPart)
            {
                RenderDescription(builder);
            }

            builder.CloseElement();

            if(!HidePricePart)
            {
                RenderPriceTag(builder);
            }
        }

        builder.CloseElement();
    }

    private void RenderImage(RenderTreeBuilder builder)
    {
        // Example with ViewBoxHeight 600, image band 75% and a size modifier of 10: offset is
        // 2+5=7, so x and y are 42, width is 86% of 600=516 and height is 61% of 600=366. With the
        // modifier ignored, the image is 576x426 at 12,12.
        var sizeReduction = IgnoreSizeReduced ? 0 : Product.PresenterSizeModifier;
        var offset = 2 + sizeReduction / 2;

        builder.OpenElement(13, "image");
        builder.AddAttribute(14, "width", CalculatePercent(96 - sizeReduction, true) + "px");
        builder.AddAttribute(15, "height", CalculatePercent(ImagePercentHeight - 2 - 2 - sizeReduction, false) + "px");
        builder.AddAttribute(16, "x", CalculatePercent(offset, true) + "px");
        builder.AddAttribute(17, "y", CalculatePercent(offset, false) + "px");
        builder.AddAttribute(18, "href", ShowQuickPreview ? QuickPreviewImageUri : ImageUri);
        builder.AddAttribute(19, CssScope);
        builder.CloseElement();
    }

    private void RenderDescription(RenderTreeBuilder builder)
    {
        // The variant view prefers the variant name when it has visible text, and drops the
        // description line below the title.
        var title = IsVariantView && !string.IsNullOrWhiteSpace(Product.VariantName)
                        ? Product.VariantName
                        : Product.ShortNameInCategory;

        // Placed directly below the image band: it starts at ImagePercentHeight of the height and
        // fills the remaining percentage.
        builder.OpenElement(20, "foreignObject");
        builder.AddAttribute(21, "width", CalculatePercent(97, true) + "px");
        builder.AddAttribute(22, "height", CalculatePercent(100 - ImagePercentHeight, false) + "px");
        builder.AddAttribute(23, "x", CalculatePercent(3, true) + "px");
        builder.AddAttribute(24, "y", CalculatePercent(ImagePercentHeight, false) + "px");
        builder.AddAttribute(25, CssScope);

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "d-flex flex-column ptl-product");
        builder.AddAttribute(28, CssScope);

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "ptl-productTitle");
        builder.AddAttribute(31, CssScope);

        builder.OpenElement(32, "span");
        builder.AddAttribute(33, CssScope);
        // MarkupString makes the title render as HTML rather than as escaped text.
        builder.AddContent(34, (MarkupString)title);
        builder.CloseElement();

        if(!IsVariantView)
        {
            builder.OpenElement(35, "span");
            builder.AddAttribute(36, "class", "ptl-productDescription");
            builder.AddAttribute(37, CssScope);
            builder.AddContent(38, Product.Description);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Default and Promo keep the promo caption, and Regular yields an empty string. The other
    /// listed types map to their own localized caption, and an unlisted enum value throws.
    /// </summary>
    private string GetPromoText()
    {
        var promoText = Lng.ComponentsApp.TileComponent.Promo;

        switch(Product.PriceTagIconType)
        {
            case PriceTagIconType.Default:
            case PriceTagIconType.Promo:
                break;
            case PriceTagIconType.Regular:
                promoText = string.Empty;
                break;
            case PriceTagIconType.New:
                promoText = Lng.ComponentsApp.TileComponent.New;
                break;
            case PriceTagIconType.Hot:
                promoText = Lng.ComponentsApp.TileComponent.Hot;
                break;
            case PriceTagIconType.Bestseller:
                promoText = Lng.ComponentsApp.TileComponent.Bestseller;
                break;
            case PriceTagIconType.Xmas:
                promoText = Lng.ComponentsApp.TileComponent.Xmas;
                break;
            case PriceTagIconType.Eastern:
                promoText = Lng.ComponentsApp.TileComponent.Eastern;
                break;
            case PriceTagIconType.Vday:
                promoText = Lng.ComponentsApp.TileComponent.Vday;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return promoText;
    }

    private void RenderPriceTag(RenderTreeBuilder builder)
    {
        var promoText = GetPromoText();
        var iconType = Product.PriceTagIconType;
        // Default with ShowDiscountInfo gives icon Promo and showPromo true; Default without it
        // gives Regular and false. Regular gives Regular and false, while New, Hot and the other
        // specific types keep their icon and show it.
        var icon = iconType == PriceTagIconType.Default
                       ? (Product.ShowDiscountInfo ? PriceTagIconType.Promo : PriceTagIconType.Regular)
                       : iconType;
        var showPromo = (Product.ShowDiscountInfo && iconType == PriceTagIconType.Default)
                        || (iconType != PriceTagIconType.Default && iconType != PriceTagIconType.Regular);

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "ptl-price");
        // The tag sits 18% from the bottom when the description block is shown, and 6% when it is
        // hidden.
        builder.AddAttribute(41, "style", $"width: 32%; height: auto; right: 5%; bottom: {(HideDescriptionPart ? 6 : 18)}%;");
        builder.AddAttribute(42, CssScope);

        builder.OpenComponent<PriceTile>(43);
        builder.AddComponentParameter(44, "FromText", Product.ShowFromLabel ? Lng.ComponentsApp.TileComponent.PriceFrom : "");
        builder.AddComponentParameter(45, "PromoText", promoText);
        builder.AddComponentParameter(46, "Currency", CurrencySymbol);
        builder.AddComponentParameter(47, "Price", Price);
        builder.AddComponentParameter(48, "Icon", icon);
        builder.AddComponentParameter(49, "ShowPromo", showPromo);
        builder.CloseComponent();

        builder.CloseElement();
    }
}

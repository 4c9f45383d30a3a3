/*
 * Renders a product's tiered price table: a header row, then one row per entry of Product.Prices,
 * with every amount raised by the sum of the enabled options' selected-item prices.
 * OnParametersSet computes that surcharge from ProductOptions when it is given, otherwise from the
 * product's own options, and GetPrice/FormatPrice apply it to each displayed amount. The lowest
 * price of the last 30 days is fetched from the session service at initialisation. When that price
 * exists, it adds a footnote line and a '*' marker on the first promotional row. Localised
 * captions arrive as string parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Components;

public class ProductPricesPresenter : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to each rendered element so that CSS-isolation selectors built on
    /// this id match it.
    /// </summary>
    private const string CssScope = "b-swlcm5y5ir";

    #region Parameters
    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string TabQuantity { get; set; }

    [Parameter]
    public string TabPrice { get; set; }

    [Parameter]
    public string AdditionalBottomInfo { get; set; }

    [Parameter]
    public string PricePerPiece { get; set; }

    [Parameter]
    public string PricePieces { get; set; }

    [Parameter]
    public string PriceMore { get; set; }

    [Parameter]
    public MpkProduct Product { get; set; }

    [Parameter]
    public List<Option> ProductOptions { get; set; }

    [Inject]
    public LorlaRa.Client.Services.SessionService SessionService { get; set; }

    #endregion

    /// <summary>
    /// Surcharge added to every tier price. It starts at 0 and keeps its previous value when
    /// ProductOptions is null and Product.Options is null or empty. After a failed computation it
    /// is -1.
    /// </summary>
    private decimal OptionsPrice { get; set; }

    /// <summary>
    /// Null when the session service has no 30-day minimum; null hides both the footnote and the
    /// '*' marker on the first row.
    /// </summary>
    private decimal? MinimalPriceFrom30Days { get; set; }

    protected override void OnInitialized()
    {
        // Read only once per component instance, so a later change of the Product parameter does
        // not refresh it; Product must already be set here.
        MinimalPriceFrom30Days = SessionService.GetMpkProductMinPriceFrom30Days(Product.Id, Product.Version);
        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        try
        {
            // A passed ProductOptions list takes precedence over Product.Options; e.g. two enabled
            // options with selected prices 5 and 7.50 give a surcharge of 12.50.
            if (ProductOptions == null)
            {
                if (Product.Options?.Count > 0)
                {
                    OptionsPrice = Product.Options
                                       .Where(x => x.Enabled)
                                       .Select(x => x.SelectedItem)
                                       ?.Sum(x => x.Price) ?? 0;
                }
            }
            else
            {
                OptionsPrice = ProductOptions
                               .Where(x => x.Enabled)
                               .Select(x => x.SelectedItem)
                               ?.Sum(x => x.Price) ?? 0;
            }
        }
        catch (Exception ex)
        {
            // With -1 as the surcharge, GetPrice shows every tier one unit lower. Errors raised
            // while logging are swallowed so rendering still proceeds.
            OptionsPrice = -1;
            try
            {
                var log = new PtMpkLog()
                {
                    Title = $"{nameof(ProductPricesPresenter)}.{nameof(OnParametersSet)}",
                };
                log.SetException(ex);
                SessionService.SendLog(log);
            }
            catch (Exception) {}
        }
    }

    /// <summary>
    /// Used for regular and promotional tier prices alike; e.g. a tier of 10.00 with a surcharge of
    /// 12.50 gives 22.50.
    /// </summary>
    public decimal GetPrice(decimal price) => price + OptionsPrice;

    /// <summary>
    /// Group and decimal separators come from the current culture; e.g. 1234.5 becomes 1,234.50
    /// followed by a space and the shop's currency symbol.
    /// </summary>
    private string FormatPrice(decimal price) => GetPrice(price).ToString("#,##0.00 " + SessionService.Shop.CurrencySymbol);

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff matches the same frames on every
    /// render. The header uses 16-30, each price row reuses 31-53 inside the loop, and the footnote
    /// continues from 54.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-product-prices-presenter " + Class);
        builder.AddAttribute(2, CssScope);
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "ptl-product-prices-presenter-title");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "ptl-product-prices-presenter-title-text");
            builder.AddAttribute(8, CssScope);
            builder.AddContent(9, Title);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(10, "\r\n    ");

            builder.OpenElement(11, "table");
            builder.AddAttribute(12, "class", "table table-sm ptl-product-prices-presenter-priceTable");
            builder.AddAttribute(13, CssScope);
            builder.OpenElement(14, "tbody");
            builder.AddAttribute(15, CssScope);

            RenderHeaderRow(builder);

            for (var index = 0; index < Product.Prices.Count; index++)
            {
                RenderPriceRow(builder, index);
            }

            builder.CloseElement();
            builder.CloseElement();

            // The footnote shows the 30-day minimum without the options surcharge. Its leading '*'
            // pairs with the marker added to the first promotional row.
            if (MinimalPriceFrom30Days.HasValue)
            {
                var lowestPriceText = string.Format(SessionService.Lng.CommonApp.MinimalPriceFrom30Days,
                                                    MinimalPriceFrom30Days.Value.ToCurrency(SessionService.Shop.CurrencySymbol));

                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "d-flex align-items-center justify-content-end");
                builder.AddAttribute(56, CssScope);
                builder.OpenElement(57, "span");
                builder.AddAttribute(58, "class", "ptl-product-prices-presenter-lowest-price");
                builder.AddAttribute(59, "style", "text-align: end;");
                builder.AddAttribute(60, CssScope);
                builder.AddContent(61, "*" + lowestPriceText);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(62, "span");
            builder.AddAttribute(63, "class", "ptl-product-prices-presenter-bottom-info");
            builder.AddAttribute(64, CssScope);
            builder.AddContent(65, AdditionalBottomInfo);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderHeaderRow(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "tr");
        builder.AddAttribute(17, CssScope);

        builder.OpenElement(18, "th");
        builder.AddAttribute(19, "class", "ptl-product-prices-presenter-table");
        builder.AddAttribute(20, "scope", "col");
        builder.AddAttribute(21, "style", "text-align: start;");
        builder.AddAttribute(22, CssScope);
        builder.AddContent(23, TabQuantity);
        builder.CloseElement();

        builder.AddMarkupContent(24, $"\r\n            <th class=\"ptl-product-prices-presenter-table\" scope=\"col\" style=\"text-align: center\" {CssScope}></th>\r\n            ");

        builder.OpenElement(25, "th");
        builder.AddAttribute(26, "class", "ptl-product-prices-presenter-table");
        builder.AddAttribute(27, "scope", "col");
        builder.AddAttribute(28, "style", "text-align: end; padding-right: 10px;");
        builder.AddAttribute(29, CssScope);
        builder.AddContent(30, TabPrice);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderPriceRow(RenderTreeBuilder builder, int index)
    {
        var tier = Product.Prices[index];
        // The next tier's start quantity bounds this tier's range; the last tier has no next tier.
        var nextTier = index < Product.Prices.Count - 1 ? Product.Prices[index + 1] : null;
        var isPromotional = tier.PromotionalPrice > 0;
        var color = isPromotional ? "color: red;" : "color: black;";

        string quantityText;
        // Example with start quantities 1, 10, 11, 50: rows read '1 - 9', then '10' plus
        // PricePieces (its range would hold a single value), then '11 - 49', then PriceMore
        // formatted with 50.
        if (nextTier is null)
        {
            quantityText = string.Format(PriceMore, tier.StartQuantity) ?? "";
        }
        else if (nextTier.StartQuantity - 1 > tier.StartQuantity)
        {
            quantityText = $"{tier.StartQuantity} - {nextTier.StartQuantity - 1}";
        }
        else
        {
            quantityText = $"{tier.StartQuantity} {(tier.StartQuantity == 1 ? PricePerPiece : PricePieces)}";
        }

        builder.OpenElement(31, "tr");
        builder.AddAttribute(32, CssScope);

        builder.OpenElement(33, "th");
        builder.AddAttribute(34, "style", "text-align: start; " + color);
        builder.AddAttribute(35, CssScope);
        builder.AddContent(36, quantityText);
        builder.CloseElement();

        // Promotional rows show the regular price struck through in the middle column and the
        // promotional price in red on the right; other rows leave the middle cell empty.
        if (isPromotional)
        {
            // The '*' is added only on the first row, tying it to the 30-day footnote below the
            // table.
            var regularPrice = FormatPrice(tier.Price) + (MinimalPriceFrom30Days.HasValue && index == 0 ? "*" : "");

            builder.OpenElement(45, "th");
            builder.AddAttribute(46, "style", "text-align: center; text-decoration: line-through; color: lightgrey");
            builder.AddAttribute(47, CssScope);
            builder.AddContent(48, regularPrice);
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(49, $"<th {CssScope}></th>");
        }

        builder.OpenElement(50, "th");
        builder.AddAttribute(51, "style", "text-align: end; padding-right: 10px; " + color);
        builder.AddAttribute(52, CssScope);
        builder.AddContent(53, isPromotional ? FormatPrice(tier.PromotionalPrice.Value) : FormatPrice(tier.Price));
        builder.CloseElement();

        builder.CloseElement();
    }
}

/*
 * Renders a PriceTag with this tile's price, currency, icon and texts. Before each render it
 * normalises the optional texts from the Show flags and fills a blank promo with a localized
 * default taken from the session's language service.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Components;

public class PriceTile : ComponentBase
{

    [Inject]
    public SessionService SessionService { get; set; }

    /// <summary>
    /// Resolved through SessionService on every access, so the current session language is used.
    /// </summary>
    private LngService Lng => SessionService.Lng;

    private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon => SessionService.LngCommon;

    [Parameter]
    public PriceTagIconType Icon { get; set; } = PriceTagIconType.BestOffer;

    [Parameter]
    public string PromoText { get; set; }

    [Parameter]
    public string PromoTextColor { get; set; } = "white";

    [Parameter]
    public string FromText { get; set; }

    [Parameter]
    public string Currency { get; set; }

    [Parameter]
    public decimal Price { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Style { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public bool ShowFromText { get; set; } = true;
    [Parameter] public bool ShowPromo { get; set; } = false;

    /// <summary>
    /// The flags override the text parameters: ShowFromText false blanks FromText, and ShowPromo
    /// false blanks PromoText whatever the parent passed. With ShowPromo true and PromoText "  ",
    /// the whitespace check substitutes the localized promo label. This runs on every parameter
    /// set, so the parent's values are re-applied first each time.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (!ShowFromText)
            FromText = string.Empty;

        if (!ShowPromo)
            PromoText = string.Empty;
        else if (string.IsNullOrWhiteSpace(PromoText))
            PromoText = Lng.ComponentsApp.TileComponent.Promo;

        base.OnParametersSet();
    }

    /// <summary>
    /// Class and Style are not passed to PriceTag, so they have no effect on the output.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PriceTag>(0);
        builder.AddComponentParameter(1, "Icon", Icon);
        builder.AddComponentParameter(2, "PromoText", PromoText);
        builder.AddComponentParameter(3, "PromoTextColor", PromoTextColor);
        builder.AddComponentParameter(4, "FromText", FromText);
        builder.AddComponentParameter(5, "Currency", Currency);
        builder.AddComponentParameter(6, "Price", Price);
        builder.AddComponentParameter(7, "Visible", Visible);
        builder.CloseComponent();
    }
}

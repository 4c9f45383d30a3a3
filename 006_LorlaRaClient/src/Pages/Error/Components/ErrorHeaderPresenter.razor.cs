/*
 * Renders the top bar of the error pages and chooses a shop header or a brand header from what
 * SessionService holds when it renders. BuildRenderTree opens five outer layout elements and
 * closes them after one builder fills the inner part, so each builder must leave its own elements
 * balanced. The shop header shows a logo through AddLogo, a display name and an optional status
 * badge. The brand header shows a fixed logo picked by brand. Sequence numbers never repeat across
 * the three builders because all of them write into one render tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Error.Components;

public class ErrorHeaderPresenter : ComponentBase
{
    #region Inject

    /// <summary>
    /// Do serviço de Sessão, usado para guardar os dados transientes durante a sessão
    /// </summary>
    [Inject]
    public SessionService SessionService { get; set; } = default!;
    /// <summary>
    /// Both are read through SessionService on every access, so they follow whatever services the
    /// session holds at render time.
    /// </summary>
    private LngService Lng => SessionService.Lng;
    private LngCommonService LngCommon => SessionService.LngCommon;

    /// <summary>
    /// Do serviço que trata do Browser
    /// </summary>
    // ReSharper disable once UnassignedGetOnlyAutoProperty
    // ReSharper disable once MemberCanBePrivate.Global
    [Inject] protected BrowserHelperService BrowserHelperService { get; set; } = default!;

    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "d-flex w-100  ptg-header");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container-fluid container-md");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col-12 ptl-col");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex align-items-center ptl-header-content");

        // The choice is made on each render, so BuildShopHeader runs only while Shop is non-null
        // and can use it without a check.
        if (SessionService.Shop != null)
            BuildShopHeader(builder);
        else
            BuildBrandHeader(builder);

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Reads the shop and sales channel once, then opens three nested divs and a span that are
    /// closed together at the end. Each child inside them is closed within its own branch.
    /// </summary>
    private void BuildShopHeader(RenderTreeBuilder builder)
    {
        var shop = SessionService.Shop;
        var salesChannel = SessionService.SalesChannel;

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex flex-row align-items-center justify-content-between w-100 h-100");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-flex flex-row align-items-center h-100");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-flex flex-row align-items-center h-100 ptl-logo-and-text");
        builder.AddAttribute(16, "style", "overflow: hidden; pointer-events: none !important;");

        // The channel icon is used only when the channel exists, its icon is enabled and present,
        // and its ResourceUId is not empty. Otherwise the shop logo shows. The two shop-logo
        // branches use sequence 20 and 23, so the diff treats them as separate locations. Each
        // call takes three numbers, which is why the branches are spaced three apart.
        if (salesChannel != null && salesChannel.IconEnable && salesChannel.Icon != null && salesChannel.Icon.ResourceUId != Guid.Empty)
            AddLogo(builder, 17, salesChannel.Icon);
        else if (salesChannel != null)
            AddLogo(builder, 20, shop.Logo);
        else
            AddLogo(builder, 23, shop.Logo);

        builder.OpenElement(26, "span");
        builder.AddAttribute(27, "class", "ptl-text-shop");

        // Shows the channel's external name only when a channel exists and the reference page has
        // a SalesChannelFriendlyId. A null ReferenceBasePage makes the ?. chain null, which fails
        // == true and falls back to the shop name.
        if (salesChannel != null && SessionService.ReferenceBasePage?.SalesChannelFriendlyId.HasValue == true)
        {
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "ptl-text-shop-value");
            builder.AddContent(30, salesChannel.ExternalName);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(31, "span");
            builder.AddAttribute(32, "class", "ptl-text-shop-value");
            builder.AddContent(33, shop.ShopName);
            builder.CloseElement();
        }

        // The badge text starts as the visibility display name, and then preview, demo and test
        // override it in that order. For example, a preview shop on a Demo subscription gets
        // "Preview" with suffix -preview.
        string badgeText = LngCommon.Enums.ShopVisibilityDisplay[shop.ShopVisibility];
        string badgeSuffix = "-normal";

        if (shop.IsPreview)
        {
            badgeText = "Preview";
            badgeSuffix = "-preview";
        }
        else if (SessionService.Subscription != null && SessionService.Subscription.Kind == PtSubscriptionKind.Demo)
        {
            badgeText = LngCommon.Enums.PtSubscriptionKindDisplay[PtSubscriptionKind.Demo];
            badgeSuffix = "-demo";
        }
        else if (SessionService.Subscription != null && SessionService.Subscription.Kind == PtSubscriptionKind.Test)
        {
            badgeText = LngCommon.Enums.PtSubscriptionKindDisplay[PtSubscriptionKind.Test];
            badgeSuffix = "-test";
        }

        // The badge renders only when an override changed the suffix. The suffix is appended to
        // form the second class, for example ptl-shop-info-test.
        if (!badgeSuffix.Equals("-normal"))
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "ptl-shop-info ptl-shop-info" + badgeSuffix);
            builder.OpenComponent<RadzenBadge>(36);
            builder.AddComponentParameter(37, "Text", badgeText);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes, innermost first, the name span, the logo-and-text div and the two outer divs
        // opened at the start of this method.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Adds a ResourceImage with the given link and the ptl-logo-shop wrapper class. It uses
    /// sequence, sequence+1 and sequence+2, so callers must space their values at least three
    /// apart.
    /// </summary>
    private static void AddLogo(RenderTreeBuilder builder, int sequence, ResourceLink resourceLink)
    {
        builder.OpenComponent<ResourceImage>(sequence);
        builder.AddComponentParameter(sequence + 1, "ResourceLink", resourceLink);
        builder.AddComponentParameter(sequence + 2, "ClassDiv", "ptl-logo-shop");
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs when the session has no shop. Any brand other than the two named ones gets the default
    /// logo, and each branch keeps its own sequence number.
    /// </summary>
    private void BuildBrandHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "d-flex flex-row align-items-center justify-content-between w-100 h-100");

        if (SessionService.Brand == MpkBrand.Lanralin)
            builder.AddMarkupContent(40, "<img class=\"ptg-image-mpk\" src=\"images/logos/lanralin/Lanralin_LOGO_404040.svg\">");
        else if (SessionService.Brand == MpkBrand.Talrenia)
            builder.AddMarkupContent(41, "<img class=\"ptg-image-mpk\" src=\"images/logos/talrenia/Talrenia_LOGO_404040.svg\">");
        else
            builder.AddMarkupContent(42, "<img class=\"ptg-image-mpk\" src=\"images/logos/mpk/MPK_3.0_Logo_horizontal_404040.svg\">");

        builder.CloseElement();
    }
}

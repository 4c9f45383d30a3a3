/*
 * Renders one selectable sales-channel row of a shop list as a Blazor component whose render tree
 * is built by hand. Parameters come in through OnParametersSetAsync, which sets the isAnyInfo flag
 * and the RenderAllowed flag. BuildRenderTree reads both flags to emit two sibling layouts from
 * the same item. The info badges in both layouts go through the shared RenderInfoItem helper.
 * Clicking either layout invokes the parent's OnClick callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Shared.Helpers;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;


namespace LorlaRa.Client.Pages.Main.Components;


/// <summary>
/// Expects SalesChannelSelectListItem to be set with a non-null SalesChannel and Shop before the
/// first render, because both lifecycle methods and BuildRenderTree dereference them without
/// checks.
/// </summary>
public class SalesChannelItemPresenter : ComponentBase
{

    [Inject]
    public SessionService SessionService { get; set; } = null!;

    /// <summary>
    /// Null-forgiving access, so SessionService.Lng must already be loaded when this component
    /// renders, or every text lookup throws.
    /// </summary>
    private Client.Services.LngService Lng => SessionService.Lng!;

    private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon => SessionService.LngCommon!;

    [Parameter]
    public SalesChannelSelectListItem SalesChannelSelectListItem { get; set; } = null!;

    [Parameter]
    public EventCallback OnClick { get; set; }

    /// <summary>
    /// True when the channel has open-hour text, store pickup or a minimal shipping cost;
    /// parcel-point and online-payment badges are only drawn when one of these three also holds.
    /// </summary>
    bool isAnyInfo;
    /// <summary>
    /// While false, the logo banner column renders empty; it is set per shop/channel identity in
    /// OnParametersSetAsync.
    /// </summary>
    bool RenderAllowed;
    /// <summary>
    /// Last shop/channel key seen, used to detect that this instance is now showing a different
    /// entry; null before the first parameter set.
    /// </summary>
    string? oldHtmlUid;

    /// <summary>
    /// Runs after every parameter update, so isAnyInfo is recomputed here as well as in
    /// OnInitializedAsync.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        this.isAnyInfo = !string.IsNullOrEmpty(SalesChannelSelectListItem.SalesChannel.OpenHourDescription) || SalesChannelSelectListItem.CanStorePickup || SalesChannelSelectListItem.MinimalShippingCost != null;
        // Key combining shop number and channel FriendlyId, e.g. shop 12 with channel "a1" gives
        // "12-a1".
        var htmlUid = $"{SalesChannelSelectListItem.Shop!.ShopNumber}-{SalesChannelSelectListItem.SalesChannel.FriendlyId}";

        // The first call always differs because oldHtmlUid starts as null, so the banner is
        // withheld at least once per instance.
        RenderAllowed = htmlUid == oldHtmlUid;

        if (!RenderAllowed)
        {
            oldHtmlUid = htmlUid;

            // Renders once with the banner omitted, which removes any existing
            // SvgLogoBannerPresenter from the tree so the next render creates a fresh instance
            // instead of updating the old one with new parameters.
            await InvokeAsync(StateHasChanged);
            // The short delay yields so the banner-less render can be applied before the banner is
            // added back.
            await Task.Delay(2);
            RenderAllowed = true;
            await InvokeAsync(StateHasChanged);
        }
        base.OnParametersSetAsync();
    }

    /// <summary>
    /// Runs before the first OnParametersSetAsync, so isAnyInfo is already correct if a render
    /// happens in between.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        this.isAnyInfo = !string.IsNullOrEmpty(SalesChannelSelectListItem.SalesChannel.OpenHourDescription) || SalesChannelSelectListItem.CanStorePickup || SalesChannelSelectListItem.MinimalShippingCost != null;

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Uses the session's selected culture, so the decimal separator follows the user's language.
    /// </summary>
    private string FormatDistance()
    {
        // Distances of 10 km or more are rounded to whole kilometres, smaller ones keep one
        // decimal, e.g. 12.34 gives "12km" and 3.46 gives "3.5km".
        var format = SalesChannelSelectListItem.DistanceKm >= 10 ? "{0:0}km" : "{0:0.0}km";
        return string.Format(Lng.SelectedCulture, format, SalesChannelSelectListItem.DistanceKm);
    }

    /// <summary>
    /// Emits one icon-plus-text badge; the caller supplies a sequence number unique within
    /// BuildRenderTree, and the text is a render fragment so callers choose plain or markup
    /// content.
    /// </summary>
    private static void RenderInfoItem(RenderTreeBuilder builder, int sequence, string cssClass, PtMaterialIcons icon, string iconClass, string textClass, RenderFragment content, string? style = null)
    {
        // The region gives the inner elements their own sequence space, so the fixed numbers 0 to
        // 8 can be reused by every call without clashing in the diff.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        // Sequence 2 is simply skipped when there is no style, which the diff allows because
        // numbers only need to increase.
        if (style != null)
            builder.AddAttribute(2, "style", style);
        builder.OpenComponent<PtIcon>(3);
        builder.AddComponentParameter(4, "Src", icon);
        builder.AddComponentParameter(5, "Class", iconClass);
        builder.CloseComponent();
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", textClass);
        builder.AddContent(8, content);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Produces the distance badge that the d-md-none class shows only below the md breakpoint; the
    /// wider-screen distance is rendered separately inside BuildRenderTree.
    /// </summary>
    private void RenderMobileDistance(RenderTreeBuilder builder, int sequence)
    {
        RenderInfoItem(builder, sequence, "d-flex flex-row ptl-info-item align-items-center d-block d-md-none", PtMaterialIcons.LocationOn, "ptl-icon-position", "ptl-text-position", b => b.AddContent(0, FormatDistance()));
    }

    /// <summary>
    /// Sequence numbers are hardcoded and stay fixed for each position, including inside
    /// conditional branches, so the diff can match elements across renders; adding an element needs
    /// a new unused number, not a renumbering.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var item = SalesChannelSelectListItem;
        var channel = item.SalesChannel;
        // Brand decides which banner dimensions are passed to the logo banner.
        var isTalrenia = SessionService.Brand == MpkBrand.Talrenia;

        // Main layout
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", channel.Uid);
        builder.AddAttribute(2, "class", "d-flex flex-row justify-content-between ptl-shop-item-presenter");
        // Wraps the parameterless OnClick so the whole row is clickable; the same wrapping is
        // repeated on the second layout.
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-row w-100");
        builder.AddAttribute(6, "style", "margin-top: -0.5px; margin-bottom: -0.5px;");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "container-fluid ptl-container-fluid");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row ptl-row");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "col-5 col-sm-4 col-md-4 col-lg-4 col-xxl-3 ptl-col");
        // Skipped during the first of the two renders triggered in OnParametersSetAsync, leaving
        // the column div empty.
        if (RenderAllowed)
        {
            builder.OpenComponent<SvgLogoBannerPresenter>(13);
            builder.AddComponentParameter(14, "Logo", item.DisplayIconLink);
            builder.AddComponentParameter(15, "BackgroundLink", item.DisplayBackgroundLink);
            builder.AddComponentParameter(16, "BannerSvgWidth", isTalrenia ? BannerHelper.TalreniaShopBannerSvgWidth : BannerHelper.DefaultShopBannerSvgWidth);
            builder.AddComponentParameter(17, "BannerSvgHeight", isTalrenia ? BannerHelper.TalreniaShopBannerSvgHeight : BannerHelper.DefaultShopBannerSvgHeight);
            builder.AddComponentParameter(18, "LogoBackgroundBrightness", item.Shop!.LogoBackgroundBrightness);
            // An enabled icon wins; otherwise Internet channels get the Internet logo type and
            // every other location type gets Location.
            builder.AddComponentParameter(19, "LogoType", channel.IconEnable
                ? SvgLogoBannerPresenter.LogoTypes.Logo
                : channel.LocationType == LocationType.Internet
                    ? SvgLogoBannerPresenter.LogoTypes.Internet
                    : SvgLogoBannerPresenter.LogoTypes.Location);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-7 col-sm-8 col-md-8 col-lg-8 col-xxl-9 ptl-col ptl-col-right");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "d-flex flex-row ptl-right-side");

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "d-flex flex-column justify-content-between ptl-content");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "d-flex flex-column ");
        builder.OpenElement(28, "span");
        builder.AddAttribute(29, "class", "ptl-text-name");
        builder.AddContent(30, channel.InternalName(Lng.CommonApp.ShopLocationInternet));
        builder.CloseElement();
        builder.OpenElement(31, "span");
        builder.AddAttribute(32, "class", "ptl-text-description");
        // Cast to MarkupString, so the description is inserted as raw HTML rather than encoded
        // text.
        builder.AddContent(33, (MarkupString)channel.Description);
        builder.CloseElement();
        builder.CloseElement();

        // Badge texts in this layout come from the ShopServer resources, while the second layout
        // uses MainApp PageHome texts.
        if (isAnyInfo)
        {
            var texts = Lng.ShopServer.ShopSearchItemPresenter;

            builder.OpenElement(34, "div");
            // This badge row is hidden below the sm breakpoint by its classes.
            builder.AddAttribute(35, "class", "d-none d-sm-flex flex-row flex-wrap ptl-info");
            if (!string.IsNullOrEmpty(channel.OpenHourDescription))
                RenderInfoItem(builder, 36, "d-flex flex-row justify-content-start w-100 ptl-info-item", PtMaterialIcons.Schedule, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, channel.OpenHourDescription));
            if (item.CanStorePickup)
                RenderInfoItem(builder, 37, "d-flex flex-row ptl-info-item", PtMaterialIcons.Storefront, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.PickUp));
            if (item.CanParcelPointPickup)
                RenderInfoItem(builder, 38, "d-flex flex-row ptl-info-item", PtMaterialIcons.Inventory, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.ParcelPoint));
            if (item.MinimalShippingCost.HasValue)
                RenderInfoItem(builder, 39, "d-flex flex-row ptl-info-item", PtMaterialIcons.LocalShipping, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.Shipping));
            if (item.CanOnlinePayment)
                RenderInfoItem(builder, 40, "d-flex flex-row ptl-info-item", PtMaterialIcons.CreditCard, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.OnlinePayment));
            // Placed inside the badge row, so it is only present from sm upward and, via
            // d-md-none, disappears again from md upward.
            if (item.DistanceKm.HasValue)
                RenderMobileDistance(builder, 41);
            builder.CloseElement();

            // Second copy outside the hidden badge row covers the smallest screens; both copies
            // exist only when isAnyInfo is true, so a channel with a distance but no other info
            // shows no mobile distance.
            if (item.DistanceKm.HasValue)
                RenderMobileDistance(builder, 42);
        }
        builder.CloseElement();

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "d-flex flex-row align-items-center");
        // Counterpart of the mobile distance, shown from md upward beside the chevron regardless
        // of isAnyInfo.
        if (item.DistanceKm.HasValue)
        {
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "d-flex flex-row ptl-info-item align-items-center d-none d-md-block");
            builder.OpenElement(47, "span");
            builder.AddAttribute(48, "class", "ptl-text-position");
            builder.AddContent(49, FormatDistance());
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.OpenComponent<PtIcon>(50);
        builder.AddComponentParameter(51, "Src", PtMaterialIcons.ChevronRight);
        builder.AddComponentParameter(52, "Class", "ptl-icon-next");
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Alternative layout
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "id", channel.Uid);
        // Second layout with the same id and click handler as the first, carrying d-none among its
        // classes.
        builder.AddAttribute(55, "class", "d-none d-flex flex-row justify-content-between align-items-center ptl-sales-channel-item ");
        builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "d-flex flex-column justify-content-between ptl-left-side");

        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "d-flex flex-column");
        builder.OpenElement(61, "span");
        builder.AddAttribute(62, "class", "ptl-text-name");
        builder.AddContent(63, channel.InternalName(Lng.CommonApp.ShopLocationInternet));
        builder.CloseElement();
        builder.OpenElement(64, "span");
        builder.AddAttribute(65, "class", "ptl-text-description");
        builder.AddContent(66, (MarkupString)channel.Description);
        builder.CloseElement();
        builder.CloseElement();

        if (isAnyInfo)
        {
            var texts = Lng.MainApp.PageHome;

            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "d-flex flex-row flex-wrap ptl-info ptl-flex");
            // Unlike the first layout, open hours here are rendered as MarkupString, so any HTML
            // in them is interpreted, and the badge spans the full width.
            if (!string.IsNullOrEmpty(channel.OpenHourDescription))
                RenderInfoItem(builder, 69, "d-flex flex-row justify-content-start align-items-center ptl-info-item", PtMaterialIcons.Schedule, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, (MarkupString)channel.OpenHourDescription), "width: 100%;");
            if (item.CanStorePickup)
                RenderInfoItem(builder, 70, "d-flex flex-row justify-content-start align-items-center ptl-info-item  me-3", PtMaterialIcons.Storefront, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.PickUp));
            if (item.CanParcelPointPickup)
                RenderInfoItem(builder, 71, "d-flex flex-row justify-content-start align-items-center ptl-info-item me-3", PtMaterialIcons.Inventory, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.ParcelPoint));
            if (item.MinimalShippingCost.HasValue)
                RenderInfoItem(builder, 72, "d-flex flex-row justify-content-start align-items-center ptl-info-item me-3", PtMaterialIcons.LocalShipping, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.Shipping));
            if (item.CanOnlinePayment)
                RenderInfoItem(builder, 73, "d-flex flex-row justify-content-start align-items-center ptl-info-item me-3", PtMaterialIcons.CreditCard, "ptl-info-icon", "ptl-info-text", b => b.AddContent(0, texts.OnlinePayment));
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(74, "div");
        builder.AddAttribute(75, "class", "d-flex align-items-center justify-content-end flex-row ptl-right-side");
        // A resource image is used only when the icon is enabled, present and has a non-empty
        // ResourceUId; otherwise a location-type icon is drawn.
        if (channel.IconEnable && channel.Icon is not null && channel.Icon.ResourceUId != Guid.Empty)
        {
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "d-flex align-items-center ptl-resourceimage-div");
            builder.OpenComponent<ResourceImage>(78);
            builder.AddComponentParameter(79, "WithDivContainer", false);
            builder.AddComponentParameter(80, "ResourceLink", channel.Icon);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "d-flex align-items-center justify-content-end ptl-resourceimage-alternative-image");
            // Physical shops and pickup points share the store icon, Internet gets the language
            // icon, and any other location type leaves this div empty.
            if (channel.LocationType == LocationType.PhysicalShop || channel.LocationType == LocationType.PickupPoint)
            {
                builder.OpenComponent<PtIcon>(83);
                builder.AddComponentParameter(84, "Src", PtMaterialIcons.Store);
                builder.AddComponentParameter(85, "Class", "ptl-location-icon");
                builder.CloseComponent();
            }
            else if (channel.LocationType == LocationType.Internet)
            {
                builder.OpenComponent<PtIcon>(86);
                builder.AddComponentParameter(87, "Src", PtMaterialIcons.Language);
                builder.AddComponentParameter(88, "Class", "ptl-location-icon");
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
        // The chevron is rendered in both branches, after the image or fallback icon.
        builder.OpenComponent<PtIcon>(89);
        builder.AddComponentParameter(90, "Src", PtMaterialIcons.ChevronRight);
        builder.AddComponentParameter(91, "Class", "ptl-icon");
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}

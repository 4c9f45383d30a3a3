/*
 * Renders one clickable card for a sales channel in a shop search list, using Blazor's render-tree
 * builder directly. The outer div carries the channel's HtmlUId as its id and raises OnClick when
 * the card is clicked. If the channel has a ShopBanner, the card shows only an SVG banner.
 * Otherwise it shows a logo column and a text column with the shop number, name, description,
 * optional info items and the distance. OnParametersSetAsync clears RenderAllowed whenever the
 * channel identifier changes and sets it again after a short delay, so the banner or logo
 * presenter is dropped from the tree and then rebuilt for each new channel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using LorlaRa.Shared.Interfaces;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.MelnoLia;

#nullable enable

namespace LorlaRa.Client.Pages.Main.Components;

public partial class ShopSearchItemPresenter : ComponentBase
{
    /// <summary>
    /// Gates only the SvgBannerPresenter and SvgLogoBannerPresenter children. While it is false,
    /// the card renders its text layout (or an empty banner card) without the graphic.
    /// </summary>
    private bool RenderAllowed = false;

    /// <summary>
    /// Builds the card on every render. The integer passed to each builder call is a sequence
    /// number that Blazor uses to diff successive renders, so each call site keeps its own fixed,
    /// unique number even inside branches that are skipped.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // The same HtmlUId also appears as the visible shop number, so the element id and the
        // displayed text always match.
        __builder.AddAttribute(1, "id", SalesChannel.HtmlUId);
        __builder.AddAttribute(2, "class", "d-flex flex-row ptl-shop-item-presenter");
        // Because the callback is created with this component as receiver, Blazor re-renders this
        // card after the parent's OnClick handler runs.
        __builder.AddAttribute<MouseEventArgs>(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, OnClick));
        __builder.AddAttribute(4, "b-ifup2g9epd");
        // A banner replaces the whole logo-and-text layout. In that branch no name, description,
        // info items or distance are rendered.
        if (SalesChannel.ShopBanner != null)
        {
            // When RenderAllowed is false here, the outer div is rendered empty, because the
            // banner is the only child of this branch.
            if (RenderAllowed)
            {
                __builder.OpenComponent<LorlaRa.Client.Components.SvgBannerPresenter>(5);
                __builder.AddComponentParameter(6, "BannerSvgWidth", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(this.BannerSvgWidth));
                __builder.AddComponentParameter(7, "BannerSvgHeight", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(this.BannerSvgHeight));
                // The width and height parameters are passed through unchanged from the parent.
                // The same pair also sizes the logo presenter in the other branch.
                __builder.AddComponentParameter(8, "Banner", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.ResourceLink>(this.SalesChannel.ShopBanner));
                __builder.CloseComponent();
            }
        }
        else
        {
            // Layout used when the channel has no banner: a Bootstrap row holding a logo column
            // and a content column.
            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "d-flex flex-row align-items-center w-100");
            __builder.AddAttribute(11, "style", "margin-top: -0.5px; margin-bottom: -0.5px;");
            __builder.AddAttribute(12, "b-ifup2g9epd");
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "container-fluid ptl-container-fluid");
            __builder.AddAttribute(15, "b-ifup2g9epd");
            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "row ptl-row");
            __builder.AddAttribute(18, "b-ifup2g9epd");
            __builder.OpenElement(19, "div");
            // The two column classes always add up to 12 Bootstrap columns at each breakpoint: 5+7
            // below md, 4+8 at md and lg, and 3+9 at xxl.
            __builder.AddAttribute(20, "class", "col-5 col-sm-5 col-md-4 col-lg-4 col-xxl-3 ptl-col");
            __builder.AddAttribute(21, "b-ifup2g9epd");
            if (this.RenderAllowed)
            {
                // The logo presenter receives the icon link, the background link and the
                // brightness value straight from the channel, with no transformation in this
                // component.
                __builder.OpenComponent<SvgLogoBannerPresenter>(22);
                __builder.AddComponentParameter(23, "BannerSvgWidth", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(this.BannerSvgWidth));
                __builder.AddComponentParameter(24, "BannerSvgHeight", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(this.BannerSvgHeight));
                __builder.AddComponentParameter(25, "Logo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.SalesChannel.DisplayIconLink));
                __builder.AddComponentParameter(26, "BackgroundLink", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.SalesChannel.DisplayBackgroundLink));
                __builder.AddComponentParameter(27, "LogoBackgroundBrightness", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this.SalesChannel.LogoBackgroundBrightness));
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(28, "\r\n                    ");
            __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "class", "col-7 col-sm-7 col-md-8 col-lg-8 col-xxl-9 ptl-col ptl-col-right");
            __builder.AddAttribute(31, "b-ifup2g9epd");
            __builder.OpenElement(32, "div");
            __builder.AddAttribute(33, "class", "d-flex flex-row ptl-right-side");
            __builder.AddAttribute(34, "b-ifup2g9epd");
            __builder.OpenElement(35, "div");
            __builder.AddAttribute(36, "class", "d-flex flex-column justify-content-between ptl-content");
            __builder.AddAttribute(37, "b-ifup2g9epd");
            __builder.OpenElement(38, "div");
            __builder.AddAttribute(39, "class", "d-flex flex-column ");
            __builder.AddAttribute(40, "b-ifup2g9epd");
            __builder.OpenElement(41, "div");
            __builder.AddAttribute(42, "class", "d-flex flex-row align-items-center");
            __builder.AddAttribute(43, "b-ifup2g9epd");
            __builder.OpenElement(44, "span");
            __builder.AddAttribute(45, "class", "ptl-text-shopnumber");
            __builder.AddAttribute(46, "b-ifup2g9epd");
            // The shop number is shown by prefixing the identifier with a hash sign, so an id of
            // 1234 is displayed as "#1234".
            __builder.AddContent(47, "#" + SalesChannel.HtmlUId);
            __builder.CloseElement();
            // The PRO badge sits beside the shop number only for channels whose Edition equals
            // MpkEdition.Pro. Every other edition renders the number alone.
            if (SalesChannel.Edition == MpkEdition.Pro)
            {
                __builder.AddMarkupContent(48, "<div class=\"ptl-mark-pro\" b-ifup2g9epd><span b-ifup2g9epd>PRO</span></div>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(49, "\r\n                                    ");
            __builder.OpenElement(50, "span");
            __builder.AddAttribute(51, "class", "ptl-text-name");
            __builder.AddAttribute(52, "b-ifup2g9epd");
            __builder.AddContent(53, SalesChannel.SearchName);
            __builder.CloseElement();
            __builder.AddMarkupContent(54, "\r\n                                    ");
            __builder.OpenElement(55, "span");
            __builder.AddAttribute(56, "class", "ptl-text-description");
            __builder.AddAttribute(57, "b-ifup2g9epd");
            __builder.AddContent(58, SalesChannel.SearchDescription);
            __builder.CloseElement();
            __builder.CloseElement();
            // The info block is only emitted when IsAnyInfo is true, so the parcel-point,
            // online-payment and small-screen distance items inside it also depend on that
            // property.
            if (IsAnyInfo)
            {
                __builder.OpenElement(59, "div");
                // Bootstrap's d-none d-md-flex hides this info row below the md breakpoint and
                // shows it as a flex row from md upward.
                __builder.AddAttribute(60, "class", "d-none d-md-flex flex-row flex-wrap ptl-info");
                __builder.AddAttribute(61, "b-ifup2g9epd");
                // Opening hours are shown as raw channel text. The other info items show fixed
                // labels taken from SessionService.Lng.
                if (!string.IsNullOrEmpty(SalesChannel.DisplayOpenHourDescription))
                {
                    __builder.OpenElement(62, "div");
                    __builder.AddAttribute(63, "class", "d-flex flex-row justify-content-start w-100 ptl-info-item");
                    __builder.AddAttribute(64, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(65);
                    __builder.AddComponentParameter(66, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.Clock));
                    __builder.AddComponentParameter(67, "Class", (object)"ptl-info-icon");
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(68, "\r\n                                                ");
                    __builder.OpenElement(69, "span");
                    __builder.AddAttribute(70, "class", "ptl-info-text");
                    __builder.AddAttribute(71, "b-ifup2g9epd");
                    __builder.AddContent(72, SalesChannel.DisplayOpenHourDescription);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                if (SalesChannel.DisplayCanStorePickup)
                {
                    __builder.OpenElement(73, "div");
                    __builder.AddAttribute(74, "class", "d-flex flex-row ptl-info-item");
                    __builder.AddAttribute(75, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(76);
                    __builder.AddComponentParameter(77, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.Storefront));
                    __builder.AddComponentParameter(78, "Class", (object)"ptl-info-icon");
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(79, "\r\n                                                ");
                    __builder.OpenElement(80, "span");
                    __builder.AddAttribute(81, "class", "ptl-info-text");
                    __builder.AddAttribute(82, "b-ifup2g9epd");
                    // The label text comes from the session's language resources, so it follows
                    // the user's selected language rather than the channel's data.
                    __builder.AddContent(83, SessionService.Lng.ShopServer.ShopSearchItemPresenter.PickUp);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                if (SalesChannel.DisplayCanParcelPointPickup)
                {
                    __builder.OpenElement(84, "div");
                    __builder.AddAttribute(85, "class", "d-flex flex-row ptl-info-item");
                    __builder.AddAttribute(86, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(87);
                    __builder.AddComponentParameter(88, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.LocalShipping));
                    __builder.AddComponentParameter(89, "Class", (object)"ptl-info-icon");
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(90, "\r\n                                                ");
                    __builder.OpenElement(91, "span");
                    __builder.AddAttribute(92, "class", "ptl-info-text");
                    __builder.AddAttribute(93, "b-ifup2g9epd");
                    __builder.AddContent(94, SessionService.Lng.ShopServer.ShopSearchItemPresenter.ParcelPoint);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                // Only the presence of a minimal shipping cost is checked here. The amount itself
                // is not printed; only the localized Shipping label is shown.
                if (SalesChannel.DisplayMinimalShippingCost != null)
                {
                    __builder.OpenElement(95, "div");
                    __builder.AddAttribute(96, "class", "d-flex flex-row ptl-info-item");
                    __builder.AddAttribute(97, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(98);
                    __builder.AddComponentParameter(99, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.Euro));
                    __builder.AddComponentParameter(100, "Class", (object)"ptl-info-icon");
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(101, "\r\n                                                ");
                    __builder.OpenElement(102, "span");
                    __builder.AddAttribute(103, "class", "ptl-info-text");
                    __builder.AddAttribute(104, "b-ifup2g9epd");
                    __builder.AddContent(105, SessionService.Lng.ShopServer.ShopSearchItemPresenter.Shipping);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                if (SalesChannel.CanOnlinePayment)
                {
                    __builder.OpenElement(106, "div");
                    __builder.AddAttribute(107, "class", "d-flex flex-row ptl-info-item");
                    __builder.AddAttribute(108, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(109);
                    __builder.AddComponentParameter(110, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.CreditCard));
                    __builder.AddComponentParameter(111, "Class", (object)"ptl-info-icon");
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(112, "\r\n                                                ");
                    __builder.OpenElement(113, "span");
                    __builder.AddAttribute(114, "class", "ptl-info-text");
                    __builder.AddAttribute(115, "b-ifup2g9epd");
                    __builder.AddContent(116, SessionService.Lng.ShopServer.ShopSearchItemPresenter.OnlinePayment);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                // This distance item is placed inside the info row and carries d-md-none.
                if (SalesChannel.DistanceKm != null)
                {
                    __builder.OpenElement(117, "div");
                    __builder.AddAttribute(118, "class", "d-flex flex-row ptl-info-item align-items-center d-block d-md-none");
                    __builder.AddAttribute(119, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(120);
                    __builder.AddComponentParameter(121, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.LocationOn));
                    __builder.AddComponentParameter(122, "Class", (object)"ptl-icon-position");
                    __builder.CloseComponent();
                    // Distances of 10 km or more are rounded to whole kilometres, and shorter ones
                    // keep one decimal. For example, 12.6 becomes "13km" and 3.46 becomes "3.5km",
                    // with the decimal separator taken from SessionService.Lng.SelectedCulture.
                    if (SalesChannel.DistanceKm >= 10)
                    {
                        __builder.OpenElement(123, "span");
                        __builder.AddAttribute(124, "class", "ptl-text-position");
                        __builder.AddAttribute(125, "b-ifup2g9epd");
                        __builder.AddContent(126, string.Format(SessionService.Lng.SelectedCulture, "{0:0}km", SalesChannel.DistanceKm));
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(127, "span");
                        __builder.AddAttribute(128, "class", "ptl-text-position");
                        __builder.AddAttribute(129, "b-ifup2g9epd");
                        __builder.AddContent(130, string.Format(SessionService.Lng.SelectedCulture, "{0:0.0}km", SalesChannel.DistanceKm));
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                }
                // Closes the info row. The distance block that follows is a sibling of the info
                // row, not a child of it.
                __builder.CloseElement();
                // This second distance item sits outside the info row's d-none d-md-flex wrapper.
                // With d-md-none it is visible only below the md breakpoint, and it is still
                // rendered only when IsAnyInfo is true.
                if (SalesChannel.DistanceKm != null)
                {
                    __builder.OpenElement(131, "div");
                    __builder.AddAttribute(132, "class", "d-flex flex-row ptl-info-item align-items-center d-block d-md-none");
                    __builder.AddAttribute(133, "b-ifup2g9epd");
                    __builder.OpenComponent<PtIcon>(134);
                    __builder.AddComponentParameter(135, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.LocationOn));
                    __builder.AddComponentParameter(136, "Class", (object)"ptl-icon-position");
                    __builder.CloseComponent();
                    if (SalesChannel.DistanceKm >= 10)
                    {
                        __builder.OpenElement(137, "span");
                        __builder.AddAttribute(138, "class", "ptl-text-position");
                        __builder.AddAttribute(139, "b-ifup2g9epd");
                        __builder.AddContent(140, string.Format(SessionService.Lng.SelectedCulture, "{0:0}km", SalesChannel.DistanceKm));
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(141, "span");
                        __builder.AddAttribute(142, "class", "ptl-text-position");
                        __builder.AddAttribute(143, "b-ifup2g9epd");
                        __builder.AddContent(144, string.Format(SessionService.Lng.SelectedCulture, "{0:0.0}km", SalesChannel.DistanceKm));
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            // This trailing row holds the wider-screen distance and the chevron, next to the text
            // content inside the right-hand flex container.
            __builder.AddMarkupContent(145, "\r\n\r\n                            ");
            __builder.OpenElement(146, "div");
            __builder.AddAttribute(147, "class", "d-flex flex-row align-items-center");
            __builder.AddAttribute(148, "b-ifup2g9epd");
            // A DistanceKm of -1 suppresses this distance. Any other value, including null,
            // reaches the formatting branches below, which use the same 10 km threshold as the
            // small-screen copies.
            if (SalesChannel.DistanceKm != -1)
            {
                __builder.OpenElement(149, "div");
                // The d-none d-md-block classes make this the copy that shows from md upward,
                // complementing the d-md-none copies above.
                __builder.AddAttribute(150, "class", "d-flex flex-row ptl-info-item align-items-center d-none d-md-block");
                __builder.AddAttribute(151, "b-ifup2g9epd");
                if (SalesChannel.DistanceKm >= 10)
                {
                    __builder.OpenElement(152, "span");
                    __builder.AddAttribute(153, "class", "ptl-text-position");
                    __builder.AddAttribute(154, "b-ifup2g9epd");
                    __builder.AddContent(155, string.Format(SessionService.Lng.SelectedCulture, "{0:0}km", SalesChannel.DistanceKm));
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(156, "span");
                    __builder.AddAttribute(157, "class", "ptl-text-position");
                    __builder.AddAttribute(158, "b-ifup2g9epd");
                    __builder.AddContent(159, string.Format(SessionService.Lng.SelectedCulture, "{0:0.0}km", SalesChannel.DistanceKm));
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            // The chevron icon is rendered for every channel without a banner, whatever the
            // distance.
            __builder.OpenComponent<PtIcon>(160);
            __builder.AddComponentParameter(161, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.ChevronRight));
            __builder.AddComponentParameter(162, "Class", (object)"ptl-icon-next");
            __builder.CloseComponent();
            __builder.CloseElement();
            // These closings unwind the right-side flex row, the right column, the Bootstrap row,
            // the container and the no-banner wrapper, in that order. Each one must match an
            // earlier OpenElement, or the render tree is built with the wrong nesting.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        // Closes the outer clickable div. It is shared by both the banner and the no-banner
        // branches.
        __builder.CloseElement();
    }

    /// <summary>
    /// Supplies the language resources and the culture used for labels and distance formatting.
    /// </summary>
    [Inject]
    public SessionService SessionService { get; set; } = default!;

    /// <summary>
    /// Must be set by the parent before the first render: BuildRenderTree, IsAnyInfo and
    /// OnParametersSetAsync all dereference it without a null check.
    /// </summary>
    [Parameter]
    public SalesChannelSearchListItem SalesChannel { get; set; } = default!;

    /// <summary>
    /// Raised by the outer div's onclick. The MouseEventArgs are not forwarded to the parent.
    /// </summary>
    [Parameter]
    public EventCallback OnClick { get; set; } = default!;

    /// <summary>
    /// Passed unchanged to whichever banner or logo presenter is rendered. This component does not
    /// use it for its own layout.
    /// </summary>
    [Parameter]
    public double BannerSvgWidth { get; set; } = default!;

    [Parameter]
    public double BannerSvgHeight { get; set; } = default!;

    /// <summary>
    /// Runs each time the parent supplies parameters. When the channel identifier is unchanged,
    /// RenderAllowed stays true and the graphic child is kept as it is.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        base.OnParametersSet();

        // The comparison is against the identifier stored on the last change, so reusing this
        // component for a different channel sets RenderAllowed to false.
        RenderAllowed = this.SalesChannel.HtmlUId == oldHtmlUid;

        if(!RenderAllowed)
        {
            // Stores the new identifier before the awaits, so a later parameter update for the
            // same channel will not restart the hide-and-show cycle.
            oldHtmlUid = this.SalesChannel.HtmlUId;

            // This render runs with RenderAllowed false, which removes the previous channel's
            // banner or logo component from the tree so Blazor disposes it.
            await InvokeAsync(StateHasChanged);
            
            // The short delay yields control so that the render without the graphic is processed
            // before the flag is set back.
            await Task.Delay(2);
            RenderAllowed = true;

            // This render adds the banner or logo presenter again as a new instance built from the
            // current channel's parameters.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// True when the opening-hours text is set, or when store pickup or a shipping cost
    /// is present. Parcel-point pickup and online payment do not affect it on their own.
    /// </summary>
    public bool IsAnyInfo => !string.IsNullOrEmpty(this.SalesChannel.DisplayOpenHourDescription) ||
                                                this.SalesChannel.DisplayCanStorePickup ||
                                                this.SalesChannel.DisplayMinimalShippingCost != null;
    

    /// <summary>
    /// Holds the HtmlUId of the channel seen on the last identifier change. OnParametersSetAsync
    /// compares against it and updates it.
    /// </summary>
    private string oldHtmlUid = "";
}

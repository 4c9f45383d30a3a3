/*
 * Renders a shop's banners as a Bootstrap carousel whose first slide is the shop's own banner or,
 * when it has none, a logo-and-text banner, followed by one slide per entry in the shop's banner
 * list. BuildRenderTree emits the indicator buttons, slides and prev/next controls by hand, all
 * pointing at the carousel through a generated element id. A handler added to OnRefresh at
 * initialization swaps the whole carousel for a spinner and then renders it again under a new id.
 * The isRefresh and carouselId fields are the state shared between that handler and the render
 * method.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.BlazorComponents.Components;

namespace LorlaRa.Client.Pages.Main.Components;

public class ShopCarouselPresenter : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element and written into the raw markup spans, so
    /// styles scoped by this attribute still match the hand-built elements.
    /// </summary>
    private const string CssScope = "b-gufekpgs0j";

    [Parameter] public MpkShop Shop { get; set; }
    [Parameter] public EventHandler OnRefresh { get; set; }
    [Parameter] public string Class { get; set; }

    [Parameter] public double BannerSvgWidth { get; set; }
    [Parameter] public double BannerSvgHeight { get; set; }

    #region overrides
    protected override void OnInitialized()
    {
        // The handler is combined into this component's own OnRefresh property and does not change
        // the delegate the parent holds.
        OnRefresh += async (sender, obj) =>
        {
            // A new id gives the rebuilt carousel element a fresh identity, and every
            // data-bs-target built from it follows along on the next render.
            carouselId = $"id_{Guid.NewGuid().ToString().Replace("-", "")}";
            // isRefresh is set inside the scope of a PtDelay built with 50 and cleared only after
            // that scope has been disposed, so the spinner render always comes before the carousel
            // render.
            await using (PtDelay delay = new PtDelay(50))
            {
                isRefresh = true;
                await InvokeAsync(StateHasChanged);
            }

            // The second StateHasChanged renders the carousel again from scratch, because the
            // spinner render had taken it out of the render tree.
            isRefresh = false;
            await InvokeAsync(StateHasChanged);
        };

        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While refreshing, only the spinner is emitted; its sequence numbers 76 to 78 differ from
        // those of the carousel branch.
        if (isRefresh)
        {
            builder.OpenComponent<Spinner>(76);
            builder.AddComponentParameter(77, "Smoky", true);
            builder.AddComponentParameter(78, "SpinnerType", Spinner.Type.Embedded);
            builder.CloseComponent();
            return;
        }

        string target = "#" + carouselId;
        // Shop itself must be non-null, but a null or empty Banner list just yields the single
        // first slide.
        bool hasBanners = Shop.Banner != null && Shop.Banner.Count > 0;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-carousel-box " + Class);
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "carousel slide carousel-fade");
        // With data-bs-ride and data-bs-interval both false, Bootstrap does not cycle slides on
        // its own; they change only through the indicators and controls.
        builder.AddAttribute(5, "data-bs-ride", "false");
        builder.AddAttribute(6, "data-bs-interval", "false");
        builder.AddAttribute(7, "id", carouselId);
        builder.AddAttribute(8, CssScope);
        // Each render stores the current carousel div in carouselReference.
        builder.AddElementReferenceCapture(9, reference => carouselReference = reference);

        // slide indicators
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "carousel-indicators");
        builder.AddAttribute(12, CssScope);

        // The first indicator always exists because the first slide is always rendered, whether
        // from ShopBanner or from the logo presenter.
        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "type", "button");
        builder.AddAttribute(15, "data-bs-target", target);
        builder.AddAttribute(16, "data-bs-slide-to", "0");
        builder.AddAttribute(17, "class", "active");
        builder.AddAttribute(18, "aria-current", "true");
        builder.AddAttribute(19, "aria-label", "Slide 1");
        builder.AddAttribute(20, CssScope);
        builder.CloseElement();

        if (hasBanners)
        {
            // Banner indicators are offset by one, so with two banners the buttons target slides
            // 0, 1 and 2 and read "Slide 1", "Slide 2" and "Slide 3".
            for (int i = 0; i < Shop.Banner.Count; i++)
            {
                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "type", "button");
                builder.AddAttribute(23, "data-bs-target", target);
                builder.AddAttribute(24, "data-bs-slide-to", (i + 1).ToString());
                builder.AddAttribute(25, "aria-label", $"Slide {i + 2}");
                builder.AddAttribute(26, CssScope);
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        builder.AddMarkupContent(27, "\r\n\r\n            ");

        // slides
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "carousel-inner");
        builder.AddAttribute(30, CssScope);

        // Only this first slide gets the active class, matching the active indicator for slide 0.
        if (Shop.ShopBanner != null)
        {
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "carousel-item active");
            builder.AddAttribute(33, CssScope);
            builder.OpenComponent<SvgBannerPresenter>(34);
            builder.AddComponentParameter(35, "Banner", Shop.ShopBanner);
            builder.AddComponentParameter(36, "BannerSvgWidth", BannerSvgWidth);
            builder.AddComponentParameter(37, "BannerSvgHeight", BannerSvgHeight);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "carousel-item active");
            builder.AddAttribute(40, CssScope);
            // The logo presenter is given the shop's logo image, background, brightness and the
            // text and size of two lines of text.
            builder.OpenComponent<SvgLogoBannerTextPresenter>(41);
            builder.AddComponentParameter(42, "BannerSvgWidth", BannerSvgWidth);
            builder.AddComponentParameter(43, "BannerSvgHeight", BannerSvgHeight);
            builder.AddComponentParameter(44, "Logo", Shop.Logo);
            builder.AddComponentParameter(45, "LogoBackground", Shop.LogoBackground);
            builder.AddComponentParameter(46, "LogoBackgroundBrightness", Shop.LogoBackgroundBrightness);
            builder.AddComponentParameter(47, "LogoFirstLineText", Shop.LogoFirstLineText);
            builder.AddComponentParameter(48, "LogoFirstLineSize", Shop.LogoFirstLineSize);
            builder.AddComponentParameter(49, "LogoSecondLineText", Shop.LogoSecondLineText);
            builder.AddComponentParameter(50, "LogoSecondLineSize", Shop.LogoSecondLineSize);
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (hasBanners)
        {
            // This loop walks Banner in the same order as the indicator loop, so indicator i + 1
            // targets the slide for Shop.Banner[i].
            for (int i = 0; i < Shop.Banner.Count; i++)
            {
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "carousel-item");
                builder.AddAttribute(53, CssScope);
                builder.OpenComponent<SvgBannerPresenter>(54);
                builder.AddComponentParameter(55, "BannerSvgWidth", BannerSvgWidth);
                builder.AddComponentParameter(56, "BannerSvgHeight", BannerSvgHeight);
                builder.AddComponentParameter(57, "Banner", Shop.Banner[i]);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        builder.AddMarkupContent(58, "\r\n            ");

        // previous / next controls
        builder.OpenElement(59, "button");
        builder.AddAttribute(60, "class", "carousel-control-prev");
        builder.AddAttribute(61, "type", "button");
        builder.AddAttribute(62, "data-bs-target", target);
        builder.AddAttribute(63, "data-bs-slide", "prev");
        builder.AddAttribute(64, CssScope);
        builder.AddMarkupContent(65, $"<span class=\"carousel-control-prev-icon\" aria-hidden=\"true\" {CssScope}></span>\r\n                ");
        builder.AddMarkupContent(66, $"<span class=\"visually-hidden\" {CssScope}>Previous</span>");
        builder.CloseElement();

        builder.AddMarkupContent(67, "\r\n            ");

        builder.OpenElement(68, "button");
        builder.AddAttribute(69, "class", "carousel-control-next");
        builder.AddAttribute(70, "type", "button");
        builder.AddAttribute(71, "data-bs-target", target);
        builder.AddAttribute(72, "data-bs-slide", "next");
        builder.AddAttribute(73, CssScope);
        builder.AddMarkupContent(74, $"<span class=\"carousel-control-next-icon\" aria-hidden=\"true\" {CssScope}></span>\r\n                ");
        builder.AddMarkupContent(75, $"<span class=\"visually-hidden\" {CssScope}>Next</span>");
        builder.CloseElement();

        // These two closes end the carousel div and then the outer box div.
        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion

    /// <summary>
    /// Formatting a GUID drops its four hyphens to leave 32 hex digits, and the "id_" prefix gives
    /// an id that works in the "#" selector built as target.
    /// </summary>
    private string carouselId = $"id_{Guid.NewGuid().ToString().Replace("-", "")}";
    private ElementReference carouselReference;
    private bool isRefresh;
}

/*
 * Renders a banner as one scalable SVG: a full-size background image, a logo clipped into a
 * circle, and up to two text lines stacked below the logo. On initialization the component starts
 * two lookups through SessionService that turn the Logo and LogoBackground resource links into
 * URLs. It does not wait for them, so the first render has no image URLs. Each lookup stores its
 * result in a field and asks for a re-render. BuildRenderTree then lays out the elements at fixed
 * coordinates inside a viewBox sized by BannerSvgWidth and BannerSvgHeight, with CSS strings built
 * from the brightness and font-size parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Components;

public class SvgLogoBannerTextPresenter : ComponentBase
{
    [Parameter]
    public ResourceLink LogoBackground { get; set; }

    [Parameter]
    public int LogoBackgroundBrightness { get; set; }

    [Parameter]
    public ResourceLink Logo { get; set; }

    [Parameter]
    public string? LogoFirstLineText { get; set; }

    [Parameter]
    public int LogoFirstLineSize { get; set; }

    [Parameter]
    public string? LogoSecondLineText { get; set; }

    [Parameter]
    public int LogoSecondLineSize { get; set; }

    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// BannerSvgWidth and BannerSvgHeight become the outer viewBox, so the fixed x, y, width and
    /// height values of the nested elements are measured in this coordinate space and scale with
    /// it.
    /// </summary>
    [Parameter]
    public double BannerSvgWidth { get; set; }

    [Parameter]
    public double BannerSvgHeight { get; set; }

    /// <summary>
    /// Element ids are global to the page, so a Guid makes each instance's pattern id unique and
    /// keeps several banners from filling their circles with each other's logo.
    /// </summary>
    private string imageId = $"image{Guid.NewGuid()}";

    [Inject]
    protected SessionService SessionService { get; set; }

    /// <summary>
    /// These stay null until their lookup in OnInitializedAsync finishes, and BuildRenderTree reads
    /// them on every render.
    /// </summary>
    private string logo;
    private string logoBackground;

    /// <summary>
    /// Every element gets this attribute so that the component's scoped CSS selectors match it.
    /// </summary>
    private const string ScopeAttribute = "b-nflhiyow8w";

    /// <summary>
    /// This runs once per instance, so the links are resolved only for the first parameter values.
    /// The two lookups run at the same time. Each one re-renders through InvokeAsync, which moves
    /// StateHasChanged back onto the renderer's dispatcher.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _ = Task.Factory.StartNew(async () =>
        {
            this.logo = await SessionService.GetLinkAsync(Logo, ResourceSize.File1024);
            await InvokeAsync(StateHasChanged);
        });

        _ = Task.Factory.StartNew(async () =>
        {
            this.logoBackground = await SessionService.GetLinkAsync(LogoBackground, ResourceSize.File1024);
            await InvokeAsync(StateHasChanged);
        });

        await base.OnInitializedAsync();
    }

    private string AdditionalCssLogoBackground
    {
        get
        {
            // The filter applies only for values 0 through 99. For example, 50 gives " filter:
            // brightness(50%); ", while 100, 150 or -1 give an empty string and leave the image
            // unfiltered.
            string additionalCss = $"{((LogoBackgroundBrightness >= 0 && LogoBackgroundBrightness < 100) ? $" filter: brightness({LogoBackgroundBrightness}%); " : "")}";
            return additionalCss;
        }
    }

    private string AdditionalCssTextFirstLineDiv
    {
        get
        {
            // A size of 48 gives "font-size: 48px !important; ". Any int is emitted unchecked,
            // including 0 or negative values.
            string additionalCss = $"font-size: {LogoFirstLineSize}px !important; ";
            return additionalCss;
        }
    }

    private string AdditionalCssTextSecondLineDiv
    {
        get
        {
            string additionalCss = $"font-size: {LogoSecondLineSize}px !important; ";
            return additionalCss;
        }
    }

    /// <summary>
    /// The sequence numbers are hard-coded and must stay fixed for each source position so that
    /// Blazor's diffing matches elements between renders. The spans inside the if blocks keep their
    /// own numbers for the same reason.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // outer container
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ptg-components-svg-logobannertextpresenter " + Class);
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "svg");
        builder.AddAttribute(4, "width", "100%");
        builder.AddAttribute(5, "height", "100%");
        builder.AddAttribute(6, "viewBox", $"0 0 {BannerSvgWidth} {BannerSvgHeight}");
        builder.AddAttribute(7, "preserveAspectRatio", "xMinYMid meet");
        builder.AddAttribute(8, "xmlns", "http://www.w3.org/2000/svg");
        builder.AddAttribute(9, "xmlns:xlink", "http://www.w3.org/1999/xlink");
        builder.AddAttribute(10, ScopeAttribute);

        // background image
        builder.OpenElement(11, "image");
        builder.AddAttribute(12, "href", logoBackground);
        builder.AddAttribute(13, "height", "100%");
        builder.AddAttribute(14, "width", "100%");
        // slice makes the background cover the whole banner by cropping the overflow instead of
        // letterboxing.
        builder.AddAttribute(15, "preserveAspectRatio", "xMidYMid slice");
        builder.AddAttribute(16, "style", AdditionalCssLogoBackground);
        builder.AddAttribute(17, ScopeAttribute);
        builder.CloseElement();

        builder.AddMarkupContent(18, "\r\n\r\n        ");

        // round logo
        builder.OpenElement(19, "svg");
        // The logo box starts at x=83, y=88 and is 500 high, so it ends at y=588, where the first
        // text line begins.
        builder.AddAttribute(20, "width", "1273");
        builder.AddAttribute(21, "height", "500");
        builder.AddAttribute(22, "viewBox", "0 0 1273 500");
        builder.AddAttribute(23, "x", "83");
        builder.AddAttribute(24, "y", "88");
        builder.AddAttribute(25, ScopeAttribute);

        builder.OpenElement(26, "defs");
        builder.AddAttribute(27, ScopeAttribute);
        builder.OpenElement(28, "pattern");
        // The pattern puts the 900×900 logo image into its own viewBox, and a circle filled with
        // the pattern shows the logo cropped to that circle's shape.
        builder.AddAttribute(29, "id", imageId);
        builder.AddAttribute(30, "x", "0%");
        builder.AddAttribute(31, "y", "0%");
        builder.AddAttribute(32, "viewBox", "0 0 900 900");
        builder.AddAttribute(33, "height", "100%");
        builder.AddAttribute(34, "width", "100%");
        builder.AddAttribute(35, ScopeAttribute);
        builder.OpenElement(36, "image");
        builder.AddAttribute(37, "x", "0");
        builder.AddAttribute(38, "y", "0");
        builder.AddAttribute(39, "width", "900");
        builder.AddAttribute(40, "height", "900");
        builder.AddAttribute(41, "href", logo);
        builder.AddAttribute(42, ScopeAttribute);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The white circle is emitted as raw markup and drawn first, so the patterned circle sits
        // on top of it. Neither circle sets cx, cy or r here.
        builder.AddMarkupContent(43, "\r\n\r\n            <circle class=\"ptl-test-logo-circle-main\" fill=\"white\" b-nflhiyow8w></circle>\r\n            ");
        builder.OpenElement(44, "circle");
        builder.AddAttribute(45, "class", "ptl-test-logo-circle-image");
        builder.AddAttribute(46, "fill", $"url(#{imageId})");
        builder.AddAttribute(47, ScopeAttribute);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(48, "\r\n\r\n        ");

        // first text line
        builder.OpenElement(49, "svg");
        // The first line sits at y=588 and is 164 high, so it ends at y=752, the start of the
        // second line.
        builder.AddAttribute(50, "width", "1273");
        builder.AddAttribute(51, "height", "164");
        builder.AddAttribute(52, "viewBox", "0 0 1273 164");
        builder.AddAttribute(53, "x", "83");
        builder.AddAttribute(54, "y", "588");
        builder.AddAttribute(55, ScopeAttribute);
        builder.OpenElement(56, "foreignObject");
        builder.AddAttribute(57, "width", "1273");
        builder.AddAttribute(58, "height", "164");
        builder.AddAttribute(59, ScopeAttribute);
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "d-flex align-items-center justify-content-center ptl-text-container ptl-text-container-1");
        builder.AddAttribute(62, ScopeAttribute);
        // When the text is null or empty, no span is written but the container div still renders,
        // so the layout rows stay in place.
        if (!string.IsNullOrEmpty(LogoFirstLineText))
        {
            builder.OpenElement(63, "span");
            builder.AddAttribute(64, "class", "ptl-text-item ptl-text-item-line-first");
            builder.AddAttribute(65, "style", AdditionalCssTextFirstLineDiv);
            builder.AddAttribute(66, ScopeAttribute);
            // The text passes through HtmlEncodeEx and is then inserted as raw markup rather than
            // as escaped text, so whatever that method returns is rendered as HTML.
            builder.AddContent(67, (MarkupString)StringExtensions.HtmlEncodeEx(LogoFirstLineText));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(68, "\r\n\r\n        ");

        // second text line
        builder.OpenElement(69, "svg");
        builder.AddAttribute(70, "width", "1273");
        builder.AddAttribute(71, "height", "101");
        builder.AddAttribute(72, "viewBox", "0 0 1273 101");
        builder.AddAttribute(73, "x", "83");
        builder.AddAttribute(74, "y", "752");
        builder.AddAttribute(75, ScopeAttribute);
        builder.OpenElement(76, "foreignObject");
        builder.AddAttribute(77, "width", "1273");
        builder.AddAttribute(78, "height", "101");
        builder.AddAttribute(79, ScopeAttribute);
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "d-flex align-items-start justify-content-center ptl-text-container ptl-text-container-2");
        builder.AddAttribute(82, ScopeAttribute);
        // The same rule holds here: the second line's span appears only for non-empty text, and
        // its 101-high box runs from y=752 to y=853.
        if (!string.IsNullOrEmpty(LogoSecondLineText))
        {
            builder.OpenElement(83, "span");
            builder.AddAttribute(84, "class", "ptl-text-item ptl-text-item-line-second");
            builder.AddAttribute(85, "style", AdditionalCssTextSecondLineDiv);
            builder.AddAttribute(86, ScopeAttribute);
            builder.AddContent(87, (MarkupString)StringExtensions.HtmlEncodeEx(LogoSecondLineText));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // These two calls close the outer svg and the outer div opened at the start.
        builder.CloseElement();
        builder.CloseElement();
    }
}

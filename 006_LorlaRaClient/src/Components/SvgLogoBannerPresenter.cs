/*
 * Draws a banner SVG: a background image with an optional brightness filter, then a white circle,
 * then a circle filled with a pattern holding the logo or a built-in icon. LogoType chooses the
 * image source and its inset within the 900×900 pattern. Each instance has its own pattern id, so
 * the fill reference on the circle points only at this instance's pattern.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace LorlaRa.Client.Components;

public class SvgLogoBannerPresenter : ComponentBase
{

    [Parameter]
    public string Logo { get; set; }

    [Parameter]
    public string BackgroundLink { get; set; }

    [Parameter]
    public int LogoBackgroundBrightness { get; set; }

    public enum LogoTypes
    {
        Logo,
        Internet,
        Location,
    }

    [Parameter]
    public LogoTypes LogoType { get; set; } = LogoTypes.Logo;

    [Parameter]
    public double BannerSvgWidth { get; set; }

    [Parameter]
    public double BannerSvgHeight { get; set; }

    /// <summary>
    /// Created once per instance and used both as the pattern id and in the circle's url(#…) fill.
    /// Two banners on one page therefore never resolve to each other's pattern.
    /// </summary>
    private Guid imagePatternId = Guid.NewGuid();
    /// <summary>
    /// Inset of the icon inside the 900-unit pattern square. For Internet or Location the margin is
    /// 150, so the image sits at x=150, y=150 with size 900−300=600, filling the middle two thirds.
    /// A logo uses margin 0 and fills all 900.
    /// </summary>
    private int ImageMargin => LogoType == LogoTypes.Logo ? 0 : 150;

    /// <summary>
    /// Any value outside the three named members, such as a cast integer, throws
    /// ArgumentOutOfRangeException while rendering.
    /// </summary>
    private string ImageUrl
    {
        get
        {
            switch (LogoType)
            {
                case LogoTypes.Logo:
                    return Logo;
                case LogoTypes.Internet:
                    return "./images/icons/earth.svg";
                case LogoTypes.Location:
                    return "./images/icons/pin.svg";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Values 0 to 99 add a CSS filter; for example, 60 gives " filter: brightness(60%); ". 100 or
    /// above, or a negative value, gives an empty style. The int default 0 falls inside the range,
    /// so an unset value yields brightness(0%).
    /// </summary>
    private string AdditionalCssLogoBackground => $"{(LogoBackgroundBrightness >= 0 && LogoBackgroundBrightness < 100 ? $" filter: brightness({LogoBackgroundBrightness}%); " : "")}";

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        int alfa = 0;
        __builder.OpenElement(++alfa, "div");
        __builder.AddAttribute(++alfa, "class", @"ptg-components-svg-logobannerpresenter");
        __builder.OpenElement(++alfa, "svg");
        __builder.AddAttribute(++alfa, "width", "100%");
        __builder.AddAttribute(++alfa, "height", "100%");
        __builder.AddAttribute(++alfa, "viewBox", "0 0 " + BannerSvgWidth.ToString() + " " + BannerSvgHeight.ToString());
        // slice scales the viewBox to cover the whole element and crops the overflow, keeping the
        // centre visible.
        __builder.AddAttribute(++alfa, "preserveAspectRatio", "xMidYMid slice");
        __builder.AddAttribute(++alfa, "xmlns", "http://www.w3.org/2000/svg");
        __builder.AddAttribute(++alfa, "xmlns:xlink", "http://www.w3.org/1999/xlink");
        __builder.OpenElement(++alfa, "image");
        __builder.AddAttribute(++alfa, "href", BackgroundLink);
        __builder.AddAttribute(++alfa, "height", "100%");
        __builder.AddAttribute(++alfa, "width", "100%");
        __builder.AddAttribute(++alfa, "preserveAspectRatio", "xMinYMin slice");
        __builder.AddAttribute(++alfa, "style", AdditionalCssLogoBackground);
        __builder.CloseElement();

        __builder.AddMarkupContent(++alfa, "\r\n\r\n        ");
        __builder.OpenElement(++alfa, "defs");
        __builder.OpenElement(++alfa, "pattern");
        __builder.AddAttribute(++alfa, "id", imagePatternId);
        __builder.AddAttribute(++alfa, "x", @"0%");
        __builder.AddAttribute(++alfa, "y", @"0%");
        __builder.AddAttribute(++alfa, "viewBox", @"0 0 900 900");
        __builder.AddAttribute(++alfa, "height", @"100%");
        __builder.AddAttribute(++alfa, "width", @"100%");
        __builder.OpenElement(++alfa, "image");
        __builder.AddAttribute(++alfa, "x", ImageMargin);
        __builder.AddAttribute(++alfa, "y", ImageMargin);
        __builder.AddAttribute(++alfa, "width", 900 - (2 * ImageMargin));
        __builder.AddAttribute(++alfa, "height", 900 - (2 * ImageMargin));
        __builder.AddAttribute(++alfa, "href", ImageUrl);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();

        // Paint order follows document order. The white circle is drawn first, and the
        // pattern-filled circle is drawn over it, so transparent parts of the logo show white
        // instead of the background image.
        __builder.AddMarkupContent(++alfa, "\r\n\r\n        <circle class=\"ptl-test-logo-circle-main\" fill=\"white\"></circle>\r\n        ");
        __builder.OpenElement(++alfa, "circle");
        __builder.AddAttribute(++alfa, "class", @"ptl-test-logo-circle-image");
        __builder.AddAttribute(++alfa, "fill", "url(#" + imagePatternId.ToString() + ")");
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();

    }
}

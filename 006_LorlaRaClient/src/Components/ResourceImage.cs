/*
 * Renders an img with Src, optionally wrapped in a div, or nothing when Visible is false.
 * CenterImage, WithDivContainer and EnableLazyLoading control layout, wrapping and the loading
 * attribute. OnClick is attached to the div when there is one, otherwise to the image.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components.Base;

namespace LorlaRa.Client.Components;

public class ResourceImage : ResourceImageBase
{
    [Parameter] public string ClassImg { get; set; }
    [Parameter] public string StyleImg { get; set; }

    [Parameter] public bool EnableLazyLoading { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    [Parameter] public bool WithDivContainer { get; set; } = true;
    [Parameter] public bool CenterImage { get; set; }

    private string GetDivCss => StyleDiv + (CenterImage ? " position: relative;height: 100%;width: 100%;" : "");
    /// <summary>
    /// With CenterImage the image is stretched over the whole positioned container, and object-fit
    /// contain keeps its aspect ratio, leaving empty bands where the shapes differ.
    /// </summary>
    private string GetImageCss => StyleImg + (CenterImage ? "  position: absolute;top: 0;right: 0;left: 0;bottom: 0;width: 100%;height: 100%;object-fit: contain;" : "");

    public string GetImageLoadingAttribute
    {
        get
        {
            // Maps to the HTML loading attribute: "lazy" lets the browser defer fetching an image
            // that is off screen.
            if (EnableLazyLoading == false) return "eager"; else return "lazy";
        }

    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!Visible) return;

        int alfa = 0;
        __builder.AddContent(++alfa, "    ");

        if (WithDivContainer)
        {
            __builder.OpenElement(++alfa, "div");
            __builder.AddAttribute(++alfa, "style", GetDivCss + " " + StyleDiv);
            __builder.AddAttribute(++alfa, "class", ClassDiv);
            if (OnClick.HasDelegate) __builder.AddAttribute(++alfa, "onclick", OnClick);
        }

        // Without the wrapper the click goes on the img itself, and a pointer cursor is added so
        // the image looks clickable.
        bool addImageClick = !WithDivContainer && OnClick.HasDelegate;
        __builder.OpenElement(++alfa, "img");
        __builder.AddAttribute(++alfa, "style", GetImageCss + (addImageClick ? ";cursor: pointer" : " "));
        __builder.AddAttribute(++alfa, "class", ClassImg);
        __builder.AddAttribute(++alfa, "src", Src);
        __builder.AddAttribute(++alfa, "loading", GetImageLoadingAttribute);
        if (addImageClick) __builder.AddAttribute(++alfa, "onclick", OnClick);
        __builder.CloseElement();

        if (WithDivContainer)
            __builder.CloseElement();

        __builder.AddMarkupContent(++alfa, "\r\n");

    }
}

/*
 * Shows Src as a CSS background filling its container, with ChildContent laid over it inside the
 * same div. It renders nothing when Visible is false. Src, StyleDiv, ClassDiv and OnClick come
 * from the base class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components.Base;

namespace LorlaRa.Client.Components;

public class ResourceBackgroundImage : ResourceImageBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// background-size cover scales the image to fill the div and crops any overflow, centred.
    /// position relative lets absolutely positioned child content place itself against this div.
    /// </summary>
    private string GetDivCss => $"width: 100%; height: 100%;background-color: transparent; background-position: center;background-repeat: no-repeat;background-size: cover; position: relative;background-image: url('{Src}');";

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!Visible) return;

        int alfa = 0;
        __builder.AddContent(++alfa, "    ");
        __builder.OpenElement(++alfa, "div");
        __builder.AddAttribute(++alfa, "style", GetDivCss + " " + StyleDiv);
        __builder.AddAttribute(++alfa, "class", ClassDiv);
        if (OnClick.HasDelegate) __builder.AddAttribute(++alfa, "onclick", OnClick);
        __builder.AddMarkupContent(++alfa, "\r\n                    ");
        __builder.AddContent(++alfa, ChildContent);
        __builder.AddMarkupContent(++alfa, "\r\n                    ");
        __builder.CloseElement();
        __builder.AddMarkupContent(++alfa, "\r\n");

    }
}

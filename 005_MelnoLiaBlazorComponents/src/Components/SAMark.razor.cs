/*
 * Renders a small SA badge div, appending the caller's Class after ptl-sa-mark.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components;

public class SAMark : ComponentBase
{
    [Parameter] public string Class { get; set; }
    [Parameter] public string Style { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ptl-sa-mark " + Class);
        builder.AddAttribute(2, "style", Style);
        // The same scope attribute is put on the div and on the inner span, so styles scoped to
        // this component match both.
        builder.AddAttribute(3, "b-3n2fiankyf");
        builder.AddMarkupContent(4, "<span b-3n2fiankyf>SA</span>");
        builder.CloseElement();
    }
}

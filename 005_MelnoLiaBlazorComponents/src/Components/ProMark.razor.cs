/*
 * Renders a small "Pro" badge: a div with the ptl-pro-mark class plus any caller-supplied Class,
 * wrapping a span with the label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components
{
    public class ProMark : ComponentBase
    {
        [Parameter]
        public string Class { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            // A null Class leaves only a trailing space after ptl-pro-mark.
            __builder.AddAttribute(1, "class", "ptl-pro-mark " + Class);
            __builder.AddAttribute(2, "b-oq9k4zxgy8");
            __builder.AddMarkupContent(3, "<span b-oq9k4zxgy8>Pro</span>");
            __builder.CloseElement();
        }
    }
}

/*
 * Renders a small "EA" badge with a nested span holding hint text, styled through the ptl-ea-mark
 * and eaTooltip classes.
 */
using MelnoLia.BlazorComponents.Extensions;


using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components
{
    public class EaMark : ComponentBase
    {
        [Parameter]
        public string Class
        {
            get;
            set;
        }

        [Parameter]
        public string HintInfo
        {
            get;
            set;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ptl-ea-mark " + Class);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "eaTooltip");
            builder.AddMarkupContent(6, "EA");

            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "eaTooltipText");
            // HintInfo goes through StringExtensions.HtmlEncodeEx, and the result is cast to
            // MarkupString, so the renderer inserts it as raw markup instead of escaping it.
            builder.AddContent(10, (MarkupString)StringExtensions.HtmlEncodeEx(HintInfo));
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

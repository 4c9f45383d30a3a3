/*
 * Renders a fixed placeholder: one div with a span, emitted as a single static markup frame.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace LorlaRa.Client.Components
{
    public class WorkInProgress : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"ptg-work-in-progress\"><span>Work in progres...</span></div>");
        }
    }
}

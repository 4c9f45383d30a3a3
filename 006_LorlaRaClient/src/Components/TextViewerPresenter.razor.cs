/*
 * Renders Text inside a styled div and span, with ScopeId attributes for isolated CSS.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace LorlaRa.Client.Components
{
    public class TextViewerPresenter : ComponentBase
    {
        private const string ScopeId = "b-1zhb3ogvng";

        [Parameter]
        public string Text { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column ptl-text-viewer-dialog");
            builder.AddAttribute(2, ScopeId);

            builder.OpenElement(3, "span");
            builder.AddAttribute(4, ScopeId);
            // Wrapping Text in MarkupString inserts it as HTML markup rather than as HTML-encoded
            // text.
            builder.AddContent(5, new MarkupString(Text));
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}

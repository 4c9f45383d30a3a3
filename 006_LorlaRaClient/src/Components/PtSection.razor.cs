/*
 * Builds a titled section directly with RenderTreeBuilder: an outer div whose class carries the
 * lowercased Size, a title block chosen by Start, and an optional description span. Each element
 * gets ScopeId as a valueless attribute so that isolated CSS selectors keyed on it match.
 * RenderTitle takes a starting sequence number and uses twelve numbers from it, so each Start case
 * owns its own range (4, 16, 28), and 40 onward stays free for the description.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace LorlaRa.Client.Components
{
    public class PtSection : ComponentBase
    {
        public enum LineStart
        {
            Left,
            Right,
            None
        }
        public enum Sizes
        {
            Big,
            Medium,
            Small
        }

        private const string ScopeId = "b-8amjbz6j4i";

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public string Description { get; set; }

        [Parameter]
        public RenderFragment EndContent { get; set; }

        [Parameter]
        public LineStart Start { get; set; } = LineStart.Left;

        [Parameter]
        public Sizes Size { get; set; } = Sizes.Big;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // For example, Size Medium and Class "x" give "d-flex flex-column
            // ptl-component-section ptl-component-section-medium x".
            builder.AddAttribute(1, "class", $"d-flex flex-column ptl-component-section ptl-component-section-{Size.ToString().ToLower()} {Class}");
            builder.AddAttribute(2, "style", Style);
            builder.AddAttribute(3, ScopeId);

            // Each branch passes a different sequence start, so the diff treats a change of Start
            // as different content instead of patching the old frames.
            switch (Start)
            {
                case LineStart.Left:
                    RenderTitle(builder, 4, "ptl-text-title ptl-text-title-line-left");
                    break;
                case LineStart.Right:
                    RenderTitle(builder, 16, "ptl-text-title ptl-text-title-line-right");
                    break;
                case LineStart.None:
                    RenderTitle(builder, 28, " ptl-text-title");
                    break;
            }

            // A null or empty Description emits no span; whitespace-only text is still rendered.
            if (!string.IsNullOrEmpty(Description))
            {
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "ptl-description");
                builder.AddAttribute(42, ScopeId);
                builder.AddContent(43, Description);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Emits the title block with sequence numbers from sequence to sequence + 11: a wrapper
        /// div, a flex row holding the Title span, then a whitespace markup frame and EndContent
        /// beside it.
        /// </summary>
        private void RenderTitle(RenderTreeBuilder builder, int sequence, string titleClass)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", titleClass);
            builder.AddAttribute(sequence + 2, ScopeId);

            builder.OpenElement(sequence + 3, "div");
            builder.AddAttribute(sequence + 4, "class", "d-flex flex-row align-items-center justify-content-between");
            builder.AddAttribute(sequence + 5, ScopeId);

            builder.OpenElement(sequence + 6, "span");
            builder.AddAttribute(sequence + 7, "class", "ptl-text");
            builder.AddAttribute(sequence + 8, ScopeId);
            builder.AddContent(sequence + 9, Title);
            builder.CloseElement();

            builder.AddMarkupContent(sequence + 10, "\r\n                    ");
            builder.AddContent(sequence + 11, EndContent);

            // These two closes end the flex row and the wrapper div; the span is already closed
            // above.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

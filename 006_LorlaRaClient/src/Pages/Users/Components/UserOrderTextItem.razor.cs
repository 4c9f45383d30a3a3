/*
 * Renders one label/value row whose two cells take their column classes from the ColTitle and
 * ColValue parameters, each cell wrapping its text in a styled span.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace LorlaRa.Client.Pages.Users.Components
{
    public class UserOrderTextItem : ComponentBase
    {
        [Parameter]
        public string Title { get; set; } = null!;

        [Parameter]
        public string Value { get; set; } = null!;

        /// <summary>
        /// The defaults 5 and 7 add up to the 12 columns of a Bootstrap row; changing one width
        /// without the other can leave the row short or make it wrap.
        /// </summary>
        [Parameter]
        public string ColTitle { get; set; } = "col-5"; // Bootstrap column class for title
        [Parameter]
        public string ColValue { get; set; } = "col-7"; // Bootstrap column class for value

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row ptl-user-order-text-item");

            builder.OpenElement(2, "div");
            // The parameter is the cell's whole class list, so a caller's value replaces the
            // column width entirely rather than adding to it.
            builder.AddAttribute(3, "class", ColTitle);
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "ptl-text-title");
            builder.AddContent(6, Title);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", ColValue);
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "ptl-text-value");
            builder.AddContent(11, Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}

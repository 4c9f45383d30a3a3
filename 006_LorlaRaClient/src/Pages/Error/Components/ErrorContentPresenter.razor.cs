/*
 * Wraps error-page content in a fixed, centered layout and places the caller's ChildContent in its
 * innermost element. The six nested elements are opened in order and closed by six matching
 * CloseElement calls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace LorlaRa.Client.Pages.Error.Components;

public class ErrorContentPresenter : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-fill align-items-center ptg-pages-error-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-fill ptg-pages-error-container-content");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row");
        builder.OpenElement(8, "div");
        // The column width plus twice its offset is always 12, which centers it: 10+1+1 on md,
        // 8+2+2 on lg, 6+3+3 on xl.
        builder.AddAttribute(9, "class", "col-12 col-md-10 offset-md-1 col-lg-8 offset-lg-2 col-xl-6 offset-xl-3");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex flex-column justify-content-center align-items-center");
        // A null ChildContent adds nothing, so the empty layout still renders.
        builder.AddContent(12, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

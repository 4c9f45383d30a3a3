/*
 * Renders a vertical flex container whose first child is a span showing Caption, followed by the
 * parent-supplied ChildContent. Class and Style go on the outer div, and ClassCaption and
 * StyleCaption go on the span. Disabled only adds an extra class to the caption span and has no
 * effect on the child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components;

public class CaptionForm : ComponentBase
{
    [Parameter]
    public string Class { get; set; }
    [Parameter]
    public string Style { get; set; }

    [Parameter]
    public string ClassCaption { get; set; }
    [Parameter]
    public string StyleCaption { get; set; }
    [Parameter]
    public string Caption { get; set; }
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public bool Disabled { get; set; }
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", $"d-flex flex-column {@Class}");
        __builder.AddAttribute(2, "style", Style);
        __builder.OpenElement(3, "span");
        // When Disabled is false the conditional yields an empty string, so the class list gets an
        // extra space but no disabled marker.
        __builder.AddAttribute(4, "class", $"ptg-components-caption-form-text {((Disabled) ? "ptg-components-caption-form-text-disabled":"")} {@ClassCaption}");
        __builder.AddAttribute(5, "style", StyleCaption);
        __builder.AddContent(6, @Caption);
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\r\n    \r\n        ");
        __builder.AddContent(8, ChildContent);
        __builder.CloseElement();
    }
}

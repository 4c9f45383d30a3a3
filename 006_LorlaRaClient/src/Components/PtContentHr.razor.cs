/*
 * Renders a rule-like container: a div whose bottom border is drawn as a left-to-right gradient,
 * with ChildContent in a flex row above it. Nothing is rendered when Visible is false, and Class
 * and Style are appended to the generated values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace LorlaRa.Client.Components;

public class PtContentHr : ComponentBase
{
    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Style { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public string Color1 { get; set; } = "black";

    [Parameter]
    public string Color2 { get; set; } = "black";

    [Parameter]
    public string Color1Size { get; set; }
    
    [Parameter]
    public int HrHeight { get; set; } = 2;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if(!Visible)
        {
            return;
        }

        int seq = 0;

        builder.AddContent(seq++, $"    ");
        builder.OpenElement(seq++, "div");
        builder.AddAttribute(seq++, "style", GetStyle() + " " + Style);
        builder.AddAttribute(seq++, "class", " " + Class);
        {
            builder.OpenElement(seq++, "div");
            builder.AddAttribute(seq++, "style", "padding-bottom: 5px;");
            builder.AddAttribute(seq++, "class", "d-flex flex-row");
            builder.AddContent(seq++, ChildContent);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(seq++, "\r\n");
    }

    /// <summary>
    /// Both stops use Color1Size, which gives a hard split: red, blue and 30% paint red up to 30%
    /// and blue after it. With Color1Size null the positions are empty and the two colours blend
    /// smoothly. max-content limits the rule to the width of its content.
    /// </summary>
    private string GetStyle() => $"border-bottom: {HrHeight}px solid transparent; border-image: linear-gradient(to right, {Color1} {Color1Size}, {Color2} {Color1Size} 100%); border-image-slice: 1; width: max-content;";
}

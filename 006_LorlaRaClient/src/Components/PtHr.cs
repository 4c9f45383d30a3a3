/*
 * Renders a horizontal rule as two nested divs, or nothing when Visible is false. The outer div
 * takes its size from Width and Height, with Style appended. The inner div fills it with a
 * left-to-right two-colour gradient built by GetStyle.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace LorlaRa.Client.Components;

public class PtHr : ComponentBase
{
    [Parameter] public string Class { get; set; } = null;
    [Parameter] public string Style { get; set; } = null;
    [Parameter] public bool Visible { get; set; } = true;

    [Parameter] public string Color1 { get; set; } = "#ced4da";
    [Parameter] public string Color2 { get; set; } = "#ced4da";
    [Parameter] public string Height { get; set; } = "1px";
    [Parameter] public string Width { get; set; } = "100%";
    [Parameter] public string Color1Size { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!Visible)
            return;

        int alfa = 0;
        __builder.AddContent(++alfa, "    ");
        __builder.OpenElement(++alfa, "div");
        __builder.AddAttribute(++alfa, "style", $"min-width: {Width}; width: {Width}; height:{Height}; {Style}"); __builder.AddAttribute(++alfa, "class", Class);
        __builder.OpenElement(++alfa, "div");
        __builder.AddAttribute(++alfa, "style", GetStyle() ?? "");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(++alfa, "\r\n");

    }

    private string GetStyle()
    {
        // Color1 runs up to Color1Size and Color2 starts at the same point, so the change is
        // sharp. For example, "30%" paints the first 30% in Color1 and the rest in Color2. A null
        // Color1Size leaves both stops without a position, which gives a smooth blend instead.
        return $"margin:0; background: linear-gradient(to right, {Color1} {Color1Size}, {Color2} {Color1Size} 100%); width: 100%; height: 100%;";
    }
}

/*
 * Renders a named icon as a span whose classes select the glyph, with no template. BuildRenderTree
 * emits nothing when the icon is hidden. Otherwise it wires the click callback and extra
 * attributes, and hooks a tooltip on hover when tooltip text exists. For multi-part glyphs it adds
 * empty child spans through AddPaths, and both methods share one running sequence counter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;

namespace MelnoLia.BlazorComponents.Components;

public class PtIcon : ComponentBase
{
    [Parameter] public PtMaterialIcons Src { get; set; }
    [Parameter] public string Style { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public EventCallback OnClick { get; set; }
    /// <summary>
    /// Attributes that match no declared parameter are collected here and spread onto the span.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> Attributes { get; set; }
    /// <summary>
    /// Captured only when a tooltip is rendered; OnTooltipHover uses it as the tooltip anchor.
    /// </summary>
    protected ElementReference elementReference;

    [Inject] protected TooltipService TooltipService { get; set; }
    [Parameter] public TooltipOptions Tooltip { get; set; }
    [Parameter] public bool TooltipEnable { get; set; } = true;
    /// <summary>
    /// TooltipEnable lets a caller suppress the tooltip without clearing Tooltip, and the text must
    /// also be non-empty.
    /// </summary>
    protected void OnTooltipHover()
    {
        if (TooltipEnable)
        {
            if (Tooltip is not null && !string.IsNullOrEmpty(Tooltip.Text))
            {
                TooltipService.Open(elementReference, Tooltip.Text, Tooltip);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        int sequence = 0;
        builder.AddContent(sequence++, "    ");
        builder.OpenElement(sequence++, "span");
        builder.AddAttribute(sequence++, "style", Style);
        // The class embeds the enum member name, so Src Lock gives pt-icon-Lock. Class is appended
        // after a space, so a null Class leaves a trailing space.
        builder.AddAttribute(sequence++, "class", $"ptg-material-icon pt-icon-{Src} " + Class);
        builder.AddAttribute(sequence++, "onclick", OnClick);
        builder.AddMultipleAttributes(sequence++, Attributes);

        // The hover handler and the reference capture are added only when there is text to show,
        // so plain icons carry neither.
        if (Tooltip is not null && !string.IsNullOrEmpty(Tooltip.Text))
        {
            builder.AddAttribute(sequence++, "onmouseover", EventCallback.Factory.Create(this, OnTooltipHover));
            builder.AddElementReferenceCapture(sequence++, reference => elementReference = reference);
        }

        // These glyphs are built from several layered parts, and each part needs its own child
        // span. Any other Src renders the bare span.
        if (Src == PtMaterialIcons.CircleAlpha)
        {
            AddPaths(builder, ref sequence, 2);
        }
        else if (Src == PtMaterialIcons.Crop_1)
        {
            AddPaths(builder, ref sequence, 2);
        }
        else if (Src == PtMaterialIcons.Draw)
        {
            AddPaths(builder, ref sequence, 4);
        }
        else if (Src == PtMaterialIcons.Like)
        {
            AddPaths(builder, ref sequence, 6);
        }
        else if (Src == PtMaterialIcons.Package)
        {
            AddPaths(builder, ref sequence, 8);
        }
        else if (Src == PtMaterialIcons.CheckboxSelected)
        {
            AddPaths(builder, ref sequence, 2);
        }
        else if (Src == PtMaterialIcons.Lock)
        {
            AddPaths(builder, ref sequence, 3);
        }
        else if (Src == PtMaterialIcons.ManagerSygnet)
        {
            AddPaths(builder, ref sequence, 8);
        }
        else if (Src == PtMaterialIcons.ShoppingCartNotify)
        {
            AddPaths(builder, ref sequence, 2);
        }
        else if (Src == PtMaterialIcons.Ok)
        {
            AddPaths(builder, ref sequence, 2);
        }
        else if (Src == PtMaterialIcons.Trading)
        {
            AddPaths(builder, ref sequence, 6);
        }
        else if (Src == PtMaterialIcons.Fujifilm_logo)
        {
            AddPaths(builder, ref sequence, 9);
        }
        else if (Src == PtMaterialIcons.emptyCircle_path1_2)
        {
            AddPaths(builder, ref sequence, 2);
        }
        else if (Src == PtMaterialIcons.Selection03_selected)
        {
            AddPaths(builder, ref sequence, 2);
        }

        builder.CloseElement();
        builder.AddMarkupContent(sequence++, "\r\n");
    }

    /// <summary>
    /// Appends count empty spans with classes path1 through pathN; count 3, used for Lock, gives
    /// path1, path2 and path3. The sequence is passed by ref so the caller's numbering continues
    /// after the loop.
    /// </summary>
    private void AddPaths(RenderTreeBuilder builder, ref int sequence, int count)
    {
        for (int i = 0; i < count; i++)
        {
            builder.OpenElement(sequence++, "span");
            builder.AddAttribute(sequence++, "class", $"path{i + 1}");
            builder.CloseElement();
        }
    }
}

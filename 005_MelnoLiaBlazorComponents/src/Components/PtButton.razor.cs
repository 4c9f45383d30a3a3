/*
 * Holds the parameters and tooltip behavior for a Radzen-based button. The markup consumes these
 * values, and OnHover opens the configured tooltip at the element reference when the pointer
 * enters.
 */
using Microsoft.AspNetCore.Components;
using Radzen;

namespace MelnoLia.BlazorComponents.Components;

public partial class PtButton : ComponentBase
{
    [Inject] TooltipService TooltipService { get; set; }
    [Parameter] public string Text { get; set; } = "";
    [Parameter] public IconLocations IconLocation { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public string Style { get; set; }
    [Parameter] public string StyleIcon { get; set; }
    [Parameter] public bool IsBusy { get; set; }
    [Parameter] public string BusyText { get; set; } = "";
    [Parameter] public PtMaterialIcons? IconPt { get; set; }
    [Parameter] public string IconGoogle { get; set; }
    [Parameter] public bool Visible { get; set; }
    [Parameter] public EventCallback Click { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public ButtonStyle ButtonStyle { get; set; } = ButtonStyle.Light;
    [Parameter] public ButtonType ButtonType { get; set; }
    [Parameter] public ButtonSize ButtonSize { get; set; }
    [Parameter] public TooltipOptions Tooltip { get; set; }
    [Parameter] public bool DefaultMargin { get; set; } = true;

    [Parameter] public string MainClass { get; set; }
    [Parameter] public string MainStyle { get; set; }
    /// <summary>
    /// Anchor passed to TooltipService.Open, so it has to hold the rendered element before OnHover
    /// runs.
    /// </summary>
    ElementReference elementReference;

    /// <summary>
    /// Opens the tooltip only for an enabled button whose Tooltip has non-empty text. A disabled
    /// button, a null Tooltip or empty text shows nothing.
    /// </summary>
    private void OnHover()
    {
        if (!Disabled)
        {
            if (Tooltip is not null && !string.IsNullOrEmpty(Tooltip.Text))
            {
                TooltipService.Open(elementReference, Tooltip.Text, Tooltip);
            }
        }
    }


    public enum IconLocations { Left, Right }

}

/*
 * Renders a Radzen-styled button that toggles a popup and takes appearance settings as Blazor
 * parameters. IsDisabled merges Disabled and IsBusy. GetComponentCssClass builds the class string
 * from size, disabled state and whether the button shows only an icon. OpenPopupScript produces
 * the JavaScript call that toggles the popup with PopupId.
 */
using MelnoLia.BlazorComponents.Components.Base;
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;

namespace MelnoLia.BlazorComponents.Components;

public partial class PopupButton : PopupBase<PopupButton>
{
    [Parameter] public string Text { get; set; } = "";
    [Parameter] public string BusyText { get; set; } = "";
    [Parameter] public string IconGoogle { get; set; }
    [Parameter] public PtMaterialIcons? IconPt { get; set; }
    [Parameter] public string IconPath { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public ButtonSize Size { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether the button is busy (i.e. executing a long running task).
    /// </summary>
    /// <value><c>true</c> if busy; otherwise, <c>false</c>.</value>
    [Parameter]
    public bool IsBusy { get; set; }
    [Parameter] public bool DisplayRightIcon { get; set; } = true;
    [Parameter] public ButtonStyle? BootstrapStyle { get; set; }
    [Parameter]
    public override string Style { get; set; }
    [Parameter]
    public string StyleButton { get; set; }
    [Parameter]
    public string StyleButtonContent { get; set; }
    [Parameter]
    public string StylePopupContent { get; set; }
    [Parameter]
    public string StylePopup { get; set; }
    [Parameter]
    public string Class { get; set; }
    [Parameter]
    public string ClassButton { get; set; }
    [Parameter]
    public string ClassPopupContent { get; set; }
    [Parameter]
    public string ClassPopup { get; set; }

    /// <summary>
    /// A busy button is styled the same way as a disabled one.
    /// </summary>
    public bool IsDisabled => Disabled || IsBusy;

    protected override string GetComponentCssClass()
    {
        // Example: Size Medium, not disabled, empty Text and IconGoogle set gives " rz-button
        // rz-button-md rz-button-icon-only". The icon-only check looks at IconGoogle only, not at
        // IconPt or IconPath.
        return
            $" rz-button rz-button-{GetButtonSize()}{(IsDisabled ? " rz-state-disabled" : "")}{(string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(IconGoogle) ? " rz-button-icon-only" : "")}";
    }

    private string GetButtonSize()
    {
        // Every size other than Medium maps to "sm".
        return Size == ButtonSize.Medium ? "md" : "sm";
    }

    private string OpenPopupScript()
    {
        // Empty when Disabled is set. Otherwise the call passes the button's parent node as the
        // popup anchor.
        return Disabled ? string.Empty : $"Radzen.togglePopup(this.parentNode, '{PopupId}')";
    }
}

/*
 * Renders a button that toggles a dropdown panel through Radzen's client-side togglePopup, with
 * the panel's content supplied as ChildContent. The outer div carries the component id and
 * optional tooltip hooks. The inner MpkButton receives the text, icon and busy settings plus a CSS
 * class chosen from ButtonType. Its click both starts the base class's popup observer and runs the
 * toggle script. While IsBusy is true the panel is not rendered at all, and the content is wrapped
 * in a cascading value so nested components can reach this popup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;

namespace LorlaRa.Client.Components;

public class MpkButtonPopup : MelnoLia.BlazorComponents.Components.Base.PopupBase<MpkButtonPopup>
{
    [Parameter]
    public MpkButtonIconAlign IconLocation { get; set; }

    [Parameter]
    public string IconGoogle { get; set; }

    [Parameter]
    public PtMaterialIcons? IconPt { get; set; }

    [Parameter]
    public string IconPath { get; set; }

    [Parameter]
    public MpkButtonPopupType ButtonType { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool IsBusy { get; set; }

    [Parameter]
    public string Text { get; set; } = "";

    [Parameter]
    public string BusyText { get; set; } = "";

    [Parameter]
    public override string Style { get; set; }

    [Parameter]
    public string StyleButton { get; set; }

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

    [Parameter]
    public string ClassIcon { get; set; }

    [Parameter]
    public string StyleIcon { get; set; }

    /// <summary>
    /// Maps ButtonType to a type-specific CSS class appended to ClassButton, e.g. Primary yields
    /// "ptg-components-mpk-button-popup-type-primary" after the caller's classes. A value outside
    /// the three handled members throws ArgumentOutOfRangeException during rendering.
    /// </summary>
    private string GetButtonType()
    {
        switch (ButtonType)
        {
            case MpkButtonPopupType.Default:
                return "ptg-components-mpk-button-popup-type-default";
            case MpkButtonPopupType.Primary:
                return "ptg-components-mpk-button-popup-type-primary";
            case MpkButtonPopupType.Secondary:
                return "ptg-components-mpk-button-popup-type-secondary";
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Exposes Disabled or IsBusy as one flag, true if either is set.
    /// </summary>
    public bool IsDisabled => Disabled || IsBusy;

    /// <summary>
    /// Builds the inline JavaScript placed in the button's onclick attribute. It calls
    /// Radzen.togglePopup with the clicked element's parent node and PopupId, so the panel is found
    /// by the id of the popup div rendered below. When Disabled, an empty string is returned and no
    /// toggle script is attached.
    /// </summary>
    private string OpenPopupScript()
    {
        if (!Disabled)
        {
            return $"Radzen.togglePopup(this.parentNode, '{PopupId}')";
        }

        return string.Empty;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        var sequence = 0;
        builder.AddContent(sequence++, "    ");
        builder.OpenElement(sequence++, "div");
        builder.AddMultipleAttributes(sequence++, Attributes);
        builder.AddAttribute(sequence++, "id", GetId());
        builder.AddAttribute(sequence++, "class", "ptg-components-mpk-button-popup " + Class);
        builder.AddAttribute(sequence++, "style", Style);

        // Mouseover handling and the element reference capture are only attached when a tooltip
        // with non-empty text exists, so popups without tooltips render neither.
        if (Tooltip != null && !string.IsNullOrEmpty(Tooltip.Text))
        {
            builder.AddAttribute(sequence++, "onmouseover", EventCallback.Factory.Create(this, OnTooltipHover));
            builder.AddElementReferenceCapture(sequence++, args => elementReference = args);
        }

        builder.AddMarkupContent(sequence++, @"
        ");
        builder.OpenComponent<MpkButton>(sequence++);
        builder.AddAttribute(sequence++, "Text", Text);
        builder.AddAttribute(sequence++, "TextBusy", BusyText);
        builder.AddAttribute(sequence++, "IconLocation", IconLocation);
        builder.AddAttribute(sequence++, "IconPt", IconPt);
        builder.AddAttribute(sequence++, "IconGoogle", IconGoogle);
        builder.AddAttribute(sequence++, "IconImage", IconPath);
        builder.AddAttribute(sequence++, "Disabled", Disabled);
        builder.AddAttribute(sequence++, "Visible", Visible);
        builder.AddAttribute(sequence++, "IsBusy", IsBusy);
        builder.AddAttribute(sequence++, "ClassIcon", ClassIcon);
        builder.AddAttribute(sequence++, "StyleIcon", StyleIcon);
        builder.AddAttribute(sequence++, "ClassButton", ClassButton + " " + GetButtonType());
        builder.AddAttribute(sequence++, "StyleButton", StyleButton);
        builder.AddAttribute(sequence++, "ButtonType", (object)null);
        // MpkButton is given both the Blazor click callback and the raw onclick script. The script
        // toggles the popup in the browser, while CreatePopupObserver runs on the .NET side.
        builder.AddAttribute(sequence++, "Click", EventCallback.Factory.Create(this, CreatePopupObserver));
        builder.AddAttribute(sequence++, "Attributes", new Dictionary<string, object>
        {
            { "onclick", OpenPopupScript() }
        });
        builder.CloseComponent();

        // When busy, the panel div carrying PopupId is left out, so only the button is rendered.
        if (!IsBusy)
        {
            builder.AddMarkupContent(sequence++, @"
        ");
            builder.OpenElement(sequence++, "div");
            builder.AddAttribute(sequence++, "id", PopupId);
            builder.AddAttribute(sequence++, "class", "rz-splitbutton-menu " + ClassPopup);
            builder.AddAttribute(sequence++, "style", "border-radius: 8px; margin-top:4px; " + StylePopup);
            builder.AddMarkupContent(sequence++, @"
            ");
            builder.OpenElement(sequence++, "div");
            builder.AddAttribute(sequence++, "style", StylePopupContent);
            builder.AddAttribute(sequence++, "class", "ptg-components-mpk-button-popup-content " + ClassPopupContent);
            // Cascading this instance lets descendants of ChildContent receive the popup as a
            // cascading parameter of type MpkButtonPopup.
            builder.OpenComponent<CascadingValue<MpkButtonPopup>>(sequence++);
            builder.AddAttribute(sequence++, "Value", this);
            builder.AddAttribute(sequence++, "ChildContent", (RenderFragment)(_ =>
            {
                _.AddMarkupContent(sequence++, @"
                    ");
                _.AddContent(sequence++, ChildContent);
                _.AddMarkupContent(sequence++, @"
                ");
            }));
            builder.CloseComponent();


            builder.CloseElement();
            builder.AddMarkupContent(sequence++, @"
        ");
            builder.CloseElement();
            builder.AddMarkupContent(sequence++, @"
    ");
        }

        builder.CloseElement();
        builder.AddMarkupContent(sequence++, @"
");
    }
}

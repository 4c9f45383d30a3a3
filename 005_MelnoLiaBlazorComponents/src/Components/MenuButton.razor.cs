/*
 * Renders a Radzen-styled button that opens a popup menu, building the markup by hand in
 * BuildRenderTree. The parameters shape the button's CSS classes and inner content, and
 * GetComponentCssClass folds size, disabled state and icon-only state into the Radzen class
 * string. Clicking an enabled, non-busy button toggles the popup element identified by PopupId
 * through Radzen's client script and also runs the base class's CreatePopupObserver. While IsBusy
 * is set, only a spinner and the optional BusyText are drawn and no popup container is rendered.
 * The popup content is wrapped in a CascadingValue of this component so that child items can reach
 * it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using Radzen;
using Radzen.Blazor;

namespace MelnoLia.BlazorComponents.Components
{
    public class MenuButton : Base.PopupBase<MenuButton>
    {
        [Parameter]
        public string IconGoogle { get; set; }

        [Parameter]
        public PtMaterialIcons? IconPt { get; set; }

        [Parameter]
        public new string Text { get; set; } = "";

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public bool IsBusy { get; set; }

        [Parameter]
        public ButtonSize Size { get; set; } = ButtonSize.Small;

        [Parameter]
        public string BusyText { get; set; } = "";

        [Parameter]
        public bool DisplayDefaultIcon { get; set; }

        [Parameter]
        public string StyleButton { get; set; }

        [Parameter]
        public string StyleButtonContent { get; set; }

        [Parameter]
        public string StylePopup { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string ClassButton { get; set; }

        [Parameter]
        public ButtonStyle? BootstrapStyle { get; set; }

        /// <summary>
        /// True when either Disabled or IsBusy is set. It removes the click handlers and adds the
        /// disabled CSS state. The HTML disabled attribute follows Disabled alone, so a busy button
        /// stays enabled in the DOM but does nothing on click.
        /// </summary>
        public bool IsDisabled => Disabled || IsBusy;

        protected override string GetComponentCssClass()
        {
            string sizeClass = GetButtonSize();
            // Builds the Radzen class list with a leading space. Example: Size Medium, IsBusy
            // true, Text empty and IconGoogle set give ' rz-button rz-button-md rz-state-disabled
            // rz-button-icon-only'. The icon-only class checks only IconGoogle, not IconPt.
            return $" rz-button rz-button-{ sizeClass }{ (IsDisabled ? " rz-state-disabled" : "") }{ (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(IconGoogle) ? " rz-button-icon-only" : "") }";
        }

        private string GetButtonSize()
        {
            // Only Medium maps to 'md'. Every other size, including Small and Large, falls back to
            // 'sm'.
            return Size == ButtonSize.Medium ? "md" : "sm";
        }

        private string OpenPopupScript()
        {
            // Returns an empty script when Disabled. Otherwise it returns a client call that
            // toggles the popup with id PopupId relative to this.parentNode, which is the wrapping
            // div rendered in BuildRenderTree.
            if (!Disabled)
            {
                return $"Radzen.togglePopup(this.parentNode, '{ PopupId }')";
            }

            return string.Empty;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A hidden component renders nothing at all, not even the popup container.
            if (!Visible)
            {
                return;
            }

            // Each code position uses a fixed literal sequence number so Blazor's diffing can
            // match frames between renders. Keep the numbers unique and unchanged when editing,
            // including in the busy branch.
            builder.AddContent(0, "    ");
            builder.OpenElement(1, "div");
            // The splatted Attributes come before class, style and id, so those explicit values
            // win over same-named entries in Attributes.
            builder.AddMultipleAttributes(2, Attributes);
            builder.AddAttribute(3, "class", "d-flex align-items-center ptg-components-menubutton " + Class);
            builder.AddAttribute(4, "style", "height: 100%;");
            builder.AddAttribute(5, "id", GetId());

            // Hover handling and element reference capture are wired only when a tooltip with
            // non-empty text exists. OnTooltipHover and elementReference come from the base class.
            if (Tooltip != null && !string.IsNullOrEmpty(Tooltip.Text))
            {
                builder.AddAttribute(6, "onmouseover", EventCallback.Factory.Create(this, OnTooltipHover));
                builder.AddElementReferenceCapture(7, value => elementReference = value);
            }

            builder.AddMarkupContent(8, "\r\n        ");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "disabled", Disabled);
            // BootstrapStyle adds ' btn-' plus the lowercased enum member name, so
            // ButtonStyle.Primary gives 'btn-primary'. A null value adds nothing.
            builder.AddAttribute(11, "class", $"ptg-components-menubutton-btn { GetComponentCssClass() } { (BootstrapStyle.HasValue ? " btn-" + Enum.GetName(typeof(ButtonStyle), BootstrapStyle.Value).ToLower() : "") }  text-nowrap d-flex align-items-center justify-content-center { ClassButton }");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "style", StyleButton);

            // Both click registrations are skipped while the button is disabled or busy. The
            // string value carries the toggle script from OpenPopupScript, and the callback runs
            // CreatePopupObserver; both use the same onclick name.
            if (!IsDisabled)
            {
                builder.AddAttribute(14, "onclick", OpenPopupScript());
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, CreatePopupObserver));
            }

            builder.AddMarkupContent(16, "\r\n");

            // The busy branch draws a spinning refresh icon and the optional BusyText inside the
            // button. It then closes the button and the outer div itself and returns, so the
            // normal content and the popup stay unrendered until IsBusy is cleared.
            if (IsBusy)
            {
                builder.AddContent(17, "                ");
                builder.OpenComponent<RadzenIcon>(18);
                builder.AddAttribute(19, "Icon", "refresh");
                builder.AddAttribute(20, "Style", "animation: rotation 700ms linear infinite");
                builder.CloseComponent();
                builder.AddMarkupContent(21, "\r\n");

                if (!string.IsNullOrEmpty(BusyText))
                {
                    builder.AddContent(22, "                    ");
                    builder.OpenElement(23, "span");
                    builder.AddAttribute(24, "class", "rz-button-text");
                    builder.AddContent(25, BusyText);
                    builder.CloseElement();
                    builder.AddMarkupContent(26, "\r\n");
                }

                builder.AddContent(27, "        ");
                builder.CloseElement();
                builder.AddMarkupContent(28, "\r\n    ");
                builder.CloseElement();
                builder.AddMarkupContent(29, "\r\n");
                return;
            }

            // Icon and text are spread apart only when Text and at least one icon kind are both
            // present. Text alone or an icon alone is centered.
            string justifyClass = !string.IsNullOrEmpty(Text) && (IconPt.HasValue || !string.IsNullOrEmpty(IconGoogle))
                ? "justify-content-between"
                : "justify-content-center";

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex flex-row flex-fill " + justifyClass + " button-content");
            builder.AddAttribute(32, "style", "height: 100%; " + StyleButtonContent);

            // The icon name is inserted as raw markup, not encoded text, and drawn through the rzi
            // icon font class.
            if (!string.IsNullOrEmpty(IconGoogle))
            {
                builder.AddContent(33, "                ");
                builder.OpenElement(34, "i");
                builder.AddAttribute(35, "class", "rz-button-icon-left rzi");
                builder.AddContent(36, (MarkupString)IconGoogle);
                builder.CloseElement();
                builder.AddMarkupContent(37, "\r\n");
            }

            if (IconPt.HasValue)
            {
                builder.AddContent(38, "                ");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "d-flex align-items-center ptg-components-menubutton-btn-icon-pt");
                builder.OpenComponent<PtIcon>(41);
                builder.AddAttribute(42, "Src", IconPt.Value);
                builder.AddAttribute(43, "class", "ptl-icon");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(44, "\r\n");
            }

            if (!string.IsNullOrEmpty(Text))
            {
                builder.AddContent(45, "                ");
                builder.OpenElement(46, "span");
                builder.AddAttribute(47, "class", "rz-button-text");
                builder.AddContent(48, Text);
                builder.CloseElement();
                builder.AddMarkupContent(49, "\r\n");
            }

            // DisplayDefaultIcon appends a fixed more_vert glyph after the text, independent of
            // IconGoogle and IconPt, so both kinds can appear together.
            if (DisplayDefaultIcon)
            {
                builder.AddContent(50, "                ");
                builder.OpenElement(51, "i");
                builder.AddAttribute(52, "class", "rz-button-icon-left rzi");
                builder.AddContent(53, (MarkupString)"more_vert");
                builder.CloseElement();
                builder.AddMarkupContent(54, "\r\n");
            }

            builder.AddContent(55, "        ");
            // Closes the content div first, then the button.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(56, "\r\n        ");

            // The popup container's id must equal PopupId, because that is the id the toggle
            // script looks up.
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "id", PopupId);
            builder.AddAttribute(59, "class", "rz-splitbutton-menu");
            builder.AddAttribute(60, "style", "margin-top:3px;");
            builder.AddMarkupContent(61, "\r\n            ");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "style", StylePopup);
            builder.AddAttribute(64, "class", "ptg-components-menubutton-popup");
            // Cascades this MenuButton to ChildContent so that MenuButtonItem children receive it
            // in their SplitButton parameter and can close the popup.
            builder.OpenComponent<CascadingValue<MenuButton>>(65);
            builder.AddAttribute(66, "Value", this);
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddMarkupContent(68, "\r\n                    ");
                childBuilder.AddContent(69, ChildContent);
                childBuilder.AddMarkupContent(70, "\r\n                ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(71, "\r\n        ");
            builder.CloseElement();
            builder.AddMarkupContent(72, "\r\n    ");
            builder.CloseElement();
            builder.AddMarkupContent(73, "\r\n");
        }
    }
}

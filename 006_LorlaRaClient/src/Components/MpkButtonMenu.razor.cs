/*
 * Renders a button that toggles a popup menu, built on PopupBase. A wrapper div carries an inline
 * onclick script that asks Radzen's client script to toggle the popup named by PopupId, and it
 * contains an MpkButtonSimple showing Text and IconPt. When not busy, a second div with that
 * PopupId holds ChildContent, which receives this menu as a cascading value. Visible, Attributes,
 * Tooltip, PopupId and ChildContent are read here but come from the base class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.BlazorComponents.Components.Base;

namespace LorlaRa.Client.Components
{
    public class MpkButtonMenu: PopupBase<MpkButtonMenu>
    {
        [Parameter]
        public string Text { get; set; } = "";

        [Parameter]
        public string BusyText { get; set; } = "";

        [Parameter]
        public MpkButtonIconAlign IconLocation { get; set; } = MpkButtonIconAlign.Left;

        [Parameter]
        public string IconGoogle { get; set; }

        [Parameter]
        public PtMaterialIcons? IconPt { get; set; }

        [Parameter]
        public string IconPath { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public bool IsBusy { get; set; }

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

        [Parameter]
        public bool DisableBorder { get; set; }

        /// <summary>
        /// True when either Disabled or IsBusy is set. BuildRenderTree itself tests the two flags
        /// separately.
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return Disabled || IsBusy;
            }
        }

        /// <summary>
        /// Builds the inline handler text; for example, with PopupId p1 it yields
        /// Radzen.togglePopup(this.parentNode, 'p1'). When Disabled it returns an empty string, so
        /// clicking the wrapper runs no script. IsBusy is not checked here.
        /// </summary>
        string OpenPopupScript()
        {
            if (!Disabled)
            {
                return $"Radzen.togglePopup(this.parentNode, '{PopupId}')";
            }

            return string.Empty;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible)
                return;

            builder.OpenElement(0, "div");

            builder.OpenElement(1, "div");
            builder.AddMultipleAttributes(2, Attributes);
            builder.AddAttribute(3, "id", GetId());
            builder.AddAttribute(4, "onclick", OpenPopupScript());
            builder.AddAttribute(5, "class", "align-self-end ptg-components-mpk-button-menu");
            // The tooltip hover handler and the element capture used to position the tooltip are
            // wired only when there is tooltip text.
            if (Tooltip != null && !string.IsNullOrEmpty(Tooltip.Text))
            {
                builder.AddAttribute(6, "onmouseover", EventCallback.Factory.Create(this, OnTooltipHover));
                builder.AddElementReferenceCapture(7, value => elementReference = value);
            }

            builder.OpenComponent<MpkButtonSimple>(8);
            builder.AddAttribute(9, "Text", Text);
            builder.AddAttribute(10, "IconPt", IconPt);
            builder.AddAttribute(11, "Disabled", Disabled);
            builder.AddAttribute(12, "Visible", Visible);
            builder.AddAttribute(13, "Class", "d-flex align-items-center justify-content-start ptg-components-mpk-button-link ptg-components-mpk-button-link-vertical " + Class);
            builder.AddAttribute(14, "Style", Style);
            builder.AddAttribute(15, "UseDefaultStyle", false);
            builder.AddAttribute(16, "IsLinkButton", false);
            builder.AddAttribute(17, "ClassIcon", ClassIcon);
            builder.AddAttribute(18, "StyleIcon", StyleIcon);
            // The inner button's click goes to CreatePopupObserver in the base class. This is
            // separate from the inline toggle script on the wrapper div.
            builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create(this, CreatePopupObserver));
            builder.CloseComponent();

            builder.CloseElement();

            // While busy, the popup container is not rendered at all.
            if (!IsBusy)
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "id", PopupId);
                builder.AddAttribute(22, "class", $"rz-splitbutton-menu {ClassPopup} ptg-components-mpk-button-menu-popup");
                builder.AddAttribute(23, "style", " margin-top:4px; " + StylePopup);

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "style", StylePopupContent);
                // A non-blank ClassPopupContent replaces the default content class instead of
                // adding to it.
                builder.AddAttribute(26, "class", !string.IsNullOrWhiteSpace(ClassPopupContent) ? ClassPopupContent : "ptg-components-mpk-button-menu-content");

                // Cascades this menu instance to every descendant of ChildContent, so menu items
                // can reach the owning menu.
                builder.OpenComponent<CascadingValue<MpkButtonMenu>>(27);
                builder.AddAttribute(28, "Value", this);
                builder.AddAttribute(29, "ChildContent", ChildContent);
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}

/*
 * Renders a clickable icon that opens a dropdown popup, building its render tree by hand on top of
 * PopupBase, which supplies the ids, visibility, attributes, tooltip and child content used here.
 * The outer div carries the click handlers and the tooltip hook. Inside it, an inner div shows
 * either a busy spinner or the chosen icons with a trailing arrow. After that comes the popup
 * container, whose id the toggle script targets. Child content is passed down as a cascading value
 * so that nested components can reach this instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using System.Text.Json;
using MelnoLia.BlazorComponents.Components.Base;

namespace MelnoLia.BlazorComponents.Components
{
    public class PopupIcon : PopupBase<PopupIcon>
    {
        [Parameter]
        public string IconGoogle { get; set; }

        [Parameter]
        public string IconPath { get; set; }

        [Parameter]
        public PtMaterialIcons? IconPt { get; set; }

        [Parameter]
        public string IconRightGoogle { get; set; } = "expand_more";

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public bool IsBusy { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string ClassPopup { get; set; }

        [Parameter]
        public string ClassIcon { get; set; }

        /// <summary>
        /// True when either Disabled or IsBusy is set. It decides whether click handlers are
        /// attached, while the inner div's disabled attribute follows Disabled alone.
        /// </summary>
        public bool IsDisabled
        {
            get { return Disabled || IsBusy; }
        }

        /// <summary>
        /// Builds inline JavaScript for the onclick attribute, calling Radzen's togglePopup with
        /// the clicked element's parent node and PopupId. It returns an empty string when Disabled
        /// is set.
        /// </summary>
        private string OpenPopupScript()
        {
            if (!Disabled)
            {
                return $"Radzen.togglePopup(this.parentNode, '{PopupId}')";
            }

            return string.Empty;
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (!Visible)
            {
                return;
            }

            // Nothing renders unless IconPath or IconGoogle has non-whitespace text, so setting
            // IconPt alone does not pass this check.
            if (string.IsNullOrWhiteSpace(IconPath) && string.IsNullOrWhiteSpace(IconGoogle))
            {
                return;
            }

            __builder.OpenElement(0, "div");
            __builder.AddMultipleAttributes(1, Attributes);
            __builder.AddAttribute(2, "id", GetId());
            // Handlers are attached only when the icon is neither disabled nor busy, so in those
            // states clicking does not open the popup.
            if (!IsDisabled)
            {
                __builder.AddAttribute(3, "onclick", OpenPopupScript());
                __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, CreatePopupObserver));
            }
            __builder.AddAttribute(5, "class", string.IsNullOrWhiteSpace(Class) ? "ptg-components-popupicon align-self-center" : Class);
            // The hover handler and element capture are added only for a tooltip with non-empty
            // text. The captured reference is stored in elementReference.
            if (Tooltip != null && !string.IsNullOrEmpty(Tooltip.Text))
            {
                __builder.AddAttribute(6, "onmouseover", EventCallback.Factory.Create(this, OnTooltipHover));
                __builder.AddElementReferenceCapture(7, (args) => { elementReference = args; });
            }

            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "disabled", Disabled);
            __builder.AddAttribute(10, "class", "ptg-components-popupicon-icon d-flex flex-row");

            // While busy, a spinning refresh icon replaces every other icon, and both open divs
            // are closed before returning. The popup container and child content are therefore not
            // rendered at all in this state.
            if (IsBusy)
            {
                __builder.OpenComponent<RadzenIcon>(11);
                __builder.AddAttribute(12, "Icon", "refresh");
                __builder.AddAttribute(13, "Style", "animation: rotation 700ms linear infinite");
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                return;
            }

            // The Google icon, image and IconPt icon are checked independently, so any combination
            // that is set renders side by side in this order.
            if (!string.IsNullOrEmpty(IconGoogle))
            {
                __builder.OpenElement(14, "i");
                __builder.AddAttribute(15, "class", "ptg-components-popupicon-icon-google rz-button-icon-left rzi align-self-center");
                __builder.AddContent(16, (MarkupString)IconGoogle);
                __builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(IconPath))
            {
                __builder.OpenElement(17, "img");
                __builder.AddAttribute(18, "class", "ptg-components-popupicon-icon-img align-self-center");
                __builder.AddAttribute(19, "src", IconPath);
                __builder.CloseElement();
            }

            if (IconPt.HasValue)
            {
                __builder.OpenElement(20, "div");
                __builder.AddAttribute(21, "class", "d-flex align-items-center ptg-components-popupicon-icon-pt");
                __builder.OpenComponent<PtIcon>(22);
                __builder.AddAttribute(23, "Src", IconPt.Value);
                __builder.CloseComponent();
                __builder.CloseElement();
            }

            // The trailing arrow follows whatever icons were rendered, and its text defaults to
            // expand_more.
            __builder.OpenElement(24, "i");
            __builder.AddAttribute(25, "class", "rz-button-icon-left rzi align-self-center");
            __builder.AddContent(26, (MarkupString)IconRightGoogle);
            __builder.CloseElement();

            __builder.CloseElement();

            // This popup container's id matches the one that OpenPopupScript passes to
            // togglePopup. It sits inside the outer div as a sibling of the icon div.
            __builder.OpenElement(27, "div");
            __builder.AddAttribute(28, "id", PopupId);
            __builder.AddAttribute(29, "class", "ptg-components-popupicon-popup rz-splitbutton-menu");
            __builder.AddAttribute(30, "style", "border-radius: 8px; margin-top:4px;");

            __builder.OpenElement(31, "div");
            __builder.AddAttribute(32, "class", string.IsNullOrWhiteSpace(ClassPopup) ? "ptg-components-popupicon-popup-content" : ClassPopup);

            // Cascading this instance lets components inside ChildContent receive the PopupIcon as
            // a cascading parameter.
            __builder.OpenComponent<CascadingValue<PopupIcon>>(33);
            __builder.AddAttribute(34, "Value", this);
            __builder.AddAttribute(35, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(36, ChildContent);
            }));
            __builder.CloseComponent();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}

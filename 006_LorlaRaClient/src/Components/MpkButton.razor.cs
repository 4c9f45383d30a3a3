/*
 * Renders a configurable button inside a wrapper div, building the render tree by hand instead of
 * with markup. Before each render, OnParametersSet rebuilds the Attributes dictionary from the
 * current parameters, and BuildRenderTree then spreads that dictionary onto the button element.
 * The element reference captured during rendering is later used by OnHover to anchor a tooltip
 * through TooltipService. While IsBusy is true, a spinning busy icon replaces the normal icon and
 * text, and clicks are ignored. RenderIcon picks the icon from one of four sources in a fixed
 * priority order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MelnoLia.BlazorComponents.Components;
using Radzen;
using Radzen.Blazor;

namespace LorlaRa.Client.Components
{
    public class MpkButton : ComponentBase
    {
        /// <summary>
        /// Icon shown in place of the normal icon while IsBusy is true, turned by an inline CSS
        /// animation.
        /// </summary>
        const PtMaterialIcons BusyIcon = (PtMaterialIcons)27;

        [Inject]
        TooltipService TooltipService { get; set; }

        [Inject]
        IJSRuntime JSRuntime { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string TextBusy { get; set; }

        [Parameter]
        public MpkButtonIconAlign IconLocation { get; set; } = MpkButtonIconAlign.Left;

        [Parameter]
        public string IconSvg { get; set; }

        [Parameter]
        public PtMaterialIcons? IconPt { get; set; }

        [Parameter]
        public string IconGoogle { get; set; }

        [Parameter]
        public string IconImage { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public bool IsBusy { get; set; }

        [Parameter]
        public bool Visible { get; set; } = true;

        [Parameter]
        public HtmlButtonType? HtmlButtonType { get; set; }

        [Parameter]
        public MpkButtonType? ButtonType { get; set; } = MpkButtonType.Primary;

        [Parameter]
        public MpkButtonOrientation MpkButtonOrientation { get; set; } = MpkButtonOrientation.Horizontally;

        [Parameter]
        public TooltipOptions Tooltip { get; set; }
         
        [Parameter]
        public bool TooltipOnDisable { get; set; } = false;

        [Parameter]
        public EventCallback<MouseEventArgs> Click { get; set; }

        [Parameter]
        public IDictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public string ClassButton { get; set; }

        [Parameter]
        public string StyleButton { get; set; }

        [Parameter]
        public string ClassIcon { get; set; }

        [Parameter]
        public string StyleIcon { get; set; }

        [Parameter]
        public string ClassText { get; set; }

        [Parameter]
        public string StyleText { get; set; }

        [Parameter]
        public int? NumericBadge { get; set; }

        bool JavaScriptInitialized { get; set; }

        /// <summary>
        /// Rebuilds the button attributes on every parameter update. Clearing first matters: TryAdd
        /// never overwrites an existing key, so without it an attribute from an earlier pass would
        /// survive, such as disabled after Disabled turns false.
        /// </summary>
        protected override void OnParametersSet()
        {
            // A blank Id is replaced with a new GUID. Blazor assigns only the parameters the
            // parent supplies, so the generated value stays on later updates unless the parent
            // passes its own Id.
            if (string.IsNullOrWhiteSpace(Id))
            {
                Id = Guid.NewGuid().ToString();
            }

            Attributes.Clear();

            // The enum name is lowercased to form the HTML type attribute. When the parameter is
            // null, no type attribute is written.
            if(this.HtmlButtonType != null)
                Attributes.TryAdd("type", this.HtmlButtonType.ToString().ToLower());

            // Horizontally adds flex-row and any other orientation adds flex-column. The
            // type-specific class from GetButtonType and ClassButton follow, and a null
            // ClassButton interpolates as empty text.
            Attributes.TryAdd("class", $"d-flex flex-row align-items-center justify-content-center {(this.MpkButtonOrientation == MpkButtonOrientation.Horizontally? "flex-row": "flex-column")} ptg-components-mpk-button {GetButtonType()} {ClassButton}");
            Attributes.TryAdd("style", StyleButton);

            if (Disabled)
            {
                // An empty value still renders a bare disabled attribute, which is all the browser
                // checks.
                Attributes.TryAdd("disabled", $"");
            }
            
            base.OnParametersSet();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (!firstRender)
            {
                if (!JavaScriptInitialized)
                {
                    JavaScriptInitialized = true;
                }
            }
        }

        /// <summary>
        /// Opens the tooltip anchored at the captured button element. Enabled buttons always
        /// qualify, and disabled ones only when TooltipOnDisable is set. A null Tooltip or empty
        /// tooltip text shows nothing.
        /// </summary>
        void OnHover()
        {
            if (!Disabled || (TooltipOnDisable && Disabled))
            {
                if (Tooltip != null && !string.IsNullOrEmpty(Tooltip.Text))
                {
                    TooltipService.Open(elementReference, Tooltip.Text, Tooltip);
                }
            }
        }

        bool clicking = false;
        /// <summary>
        /// Clicks are dropped while IsBusy is true. The clicking flag rejects re-entry while the
        /// callback is being started. The task from InvokeAsync is not awaited, so finally clears
        /// the flag as soon as the call returns.
        /// </summary>
        void OnClick(MouseEventArgs args)
        {
            if (IsBusy)
                return;

            if (clicking)
            {
                return;
            }
            try
            {
                clicking = true;

                if (Click.HasDelegate)
                {
                    Click.InvokeAsync(args);
                }
            }
            finally
            {
                clicking = false;
            }
        }

        /// <summary>
        /// Maps ButtonType to its CSS class; for example, Secondary gives
        /// ptg-components-mpk-button-type-secondary. Null yields an empty string. Any value outside
        /// the six handled cases throws ArgumentOutOfRangeException, and since this runs from
        /// OnParametersSet, the throw happens during the parameter update.
        /// </summary>
        string GetButtonType()
        {
            if (ButtonType != null)
            {
                switch (ButtonType)
                {
                    case MpkButtonType.Default:
                        return "ptg-components-mpk-button-type-default";

                    case MpkButtonType.Primary:
                        return "ptg-components-mpk-button-type-primary";

                    case MpkButtonType.Secondary:
                        return "ptg-components-mpk-button-type-secondary";

                    case MpkButtonType.Additional:
                        return "ptg-components-mpk-button-type-additional";

                    case MpkButtonType.Link:
                        return "ptg-components-mpk-button-type-link";

                    case MpkButtonType.Danger:
                        return "ptg-components-mpk-button-type-danger";

                }

                throw new ArgumentOutOfRangeException();
            }

            return "";
        }

        /// <summary>
        /// When Visible is false nothing is emitted, not even the wrapper div, so neither Id nor
        /// Class appears in the page.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", Id);
            builder.AddAttribute(2, "class", "ptl-button " + Class);
            builder.AddAttribute(3, "style", Style);

            builder.OpenElement(4, "button");
            // The handlers are attached before the attribute spread. Attributes built in
            // OnParametersSet holds only type, class, style and disabled, so the two sets never
            // share a name.
            builder.AddAttribute(5, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, OnHover));
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddMultipleAttributes(7, Attributes);
            // Captures the DOM button so OnHover can pass it to TooltipService.Open.
            builder.AddElementReferenceCapture(8, value => elementReference = value);

            if (!IsBusy)
            {
                // Icon sequence ranges are fixed. The left icon starts at 10, and since RenderIcon
                // uses up to sequence+15 it spans 10–25. The right icon starts at 40 and spans
                // 40–55. Both stay clear of the text block at 30–39 and the busy content at 60–67.
                if (IconLocation == MpkButtonIconAlign.Left)
                {
                    RenderIcon(builder, 10, "left");
                }

                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "d-flex flex-row align-items-center justify-content-center");
                builder.AddAttribute(32, "style", "height: 100%;");

                if (!string.IsNullOrEmpty(Text))
                {
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "ptl-button-text " + ClassText);
                    builder.AddAttribute(35, "style", StyleText);
                    // Casting to MarkupString inserts Text as raw HTML rather than encoded text.
                    builder.AddContent(36, (MarkupString)Text);
                    builder.CloseElement();
                }

                if (NumericBadge.HasValue)
                {
                    builder.OpenElement(37, "span");
                    builder.AddAttribute(38, "class", "ptl-numeric-badge");
                    // Shown whenever NumericBadge has a value, including zero.
                    builder.AddContent(39, NumericBadge.Value);
                    builder.CloseElement();
                }

                builder.CloseElement();

                if (IconLocation == MpkButtonIconAlign.Right)
                {
                    RenderIcon(builder, 40, "right");
                }
            }
            else
            {
                // In the busy state the icon source is fixed, and only ClassIcon and StyleIcon are
                // appended after the built-in class and animation style.
                builder.OpenComponent<PtIcon>(60);
                builder.AddComponentParameter(61, "Src", BusyIcon);
                builder.AddComponentParameter(62, "Class", "ptl-icon ptl-icon-pt " + ClassIcon);
                builder.AddComponentParameter(63, "Style", "animation: rotation 700ms linear infinite; " + StyleIcon);
                builder.CloseComponent();

                // The busy label is rendered only when Text is non-empty, but its content is
                // TextBusy, also as raw markup.
                if (!string.IsNullOrEmpty(Text))
                {
                    builder.OpenElement(64, "span");
                    builder.AddAttribute(65, "class", "ptl-button-text " + ClassText);
                    builder.AddAttribute(66, "style", StyleText);
                    builder.AddContent(67, (MarkupString)TextBusy);
                    builder.CloseElement();
                }
            }

            // Closes the button first, then the wrapper div.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders at most one icon, and the first match wins: IconPt, then IconGoogle, then
        /// IconSvg, then IconImage. With none set, nothing is written. Each branch uses its own
        /// offsets (0–3, 4–7, 8–11, 12–15), so switching icon kind between renders gives the diff
        /// distinct frames. For example, a left icon with only IconGoogle set opens RadzenIcon at
        /// sequence 14.
        /// </summary>
        void RenderIcon(RenderTreeBuilder builder, int sequence, string side)
        {
            if (IconPt.HasValue)
            {
                builder.OpenComponent<PtIcon>(sequence);
                builder.AddComponentParameter(sequence + 1, "Src", IconPt.Value);
                builder.AddComponentParameter(sequence + 2, "Class", $"ptl-icon ptl-icon-{side} ptl-icon-pt {ClassIcon}");
                builder.AddComponentParameter(sequence + 3, "Style", StyleIcon);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(IconGoogle))
            {
                builder.OpenComponent<RadzenIcon>(sequence + 4);
                builder.AddComponentParameter(sequence + 5, "Icon", IconGoogle);
                builder.AddComponentParameter(sequence + 6, "class", $"ptl-icon ptl-icon-{side} ptl-icon-google {ClassIcon}");
                builder.AddComponentParameter(sequence + 7, "Style", StyleIcon);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(IconSvg))
            {
                builder.OpenComponent<PtSvg>(sequence + 8);
                builder.AddComponentParameter(sequence + 9, "Src", IconSvg);
                builder.AddComponentParameter(sequence + 10, "Class", $"d-flex align-items-center ptl-icon ptl-icon-{side} ptl-icon-svg {ClassIcon}");
                builder.AddComponentParameter(sequence + 11, "Style", StyleIcon);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(IconImage))
            {
                builder.OpenElement(sequence + 12, "img");
                builder.AddAttribute(sequence + 13, "src", IconImage);
                builder.AddAttribute(sequence + 14, "class", $"ptl-icon ptl-icon-{side} ptl-icon-image {ClassIcon}");
                builder.AddAttribute(sequence + 15, "style", StyleIcon);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Assigned by the capture in BuildRenderTree and left at its default until the first
        /// render completes.
        /// </summary>
        ElementReference elementReference = default;
    }
}

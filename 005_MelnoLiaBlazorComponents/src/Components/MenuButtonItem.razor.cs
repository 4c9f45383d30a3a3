/*
 * Renders one clickable row inside a MenuButton popup, with an optional font icon, PtIcon, text
 * and ProMark badge. The enclosing MenuButton arrives through the cascading SplitButton parameter.
 * A click closes that popup and then runs the caller's OnClick. Disabled items get no click
 * handler and a grey style override, and nothing is rendered when Visible is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;
using Radzen;

namespace MelnoLia.BlazorComponents.Components
{
    public class MenuButtonItem : RadzenComponent
    {
        [CascadingParameter]
        public MenuButton SplitButton { get; set; }

        [Parameter]
        public new string Text { get; set; } = "";

        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public PtMaterialIcons? IconPt { get; set; }

        [Parameter]
        public bool ShowProMark { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public string Class { get; set; }

        async Task OnButtonClick()
        {
            // Outside a MenuButton there is no popup to close, and the click is ignored entirely,
            // OnClick included.
            if (SplitButton == null) return;

            // The popup is closed before OnClick is awaited, so it disappears even if the callback
            // is slow or throws.
            SplitButton.Close();

            if (OnClick.HasDelegate)
            {
                await OnClick.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "rz-menuitem " + Class);
            builder.AddAttribute(2, "role", "menuitem");

            // Disabled items get no onclick at all, so clicks on them do nothing rather than being
            // filtered in OnButtonClick.
            if (!Disabled)
            {
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonClick));
            }

            // Attributes splatted after class and onclick can override those two, while the style
            // set next overrides any style in Attributes.
            builder.AddMultipleAttributes(4, Attributes);
            // When the item is disabled, the grey override is appended to Style. If Style is null,
            // the result starts with '; '.
            builder.AddAttribute(5, "style", Style + (Disabled ? "; color: lightgray !important; font-color: lightgray !important;" : ""));
            builder.AddMarkupContent(6, "\r\n    ");
            builder.OpenElement(7, "a");
            builder.AddAttribute(8, "class", "rz-menuitem-link d-flex flex-row");
            builder.AddMarkupContent(9, "\r\n");

            if (!string.IsNullOrEmpty(Icon))
            {
                builder.AddContent(10, "        ");
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", "rz-menuitem-icon ptg-components-menubutton-item-icon-google");
                // Icon is inserted as raw markup, not encoded text.
                builder.AddContent(13, (MarkupString)Icon);
                builder.CloseElement();
                builder.AddMarkupContent(14, "\r\n");
            }

            if (IconPt.HasValue)
            {
                builder.AddContent(15, "                ");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "d-flex align-items-center justify-content-center ptg-components-menubutton-item-icon-pt");
                builder.OpenComponent<PtIcon>(18);
                builder.AddAttribute(19, "Src", IconPt.Value);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(20, "\r\n");
            }

            if (!string.IsNullOrEmpty(Text))
            {
                builder.AddContent(21, "            ");
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "rz-menuitem-text d-flex align-items-center");
                builder.AddContent(24, Text);
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n");
            }

            // Adds the ProMark badge after the text, with a left margin.
            if (ShowProMark)
            {
                builder.AddContent(26, "                ");
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "d-flex align-items-center");
                builder.OpenComponent<ProMark>(29);
                builder.AddAttribute(30, "class", "ms-2");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(31, "\r\n");
            }

            builder.AddContent(32, "    ");
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n");
            builder.CloseElement();
            builder.AddMarkupContent(34, "\r\n");
        }
    }
}

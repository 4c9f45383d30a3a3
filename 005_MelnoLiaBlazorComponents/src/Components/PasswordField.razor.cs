/*
 * Renders a text box, bound as a Radzen form component, whose contents can be shown or masked with
 * an eye icon. The private state flag drives both the input's type attribute and the icon glyph,
 * and ChangeInputType flips it and re-renders. Edits are pushed out on the DOM change event, first
 * through ValueChanged, then the EditContext, then Change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen.Blazor;
using Radzen;

namespace MelnoLia.BlazorComponents.Components
{
    public class PasswordField : FormComponent<string>
    {
        [Parameter]
        public string StyleInput { get; set; }

        [Parameter]
        public string StyleIcon { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public AutoCompleteType AutoCompleteType { get; set; }

        /// <summary>
        /// The field starts masked: type password with the visibility glyph, matching state false.
        /// </summary>
        private string inputType = inputTypePassword;
        private string icon = iconVisibility;

        private static readonly string inputTypePassword = "password";
        private static readonly string inputTypeText = "text";
        private static readonly string iconVisibility = "visibility";
        private static readonly string iconVisibilityOff = "visibility_off";

        private bool state = false;

        void ChangeInputType()
        {
            // Flips state. False pairs the password type with the visibility glyph, and true pairs
            // text with visibility_off. Both checks read the same updated flag, so exactly one of
            // them runs.
            state = !state;

            if (!state)
            {
                icon = iconVisibility;
                inputType = inputTypePassword;
            }

            if (state)
            {
                icon = iconVisibilityOff;
                inputType = inputTypeText;
            }

            StateHasChanged();
        }

        private async Task OnInputChange(ChangeEventArgs e)
        {
            // e.Value is converted with ToString. The change event fires when the edit is
            // committed, not on every keystroke.
            Value = e.Value.ToString();
            await ValueChanged.InvokeAsync(Value);
            // Notifies the EditContext only when the component is bound to a field, so field-level
            // validation can react to the new value.
            if (FieldIdentifier.FieldName != null)
            {
                EditContext?.NotifyFieldChanged(FieldIdentifier);
            }
            await Change.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row align-items-center ptg-components-passwordfield " + Class);
            builder.AddAttribute(2, "style", Style);
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", inputType);
            builder.AddAttribute(5, "disabled", Disabled);
            builder.AddAttribute(6, "placeholder", Placeholder);
            builder.AddAttribute(7, "autocomplete", AutoCompleteType.GetAutoCompleteValue());
            builder.AddAttribute(8, "value", Value);
            builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputChange));
            builder.AddAttribute(10, "style", "width: 100%; " + StyleInput);
            builder.AddAttribute(11, "class", "ptl-passwordfield-input");
            builder.CloseElement();

            // The toggle icon appears only while Value has non-whitespace text. The masking state
            // is kept, so clearing the field after revealing it leaves the type as text.
            if (!string.IsNullOrWhiteSpace(Value))
            {
                builder.OpenElement(12, "i");
                builder.AddAttribute(13, "class", "rzi d-inline-flex justify-content-center align-items-center iconHover ptl-passwordfield-icon");
                builder.AddAttribute(14, "style", StyleIcon);
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeInputType));
                builder.AddContent(16, icon);
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}

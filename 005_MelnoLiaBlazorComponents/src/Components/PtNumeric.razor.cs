/*
 * Wraps a Radzen numeric input with optional minus and plus icons, an on/off switch for nullable
 * values, a required-field star and an extra action icon, all built by hand in BuildRenderTree.
 * Value flows both ways: the inner RadzenNumeric writes back through the Value setter, which
 * raises ValueChanged. The icons either compute a new value themselves or, when Step is set, call
 * the inner component's step method, which is found by reflection after the first render. A
 * private disabled flag decides whether the inner input and icons act. It is recomputed on each
 * parameter update and by the switch, follows the Disabled parameter when one is given, and
 * otherwise tracks whether Value is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace MelnoLia.BlazorComponents.Components
{
    public class PtNumeric<TValue> : ComponentBase
    {
        /// <summary>
        /// Attribute name added to each rendered element, and written inline in the literal star
        /// markup, so that the component's scoped CSS rules match them.
        /// </summary>
        private const string CssScope = "b-ukgmbt47td";

        /// <summary>
        /// Backing field for Value; callbacks read it directly so they receive the value just
        /// stored.
        /// </summary>
        protected TValue _value;
        /// <summary>
        /// Effective disabled state used for rendering and by the minus/plus handlers, distinct
        /// from the nullable Disabled parameter; when that parameter is null it is true exactly
        /// when Value is null.
        /// </summary>
        private bool disabled;
        /// <summary>
        /// Set in OnInitialized when TValue is a Nullable&lt;T&gt;; only then can the enable switch
        /// be rendered.
        /// </summary>
        private bool valueIsNullable;
        /// <summary>
        /// Captured reference to the inner numeric, used as the target of the reflective step call;
        /// it is null until the first render has run.
        /// </summary>
        private RadzenNumeric<TValue> radzenNumeric;
        /// <summary>
        /// Looked up after the first render only when ShowUpDown is true; if no such method is
        /// found it stays null, and the null-conditional calls in OnDown and OnUp then do nothing.
        /// </summary>
        private MethodInfo UpdateValueMethod;
        private readonly string UpdateValueMethodName = "UpdateValueWithStep";

        /// <summary>
        /// Gets or sets the value of the input.
        /// </summary>
        /// <value>The value.</value>
        [Parameter]
        public TValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equal values return early, so re-assigning the same value raises no ValueChanged
                // and does not loop back through the parent's two-way binding.
                if (EqualityComparer<TValue>.Default.Equals(value, _value))
                {
                    return;
                }

                _value = value;

                if (ValueChanged.HasDelegate)
                {
                    // The returned task is not awaited, so the setter returns before the parent's
                    // handler finishes.
                    ValueChanged.InvokeAsync(_value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value change callback.
        /// </summary>
        /// <value>The value change callback.</value>
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        /// <summary>
        /// Gets or sets the change callback.
        /// </summary>
        /// <value>The change callback.</value>
        [Parameter] public EventCallback<TValue> Change { get; set; }
        /// <summary>
        /// Raised by clicks anywhere on the outer div, but only while the Disabled parameter is
        /// true; with Disabled null or false the click callback is empty.
        /// </summary>
        [Parameter] public EventCallback? OnClickWhenDisabled { get; set; }
        [Parameter] public EventCallback<bool> EnableSwitchChange { get; set; }
        [Parameter] public EventCallback OnAdditionalActionCallback { get; set; }
        [Parameter] public PtMaterialIcons AdditionalActionIcon { get; set; }

        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        [Parameter] public decimal? Min { get; set; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        [Parameter] public decimal? Max { get; set; }

        /// <summary>
        /// Gets or sets the step.
        /// </summary>
        /// <value>The step.</value>
        [Parameter] public string Step { get; set; }

        /// <summary>
        /// Gets or sets the name of the input.
        /// </summary>
        /// <value>The name.</value>
        [Parameter] public string Name { get; set; }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        [Parameter] public string Format { get; set; }

        /// <summary>
        /// Gets or sets the style added in the RadzenNumeric.
        /// </summary>
        /// <value>The style added in the RadzenNumeric.</value>
        [Parameter] public virtual string StyleRadzenNumeric { get; set; }

        /// <summary>
        /// Gets or sets the placeholder.
        /// </summary>
        /// <value>The name.</value>
        [Parameter] public string Placeholder { get; set; }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        [Parameter] public virtual string Style { get; set; }

        /// <summary>
        /// Gets or sets the style for the ptl-master div.
        /// </summary>
        /// <value>The style.</value>
        [Parameter] public string StyleMaster { get; set; }

        /// <summary>
        /// Gets or sets the class.
        /// </summary>
        /// <value>The class.</value>
        [Parameter] public string Class { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        [Parameter] public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether show up down buttons.
        /// </summary>
        /// <value><c>true</c> if show up down buttons; otherwise, <c>false</c>.</value>
        [Parameter] public bool ShowUpDown { get; set; } = true;
        /// <summary>
        /// When true, a nullable component shows the enable switch, and the minus/plus icons switch
        /// a disabled component on before stepping.
        /// </summary>
        [Parameter] public bool ShowEnable { get; set; } = true;
        [Parameter] public bool ShowAdditionalButtonAtTheEnd { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the input is disabled.
        /// </summary>
        /// <value><c>true</c> if disabled; otherwise, <c>false</c>.</value>
        [Parameter]
        public bool? Disabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display a red star meaning that the field is required.
        /// </summary>
        /// <value><c>true</c> if display a star; otherwise, <c>false</c>.</value>
        [Parameter] public bool DisplayStar { get; set; }

        /// <summary>
        /// Text to accompany DisplayStar - DisplayStar must be set to true to display it.
        /// </summary>
        /// <value>A text that is displayed on the star</value>
        [Parameter] public string StarText { get; set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        /// <value>The culture.</value>
        [Parameter]
        public System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Value accessed as bool, used for display the RadzenSwitch, on/off
        /// </summary>
        private bool ValueState
        {
            get
            {
                // For a non-nullable TValue this is always true, since a value type is never null.
                return Value != null;
            }
            set
            {
                // Switching off clears the value to default(TValue), which is null for a nullable
                // TValue.
                if (!value)
                {
                    Value = default(TValue);
                }
                else
                {
                    // Switching on assigns a starting value only when the Disabled parameter does
                    // not force disabling: DefaultValue if set, else Min, else zero. Example: Min
                    // 5 with no DefaultValue and TValue int? gives Value 5.
                    if (Disabled == null || Disabled == false)
                    {
                        if (DefaultValue != null)
                            Value = PtNumeric<TValue>.ConvertValue<TValue>(DefaultValue.Value);
                        else
                            Value = PtNumeric<TValue>.ConvertValue<TValue>(Min ?? 0);
                    }
                }
                // The internal flag follows the new value only when no Disabled parameter is
                // given; an explicit Disabled stays in charge.
                if (Disabled == null)
                {
                    if (Value == null)
                    {
                        disabled = true;
                    }
                    else
                    {
                        disabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Default value to assign when value goes to non nullable
        /// </summary>
        [Parameter]
        public decimal? DefaultValue { get; set; }

        /// <summary>
        /// Runs whenever parameters arrive and recomputes the internal flag from the Disabled
        /// parameter and the current Value, replacing any state the switch set in between.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (Disabled != null)
                disabled = Disabled.Value;
            else
                disabled = Value == null;

            base.OnParametersSet();
        }

        /// <summary>
        /// TValue cannot change for an instance, so Nullable detection happens once here; Blazor
        /// runs this before the first OnParametersSet, which sets the internal flag again by its
        /// own rule.
        /// </summary>
        protected override void OnInitialized()
        {
            //Value is nullable
            if (Nullable.GetUnderlyingType(typeof(TValue)) != null)
            {
                valueIsNullable = true;
            }

            if (Disabled == null || Disabled == false)
            {
                if (Value == null)
                {
                    disabled = true;
                }
                else
                {
                    disabled = false;
                }
            }

            base.OnInitialized();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                if (ShowUpDown)
                {
                    // The step method is looked up by name among RadzenNumeric<TValue>'s declared
                    // members, once per instance; this happens after the first render, by which
                    // time the reference capture has run.
                    TypeInfo numericTypeInfo = typeof(RadzenNumeric<TValue>).GetTypeInfo();
                    UpdateValueMethod = numericTypeInfo.GetDeclaredMethod(UpdateValueMethodName);
                }
            }

            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Handles the minus icon. A disabled component with ShowEnable is first switched on
        /// through ValueState, which may give it a starting value. If it is still disabled, for
        /// example because the Disabled parameter is true, nothing else happens.
        /// </summary>
        async Task OnDown()
        {
            Console.WriteLine("PtNumeric On Down");

            if (disabled && ShowEnable)
            {
                ValueState = true;
            }

            if (disabled)
                return;

            // With Step set, stepping is delegated to the inner RadzenNumeric's method, with false
            // meaning downward; this path does not raise Change itself.
            if (!string.IsNullOrWhiteSpace(Step))
            {
                UpdateValueMethod?.Invoke(radzenNumeric, new object[] { false });
            }
            else
            {
                // Without Step, the handler subtracts one and clamps at Min, and a null Value
                // counts as zero. Example: Value 3 with Min 3 gives 2, which is clamped back to 3;
                // with no Min the floor is decimal.MinValue.
                decimal value = ConvertToDecimal(Value) - decimal.One;
                Value = ConvertFromDecimal(Math.Max(value, Min ?? decimal.MinValue));

                if (Change.HasDelegate)
                {
                    // Change fires only on this manual path, after Value, and with it
                    // ValueChanged, has been updated.
                    await Change.InvokeAsync(_value);
                }
            }
        }

        /// <summary>
        /// Mirror of OnDown for the plus icon; true asks the step method for an upward step.
        /// </summary>
        async Task OnUp()
        {
            Console.WriteLine("PtNumeric On Up");

            if (disabled && ShowEnable)
            {
                ValueState = true;
            }

            if (disabled)
                return;

            if (!string.IsNullOrWhiteSpace(Step))
            {
                UpdateValueMethod?.Invoke(radzenNumeric, new object[] { true });
            }
            else
            {
                // Adds one and clamps at Max. Example: Value 9.5 with Max 10 gives 10.5, which is
                // clamped to 10; with no Max the ceiling is decimal.MaxValue.
                decimal value = ConvertToDecimal(Value) + decimal.One;
                Value = ConvertFromDecimal(Math.Min(value, Max ?? decimal.MaxValue));

                if (Change.HasDelegate)
                {
                    await Change.InvokeAsync(_value);
                }
            }
        }

        /// <summary>
        /// Convert a value from "object" to target Type "T", handle nullable types in conversion process
        /// </summary>
        /// <typeparam name="T">Target type</typeparam>
        /// <param name="value">Value to convert</param>
        /// <returns>The converted value</returns>
        public static T ConvertValue<T>(object value)
        {
            // Strips Nullable<> so that Convert.ChangeType receives a concrete type, such as int
            // for int?; the boxed result then unboxes to T. Incompatible input makes
            // Convert.ChangeType throw.
            var targetType = typeof(T);
            targetType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            return (T)Convert.ChangeType(value, targetType);
        }

        decimal ConvertToDecimal(TValue input)
        {
            // Null counts as zero, so stepping from an empty value starts at -1 or 1 before
            // clamping.
            if (input == null)
            {
                return decimal.Zero;
            }

            // Prefers the type's TypeConverter, applying Culture, and falls back to
            // ConvertType.ChangeType when that converter cannot produce a decimal.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(TValue));

            if (!converter.CanConvertTo(typeof(decimal)))
            {
                return (decimal)ConvertType.ChangeType(input, typeof(decimal));
            }

            return (decimal)converter.ConvertTo(null, Culture, input, typeof(decimal));
        }

        /// <summary>
        /// Reverse of ConvertToDecimal: null yields default(TValue). Otherwise the TypeConverter
        /// builds TValue from the decimal when it can, and ConvertType.ChangeType does so when it
        /// cannot.
        /// </summary>
        TValue ConvertFromDecimal(decimal? input)
        {
            if (!input.HasValue)
            {
                return default(TValue);
            }

            TypeConverter converter = TypeDescriptor.GetConverter(typeof(TValue));

            if (!converter.CanConvertFrom(typeof(decimal)))
            {
                return (TValue)ConvertType.ChangeType(input, typeof(TValue));
            }

            return (TValue)converter.ConvertFrom(null, Culture, input);
        }

        /// <summary>
        /// Declared async void, so the icon's event callback returns at the first await without
        /// waiting for OnAdditionalActionCallback to finish.
        /// </summary>
        async void OnAdditionalAction()
        {
            if (OnAdditionalActionCallback.HasDelegate)
            {
                await OnAdditionalActionCallback.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only an explicit Disabled of true routes outer-div clicks to OnClickWhenDisabled; an
            // unset OnClickWhenDisabled falls back to an empty callback.
            EventCallback clickCallback = Disabled.GetValueOrDefault()
                ? OnClickWhenDisabled ?? EventCallback.Empty
                : EventCallback.Empty;
            // Icon styling follows the internal flag, so the icons also look disabled when the
            // value is null and no Disabled parameter is given.
            string disabledIconClass = disabled ? "ptl-pticon-disabled" : "";

            // Sequence numbers are fixed per source position, as Blazor's diffing expects, so
            // optional blocks keep their own numbers even when they are skipped.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-center " + Class);
            builder.AddAttribute(2, "style", "width: 100%; " + StyleMaster);
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, clickCallback));
            builder.AddAttribute(4, CssScope);

            // The switch takes the Disabled parameter rather than the internal flag, so it stays
            // usable for turning on a null value. Its two-way binding writes through ValueState,
            // and its Change raises EnableSwitchChange.
            if (valueIsNullable && ShowEnable)
            {
                builder.OpenComponent<RadzenSwitch>(5);
                builder.AddComponentParameter(6, "Style", "margin-right: 10px;");
                builder.AddComponentParameter(7, "Disabled", Disabled ?? false);
                builder.AddComponentParameter(8, "Change", EventCallback.Factory.Create<bool>(this, EnableSwitchChange));
                builder.AddComponentParameter(9, "Value", ValueState);
                builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, state => ValueState = state));
                builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<bool>>)(() => ValueState));
                builder.CloseComponent();
            }

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-row align-items-center ptl-numeric " + (disabled ? "ptl-disabled" : ""));
            builder.AddAttribute(14, "style", Style);
            builder.AddAttribute(15, CssScope);

            if (ShowUpDown)
            {
                builder.OpenComponent<PtIcon>(16);
                builder.AddComponentParameter(17, "Src", PtMaterialIcons.Subtract);
                builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, OnDown));
                builder.AddComponentParameter(19, "Class", disabledIconClass + " ptg-pticon-40 ptl-icon ptl-down ptg-other-onhover-pointer");
                builder.CloseComponent();
            }

            // The inner input receives the internal disabled flag. Its edits return through
            // ValueChanged into Value, which raises this component's own ValueChanged, and its
            // Change is forwarded to Change.
            builder.OpenComponent<RadzenNumeric<TValue>>(20);
            builder.AddComponentParameter(21, "Culture", Culture);
            builder.AddComponentParameter(22, "Change", EventCallback.Factory.Create<TValue>(this, Change));
            builder.AddComponentParameter(23, "Min", Min);
            builder.AddComponentParameter(24, "Max", Max);
            builder.AddComponentParameter(25, "Disabled", disabled);
            builder.AddComponentParameter(26, "Step", Step);
            builder.AddComponentParameter(27, "TValue", "TValue");
            builder.AddComponentParameter(28, "Name", Name);
            builder.AddComponentParameter(29, "Format", Format);
            builder.AddComponentParameter(30, "ReadOnly", ReadOnly);
            builder.AddComponentParameter(31, "class", ShowUpDown ? "ptl-showupdown" : "ptl-hideupdown");
            // With DisplayStar the input itself is hidden, and the star block below takes its
            // place.
            builder.AddComponentParameter(32, "Style", StyleRadzenNumeric + " " + (DisplayStar ? "display: none !important;" : ""));
            builder.AddComponentParameter(33, "Placeholder", Placeholder);
            builder.AddComponentParameter(34, "Value", Value);
            builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<TValue>(this, newValue => Value = newValue));
            builder.AddComponentParameter(36, "ValueExpression", (Expression<Func<TValue>>)(() => Value));
            // Captures the instance that OnDown and OnUp pass as the target of the reflective step
            // call.
            builder.AddComponentReferenceCapture(37, component => radzenNumeric = (RadzenNumeric<TValue>)component);
            builder.CloseComponent();

            if (DisplayStar)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "d-flex align-items-center justify-content-center w-100");
                builder.AddAttribute(40, CssScope);

                // A blank StarText shows a plain asterisk as literal markup that carries the scope
                // attribute inline; otherwise StarText is rendered as escaped text.
                if (string.IsNullOrWhiteSpace(StarText))
                {
                    builder.AddMarkupContent(41, "<span style=\"width: 100%;text-align: center; height: 16px; font-size: 16px; line-height: 22px;\" b-ukgmbt47td>*</span>");
                }
                else
                {
                    builder.OpenElement(42, "span");
                    builder.AddAttribute(43, "style", "width: 100%;text-align: center;");
                    builder.AddAttribute(44, CssScope);
                    builder.AddContent(45, StarText);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            if (ShowUpDown)
            {
                builder.OpenComponent<PtIcon>(46);
                builder.AddComponentParameter(47, "Src", PtMaterialIcons.Add);
                builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, OnUp));
                // Class suffix: with an additional button it reads "ptl-up ptl-up-notlast", and
                // without one "ptl-up-last".
                builder.AddComponentParameter(49, "Class", disabledIconClass + " ptg-pticon-40 ptl-icon ptl-up" + (ShowAdditionalButtonAtTheEnd ? " ptl-up-notlast" : "-last") + " ptg-other-onhover-pointer");
                builder.CloseComponent();
            }

            // The extra icon is rendered last and calls OnAdditionalAction; its appearance follows
            // the internal disabled flag, but its handler does not check that flag.
            if (ShowAdditionalButtonAtTheEnd)
            {
                builder.OpenComponent<PtIcon>(50);
                builder.AddComponentParameter(51, "Src", AdditionalActionIcon);
                builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, OnAdditionalAction));
                builder.AddComponentParameter(53, "Class", disabledIconClass + " ptg-pticon-40 ptl-icon ptl-add ptg-other-onhover-pointer");
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

/*
 * Wraps a Radzen text box in a container with an optional leading icon and a validators area that
 * renders ChildContent underneath. The inner box's ValueChanged writes back into this component's
 * Value, and that setter raises this component's own ValueChanged, so two-way binding passes
 * through the wrapper. Unmatched attributes, plus ButtonClass as a "class" entry, are forwarded to
 * the inner box. When Visible is false nothing is rendered at all.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MelnoLia.BlazorComponents.Components;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace LorlaRa.Client.Components;

public class MpkTextBox : ComponentBase
{
    /// <summary>
    /// Backing store for Value; the setter compares against it so that only real changes are
    /// propagated.
    /// </summary>
    private string _value;

    [Inject]
    public IJSRuntime JsRuntime { get; set; }

    [Parameter]
    public string Name { get; set; }
    [Parameter]
    public int TabIndex { get; set; }
    [Parameter]
    public string Placeholder { get; set; }

    [Parameter]
    public virtual bool Visible { get; set; } = true;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public virtual string Value
    {
        get { return _value; }
        // The setter runs both when the inner box reports an edit and when the parent passes a new
        // Value parameter, so a parent-driven change is echoed back through ValueChanged;
        // assigning an equal string, such as "abc" again, raises nothing.
        set
        {
            if (!EqualityComparer<string>.Default.Equals(value, _value))
            {
                _value = value;
                if (ValueChanged.HasDelegate)
                {
                    ValueChanged.InvokeAsync(_value);
                }
            }
        }
    }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    [Parameter] public EventCallback<string> Change { get; set; }

    [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public AutoCompleteType AutoCompleteType { get; set; }
    [Parameter] public long? MaxLength { get; set; }
    [Parameter] public bool Trim { get; set; }
    #region Icon
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public PtMaterialIcons? IconPt { get; set; }
    [Parameter] public string ButtonStyle { get; set; }
    [Parameter] public string ButtonClass { get; set; }
    [Parameter] public string IconStyle { get; set; }
    [Parameter] public string IconClass { get; set; }
    #endregion

    [Parameter] public string Style { get; set; }
    [Parameter] public string Class { get; set; }

    /// <summary>
    /// Receives every attribute the parent sets that matches no declared parameter, and the whole
    /// dictionary is handed to the inner text box.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();

    /// <summary>
    /// Assigned once per component instance, so the container's id stays the same across
    /// re-renders.
    /// </summary>
    private Guid InputParentId { get; set; } = Guid.NewGuid();

    /// <summary>
    /// TryAdd keeps any "class" already present among the captured attributes, so an explicit class
    /// attribute wins over ButtonClass.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (!string.IsNullOrEmpty(ButtonClass))
            Attributes.TryAdd("class", ButtonClass);

        base.OnParametersSet();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Returning before opening any element leaves an empty render tree, which removes the whole
    /// control, validators included, rather than just hiding it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-text-box " + Class);
        builder.AddAttribute(2, "style", Style);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "id", InputParentId);
        builder.AddAttribute(5, "class", "d-flex flex-row align-items-center ptl-text-box-container");

        // The icon is placed before the text box inside the same flex row, so it appears to the
        // left of the input.
        if (IconPt.HasValue)
        {
            builder.OpenComponent<PtIcon>(6);
            builder.AddComponentParameter(7, "Src", IconPt.Value);
            builder.AddComponentParameter(8, "Class", "ptl-icon " + IconClass);
            builder.AddComponentParameter(9, "Style", IconStyle);
            builder.CloseComponent();
        }

        builder.OpenComponent<RadzenTextBox>(10);
        builder.AddComponentParameter(11, "Style", ButtonStyle);
        builder.AddComponentParameter(12, "AutoCompleteType", AutoCompleteType);
        builder.AddComponentParameter(13, "MaxLength", MaxLength);
        builder.AddComponentParameter(14, "ReadOnly", ReadOnly);
        builder.AddComponentParameter(15, "Trim", Trim);
        builder.AddComponentParameter(16, "Disabled", Disabled);
        builder.AddComponentParameter(17, "Attributes", Attributes);
        builder.AddComponentParameter(18, "Change", EventCallback.Factory.Create<string>(this, Change));
        builder.AddComponentParameter(19, "Name", Name);
        builder.AddComponentParameter(20, "TabIndex", TabIndex);
        builder.AddComponentParameter(21, "Placeholder", Placeholder);
        builder.AddComponentParameter(22, "Value", Value);
        // Routing edits through the Value property, not the field, is what makes the setter's
        // change check and the ValueChanged notification run.
        builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, newValue => { Value = newValue; }));
        // The parent's ValueExpression is forwarded when given, so field identity for validation is
        // the parent's field; without one it falls back to this component's Value.
        builder.AddComponentParameter(24, "ValueExpression", ValueExpression ?? (Expression<Func<string>>)(() => Value));
        builder.CloseComponent();

        builder.CloseElement();

        // A sibling of the input row inside the outer column, so validation messages passed as
        // ChildContent stack below the input.
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "d-flex flex-column ptl-validators");
        builder.AddContent(27, ChildContent);
        builder.CloseElement();

        builder.CloseElement();
    }
}

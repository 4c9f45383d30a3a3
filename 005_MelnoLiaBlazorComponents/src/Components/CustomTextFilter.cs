/*
 * A search box that renders a magnifier icon beside a text input and reports edits to the parent
 * through ValueChanged and OnChange. Edits from the input and from the parent both go through the
 * Value setter. In OnLeave mode it raises both callbacks at once on the input's change event. In
 * Timer mode it only restarts a one-shot timer, and OnTimeEnd raises the callbacks once typing
 * pauses. OnParametersSet rebuilds the input's attributes, and Dispose releases the timer.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components;

public class CustomTextFilter : ComponentBase, IDisposable
{
    /// <summary>
    /// Holds the last value the timer path reported; OnTimeEnd skips the callbacks when Value still
    /// equals it, e.g. after typing "abc" and deleting back to the already reported "ab" within one
    /// interval.
    /// </summary>
    private string OldValueTimer
    {
        get;
        set;
    }

    private string value;
    private Dictionary<string, object> InputAttributes = new Dictionary<string, object>();

    [Parameter] public string Value
    {
        get
        {
            return value;
        }
        set
        {
            // Assigning the same text returns early, so it neither raises callbacks nor restarts
            // the timer.
            if (value == this.value)
            {
                return;
            }
            this.value = value;
            if (Behaviour == BehaviourType.OnLeave)
            {
                if (ValueChanged.HasDelegate)
                {
                    ValueChanged.InvokeAsync(this.value);
                }

                if (OnChange.HasDelegate)
                {
                    OnChange.InvokeAsync(this.value);
                }
            }

            if (Behaviour == BehaviourType.Timer)
            {
                // Stop then Start restarts the countdown: with 1000 ms, edits at 0 and 400 ms
                // produce one report at about 1400 ms. The null checks matter because parameters
                // are assigned before OnInitialized creates the timer.
                timer?.Stop();
                timer?.Start();
            }
        }
    }

    [Parameter] public EventCallback<string> ValueChanged
    {
        get;
        set;
    }

    [Parameter] public string Style
    {
        get;
        set;
    }

    [Parameter] public string Placeholder
    {
        get;
        set;
    }

    [Parameter] public EventCallback<string> OnChange
    {
        get;
        set;
    }

    /// <summary>
    /// Milliseconds of quiet before a report; it is read only in OnInitialized, so later changes
    /// don't reach an existing timer.
    /// </summary>
    [Parameter] public uint TimerInterval
    {
        get;
        set;
    } = 1000;

    [Parameter] public BehaviourType Behaviour
    {
        get;
        set;
    }

    // Css style class
    [Parameter] public string Class
    {
        get;
        set;
    }

    // Disabled state
    [Parameter] public bool Disabled
    {
        get;
        set;
    }

    private System.Timers.Timer timer;

    protected override void OnInitialized()
    {
        // The timer exists only if Behaviour is Timer at initialization; otherwise it stays null
        // and the null-conditional calls elsewhere do nothing.
        if (Behaviour == BehaviourType.Timer)
        {
            timer = new System.Timers.Timer(TimerInterval);
            timer.Elapsed += OnTimeEnd;
            // The timer fires once per restart instead of repeating.
            timer.AutoReset = false;
        }
        base.OnInitialized();
    }
    
    protected override void OnParametersSet()
    {
        // The attributes are rebuilt on every parameter set, so turning off Disabled or clearing
        // Placeholder also removes that attribute.
        InputAttributes.Clear();
        if (Disabled)
        {
            InputAttributes.TryAdd("disabled", "");            
        }

        if (!string.IsNullOrEmpty(Placeholder))
        {
            InputAttributes.TryAdd("placeholder", Placeholder);
        }

        InputAttributes.TryAdd("autocomplete", "off");
        base.OnParametersSet();
    }

    private void OnTimeEnd(System.Object source, ElapsedEventArgs e)
    {
        // Elapsed runs on a thread-pool thread, outside the component's dispatcher.
        if (OldValueTimer != Value)
        {
            OldValueTimer = value;
            // InvokeAsync moves the callback invocations onto the component's dispatcher, where
            // the receiving components can safely re-render.
            InvokeAsync(() =>
            {
                if (ValueChanged.HasDelegate)
                {
                    ValueChanged.InvokeAsync(Value);
                }

                if (OnChange.HasDelegate)
                {
                    OnChange.InvokeAsync(Value);
                }

            });
        }
    }

    void IDisposable.Dispose()
    {
        timer?.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With Class "wide" and Disabled false, this yields "d-flex flex-fill flex-row
        // align-items-center wide ptg-components-custom-text-filter ".
        var containerClass = "d-flex flex-fill flex-row align-items-center " + Class
            + " ptg-components-custom-text-filter "
            + (Disabled ? "ptg-components-custom-text-filter-disabled" : "");

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", containerClass);
        builder.AddAttribute(2, "style", Style);

        builder.OpenComponent<PtIcon>(3);
        builder.AddComponentParameter(4, "Src", PtMaterialIcons.Search);
        builder.AddComponentParameter(5, "Class", "ptl-icon");
        builder.AddComponentParameter(6, "Style", "padding-left: 0.5rem;");
        builder.CloseComponent();

        // Timer mode binds oninput, so each keystroke reaches the setter. The other mode binds
        // onchange, which fires when the edited input loses focus.
        if (Behaviour == BehaviourType.Timer)
        {
            builder.OpenElement(7, "input");
            builder.AddMultipleAttributes(8, InputAttributes);
            builder.AddAttribute(9, "value", BindConverter.FormatValue(Value));
            builder.AddAttribute(10, "oninput", EventCallback.Factory.CreateBinder(this, (string newValue) => Value = newValue, Value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(11, "input");
            builder.AddMultipleAttributes(12, InputAttributes);
            builder.AddAttribute(13, "value", BindConverter.FormatValue(Value));
            builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, (string newValue) => Value = newValue, Value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    public enum BehaviourType
    {
        Timer,
        OnLeave
    }
}

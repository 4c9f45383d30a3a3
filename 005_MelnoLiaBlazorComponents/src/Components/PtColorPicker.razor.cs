/*
 * Debounces color changes. Each new Value restarts a one-shot timer, and ValueChanged fires only
 * after TimerInterval milliseconds pass with no further change.
 */
using Microsoft.AspNetCore.Components;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MelnoLia.BlazorComponents.Components;

public partial class PtColorPicker : ComponentBase
{
    private string value;
    private Timer timer;

    [Parameter] public string Class { get; set; }
    /// <summary>
    /// Equal values are ignored. The null-conditional calls cover sets that arrive before
    /// OnInitialized creates the timer. With 1000 ms, changes 300 ms apart give one callback, 1000
    /// ms after the last change.
    /// </summary>
    [Parameter] public string Value { get => value; set { if (value == this.value) { return; } this.value = value; timer?.Stop(); timer?.Start(); } }
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    private string bindablePickerColor { get; set; }
    [Parameter] public uint TimerInterval { get; set; } = 1000;


    protected override void OnInitialized()
    {
        bindablePickerColor = Value;

        timer = new Timer(TimerInterval);
        timer.Elapsed += OnTimeEnd;
        timer.AutoReset = false;

        base.OnInitialized();
    }

    private void OnTimeEnd(object source, ElapsedEventArgs e)
    {
        // Elapsed runs off the render thread, so InvokeAsync moves the callback onto the
        // component's dispatcher.
        InvokeAsync(() => { if (ValueChanged.HasDelegate) { ValueChanged.InvokeAsync(Value); } });
    }
}

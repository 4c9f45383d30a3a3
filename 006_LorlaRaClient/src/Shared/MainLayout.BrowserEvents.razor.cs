/*
 * Builds MainLayout's render output by hand. It first renders the routed page body. When
 * Logger.DebugLog is non-null, it then adds a scrollable list of debug entries ordered by date,
 * each with a red date heading and preformatted text. A DeveloperModal component always comes
 * last. The class also exposes methods that JavaScript can call by name for back, forward,
 * before-unload and outside-click events. Each of these, like DemoMessages, completes at once
 * without side effects.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Developer;
using LorlaRa.Client.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LorlaRa.Client.Shared;

public partial class MainLayout : LayoutComponentBase
{
    /// <summary>
    /// Sequence numbers are tied to source positions, as Blazor's diffing expects, so every loop
    /// pass reuses 4 to 14.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, Body);

        // A null log skips the panel entirely, while an empty log still renders the empty outer
        // container.
        if (Logger.DebugLog != null)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "d-flex flex-column");
            builder.AddAttribute(3, "style", "overflow: auto;");
            // Sorts ascending, so the oldest entry appears first; equal dates keep their original
            // order.
            foreach (var item in Logger.DebugLog.OrderBy(x => x.Date))
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "d-flex flex-column");
                builder.AddAttribute(6, "style", "margin-top: 4px; border-top: 1px solid red");
                builder.OpenElement(7, "div");
                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "style", "font-size: 12px; font-weight: bolder; color: red;");
                builder.AddContent(10, item.Date.ToString());
                // The closes that follow unwind in order: span, its div, pre, its div, then the
                // entry div.
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(11, "div");
                builder.OpenElement(12, "pre");
                builder.AddAttribute(13, "style", "font-size: 11px; line-height: 1.1; text-wrap: wrap; font-weight: bolder;");
                builder.AddContent(14, item.Log);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the outer scrolling container opened before the loop.
            builder.CloseElement();
        }

        // Rendered on every pass with no parameters, after the optional log panel.
        builder.OpenComponent<DeveloperModal>(15);
        builder.CloseComponent();
    }

    private async Task DemoMessages()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// JavaScript reaches these instance methods by the identifier given in JSInvokable, through an
    /// object reference to this component, so the names must match the JavaScript calls.
    /// </summary>
    [JSInvokable("OnBackButtonNavigation")]
    public async Task OnBackButtonNavigation(string mensaje)
    {
        await Task.CompletedTask;
    }

    [JSInvokable("OnForwardButtonNavigation")]
    public async Task OnForwardButtonNavigation(string mensaje)
    {
        await Task.CompletedTask;
    }

    [JSInvokable("OnBeforeUnloadRequest")]
    public async Task OnBeforeUnloadRequest(string mensaje)
    {

        await Task.CompletedTask;
    }

    [JSInvokable("OnClickOutsideWindow")]
    public async Task OnClickOutsideWindow(string mensaje)
    {
        await Task.CompletedTask;
    }

    [JSInvokable("OnDoubleClickOutsideWindow")]
    public async Task OnDoubleClickOutsideWindow(string mensaje)
    {
        await Task.CompletedTask;
    }
}

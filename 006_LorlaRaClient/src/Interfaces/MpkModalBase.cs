/*
 * Base for modal components that show or hide themselves through NavigationService whenever the
 * two-way bound IsActive parameter changes, with each modal identified by its own random Id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Interfaces;

public class MpkModalBase : ComponentBase
{
    [Inject]
    public IJSRuntime JsRuntime { get; set; }

    [Inject]
    public NavigationService NavigationService { get; set; }

    protected Guid Id { get; set; } = Guid.NewGuid();

    private bool isActive = false;

    [Parameter]
    public bool IsActive
    {
        get => isActive;
        set
        {
            // Ignoring unchanged values stops repeated parameter sets from re-raising the
            // callbacks or showing the modal twice.
            if (value == isActive)
                return;
            isActive = value;
            if (IsActiveChanged.HasDelegate)
            {
                // Neither this callback nor the NavigationService calls below are awaited, so the
                // setter returns before they finish.
                IsActiveChanged.InvokeAsync(isActive);
            }

            if (isActive)
            {
                // OnShow fires only on opening, with null event arguments.
                OnShow?.Invoke(this, null);
                Task.Factory.StartNew(
                    async () =>
                    {
                        await NavigationService.ShowModal(Id);
                    }
                );
            }
            else
            {
                Task.Factory.StartNew(
                    async () =>
                    {
                        await NavigationService.HideModal(Id);
                    }
                );
            }
        }
    }

    [Parameter]
    public EventCallback<bool> IsActiveChanged { get; set; }

    [Parameter]
    public EventHandler OnShow { get; set; }

    [Parameter]
    public EventCallback OnClose { get; set; }
}

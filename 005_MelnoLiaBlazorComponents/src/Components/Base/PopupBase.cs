/*
 * Base for Radzen popups that report opening and closing back to .NET. When a handler is wired,
 * CreatePopupObserver registers a JS observer keyed by PopupId, and the observer calls
 * HandleStyleChange with the element's CSS display value. Close asks Radzen to close the popup,
 * and DisposeAsync removes the observer and destroys the popup.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Radzen;
using System.Threading.Tasks;

namespace MelnoLia.BlazorComponents.Components.Base
{
    public abstract class PopupBase<T>
        : RadzenComponentWithChildren, IAsyncDisposable where T : class, new()
    {
        protected DotNetObjectReference<PopupBase<T>> DotNetReference;

        public EventCallback OnClose { get; set; }

        public EventCallback OnShow { get; set; }

        protected ElementReference elementReference;

        /// <summary>
        /// UniqueID comes from the Radzen base, so each instance gets its own DOM id, and every JS
        /// call here uses that id.
        /// </summary>
        protected string PopupId => $"popup{UniqueID}";

        /// <summary>
        /// OnClose is raised here only when no observer reference exists; with an observer, the
        /// close reaches OnClose through HandleStyleChange when display becomes "none".
        /// </summary>
        public virtual void Close()
        {
            if (OnClose.HasDelegate && DotNetReference == null)
            {
                OnClose.InvokeAsync();
            }
            JSRuntime.InvokeVoidAsync("Radzen.closePopup", PopupId);
        }
        /// <summary>
        /// Skipped when neither event has a handler, so DotNetReference stays null and Close raises
        /// OnClose itself.
        /// </summary>
        protected async Task CreatePopupObserver()
        {
            if (OnClose.HasDelegate || OnShow.HasDelegate)
            {
                DotNetReference = DotNetObjectReference.Create(this);
                await JSRuntime.InvokeVoidAsync("PopupObserverFunctions.CreateObserver", PopupId, DotNetReference);
            }
        }
        [JSInvokable]
        public async Task HandleStyleChange(string cssDisplayValue)
        {
            if (cssDisplayValue == "none")
            {
                if (OnClose.HasDelegate)
                {
                    await OnClose.InvokeAsync();
                }
            }
            if (cssDisplayValue == "block")
            {
                if (OnShow.HasDelegate)
                {
                    await OnShow.InvokeAsync();
                }
            }
        }
        /// <summary>
        /// Errors from JS interop during teardown are written to the console instead of being
        /// thrown from disposal.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            try
            {
                if (JSRuntime != null)
                {
                    await JSRuntime.InvokeVoidAsync("PopupObserverFunctions.RemoveObserver", PopupId);
                    if (!IsJSRuntimeAvailable)
                    {
                        return;
                    }
                    await JSRuntime.InvokeVoidAsync("Radzen.destroyPopup", PopupId);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        [Inject]
        protected TooltipService TooltipService { get; set; }

        [Parameter]
        public TooltipOptions Tooltip { get; set; }

        protected void OnTooltipHover()
        {
            if (Tooltip != null && !string.IsNullOrEmpty(Tooltip.Text))
            {
                TooltipService.Open(elementReference, Tooltip.Text, Tooltip);
            }
        }
    }
}

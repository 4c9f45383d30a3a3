/*
 * Error modal whose visibility can be two-way bound through IsActive and IsActiveChanged. When no
 * close button text is supplied, a localized OK label from the session's language data is used
 * instead.
 */
using MelnoLia.BlazorComponents.Components;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Interfaces;

namespace LorlaRa.Client.Components
{
    public partial class MpkErrorModal : ComponentBase
    {

        private bool isActive;

        [Inject] public SessionService SessionService { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Message { get; set; }
        [Parameter] public EventCallback OnClose { get; set; }
        [Parameter] public string ButtonCloseText { get; set; }
        [Parameter] public string Class { get; set; }

        [Parameter]
        public bool IsActive
        {
            get { return isActive; }
            // Raising IsActiveChanged only on a real change keeps a bound parent from echoing the
            // same value back and re-rendering in a loop.
            set
            {
                //Check if value is equal to current => do not update
                if (value == this.isActive) return;
                this.isActive = value;

                if (this.IsActiveChanged.HasDelegate)
                    this.IsActiveChanged.InvokeAsync(this.isActive);
            }
        }
        [Parameter] public EventCallback<bool> IsActiveChanged { get; set; }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // OnParametersSet runs after every parent render, so an empty ButtonCloseText is
            // refilled with the fallback each time.
            if (string.IsNullOrEmpty(ButtonCloseText))
            {
                ButtonCloseText = SessionService.Lng.MainApp.ButtonOk;
            }
        }
    }
}

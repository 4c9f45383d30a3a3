/*
 * Renders consent text in which bracketed parameter markers are swapped for plain text or for
 * clickable spans that call back into .NET through JavaScript, and opens a modal or runs a
 * callback when such a span is clicked. A per-instance Guid and a DotNetObjectReference are shared
 * across the lifecycle. OnInitialized creates the reference, OnInitializedAsync registers it with
 * the JavaScript side under the Guid, OnParametersSet embeds the same Guid in each span's onclick,
 * and Dispose unregisters it. Each modal opened by a click pushes a browser history entry, and
 * OnModalClose steps back over that entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Extensions;
using static LorlaRa.Client.Components.MpkModal;
using static MelnoLia.BlazorComponents.Extensions.StringExtensions;

namespace LorlaRa.Client.Pages.Users.Components
{
    public partial class ConsentComponent
    {
        [Inject] public IJSRuntime JsRuntime { get; set; } = default!;
        [Inject] public NavigationService NavigationService { get; set; } = default!;
        [Inject] public SessionService SessionService { get; set; } = default!;

        /// <summary>
        /// Backing field for Value. It is compared in the setter so that callbacks fire only on a
        /// real change.
        /// </summary>
        protected bool _value;

        [Parameter]
        public bool Value
        {
            get => _value;
            set
            {
                // The equality guard stops a two-way binding loop: when the parent writes back the
                // value it just received, no callbacks are raised again.
                if (value == _value)
                {
                    return;
                }
                else
                {
                    _value = value;
                    if (ValueChanged.HasDelegate) if (ValueChanged.HasDelegate) ValueChanged.InvokeAsync(_value);
                    if (Change.HasDelegate) Change.InvokeAsync();
                }
            }
        }

        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        [Parameter] public EventCallback Change { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string Style { get; set; } = default!;
        [Parameter] public string Class { get; set; } = default!;
        [Parameter] public string Name { get; set; } = default!;
        [Parameter] public RenderFragment RenderValidators { get; set; } = default!;
        [Parameter] public ConsentParameter[] Parameters { get; set; } = default!;
        [Parameter] public string Text { get; set; } = default!;
        [Parameter] public bool ReadOnly { get; set; }
        [Parameter] public EventCallback<bool> ForceModalActiveChanged { get; set; }
        /// <summary>
        /// Markup built by OnParametersSet from Text and Parameters. It is rebuilt from scratch on
        /// every parameter update.
        /// </summary>
        private string text = default!;
        /// <summary>
        /// Created only when Parameters is non-null. Dispose checks the same condition before
        /// disposing it.
        /// </summary>
        private DotNetObjectReference<ConsentComponent> dotNetObjectReference = default!;

        /// <summary>
        /// Because this is a struct, a failed FirstOrDefault in ClickReceiver yields
        /// default(ConsentParameter) rather than null. That default value is what the lookup there
        /// compares against.
        /// </summary>
        public struct ConsentParameter
        {
            public string ModalTitle { get; set; }
            public string ModalContent { get; set; }
            public EventCallback? OnClick { get; set; }
            public string Parameter { get; set; }
            public string Text { get; set; }
            public static ConsentParameter Create(string parameter, string text)
            {
                return new ConsentParameter { Parameter = parameter, Text = text };
            }
            public static ConsentParameter Create(string parameter, string modalTitle, string modalContent)
            {
                return new ConsentParameter { Parameter = parameter, ModalTitle = modalTitle, ModalContent = modalContent };
            }
            public static ConsentParameter Create(string parameter, string modalTitle, string modalContent, EventCallback? onClick)
            {
                return new ConsentParameter { Parameter = parameter, ModalTitle = modalTitle, ModalContent = modalContent, OnClick = onClick };
            }
        }


        protected override void OnInitialized()
        {
            try
            {
                // The interop reference is only needed when there are parameters that can produce
                // clickable spans.
                if (Parameters != null)
                {
                    dotNetObjectReference = DotNetObjectReference.Create(this);
                }
                base.OnInitialized();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ConsentComponent.OnInitialized -> throw an unexpected exception.", ex, nameof(OnInitialized));
                throw;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                if (Parameters != null)
                {
                    // Registers the reference under dotNetObjectReferenceId, so that the span
                    // onclick strings built in OnParametersSet can reach this instance by that id.
                    await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ConsentComponentInit", dotNetObjectReference, dotNetObjectReferenceId);
                }
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ConsentComponent.OnInitializedAsync -> throw an unexpected exception.", ex, nameof(OnInitializedAsync));
                throw;
            }
        }

        protected override void OnParametersSet()
        {
            try
            {
                // The raw Text is encoded first, and each parameter's replacement is then applied
                // to that encoded text in array order.
                text = Text.HtmlEncodeEx();
                if (Parameters != null)
                {
                    foreach (ConsentParameter item in Parameters)
                    {
                        // Items with an OnClick wrap their region in a span. For Parameter
                        // "terms", "[terms]" becomes an opening span whose onclick calls
                        // ConsentComponentReceiver with "terms", and "[/terms]" becomes "</span>".
                        if (item.OnClick != null)
                        {
                            text = text.HtmlEncodeCus(HtmlEncodeCusElement.Create("[" + item.Parameter + "]", $"<span class=\"ptg-text-link\" onclick=\"LorlaRaFunctions.ConsentComponentCaller('{dotNetObjectReferenceId}', 'ConsentComponentReceiver', '{item.Parameter}')\">"));
                            text = text.HtmlEncodeCus(HtmlEncodeCusElement.Create("[/" + item.Parameter + "]", "</span>"));
                        }
                        else
                        {
                            // Items without OnClick replace the bare Parameter string with
                            // item.Text. A null Parameter is passed as an empty string.
                            text = text.HtmlEncodeCus(HtmlEncodeCusElement.Create(item.Parameter ?? "", item.Text));
                        }
                    }
                }
                base.OnParametersSet();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ConsentComponent.OnParametersSet -> throw an unexpected exception.", ex, nameof(OnParametersSet));
                throw;
            }
        }

        /// <summary>
        /// The modal component has a property ChildContent, to assign modal content dynamically we need first to render the whole
        /// parent component, before instantiating the modal.
        /// This is the reason we need two pieces of information to generate content dynamically ModalTitle and ModalHtml.
        /// They have to rest in parent component, otherwise they would be deleted once ChildContent is filled.
        /// </summary>
        private string ModalTitle { get; set; } = default!;
        private string ModalHtml { get; set; } = default!;
        /// <summary>
        /// Defaults to ModalType.Right when the parent does not set it.
        /// </summary>
        [Parameter] public ModalType ModalType { get; set; } = ModalType.Right;
        private bool IsModalActive { get; set; }

        /// <summary>
        /// Clears the modal and goes back one native history entry, undoing the entry pushed by
        /// ClickReceiver, then re-renders.
        /// </summary>
        public async void OnModalClose()
        {
            try
            {
                IsModalActive = false;
                await NavigationService.NativeBack("ConsentComponent.OnModalClose_1", 1);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ConsentComponent.OnModalClose -> throw an unexpected exception.", ex, nameof(OnModalClose));
                throw;
            }
        }

        /// <summary>
        /// Closes the modal like OnModalClose but leaves browser history untouched.
        /// </summary>
        public void ResetModal()
        {
            IsModalActive = false;
            StateHasChanged();
        }

        /// <summary>
        /// The JSInvokable name matches the method name embedded in the span onclick strings built
        /// in OnParametersSet. The call always starts at attempt 0.
        /// </summary>
        [JSInvokable("ConsentComponentReceiver")]
        public async Task ClickReceiver(string parameter)
        {
            await ClickReceiver(parameter, 0);
        }

        public async Task ClickReceiver(string parameter, int attempt, bool ignoreJsNavi = false)
        {
            try
            {
                if (Parameters == null)
                {
                    return;
                }

                // The match ignores case, and the first matching entry wins when several share a
                // Parameter.
                ConsentParameter item = Parameters.FirstOrDefault(x => x.Parameter.Equals(parameter, StringComparison.InvariantCultureIgnoreCase));
                // An unmatched parameter leaves the struct at its default value, so the click is
                // silently ignored.
                if (!item.Equals(default(ConsentParameter)))
                {
                    // On the first attempt, an item with no ModalContent and a bound OnClick runs
                    // its callback, then re-enters with attempt 1. That second pass skips this
                    // branch and opens the modal with the item's title and content. For example,
                    // attempt 0 with empty ModalContent invokes OnClick, and attempt 1 then sets
                    // IsModalActive to true.
                    if (attempt == 0 && string.IsNullOrEmpty(item.ModalContent))
                    {
                        if (item.OnClick != null)
                        {
                            if (item.OnClick.Value.HasDelegate)
                            {
                                await item.OnClick.Value.InvokeAsync();
                                await ClickReceiver(parameter, attempt + 1, ignoreJsNavi);
                                return;
                            }
                        }
                    }
                    ModalTitle = item.ModalTitle;
                    ModalHtml = item.ModalContent;
                    IsModalActive = true;

                    if (!ignoreJsNavi)
                    {
                        // Pushes "/" plus the lower-cased parameter, for example "/terms", as a
                        // history entry that OnModalClose later pops.
                        await NavigationService.PushState("ConsentComponent.ClickReceiver", $"/{parameter.ToLower()}");
                    }
                    // Required because this path is entered from JavaScript, not from a Blazor
                    // event that would re-render on its own.
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ConsentComponent.ClickReceiver -> throw an unexpected exception.", ex, nameof(ClickReceiver));
                throw;
            }
        }

        public void Dispose()
        {
            try
            {
                // Mirrors the condition in OnInitialized, so removal only happens when a
                // registration was made.
                if (Parameters != null)
                {
                    JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ConsentComponentRemove", dotNetObjectReferenceId);
                    dotNetObjectReference.Dispose();
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ConsentComponent.Dispose -> throw an unexpected exception.", ex, nameof(Dispose));

                throw;
            }
        }

        /// <summary>
        /// Generated at construction, so it already exists when OnInitialized runs. Each instance
        /// gets its own id, which lets JavaScript route span clicks to the right component.
        /// </summary>
        private Guid dotNetObjectReferenceId = Guid.NewGuid();
    }
}

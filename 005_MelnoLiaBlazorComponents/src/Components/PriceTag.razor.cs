/*
 * Draws a price tag on a canvas through browser-side PriceTagFunctions calls. OnInitialized
 * assigns a GUID canvas id that stays fixed for the component's life. OnParametersSet splits Price
 * into whole and fractional strings and compares a concatenated signature of all parameter values
 * with the previous one. OnAfterRenderAsync draws on the first render and redraws after a detected
 * change, and DisposeAsync asks the script to remove the tag by the same id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MelnoLia.BlazorComponents.Helpers;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Reflection;

namespace MelnoLia.BlazorComponents.Components
{
    public class PriceTag : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Built once per type: the public properties marked with ParameterAttribute, which feed
        /// the change signature. The injected JsRuntime is non-public and carries no such
        /// attribute, so it is left out.
        /// </summary>
        private static IEnumerable<PropertyInfo> parametersProperties = typeof(PriceTag)
                            .GetProperties()
                            .Where(x => x.CustomAttributes.Any(y => y.AttributeType == typeof(ParameterAttribute)));

        private string priceFirst;
        private string priceSecond;
        private string htmlCanvasId;
        private string htmlImageId;
        /// <summary>
        /// Set by OnParametersSet when the signature changes, and consumed by the next render that
        /// is not the first.
        /// </summary>
        private bool reloadPriceTag;

        /// <summary>
        /// Signature from the previous OnParametersSet. It is null before the first call.
        /// </summary>
        private string oldParametersValue;

        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Parameter]
        public decimal Price { get; set; }

        [Parameter]
        public PriceTagIconType Icon { get; set; } = PriceTagIconType.FranchiseeLogo;

        [Parameter]
        public string PromoText { get; set; } = String.Empty;

        [Parameter]
        public string PromoTextColor { get; set; } = "white";

        [Parameter]
        public string FromText { get; set; } = String.Empty;

        [Parameter]
        public string Currency { get; set; } = String.Empty;

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public bool Visible { get; set; } = true;

        protected override void OnInitialized()
        {
            htmlCanvasId = Guid.NewGuid().ToString();
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            // The image id is recomputed from Icon on every parameter set, so a changed Icon
            // reaches the next draw call.
            htmlImageId = PriceTagHelpers.GetHtmlId(Icon);
            string actualParametersValue = GenerateParametersInfo();

            // An empty previous signature means there is nothing to compare with, so the first set
            // never requests a reload; the first render draws anyway.
            if (!string.IsNullOrWhiteSpace(oldParametersValue) && oldParametersValue != actualParametersValue)
            {
                reloadPriceTag = true;
            }

            oldParametersValue = actualParametersValue;

            // Formats with two decimals in the current culture, turns a comma into a dot, then
            // splits. For example, 12.5 yields "12.50" or "12,50", giving priceFirst "12" and
            // priceSecond "50".
            var stringPrice = Price.ToString("0.00").Replace(',', '.').Split('.');

            priceFirst = stringPrice[0];
            priceSecond = stringPrice[1];

            base.OnParametersSet();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // Exceptions from the script calls are caught and ignored, so a failed draw leaves the
            // canvas as it was without interrupting rendering.
            try
            {
                if (firstRender)
                {
                    if (JsRuntime != null)
                    {
                        await JsRuntime.InvokeVoidAsync("PriceTagFunctions.AddTag", htmlCanvasId, htmlImageId, this.PromoText, this.PromoTextColor, this.FromText, this.priceFirst, this.priceSecond, this.Currency);
                    }
                }
                else if (reloadPriceTag)
                {
                    // The flag is cleared before the call, so each detected change triggers a
                    // single redraw.
                    reloadPriceTag = false;
                    if (JsRuntime != null)
                    {
                        await JsRuntime.InvokeVoidAsync("PriceTagFunctions.AddTag", htmlCanvasId, htmlImageId, this.PromoText, this.PromoTextColor, this.FromText, this.priceFirst, this.priceSecond, this.Currency);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends each parameter's ToString result with no separator; null values contribute
        /// nothing.
        /// </summary>
        private string GenerateParametersInfo()
        {
            var parameters = string.Empty;
            foreach (var property in parametersProperties)
            {
                parameters += property.GetValue(this)?.ToString();
            }
            return parameters;
        }

        /// <summary>
        /// Removes the tag registered under this canvas id, ignoring any exception from the call.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            try
            {
                await JsRuntime.InvokeVoidAsync("PriceTagFunctions.RemoveTag", htmlCanvasId);
            }
            catch
            {

            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Visible)
            {
                // The canvas is emitted only when Visible is set, and its id is the one the script
                // calls use to locate it.
                __builder.OpenElement(0, "canvas");
                __builder.AddAttribute(1, "id", htmlCanvasId);
                __builder.AddAttribute(2, "style", "width: 100%; height: 100%;");
                // Fallback text, shown only by browsers that cannot render canvas.
                __builder.AddMarkupContent(3, "\r\n        Your browser does not support the canvas element.\r\n    ");
                __builder.CloseElement();
            }
        }
    }
}

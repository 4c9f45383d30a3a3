/*
 * Turns one Delivery into display strings and renders them as a summary card: name with payment
 * method, starting price, order-value condition, region and free-shipping threshold.
 * OnParametersSet computes every string from the Delivery, the currency symbol and the language
 * texts held by SessionService. BuildRenderTree then only reads those cached properties and skips
 * sections whose text is blank.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Main.Components;
    public class DeliveryMethodPresenter : ComponentBase
    {
        [Parameter]public Delivery Delivery { get; set; } = null!;
        [Parameter]public string CurrencyCode { get; set; } = null!;
        [Parameter]public string CurrencySymbol { get; set; } = null!;
        [Inject] public SessionService SessionService { get; set; } = null!;
        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;
        
        public string? DeliveryMethodDisplay { get; set; }
        public string? PaymentMethodDisplay { get; set; }
        public string? PriceDisplay { get; set; }
        public string? ZeroPriceDisplay { get; set; }
        public string? NameWithPaymentDisplay { get; set; }
        public string? ConditionInfoDisplay { get; set; }
        public string? FreeInfoDisplay { get; set; }
        public string? MaxOrderValueDisplay { get; set; }
        public string? MinOrderValueDisplay { get; set; }
        public string? FreeFromValueDisplay { get; set; }
        /// <summary>
        /// Joins the max and min displays with a space; with no maximum the max part is "-".
        /// </summary>
        public string MinMaxOrderValueFilter => MaxOrderValueDisplay + " " + MinOrderValueDisplay;


        protected override void OnParametersSet()
        {
            // Both lookups index enum-keyed dictionaries, so each DeliveryMethod and PaymentMethod
            // value needs an entry.
            DeliveryMethodDisplay = LngCommon.Enums.DeliveryMethods[Delivery.DeliveryMethod];
            PaymentMethodDisplay = LngCommon.Enums.PaymentMethods[Delivery.PaymentMethod];
            PriceDisplay = Delivery.Price.ToCurrency(CurrencySymbol);
            
            // ** Cambiar el Price pel valor mínim de Prices del packages lligats al delivery opt
            // ** o el del Delivery a falta de més  + PParcelSizeFrom {0}
            var listOfValues = Delivery.ParcelSizes.GetAsList()
                .Where(x => x.Enabled && x.Price.HasValue)
                .Select(x => x.Price).ToList();
            // Adding the base price guarantees at least one value, so Min never runs on an empty
            // list and minValue is non-null.
            listOfValues.Add(Delivery.Price);
            // Min skips nulls; enabled sizes at 4.50 and 6.00 plus a base of 5.00 give 4.50 from
            // three entries, so the "from" wording is used.
            var minValue = listOfValues.Min();
            // A count of one means no enabled size has a price, so the base price is shown
            // plainly.
            if (listOfValues.Count() == 1)
            {
                PriceDisplay = minValue!.Value.ToCurrency(CurrencySymbol);
            }
            else
            {
                PriceDisplay = string.Format(Lng.ComponentsApp.PriceFrom, minValue!.Value.ToCurrency(CurrencySymbol));
            }
            ZeroPriceDisplay = decimal.Zero.ToCurrency(CurrencySymbol);
            // Each bound shows "-" when it is absent; MinOrderValue is always formatted.
            MaxOrderValueDisplay = Delivery.HasMaximum ? Delivery.MaxOrderValue!.Value.ToCurrency(CurrencySymbol) : "-";
            MinOrderValueDisplay = Delivery.MinOrderValue.ToCurrency(CurrencySymbol);
            FreeFromValueDisplay = Delivery.FreeFromEnabled ? Delivery.FreeFromValue!.Value.ToCurrency(CurrencySymbol) : "-"; 

            NameWithPaymentDisplay = Delivery.Name + " (" + PaymentMethodDisplay + ")";

            // A positive minimum with a maximum gives the "between" text, a minimum alone gives
            // "from", a maximum alone gives "to", and neither leaves ConditionInfoDisplay
            // unassigned.
            if (Delivery.MinOrderValue > decimal.Zero)
            {
                if(Delivery.HasMaximum)
                    ConditionInfoDisplay = string.Format(Lng.MainApp.DeliveryMethodPresenter.DeliveryDesc_OrderBetween, MinOrderValueDisplay, MaxOrderValueDisplay);
                else
                    ConditionInfoDisplay = string.Format(Lng.MainApp.DeliveryMethodPresenter.DeliveryDesc_OrderFrom, MinOrderValueDisplay);
            }
            else if(Delivery.HasMaximum)
            {
                ConditionInfoDisplay = string.Format(Lng.MainApp.DeliveryMethodPresenter.DeliveryDesc_OrderTo, MaxOrderValueDisplay);
            }
            // Set only when the threshold is enabled; otherwise FreeInfoDisplay is not assigned
            // here.
            if (Delivery.FreeFromEnabled)
                FreeInfoDisplay = string.Format(Lng.MainApp.DeliveryMethodPresenter.DeliveryDesc_FreeFrom, FreeFromValueDisplay);
            
            base.OnInitialized();
        }

        /// <summary>
        /// The name, condition, region and free-shipping texts are inserted as raw markup, while
        /// the price is added as plain text.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column ptl-delivery-methods-presenter");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-row flex-fill justify-content-between");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-row align-items-center");
            builder.AddAttribute(6, "style", " max-width: 100%; overflow: hidden; ");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "ptl-MainTitle");
            builder.AddContent(9, new MarkupString(NameWithPaymentDisplay ?? ""));
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex flex-row");
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "ptl-Price ptl-noWrap");
            builder.AddContent(14, PriceDisplay);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (!string.IsNullOrWhiteSpace(ConditionInfoDisplay))
            {
                builder.OpenElement(15, "span");
                builder.AddAttribute(16, "class", "ptl-Conditional");
                builder.AddContent(17, new MarkupString(ConditionInfoDisplay));
                builder.CloseElement();
            }

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex flex-row flex-fill align-items-center");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex flex-column flex-fill");
            if (!string.IsNullOrWhiteSpace(Delivery.Region))
            {
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "ptl-Region");
                builder.AddContent(24, new MarkupString(Delivery.Region));
                builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(FreeInfoDisplay))
            {
                builder.OpenElement(25, "span");
                builder.AddAttribute(26, "class", "ptl-FreeFromInfo");
                builder.AddContent(27, new MarkupString(FreeInfoDisplay));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
    // </DeliveryMethodPresenter>

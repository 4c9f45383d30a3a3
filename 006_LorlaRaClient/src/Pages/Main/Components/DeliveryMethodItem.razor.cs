/*
 * Renders one selectable delivery option in the order flow. The row holds a radio input and the
 * delivery name with its payment method, plus optional parcel-size icons. It also shows either a
 * price or an "unavailable" marker with an info icon, a free-shipping hint, and a modal listing
 * why the option can't be used. The input's attributes live in a dictionary that OnInitialized
 * fills once and that OnParametersSet and SetEnabled patch before every render. Availability and
 * its reasons come from OrderProcessBasePage, both fed the session order's product value. Opening
 * and closing the modal pushes and pops a browser history entry through NavigationService under
 * one shared key.
 */
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents.Components;
using OrderItem = LorlaRa.Client.Pages.Main.OrderProcessBasePage.OrderItem;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.Extensions;
using LorlaRa.Client.Components;

namespace LorlaRa.Client.Pages.Main.Components;

    public class DeliveryMethodItem: ComponentBase
    {
        [Inject] public SessionService SessionService { get; set; } = null!;
        /// <summary>
        /// Read through SessionService on every access, so it always reflects the session's current
        /// language service.
        /// </summary>
        private LngService Lng => SessionService.Lng;
        [Inject] public NavigationService NavigationService { get; set; } = null!;
        /// <summary>
        /// Must be set before OnInitialized, because its Uid builds the radio id there and the
        /// label's "for" target in every render.
        /// </summary>
        [Parameter] public Delivery Delivery { get; set; } = null!;
        /// <summary>
        /// Copied into the "checked" attribute of the input and also used to bold the label and the
        /// price.
        /// </summary>
        [Parameter] public bool Checked { get; set; } = false;
        /// <summary>
        /// Compared against Delivery.FreeFromValue for both the free price and the remaining-amount
        /// hint; for example, FreeFromValue 50 and CurrentValue 42 leave 8 still to go.
        /// </summary>
        [Parameter] public decimal CurrentValue { get; set; }
        
        [Parameter]
        public decimal CurrentDeliveryPrice { get; set; } = 0m;
        [Parameter] public EventCallback<Delivery> OnRadioCheck { get; set; }
        [Parameter] public string? ReducePriceProductInfo { get; set; }

        [Parameter] public string? ReducedPriceInfo { get; set; }
        [Parameter] public string CurrencySymbol { get; set; } = null!;
        [Parameter] public string? PaymentMethodDisplay { get; set; }
        [Parameter] public decimal? ProductsValue { get; set; }
        /// <summary>
        /// Si es truee deh¡shabilitem el boto l´'element
        /// </summary>
        [Parameter] public bool Disabled { get; set; } = false;

        /// <summary>
        /// Feeds the availability check and the unavailability messages, and for non-pickup methods
        /// it selects the size-specific price through Delivery.GetPrice.
        /// </summary>
        [Parameter] public ParcelSizeCodes? RequiredParcelSize { get; set; } = null!;
        /// <summary>
        /// True only when this component itself found the delivery unavailable; it swaps the price
        /// block for the unavailable marker and suppresses the free-shipping hint.
        /// </summary>
        private bool DisabledMain { get; set; }
        
        [Parameter]
        public List<OrderItem> OrderItems { get; set; } = null!;
        
        /// <summary>
        /// Splatted onto the radio input; SetEnabled keeps it holding at most one of the valueless
        /// "enabled" and "disabled" keys.
        /// </summary>
        private Dictionary<string, object> Attributes = new();

        [Parameter] public bool IsDevParcelSizes { get; set; } = false;


        
        /// <summary>
        /// Runs once per component instance, so id and name stay tied to the first Delivery; the
        /// shared name "deliveryOpt" groups all rows into one radio set.
        /// </summary>
        protected override void OnInitialized()
        {
            Attributes.Add("type", "radio");
            Attributes.Add("class","form-check-input");
            Attributes.Add("id",$"radio_{Delivery.Uid}");
            Attributes.Add("name","deliveryOpt");
            Attributes.Add("checked",Checked);
            if(Disabled) Attributes.Add("disabled","");
            SetEnabled();

            base.OnInitialized();
        }

        /// <summary>
        /// Runs before each render triggered by the parent; "checked" is always present after
        /// OnInitialized, so only its value is updated here.
        /// </summary>
        protected override void OnParametersSet()
        {
            if(Attributes.ContainsKey("checked"))
            {
                Attributes["checked"] = Checked;
            }
            // Reset before SetEnabled, because when Disabled is true SetEnabled leaves
            // DisabledMain untouched and a stale true would keep showing the unavailable marker.
            DisabledMain = false;
            
            SetEnabled();
            base.OnParametersSet();
        }
        /// <summary>
        /// Keeps the attribute bag and DisabledMain in step with the current parameters; it must
        /// run after OrderItems, RequiredParcelSize and Delivery are set.
        /// </summary>
        private void SetEnabled()
        {
            // When the parent passes Disabled, the "disabled" attribute is kept in the bag
            // and DisabledMain stays false, so the price is still shown instead of the unavailable
            // marker.
            if (!Disabled)
            {
                // Availability uses the session order's product value rather than any parameter,
                // so it follows whatever SessionService.Order holds at render time.
                DisabledMain =
                    !OrderProcessBasePage.IsDeliveryMethodAvailable(OrderItems, RequiredParcelSize,
                        SessionService.Order.ProductsValue, Delivery);
                if (DisabledMain)
                {
                    if (Attributes.ContainsKey("enabled"))
                        Attributes.Remove("enabled");
                    if (!Attributes.ContainsKey("disabled"))
                        Attributes.Add("disabled", "");
                }
                else
                {
                    if (Attributes.ContainsKey("disabled"))
                        Attributes.Remove("disabled");
                    if (!Attributes.ContainsKey("enabled"))
                        Attributes.Add("enabled", "");
                }
            }
            else
            {
                if (Attributes.ContainsKey("enabled"))
                    Attributes.Remove("enabled");
                if (!Attributes.ContainsKey("disabled"))
                    Attributes.Add("disabled", "");
            }
        }
        /// <summary>
        /// Drives the modal's IsActive; MpkModal can also write it back through IsActiveChanged.
        /// </summary>
        public bool IsModalDeliveryUnavailableIsActive { get; set; } = false;
        /// <summary>
        /// The guard makes repeated clicks push only one history entry; the re-render is requested
        /// first so the modal shows before navigation state changes.
        /// </summary>
        public async Task ModalDeliveryUnavailableShowClick()
        {
            if (IsModalDeliveryUnavailableIsActive != true)
            {
                IsModalDeliveryUnavailableIsActive = true;
                await InvokeAsync(StateHasChanged);
                await NavigationService.PushState("DeliveryMethodItem.DeliveryUnavailable", "/delivery-unavailable");
            }
        }

        /// <summary>
        /// Acts only while open and calls NativeBack with the same key used by the push, so every
        /// opened modal removes exactly one history entry.
        /// </summary>
        public async Task ModalDeliveryUnavailableCloseClick()
        {
            if (IsModalDeliveryUnavailableIsActive == true)
            {
                IsModalDeliveryUnavailableIsActive = false;
                await InvokeAsync(StateHasChanged);
                await NavigationService.NativeBack("DeliveryMethodItem.DeliveryUnavailable");
            }
        }

        /// <summary>
        /// Builds markup by hand with fixed sequence numbers; inside loops the same numbers repeat
        /// for each item, which lets Blazor's diffing match elements across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column mx-2 ptl-item");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-row flex-wrap justify-content-end");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "form-check flex-grow-1");

            builder.OpenElement(6, "input");
            // The onchange handler ignores the event value and reports this row's Delivery to the
            // parent, which then decides the new Checked state.
            builder.AddMultipleAttributes(7, Attributes);
            builder.AddAttribute(8, "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this, async () => await OnRadioCheck.InvokeAsync(Delivery)));
            builder.CloseElement();

            builder.OpenElement(9, "label");
            builder.AddAttribute(10, "class", "form-check-label ptl-item-option " + (Checked ? "ptl-item-option-bold" : ""));
            builder.AddAttribute(11, "for", $"radio_{Delivery.Uid}");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-column");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex flex-row align-items-center");
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "ptl-item-text-delivery-name");
            builder.AddContent(18, new MarkupString(Delivery.Name ?? ""));
            builder.CloseElement();
            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "ptl-item-text-delivery-payment-method");
            builder.AddContent(21, new MarkupString(" (" + PaymentMethodDisplay + ")"));
            builder.CloseElement();
            builder.CloseElement();
            // Parcel-size icons appear only with this flag, and never for in-store pickup or when
            // no sizes are enabled.
            if (IsDevParcelSizes)
            {
                var parcelSizes = Delivery.ParcelSizes.GetEnabledAsList();
                if (Delivery.DeliveryMethod != DeliveryMethod.InStorePickup && parcelSizes.Count > 0)
                {
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "d-flex flex-row");
                    foreach (var parcelSize in parcelSizes)
                    {
                        builder.OpenComponent<PtIcon>(24);
                        builder.AddComponentParameter(25, "Src", SessionService.GetParcelSizeIcon(parcelSize.Code));
                        builder.AddComponentParameter(26, "Style", "margin-right: 2px; font-size: 16px; ");
                        builder.AddComponentParameter(27, "TooltipEnable", false);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // An option disabled only through the Disabled parameter still reaches this branch, so
            // it shows a price.
            if (!DisabledMain)
            {
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "ptl-item-price " + (Checked ? "ptl-item-price-bold" : ""));
                // Free only when the threshold is strictly exceeded: FreeFromValue 50 with
                // CurrentValue 50 gives 0, which is not below zero, so the normal price is shown.
                if (Delivery.FreeFromEnabled && Delivery.FreeFromValue - CurrentValue < decimal.Zero)
                {
                    builder.OpenElement(30, "span");
                    builder.AddAttribute(31, "class", "ptl-item-info-price");
                    builder.AddContent(32, "0.00 " + CurrencySymbol);
                    builder.CloseElement();
                }
                else
                {
                    // Pickup and orders with no required size use the base price; otherwise the
                    // price for the required parcel size is used.
                    var price = Delivery.DeliveryMethod != DeliveryMethod.InStorePickup && RequiredParcelSize.HasValue
                        ? Delivery.GetPrice(RequiredParcelSize)
                        : Delivery.Price;
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "ptl-item-info-price");
                    // The currency symbol is part of the format pattern; 1234.5 with "€" renders
                    // as "1,234.50 €" under a culture that groups with commas.
                    builder.AddContent(35, price.ToString("#,##0.00 " + CurrencySymbol));
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "ptl-item-parcel-size-disable d-flex flex-row align-items-center");
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "class", "ptl-text");
                builder.AddContent(40, SessionService.Lng.MainApp.BasketPage.Unavailable);
                builder.CloseElement();
                builder.OpenComponent<PtIcon>(41);
                builder.AddComponentParameter(42, "Class", "ptl-icon");
                builder.AddComponentParameter(43, "Src", PtMaterialIcons.Info);
                builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, ModalDeliveryUnavailableShowClick));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            // The hint appears only for available deliveries with a free-from threshold; a
            // positive remainder fills ReducePriceProductInfo's {0}, so 50 − 42 inserts "8.00"
            // plus the symbol.
            if (!DisabledMain && Delivery.FreeFromEnabled)
            {
                var remainingValue = Delivery.FreeFromValue - CurrentValue;
                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "d-flex flex-row");
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "flex-grow-1 ptl-item-info");
                builder.OpenElement(49, "span");
                if (remainingValue > decimal.Zero)
                {
                    builder.AddContent(50, new MarkupString(string.Format(ReducePriceProductInfo!,
                        remainingValue.Value.ToString("#,##0.00 " + CurrencySymbol))));
                }
                else
                {
                    builder.AddAttribute(51, "class", "ptl-item-info-price");
                    builder.AddContent(52, new MarkupString(ReducedPriceInfo ?? ""));
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // The modal is always in the render tree and its visibility comes only from IsActive;
            // its reasons are recomputed each time the content fragment renders.
            builder.OpenComponent<MpkModal>(53);
            builder.AddComponentParameter(54, "Class", "ptl-modal-clear-all");
            builder.AddComponentParameter(55, "ClassContent", "ptl-modal-delivery-unavailable-content");
            builder.AddComponentParameter(56, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(57, "OnClose", EventCallback.Factory.Create(this, ModalDeliveryUnavailableCloseClick));
            builder.AddComponentParameter(58, "Title", Lng.MainApp.BasketPage.ModalDeliveryUnavailableTitle);
            builder.AddComponentParameter(59, "IsActive", IsModalDeliveryUnavailableIsActive);
            builder.AddComponentParameter(60, "IsActiveChanged",
                EventCallback.Factory.Create<bool>(this, value => IsModalDeliveryUnavailableIsActive = value));
            builder.AddComponentParameter(61, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(62, "div");
                content.AddAttribute(63, "class", "d-flex flex-column align-items-center justify-content-center");
                content.OpenElement(64, "div");
                content.AddAttribute(65, "class", "d-flex flex-column align-items-center justify-content-start");
                content.AddAttribute(66, "style", "min-width: max(25vw, 300px); min-height: max(15vh, 170px);");
                content.OpenElement(67, "span");
                content.AddAttribute(68, "class", "w-100 mt-1 ptl-modal-delivery-unavailable-content-text-value");
                content.AddAttribute(69, "style", "margin-left: 1.5rem;");
                content.AddContent(70, Lng.MainApp.BasketPage.ModalDeliveryUnavailableDesc);
                content.CloseElement();
                content.OpenElement(71, "ul");
                content.AddAttribute(72, "class", "w-100");
                var messages = OrderProcessBasePage.GetUnavailabilityMessage(Lng, OrderItems, RequiredParcelSize,
                    SessionService.Order.ProductsValue, SessionService.Order.CurrencySymbol, Delivery);
                // A null result leaves the list empty; each message is HTML-encoded before being
                // wrapped as markup.
                if (messages != null)
                {
                    foreach (var message in messages)
                    {
                        content.OpenElement(73, "li");
                        content.OpenElement(74, "span");
                        content.AddAttribute(75, "class", "w-100 mt-1 ptl-modal-delivery-unavailable-content-text-value");
                        content.AddAttribute(76, "style");
                        content.AddContent(77, new MarkupString(message.HtmlEncodeEx()));
                        content.CloseElement();
                        content.CloseElement();
                    }
                }
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
    // </DeliveryMethodItem>

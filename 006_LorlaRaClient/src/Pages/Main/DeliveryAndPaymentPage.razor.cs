/*
 * Builds the checkout step where the shopper picks a delivery option and a payment provider, then
 * sees the order totals before moving on. The page writes its markup by hand in BuildRenderTree,
 * which calls one method per section (header, delivery and payment content, summary, footer,
 * modal), and each section runs in its own sequence region. Selection state such as
 * CurrentDelivery, Providers, CurrentPaymentProvider and the session order comes from the
 * inherited base page and SessionService. Radio callbacks send choices back to SetDeliveryMethod
 * and OnSelectProvider. The footer's next button runs OnGoNextAsync, which either opens the
 * no-online-providers modal or continues the order flow.
 */
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Services;
using LorlaRa.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using LorlaRa.Client.Components;

namespace LorlaRa.Client.Pages.Main
{
    [Route("/{ConfigParameter}/checkout/delivery-payment")]
    [Route("/{ConfigParameter}/checkout/delivery-payment/delivery-unavailable")]
    [Route("/{ConfigParameter}/checkout/delivery-payment/cb-confirm")]
    public class DeliveryAndPaymentPage : OrderProcessBasePage
    {
        /// <summary>
        /// Valueless attribute added to every element this class opens by hand, so scoped
        /// stylesheet rules that select on this attribute also reach these elements.
        /// </summary>
        const string CssScope = "b-5oyr2j4b4t";

        /// <summary>
        /// Bound from the "dev" query-string value; only the case-insensitive value "parcelsize"
        /// has any effect, in PtOnParametersSetAsync.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "dev")]
        public string ParameterDevValue { get; set; }
        bool IsDevParcelSizes { get; set; } = false;

        protected override async Task PtOnParametersSetAsync()
        {
            // The flag is only ever set here, never cleared, so once a "dev=parcelsize" visit sets
            // it, it stays true for the life of this component instance.
            if(!String.IsNullOrEmpty(ParameterDevValue) && ParameterDevValue.Equals("parcelsize", StringComparison.InvariantCultureIgnoreCase))
            {
                IsDevParcelSizes = true;
            }

            // The no-online-providers modal stays open across a parameter change only when the
            // current URI ends with "no-providers-confirm"; on any other URI it is closed before
            // the base class runs.
            if(!NavigationService.Uri.EndsWith("no-providers-confirm"))
            {
                NoOnlineProvidersIsActive = false;
            }

            await base.PtOnParametersSetAsync();
        }

        /// <summary>
        /// Returns true to disable the next button: always in shop preview, and otherwise when the
        /// order has no products or, for physical delivery, when no delivery is selected or none
        /// are offered. In both order-mode branches, electronic delivery and instant printing skip
        /// the two delivery checks because they need no carrier.
        /// </summary>
        bool IsGoNextDisabled()
        {
            if (SessionService.Shop?.IsPreview ?? false)
                return true;

            if (SessionService.OrderMode != OrderMode.ReCheckout)
            {
                if (SessionService.Order.Products.Count == 0)
                    return true;

                if (CurrentDelivery == null && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting)
                    return true;

                // Count <= 0 can only match zero here; a non-empty list with no selection is
                // already caught by the CurrentDelivery check above.
                if (AvailableDeliveryMethods.Count <= 0 && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting)
                    return true;
            }
            else
            {
                if (SessionService.Order.Products.Count == 0)
                    return true;

                if (CurrentDelivery == null && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting)
                    return true;

                if (AvailableDeliveryMethods.Count <= 0 && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery && SessionService.Order.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting)
                    return true;
            }            

            return false;
        }

        /// <summary>
        /// Guards against re-entry: the handler awaits, so a second click during that await would
        /// otherwise start a second modal or navigation.
        /// </summary>
        bool OnGoNextUsedClicked { get; set; } = false;
        async Task OnGoNextAsync()
        {
            if (OnGoNextUsedClicked)
                return;

            OnGoNextUsedClicked = true;

            try
            {
                // Online payment with no providers configured cannot finish, so the shopper gets
                // the modal instead of advancing. Own-shop subscriptions skip this check and go
                // straight to the next step even with an empty provider list.
                if (CurrentDelivery?.PaymentMethod == MelnoLia.CosmosDb.Model.Mpk.PaymentMethod.Online
                    && Providers.Count == 0
                    && SessionService.Subscription.Kind != MelnoLia.CosmosDb.Model.MelnoLia.PtSubscriptionKind.OwnShop
                    )
                {
                    await NoOnlineProvidersShow();
                }
                else
                {
                    await OnGoNext();
                }
            }
            finally
            {
                // Cleared in finally so that a thrown exception in the modal or navigation call
                // does not leave the button stuck ignoring clicks.
                OnGoNextUsedClicked = false;
            }
        }

        /// <summary>
        /// Dev parcel-size details appear on beta versions or domains, in debug mode, or when the
        /// "dev=parcelsize" query value was seen.
        /// </summary>
        bool ShowDevParcelSizes =>
            SessionService.IsBetaVersion
            || LorlaRa.Client.Services.SessionService.IsBetaDomain
            || LorlaRa.Client.Services.SessionService.IsDebugMode
            || IsDevParcelSizes;

        /// <summary>
        /// Payment providers are shown for online-paid deliveries and for the two delivery methods
        /// without a carrier. Example: a cash-on-delivery option hides the section, while
        /// electronic delivery shows it even when CurrentDelivery is null.
        /// </summary>
        bool IsPaymentSectionVisible =>
            (CurrentDelivery != null && CurrentDelivery.PaymentMethod == MelnoLia.CosmosDb.Model.Mpk.PaymentMethod.Online)
            || SessionService.Order.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery
            || SessionService.Order.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting;

        /// <summary>
        /// Uses a custom numeric format with the shop's currency symbol appended, so group and
        /// decimal separators follow the current culture. Example: 1234.5 under en-US gives
        /// "1,234.50" then a space and the symbol.
        /// </summary>
        string FormatPrice(decimal value)
        {
            return value.ToString("#,##0.00 " + SessionService.Shop.CurrencySymbol);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until the base page reports initialization, only a centered spinner is rendered, so
            // the sections below never read an order that has not loaded yet.
            if (!IsInitialized)
            {
                RenderSpinner(builder, 900);
                return;
            }

            // Each section method opens its own region (100 to 700), so every one of them can
            // restart its sequence numbers at 0 without clashing with the others.
            OpenDiv(builder, 0, "d-flex flex-column ptg-customizable-layout ptl-page-delivery-and-payment");
            RenderTop(builder);
            RenderContent(builder);
            RenderFooter(builder);
            RenderNoOnlineProvidersModal(builder);
            builder.CloseElement();

            // The redirect spinner is emitted after the layout, not in place of it, so the page
            // stays in the tree underneath while navigation is pending. Its sequence 910 differs
            // from the loading spinner's 900, so the diff treats the two spinners as separate
            // frames.
            if (IsRedirecting)
                RenderSpinner(builder, 910);
        }

        /// <summary>
        /// Writes attributes at sequence+1, +2 and +3, so callers space their calls by 10 to keep
        /// sequence numbers unique within a region. The element is left open, so the caller must
        /// close it with CloseElement.
        /// </summary>
        static void OpenDiv(RenderTreeBuilder builder, int sequence, string cssClass = null, string style = null)
        {
            builder.OpenElement(sequence, "div");
            if (cssClass != null)
                builder.AddAttribute(sequence + 1, "class", cssClass);
            if (style != null)
                builder.AddAttribute(sequence + 2, "style", style);
            builder.AddAttribute(sequence + 3, CssScope);
        }

        /// <summary>
        /// Same contract as OpenDiv, but for a span: attributes at sequence offsets 1 to 3, and the
        /// caller closes the element.
        /// </summary>
        static void OpenSpan(RenderTreeBuilder builder, int sequence, string cssClass = null, string style = null)
        {
            builder.OpenElement(sequence, "span");
            if (cssClass != null)
                builder.AddAttribute(sequence + 1, "class", cssClass);
            if (style != null)
                builder.AddAttribute(sequence + 2, "style", style);
            builder.AddAttribute(sequence + 3, CssScope);
        }

        /// <summary>
        /// Uses two sequence slots after the given one, and the title is drawn with its line
        /// starting on the left.
        /// </summary>
        static void RenderSectionTitle(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenComponent<LorlaRa.Client.Components.PtSection>(sequence);
            builder.AddComponentParameter(sequence + 1, "Title", title);
            builder.AddComponentParameter(sequence + 2, "Start", LorlaRa.Client.Components.PtSection.LineStart.Left);
            builder.CloseComponent();
        }

        void RenderSpinner(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<MpkSpinner>(sequence);
            builder.AddComponentParameter(sequence + 1, "Mode", MpkSpinner.Modes.Center);
            builder.CloseComponent();
        }

        /// <summary>
        /// Six nested divs are opened. Three are closed after the progress presenter, so the close
        /// icon lands inside the "row" div as a sibling of the column, not inside the progress
        /// content.
        /// </summary>
        void RenderTop(RenderTreeBuilder builder)
        {
            builder.OpenRegion(100);

            OpenDiv(builder, 0, "ptg-top ptl-top");
            OpenDiv(builder, 10, " container-md");
            OpenDiv(builder, 20, "row");
            OpenDiv(builder, 30, "col-10 col-md-12");
            OpenDiv(builder, 40, "ptl-top-content");
            OpenDiv(builder, 50, "d-flex flex-row align-items-center justify-content-between  ", "position: relative; overflow: hidden;");

            builder.OpenComponent<OrderProgressPresenter>(60);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<PtIcon>(70);
            builder.AddComponentParameter(71, "Src", PtMaterialIcons.Close);
            // Passes null to GoBack, whereas the footer back button passes a string tag, so the
            // base method can tell which control was used.
            builder.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create(this, () => GoBack(null)));
            builder.AddComponentParameter(73, "Class", "ptg-top-icon-close ptl-top-icon-close");
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenRegion(200);

            OpenDiv(builder, 0, "ptg-page-container ptg-content ptl-content");
            OpenDiv(builder, 10, " container");

            // The delivery block opens four divs and closes them all before the payment and
            // summary sections. Those sections then open their own rows inside the same container,
            // which is closed at the end.
            OpenDiv(builder, 20, "row");
            OpenDiv(builder, 30, "col-12");
            OpenDiv(builder, 40, "d-flex flex-column");
            RenderSectionTitle(builder, 50, Lng.MainApp.DeliveryAndPaymentPage.DeliveryMethod);
            OpenDiv(builder, 60, "d-flex flex-column", "padding-left: 10px");
            RenderDeliveryMethods(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (IsPaymentSectionVisible)
            {
                RenderPaymentMethods(builder);
            }

            RenderSummary(builder);

            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        void RenderDeliveryMethods(RenderTreeBuilder builder)
        {
            builder.OpenRegion(300);

            // The order's delivery method decides the branch. Physical methods list every
            // available option, while electronic delivery and instant printing show one preset
            // item that is always checked.
            var deliveryMethod = SessionService.Order.DeliveryMethod;

            if (deliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery && deliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting)
            {
                // Options are grouped by delivery method, and each group gets a localized heading.
                // Inside a group, every item reuses sequence 40, so without keys the diff matches
                // items by position.
                foreach (var group in AvailableDeliveryMethods.GroupBy(delivery => delivery.DeliveryMethod))
                {
                    OpenDiv(builder, 0);
                    OpenSpan(builder, 10, "ptl-summary-infoBold ptl-summary-subTitle");
                    builder.AddContent(20, LngCommon.Enums.DeliveryMethods[group.Key]);
                    builder.CloseElement();
                    builder.CloseElement();

                    OpenDiv(builder, 30);
                    foreach (var delivery in group)
                    {
                        // Items are disabled for users without owner access. The checked item is
                        // the one whose Uid equals the current delivery's; with no selection,
                        // CurrentDelivery?.Uid is null, so none is checked.
                        RenderDeliveryItem(builder, 40, delivery,
                            !SessionService.AllowOwnerAccess(),
                            delivery.Uid == CurrentDelivery?.Uid,
                            LngCommon.Enums.PaymentMethods[delivery.PaymentMethod]);
                    }
                    builder.CloseElement();
                }
            }
            else if (deliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ElectronicDelivery)
            {
                // The preset item is enabled and checked, and its payment label is always the
                // localized "Online" text.
                RenderDeliveryItem(builder, 50, FakeElectronicDelivery, false, true,
                    LngCommon.Enums.PaymentMethods[MelnoLia.CosmosDb.Model.Mpk.PaymentMethod.Online]);
            }
            else if (deliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InstantPrinting)
            {
                RenderDeliveryItem(builder, 60, FakeInstantPrintingDelivery, false, true,
                    LngCommon.Enums.PaymentMethods[MelnoLia.CosmosDb.Model.Mpk.PaymentMethod.Online]);
            }

            builder.CloseRegion();
        }

        void RenderDeliveryItem(RenderTreeBuilder builder, int sequence, MelnoLia.CosmosDb.Model.Mpk.Delivery delivery, bool disabled, bool isChecked, string paymentMethodDisplay)
        {
            // The region opens at the caller's sequence, so the component parameters below can use
            // fixed numbers 0 to 13 wherever the item is placed.
            builder.OpenRegion(sequence);

            builder.OpenComponent<DeliveryMethodItem>(0);
            builder.AddComponentParameter(1, "RequiredParcelSize", RequiredParcelSize);
            builder.AddComponentParameter(2, "Delivery", delivery);
            builder.AddComponentParameter(3, "IsDevParcelSizes", ShowDevParcelSizes);
            builder.AddComponentParameter(4, "OrderItems", Items);
            builder.AddComponentParameter(5, "Disabled", disabled);
            builder.AddComponentParameter(6, "Checked", isChecked);
            builder.AddComponentParameter(7, "ReducePriceProductInfo", Lng.MainApp.BasketPage.AddProductInfo);
            builder.AddComponentParameter(8, "ReducedPriceInfo", Lng.MainApp.BasketPage.DeliveryDiscountInfo);
            builder.AddComponentParameter(9, "PaymentMethodDisplay", paymentMethodDisplay);
            builder.AddComponentParameter(10, "CurrentValue", SessionService.Order.ProductsValue);
            // Picking this radio routes the chosen Delivery to SetDeliveryMethod on the page,
            // which is where the selection state is held.
            builder.AddComponentParameter(11, "OnRadioCheck", EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.Delivery>(this, args => SetDeliveryMethod(args)));
            builder.AddComponentParameter(12, "CurrencySymbol", SessionService.Shop.CurrencySymbol);
            builder.AddComponentParameter(13, "ProductsValue", (decimal?)SessionService.Order.ProductsValue);
            builder.CloseComponent();

            builder.CloseRegion();
        }

        /// <summary>
        /// Opens five divs (the section title is a component, not an element), and they are matched
        /// by the five CloseElement calls at the end.
        /// </summary>
        void RenderPaymentMethods(RenderTreeBuilder builder)
        {
            builder.OpenRegion(400);

            OpenDiv(builder, 0, "row");
            OpenDiv(builder, 10, "col-12");
            OpenDiv(builder, 20, "d-flex flex-column");
            RenderSectionTitle(builder, 30, Lng.MainApp.DeliveryAndPaymentPage.PaymentMethod);
            OpenDiv(builder, 40, "d-flex flex-column", "padding-left: 10px");
            OpenDiv(builder, 50);

            foreach (var provider in Providers)
            {
                builder.OpenComponent<PaymentProviderItem>(60);
                builder.AddComponentParameter(61, "Disabled", !SessionService.AllowOwnerAccess());
                builder.AddComponentParameter(62, "Provider", provider);
                // Providers are matched by Type, not by instance, so a provider list rebuilt with
                // new objects still shows the saved choice as checked.
                builder.AddComponentParameter(63, "Checked", provider.Type == CurrentPaymentProvider?.Type);
                builder.AddComponentParameter(64, "OnRadioCheck", EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.PaymentProviderDisplay>(this, args => OnSelectProvider(args)));
                builder.CloseComponent();
            }

            // With an empty provider list, a localized notice replaces the radio list. This is the
            // same condition that makes OnGoNextAsync open the modal for online payments.
            if (Providers?.Count == 0)
            {
                OpenSpan(builder, 70, null, "font-size: 14px;");
                builder.AddContent(80, Lng.MainApp.BasketPage.PaymentMethodsUndefined);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        /// <summary>
        /// Draws one label/value line, with the label on the left and the value pushed to the right
        /// by justify-content-between. Its own region lets each row reuse sequences 0 to 60.
        /// </summary>
        void RenderSummaryRow(RenderTreeBuilder builder, int sequence, string label, string labelClass, string value, string valueClass)
        {
            builder.OpenRegion(sequence);

            OpenDiv(builder, 0, "d-flex flex-row flex-grow-1 justify-content-between");
            OpenDiv(builder, 10);
            OpenSpan(builder, 20, labelClass);
            builder.AddContent(30, label);
            builder.CloseElement();
            builder.CloseElement();
            OpenDiv(builder, 40);
            OpenSpan(builder, 50, valueClass);
            builder.AddContent(60, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        void RenderSummary(RenderTreeBuilder builder)
        {
            builder.OpenRegion(500);

            // Every figure is read from the session order as it stands. This page only formats the
            // values and does not compute totals.
            var order = SessionService.Order;

            OpenDiv(builder, 0, "row");
            OpenDiv(builder, 10, "col-12");
            OpenDiv(builder, 20, "d-flex flex-column");
            RenderSectionTitle(builder, 30, Lng.MainApp.DeliveryAndPaymentPage.Summary);
            OpenDiv(builder, 40, "d-flex flex-column", "padding-left: 10px");

            RenderSummaryRow(builder, 50, Lng.MainApp.BasketPage.ProductValue, "ptl-summary-info",
                FormatPrice(order.ProductsValue), "ptl-summary-info ptl-summary-info-price");

            // Optional rows appear only when they apply: a base charge or discount greater than
            // zero, or a selected delivery. Total and VAT rows are always shown.
            if (order.BaseChargeValue > decimal.Zero)
            {
                RenderSummaryRow(builder, 60, order.BaseChargeTitle, "ptl-summary-info",
                    FormatPrice(order.BaseChargeValue), "ptl-summary-info ptl-summary-info-price");
            }

            if (CurrentDelivery != null)
            {
                // The provider name falls back to an empty label, so the row still renders the
                // delivery cost when no provider name is set.
                RenderSummaryRow(builder, 70, order.DeliveryProvider ?? "", "ptl-summary-info",
                    FormatPrice(order.DeliveryCost), "ptl-summary-info ptl-summary-info-price");
            }

            if (order.DiscountValue > decimal.Zero)
            {
                RenderSummaryRow(builder, 80, Lng.MainApp.BasketPage.Discount, "ptl-summary-info",
                    FormatPrice(order.DiscountValue), "ptl-summary-info ptl-summary-info-price");
            }

            RenderSummaryRow(builder, 90, Lng.MainApp.BasketPage.TotalIncludeVAT, "ptl-summary-infoBold",
                FormatPrice(order.TotalValue), "ptl-summary-infoBold ptl-summary-info-price");

            // The rate is shown with one decimal, e.g. 23 becomes "23.0%". A null rate leaves only
            // "(%)" after the label.
            RenderSummaryRow(builder, 100, Lng.MainApp.BasketPage.VatValue + " (" + order.VatRate?.ToString("0.0") + "%)", "ptl-summary-info",
                FormatPrice(order.TotalVatValue), "ptl-summary-info ptl-summary-info-price");

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        void RenderFooter(RenderTreeBuilder builder)
        {
            builder.OpenRegion(600);

            OpenDiv(builder, 0, "ptg-footer");

            // Opened by hand instead of through OpenDiv so it can add an empty style attribute
            // next to the class and scope attribute.
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "container-fluid container-md");
            builder.AddAttribute(12, "style");
            builder.AddAttribute(13, CssScope);

            OpenDiv(builder, 20, "row");
            OpenDiv(builder, 30, "col-12");
            OpenDiv(builder, 40, "d-flex align-items-center flex-wrap justify-content-between justify-content-md-center flex-md-nowrap flex-row ptl-content");

            builder.OpenComponent<MpkButtonSimple>(50);
            builder.AddComponentParameter(51, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5 my-1");
            builder.AddComponentParameter(52, "Text", Lng.MainApp.DeliveryAndPaymentPage.Button_Back);
            builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, () => GoBack("DeliveryAndPaymentPage.razor_1")));
            builder.AddComponentParameter(54, "IconPt", (PtMaterialIcons?)PtMaterialIcons.ChevronLeft);
            builder.AddComponentParameter(55, "UseDefaultStyle", false);
            builder.AddComponentParameter(56, "IsLinkButton", true);
            builder.CloseComponent();

            builder.OpenComponent<MpkButton>(60);
            builder.AddComponentParameter(61, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5 my-1");
            builder.AddComponentParameter(62, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
            // Both the button text and its disabled state are computed on every render, so they
            // follow selection changes without any extra state.
            builder.AddComponentParameter(63, "Text", TextGoNext());
            // The click goes through OnGoNextAsync, not straight to OnGoNext, so that the re-entry
            // guard and the provider check run first.
            builder.AddComponentParameter(64, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnGoNextAsync));
            builder.AddComponentParameter(65, "IconPt", (PtMaterialIcons?)PtMaterialIcons.ChevronRight);
            builder.AddComponentParameter(66, "IconLocation", MpkButtonIconAlign.Right);
            builder.AddComponentParameter(67, "Disabled", IsGoNextDisabled());
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        /// <summary>
        /// Always rendered; visibility is controlled only by NoOnlineProvidersIsActive, which
        /// PtOnParametersSetAsync resets on navigation.
        /// </summary>
        void RenderNoOnlineProvidersModal(RenderTreeBuilder builder)
        {
            builder.OpenRegion(700);

            builder.OpenComponent<MpkModal>(0);
            builder.AddComponentParameter(1, "Class", "ptl-modal-clear-all");
            builder.AddComponentParameter(2, "ClassContent", "ptl-modal-content");
            builder.AddComponentParameter(3, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(4, "IsActive", NoOnlineProvidersIsActive);
            // Two-way binding: when the modal closes itself, it writes false back to the page
            // flag, so the next render does not reopen it.
            builder.AddComponentParameter(5, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => NoOnlineProvidersIsActive = value));
            // The child content gets its own builder, so its sequence numbers start again at 0 and
            // are separate from the page's numbering.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                OpenDiv(content, 0, "d-flex flex-column align-items-center justify-content-center px-0 px-md-4");

                OpenDiv(content, 10, "mb-5 d-flex flex-column align-items-center justify-content-center");
                OpenSpan(content, 20, "mb-1 ptl-text ptl-text-title", "font-size: 18px;");
                content.AddContent(30, Lng.MainApp.BasketPage.NoOnlineProvidersModalTitle);
                content.CloseElement();
                OpenSpan(content, 40, "mt-1 ptl-text ptl-text-desc");
                content.AddContent(50, Lng.MainApp.BasketPage.NoOnlineProvidersModalDesc);
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(60, "div");
                content.AddAttribute(61, "class", "d-flex flex-row align-items-center justify-content-center w-100");
                content.AddAttribute(62, "style");
                content.AddAttribute(63, CssScope);

                content.OpenComponent<MpkButton>(70);
                content.AddComponentParameter(71, "Text", Lng.MainApp.BasketPage.Button_Confirm);
                // Confirming calls NoOnlineProvidersClose. The shopper stays on this page instead
                // of advancing.
                content.AddComponentParameter(72, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, NoOnlineProvidersClose));
                content.AddComponentParameter(73, "Class", "mx-1");
                content.AddComponentParameter(74, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseRegion();
        }
    }
}

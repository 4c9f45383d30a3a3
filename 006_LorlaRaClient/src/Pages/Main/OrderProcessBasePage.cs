/*
 * Shared base for the order pages: it rebuilds the basket view from the session order, prices each
 * line, chooses delivery and payment methods and adds order-level charges. When parameters are set
 * it checks the session, adjusts the main layout and, on the basket, delivery-and-payment and
 * checkout pages, reloads items through OnRefreshItems, which ends in RefreshValues. RefreshValues
 * is the central recompute: it loads payment providers, prices lines and picks a delivery in
 * RefreshPricesAndDelivery, copies the choice onto SessionService.Order, applies order rules and
 * then calls the ApplyCoupon hook. Order totals live on SessionService.Order and are recalculated
 * with UpdateStatsAndTotals between steps, while the page keeps the item list, provider list and
 * current selections. Nested types hold the progress-step list, the per-line view model and coupon
 * validation.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.MelnoLia;
using LorlaRa.Client.Helpers;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using MelnoLia.BlazorComponents;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Main;

public partial class OrderProcessBasePage : BasePage
{
    public static readonly Type StaticType = typeof(OrderProcessBasePage);
    #region fields

    #endregion fields

    #region parameters

    [Inject] protected CouponApiService CouponApiService { get; set; } = default!;

    #endregion parameters

    #region public method

    /// <summary>
    /// Runs on every parameter change. The steps are ordered so that nothing is loaded for a page
    /// that is already leaving or whose session is invalid, and the page is marked initialized only
    /// after items and order rules are in place.
    /// </summary>
    protected override async Task PtOnParametersSetAsync()
    {
        // GoBack sets IsRedirecting before navigating away, so a page that is leaving does not
        // reload the basket or touch the layout again.
        if (IsRedirecting)
        {
            return;
        }
        await base.PtOnParametersSetAsync();

        // A failed user-data check returns without redirecting here and leaves IsInitialized
        // false, so the page does not render as initialized.
        if (!await SessionService.IsSuccessCheckUserData())
        {
            return;
        }

        // A failed shop ETag check sends the user to the home page of the same shop. The debug tag
        // identifies this exit point in navigation logs.
        if (!await SessionService.IsSuccessCheckShopETag())
        {
            RedirectToHomePage(nameof(OrderProcessBasePage) + "." + nameof(PtOnParametersSetAsync) + "_1",
                SessionService.Shop.ShopNumber);

            return;
        }

        // Pages after the basket hide the layout's top section. The layout refresh runs only when
        // the flag actually changes, which avoids a re-render on every parameter set.
        if (RouteData.PageType != typeof(BasketPage))
        {
            if (SessionService.ReferenceMainLayout != null && SessionService.ReferenceMainLayout.DisplayTop)
            {
                SessionService.ReferenceMainLayout.DisplayTop = false;
                await SessionService.ReferenceMainLayout.RefreshAsync();
            }
        }
        else
        {
            // In re-checkout mode the basket page locks the basket button and account icon. In the
            // normal flow it restores the layout defaults and re-enables the basket button.
            if (SessionService.OrderMode == OrderMode.ReCheckout)
            {
                SessionService.ReferenceMainLayout.DisableBasketButton = true;
                SessionService.ReferenceMainLayout.DisableAccountIcon = true;
                await SessionService.ReferenceMainLayout.RefreshAsync();
            }
            else
            {
                await SessionService.LayoutSetDefaultValueAsync();
                SessionService.ReferenceMainLayout.DisableBasketButton = false;
                await SessionService.ReferenceMainLayout.RefreshAsync();
            }
        }

        // On these three pages the item list, providers and delivery options are rebuilt from
        // scratch. Reassigning Providers and AvailableDeliveryMethods gives RefreshValues empty
        // lists to fill before it runs.
        if (RouteData.PageType == typeof(BasketPage) || RouteData.PageType == typeof(DeliveryAndPaymentPage) ||
            RouteData.PageType == typeof(CheckoutPage2))
        {
            Items.Clear();
            Providers = new List<PaymentProviderDisplay>();
            AvailableDeliveryMethods = new List<Delivery>();
            await OnRefreshItems();
        }

        // Runs again even after OnRefreshItems, which already applies rules through RefreshValues,
        // so pages that skip the reload still get current charges.
        await SetOrderRules();

        IsInitialized = true;
    }

    #endregion public method

    #region protected method

    /// <summary>
    /// Empty hook called at the end of RefreshValues. Derived pages override it to re-apply a
    /// coupon once totals and charges are final.
    /// </summary>
    protected virtual async Task ApplyCoupon()
    {
    }

    /// <summary>
    /// Full recompute. The order of steps matters: providers load before delivery selection because
    /// online-paid delivery methods are offered only when Providers is non-empty. Totals are
    /// refreshed before and after each step that reads ProductsValue. Any exception is logged and
    /// rethrown.
    /// </summary>
    protected async Task RefreshValues()
    {
        try
        {
            // Brings ProductsValue up to date so delivery availability and the free-delivery
            // threshold see current quantities.
            SessionService.Order.UpdateStatsAndTotals();
            OnRefreshAndSetPaymentProviders();
            RefreshPricesAndDelivery();
            // Re-totals after line prices were rewritten by RefreshPricesAndDelivery, before the
            // delivery cost is read.
            SessionService.Order.UpdateStatsAndTotals();

            // Copies the chosen delivery onto the order. DeliveryCost goes through
            // GetDeliveryCost, which uses the RequiredParcelSize just computed and may be zero
            // above the free-delivery threshold.
            if (CurrentDelivery != null)
            {
                SessionService.Order.DeliveryProvider = CurrentDelivery.Name;
                SessionService.Order.DeliveryMethod = CurrentDelivery.DeliveryMethod;
                SessionService.Order.DeliveryMethodName = CurrentDelivery.Name;
                SessionService.Order.DeliveryMethodUid = CurrentDelivery.Uid;
                SessionService.Order.DeliveryCost = GetDeliveryCost(CurrentDelivery);
                SessionService.Order.PaymentMethod = CurrentDelivery.PaymentMethod;
            }

            if (CurrentPaymentProvider != null)
            {
                SessionService.Order.PaymentProviderStringType = CurrentPaymentProvider.Type;
            }

            SessionService.Order.UpdateStatsAndTotals();

            // Order rules compare against ProductsValue, so they run after the delivery data is
            // settled and totals are refreshed. Totals are then refreshed again so BaseChargeValue
            // is included.
            await SetOrderRules();

            SessionService.Order.UpdateStatsAndTotals();

            // StartBaseChargeValue is the minimum order value recorded the first time a
            // minimum-order charge applied. For example, a minimum of 50 with products worth 42
            // shows the info; once products reach 50 it is hidden.
            if (SessionService.Order.BaseChargeValue > 0)
            {
                ShowBaseChargeInfo = StartBaseChargeValue > SessionService.Order.ProductsValue;
            }

            await ApplyCoupon();

            StateHasChanged();
        }
        catch (Exception e)
        {
            SessionService.SendLogError(nameof(BasketPage) + "." + nameof(RefreshValues), e, nameof(RefreshValues));
            throw;
        }
    }

    /// <summary>
    /// Prices every line, works out the largest parcel size the basket needs, rebuilds the list of
    /// offered delivery methods and picks CurrentDelivery. Lines without a resolved product are
    /// skipped in pricing but still count in the quantity sums. Errors are logged and rethrown.
    /// </summary>
    protected void RefreshPricesAndDelivery()
    {
        try
        {
            // Enumerable.All is true on an empty sequence, so with no priced items both flags are
            // true and the basket is treated as electronic delivery further down.
            AllElectronicDeliveredProduct = Items.Where(x => x.Product != null)
                .All(x => x.Product.DeliveryType == ProductDelivery.Electronic);
            AllInstantPrintDeliveredProduct = Items.Where(x => x.Product != null)
                .All(x => x.Product.DeliveryType == ProductDelivery.Terminal);

            // Each line gets a price tier and a parcel-size tier from a quantity. That quantity is
            // summed either over every line in the same category that groups quantities, or over
            // every line of the same product.
            foreach (var item in Items.Where(x => x.Product != null))
            {
                var sumPriceTiers = -1;
                int sumParcelSize = -1;
                ParcelSizeRoot summedType = ParcelSizeRoot.IndividualQuantity;
                PriceTier value;
                ProductParcelSizeTier currentParcelSizeTier = null;

                // Lines whose category sums quantities share one tier. For example, two lines of 4
                // and 7 units in such a category are both priced at the tier for 11.
                if (item.CategorySummedQuantityPriceTiers != null)
                {
                    var sumUnits = Items
                        .Where(x => x.CategorySummedQuantityPriceTiers != null &&
                                    x.CategorySummedQuantityPriceTiers.Id == item.CategorySummedQuantityPriceTiers.Id)
                        .Sum(x => x.OrderProduct.Quantity);
                    sumPriceTiers = sumUnits;
                }
                else
                {
                    var sumUnits = Items.Where(x => x.OrderProduct.ProductId == item.OrderProduct.ProductId)
                        .Sum(x => x.OrderProduct.Quantity);
                    sumPriceTiers = sumUnits;
                }

                // A zero total or a single price always uses the first price. Otherwise FindLast
                // takes the last tier whose StartQuantity is at or below the total, which assumes
                // tiers are stored in ascending order. With tiers starting at 1, 10 and 50, a
                // total of 12 picks the tier starting at 10.
                if (sumPriceTiers == 0 || item.Product.ActivePrices.Count < 2)
                {
                    value = item.Product.ActivePrices[0];
                }
                else
                {
                    value = item.Product.ActivePrices.FindLast(p => p.StartQuantity <= sumPriceTiers);
                }

                // The parcel-size quantity is summed the same way as the price quantity, but
                // through its own category link. summedType records which sum was used so later
                // messages can name a group or a product.
                if (item.CategorySummedQuantityParcelSizeTiers != null)
                {
                    var sumUnits = Items
                        .Where(x =>
                            x.CategorySummedQuantityParcelSizeTiers != null &&
                            x.CategorySummedQuantityParcelSizeTiers.Id ==
                            item.CategorySummedQuantityParcelSizeTiers.Id)
                        .Sum(x => x.OrderProduct.Quantity);
                    sumParcelSize = sumUnits;
                    summedType = ParcelSizeRoot.GroupSumQuantity;
                }
                else
                {
                    var sumUnits = Items.Where(x => x.OrderProduct.ProductId == item.OrderProduct.ProductId)
                        .Sum(x => x.OrderProduct.Quantity);
                    sumParcelSize = sumUnits;
                    summedType = ParcelSizeRoot.IndividualQuantity;
                }

                // Only lines delivered by parcel size with at least one size tier get a tier. For
                // other lines currentParcelSizeTier stays null, so the parcel fields below are not
                // written.
                if (item.Product.DeliveryType == ProductDelivery.ParcelSize &&
                    item.Product.ParcelSizesTier.Count > 0)
                {
                    if (sumParcelSize == 0 || item.Product.ParcelSizesTier.Count < 2)
                    {
                        currentParcelSizeTier = item.Product.ParcelSizesTier[0];
                    }
                    else
                    {
                        currentParcelSizeTier =
                            item.Product.ParcelSizesTier.FindLast(p => p.StartQuantity <= sumParcelSize);
                    }
                }

                // If FindLast found no tier, the price falls back to zero. A promotional price
                // above zero replaces the regular price.
                var basePrice = value?.Price ?? decimal.Zero;
                if (value != null && value.PromotionalPrice > 0)
                {
                    basePrice = value.PromotionalPrice.Value;
                }

                // OptionCodes is a comma-separated list. The price of every option item whose code
                // appears in the list is added to the base price.
                var optionsList = item.OrderProduct.OptionCodes?.Split(",");

                var optionPrice = (decimal)0.0;

                if (optionsList != null)
                {
                    optionPrice = item.Product.Options.SelectMany(x => x.Items)
                        .Where(x => optionsList.Contains(x.Code))
                        .Sum(x => x.Price);
                }

                item.OrderProduct.BasePrice = basePrice;
                item.OrderProduct.OptionsPrice = optionPrice;
                item.OrderProduct.Price = basePrice + optionPrice;

                // The charged quantity is the line quantity plus the quantity of every print. For
                // example, quantity 1 with prints of 3 and 2 at 2.50 each gives 6 × 2.50 = 15.00.
                var chargedQuantity = 0;
                chargedQuantity += item.OrderProduct.Prints.Sum(x => x.Quantity);
                chargedQuantity += item.OrderProduct.Quantity;
                item.OrderProduct.Value = (basePrice + optionPrice) * chargedQuantity;

                if (item.Product.DeliveryType == ProductDelivery.ParcelSize &&
                    currentParcelSizeTier != null && item.Product.ParcelSizesTier.Count > 0)
                {
                    item.OrderProduct.CurrentParcelSizeRoot = summedType;

                    // For grouped quantities the group's category name is kept so
                    // GetUnavailabilityMessage can name it.
                    if (summedType == ParcelSizeRoot.GroupSumQuantity)
                    {
                        item.OrderProduct.CurrentParcelSizeGroupName = item.CategorySummedQuantityParcelSizeTiers.Name;
                    }

                    // The current size code is the selected tier's code unless that tier starts
                    // above the highest tier, in which case the highest tier's code is used.
                    // MinParcelSize is always the code of the lowest tier.
                    var ptOther = item.Product.ParcelSizesTier;
                    var ptMax = ptOther.OrderBy(p => p.StartQuantity).Last();
                    if (ptMax.StartQuantity >= currentParcelSizeTier.StartQuantity)
                    {
                        item.OrderProduct.CurrentParcelSize = currentParcelSizeTier?.Code;
                    }
                    else
                    {
                        item.OrderProduct.CurrentParcelSize = ptMax.Code;
                    }

                    var ptMin = ptOther.OrderBy(p => p.StartQuantity).First();
                    item.OrderProduct.MinParcelSize = ptMin.Code;
                }
            }

            // Collects the distinct parcel sizes the lines currently need.
            var parcelSizes = Items.Where(x => x.Product != null).Where(x =>
                    x.OrderProduct != null &&
                    x.OrderProduct.CurrentParcelSize != null)
                .Select(x => x.OrderProduct.CurrentParcelSize).ToList()
                .Distinct().Where(x => x != null).ToList();

            var codes = new List<ParcelSizeCodes>();
            foreach (var v in parcelSizes)
            {
                if (v != null)
                {
                    codes.Add(v.Value);
                }
            }

            // RequiredParcelSize writes through to SessionService.Order. It becomes the largest
            // code by enum order, or null when no line needs a parcel size.
            RequiredParcelSize = null;
            if (codes.Count > 0)
            {
                RequiredParcelSize = codes.Max();
            }

            // Delivery methods are rebuilt on every call. Electronic-only and instant-print-only
            // baskets get no regular methods at all.
            AvailableDeliveryMethods.Clear();

            #region when is electonic product or instant print product - remove all default payment

            if (!AllElectronicDeliveredProduct && !AllInstantPrintDeliveredProduct)
            {
                var shopDeliveryMethods =
                    SessionService.Shop?.GetAvailableDeliveryMethods(SessionService.SalesChannel?.Uid,
                        AppEnvironment.GetPtPlatform());
                if (shopDeliveryMethods != null)
                {
                    foreach (var sdp in shopDeliveryMethods)
                    {
                        // Methods not paid online are offered only when no order product is
                        // delivered to a terminal. Online-paid methods are offered only when at
                        // least one payment provider exists.
                        if (SessionService.Order.Products.All(x => x.Delivery != ProductDelivery.Terminal) &&
                            sdp.PaymentMethod != PaymentMethod.Online)
                        {
                            AvailableDeliveryMethods.Add(sdp);
                        }
                        else if (Providers.Count > 0 && sdp.PaymentMethod == PaymentMethod.Online)
                        {
                            AvailableDeliveryMethods.Add(sdp);
                        }
                    }
                }

                // A selection that no longer fits the basket value or parcel size is dropped, so
                // the code below can choose again.
                if (CurrentDelivery != null && !IsDeliveryMethodAvailable(Items, RequiredParcelSize
                        , SessionService.Order.ProductsValue, CurrentDelivery))
                {
                    CurrentDelivery = null;
                }

                if (CurrentDelivery == null)
                {
                    // The order's remembered method Uid takes priority; the user's last-used
                    // method for this shop is the fallback. userShopData is null when the user has
                    // no data for the shop.
                    SessionService.User.ShopsData.TryGetValue(SessionService.Shop.ShopNumber, out var userShopData);
                    var tryToSet =
                        SessionService.Order?.DeliveryMethodUid ?? userShopData?.LastUsedDeliveryMethodUId;
                    if (tryToSet != null)
                    {
                        // When parcel sizes apply, candidates are narrowed to methods that accept
                        // the required size and the order value.
                        var deliveryList = AvailableDeliveryMethods.ToList();
                        if (codes.Count > 0)
                        {
                            deliveryList = deliveryList.Where(x => IsDeliveryMethodAvailable(
                                Items, RequiredParcelSize, SessionService.Order.ProductsValue, x)).ToList();
                        }

                        // If the remembered Uid is not among the candidates, the default method is
                        // used, then the first candidate.
                        var availableDeliveryMethod = deliveryList.FirstOrDefault(d => d.Uid.Equals(tryToSet));
                        if (availableDeliveryMethod == null)
                        {
                            availableDeliveryMethod = deliveryList.FirstOrDefault(x => x.IsDefault) ??
                                                      deliveryList.FirstOrDefault();
                        }

                        if (availableDeliveryMethod != null)
                        {
                            if (IsDeliveryMethodAvailable(Items, RequiredParcelSize, SessionService.Order.ProductsValue
                                    , availableDeliveryMethod))
                            {
                                CurrentDelivery = availableDeliveryMethod;
                            }
                            else
                            {
                                // If the picked method still fails the full check, the first
                                // candidate whose min/max order value range contains ProductsValue
                                // is taken. This fallback does not check parcel size.
                                CurrentDelivery = deliveryList.FirstOrDefault(x =>
                                {
                                    if (SessionService.Order.ProductsValue >= x.MinOrderValue)
                                    {
                                        if (x.HasMaximum)
                                        {
                                            return SessionService.Order.ProductsValue <= x.MaxOrderValue;
                                        }

                                        return true;
                                    }

                                    return false;
                                });
                            }
                        }
                        else
                        {
                            CurrentDelivery = null;
                        }
                    }
                    else
                    {
                        // With nothing remembered, the default method is picked, else the first,
                        // among methods that pass IsDeliveryMethodAvailable. CurrentDelivery stays
                        // null when none qualify.
                        var deliveryList = AvailableDeliveryMethods.ToList();
                        deliveryList = deliveryList.Where(x => IsDeliveryMethodAvailable(
                            Items, RequiredParcelSize, SessionService.Order.ProductsValue, x)).ToList();
                        if (codes.Count > 0)
                        {
                            deliveryList = deliveryList.Where(x => IsDeliveryMethodAvailable(
                                Items, RequiredParcelSize, SessionService.Order.ProductsValue, x)).ToList();
                        }

                        CurrentDelivery = deliveryList.FirstOrDefault(x => x.IsDefault) ?? deliveryList.FirstOrDefault();
                    }
                }

                if (AllElectronicDeliveredProduct && CurrentDelivery != null && CurrentDelivery != FakeElectronicDelivery)
                {
                    CurrentDelivery = FakeElectronicDelivery;
                }

                if (AllInstantPrintDeliveredProduct && CurrentDelivery != null && CurrentDelivery != FakeInstantPrintingDelivery)
                {
                    CurrentDelivery = FakeInstantPrintingDelivery;
                }
            }
            else
            {
                // Electronic-only or terminal-only baskets get a synthetic delivery. The order is
                // reset to no cost, no stored method Uid, no address and online payment.
                if (AllElectronicDeliveredProduct)
                {
                    CurrentDelivery = FakeElectronicDelivery;
                    SessionService.Order.DeliveryMethod = DeliveryMethod.ElectronicDelivery;
                    SessionService.Order.DeliveryMethodName = LngCommon.Enums.DeliveryMethods[DeliveryMethod.ElectronicDelivery];
                    SessionService.Order.DeliveryProvider = LngCommon.Enums.DeliveryMethods[DeliveryMethod.ElectronicDelivery];
                }
                else if (AllInstantPrintDeliveredProduct)
                {
                    CurrentDelivery = FakeInstantPrintingDelivery;
                    SessionService.Order.DeliveryMethod = DeliveryMethod.InstantPrinting;
                    SessionService.Order.DeliveryMethodName = LngCommon.Enums.DeliveryMethods[DeliveryMethod.InstantPrinting];
                    SessionService.Order.DeliveryProvider = LngCommon.Enums.DeliveryMethods[DeliveryMethod.InstantPrinting];
                }

                SessionService.Order.DeliveryCost = 0.0m;
                SessionService.Order.DeliveryMethodUid = null;
                SessionService.Order.DeliveryAddress = null;
                SessionService.Order.PaymentMethod = PaymentMethod.Online;
            }

            #endregion
        }
        catch (Exception e)
        {
            SessionService.SendLogError(nameof(BasketPage) + ".RefreshPrices", e,
                nameof(RefreshPricesAndDelivery));
            throw;
        }
    }

    /// <summary>
    /// Applies channel order rules if the sales channel uses custom rules that are set, otherwise
    /// the shop's rules. Adds a minimum-order top-up and a service payment into one base charge
    /// with a combined title, then re-totals the order. Errors are logged and rethrown.
    /// </summary>
    protected virtual async Task SetOrderRules()
    {
        try
        {
            // pobiera i ustawia OrderRules dla kanału lub sklepu
            OrderRules = null;
            if (SessionService.SalesChannel != null &&
                SessionService.SalesChannel is { UseCustomOrderRules: true, OrderRules: not null })
            {
                OrderRules = SessionService.SalesChannel.OrderRules;
            }
            else
            {
                OrderRules = SessionService.Shop?.OrderRules;
            }

            // baseCharge accumulates both parts, and each part adds its caption to the title list.
            decimal baseCharge = 0;
            List<string> baseChargeCaptions = new List<string>();
            if (OrderRules != null)
            {
                // obsługa MinimalOrderValue
                if (OrderRules.MinimalOrderValue > 0)
                {
                    // The top-up is the gap to the minimum. A minimum of 50 with products worth 42
                    // adds 8. A null order makes the comparison false and adds nothing.
                    if (OrderRules.MinimalOrderValue > SessionService.Order?.ProductsValue)
                    {
                        // Recorded only once, so later changes to the rules do not move the value
                        // RefreshValues compares against.
                        if (StartBaseChargeValue == null)
                        {
                            StartBaseChargeValue = OrderRules.MinimalOrderValue.Value;
                        }

                        baseCharge +=
                            (OrderRules.MinimalOrderValue.Value - SessionService.Order.ProductsValue);
                        baseChargeCaptions.Add(Lng.MainApp.BasketPage.MinimalOrder);
                    }
                }

                // obsługa ServicePayment
                if (OrderRules.EnableServicePayment)
                {
                    // With IgnoreServicePaymentAboveOrderValue the fee applies only while
                    // ProductsValue is strictly below OrderValueLimit. At exactly the limit no fee
                    // is added.
                    if (OrderRules.ServicePaymentPrice != null)
                    {
                        // sprawdza czy wartość zamówienia nie przewyższa wartości OrderValueLimit skutkuje to brakiem dodania serwisówki
                        if (OrderRules.IgnoreServicePaymentAboveOrderValue)
                        {
                            if (SessionService.Order?.ProductsValue < OrderRules.OrderValueLimit)
                            {
                                baseCharge += OrderRules.ServicePaymentPrice.Value;
                                baseChargeCaptions.Add(OrderRules.ServicePaymentName);
                            }
                        }
                        else
                        {
                            baseCharge += OrderRules.ServicePaymentPrice.Value;
                            baseChargeCaptions.Add(OrderRules.ServicePaymentName);
                        }
                    }
                }
            }

            SessionService.Order.BaseChargeValue = baseCharge;
            if (baseCharge > 0)
            {
                SessionService.Order.BaseChargeTitle =
                    string.Format(Lng.MainApp.BasketPage.BasePayment, string.Join(", ", baseChargeCaptions));
                // A trailing ", " left by an empty last caption is trimmed. A trailing "()" left
                // when the formatted captions are empty is removed as well.
                if (SessionService.Order.BaseChargeTitle.EndsWith(", "))
                {
                    SessionService.Order.BaseChargeTitle = SessionService.Order.BaseChargeTitle.Remove(
                        SessionService.Order.BaseChargeTitle.Length - 2, 2);
                }

                if (SessionService.Order.BaseChargeTitle.EndsWith("()"))

                {
                    SessionService.Order.BaseChargeTitle =
                        SessionService.Order.BaseChargeTitle.Remove(
                            SessionService.Order.BaseChargeTitle.Length - 2, 2);
                }
            }
            else
            {
                // With no charge the title is cleared, so a title from an earlier recompute does
                // not linger.
                SessionService.Order.BaseChargeTitle = string.Empty;
            }

            SessionService.Order.UpdateStatsAndTotals();

            StateHasChanged();
        }
        catch (Exception e)
        {
            SessionService.SendLogError(nameof(BasketPage) + "." + nameof(SetOrderRules), e, nameof(SetOrderRules));
            throw;
        }
    }

    /// <summary>
    /// Zwraca cenę dostawy
    /// </summary>
    protected decimal GetDeliveryCost(Delivery delivery)
    {
        //  Zwalnia z płatności za przesyłkę 
        if (delivery.FreeFromEnabled)
        {
            // Delivery is free only when ProductsValue is strictly above FreeFromValue. With a
            // threshold of 100, a value of 100 still pays and 100.01 is free. Otherwise the price
            // depends on the basket's required parcel size.
            if (SessionService.Order?.ProductsValue > delivery.FreeFromValue)
            {
                return 0;
            }
        }

        return delivery.GetPrice(RequiredParcelSize);
    }

    /// <summary>
    /// Reloads providers for the current sales channel, sorted by OrderIndex. An existing
    /// CurrentPaymentProvider is kept. Otherwise the order's stored provider type, then the user's
    /// last used type for the shop, then the default provider, then the first provider is chosen.
    /// It stays null if no providers exist.
    /// </summary>
    protected void OnRefreshAndSetPaymentProviders()
    {
        Providers.Clear();
        Providers = SessionService.GetProviders(SessionService.SalesChannel.Uid).OrderBy(x => x.OrderIndex).ToList();

        if (CurrentPaymentProvider == null)
        {
            SessionService.User.ShopsData.TryGetValue(SessionService.Shop.ShopNumber, out var userShopData);
            var tryToSet = SessionService.Order.PaymentProviderStringType ??
                (userShopData?.LastUsedPaymentProviderType);
            if (tryToSet != null)
            {
                CurrentPaymentProvider = Providers.Where(pr => pr.Type == tryToSet)
                    .FirstOrDefault();
            }

            if (CurrentPaymentProvider == null)
            {
                if (Providers.Count > 0)
                {
                    var availableProvider = Providers.FirstOrDefault(x => x.Default);
                    if (availableProvider != null)
                    {
                        CurrentPaymentProvider = availableProvider;
                    }
                    else
                    {
                        CurrentPaymentProvider = Providers.First();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fakes electonic delivery 
    /// </summary>
    public Delivery FakeElectronicDelivery => new()
    {
        DeliveryMethod = DeliveryMethod.ElectronicDelivery,
        IsDefault = true,
        Name = SessionService.LngCommon.Enums.DeliveryMethods[DeliveryMethod.ElectronicDelivery],
        PaymentMethod = PaymentMethod.Online,
        OrderAccessibilityEmail = DeliveryOrderAccessibility.Required,
        OrderAccessibilityPhone = DeliveryOrderAccessibility.Required,
    };
    /// <summary>
    /// Same shape as FakeElectronicDelivery, for terminal (instant printing) orders. Each read
    /// creates a new instance.
    /// </summary>
    public Delivery FakeInstantPrintingDelivery => new()
    {
        DeliveryMethod = DeliveryMethod.InstantPrinting,
        IsDefault = true,
        Name = SessionService.LngCommon.Enums.DeliveryMethods[DeliveryMethod.InstantPrinting],
        PaymentMethod = PaymentMethod.Online,
        OrderAccessibilityEmail = DeliveryOrderAccessibility.Required,
        OrderAccessibilityPhone = DeliveryOrderAccessibility.Required,
    };

    /// <summary>
    /// Drives the dialog shown when no online payment provider is available.
    /// </summary>
    public bool NoOnlineProvidersIsActive { get; set; }

    /// <summary>
    /// Pushes a history entry before showing the dialog so that the browser or device back action
    /// can close it.
    /// </summary>
    public async Task NoOnlineProvidersShow()
    {
        NoOnlineProvidersIsActive = true;
        await NavigationService.PushState("BasketPage.NoOnlineProviders", "/no-providers-confirm");
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Clears the flag and pops the history entry pushed by NoOnlineProvidersShow.
    /// </summary>
    public async Task NoOnlineProvidersClose()
    {
        NoOnlineProvidersIsActive = false;

        // powrot do wczesniejszego stanu
        await NavigationService.NativeBack("BasketPage.OnClearBasketClose");

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Static, so every page deriving from this class shares one list. It is built by
    /// OrderProgressStep.Create and read by OnGoNext.
    /// </summary>
    public static List<OrderProgressStep> OrderProgressSteps { get; set; } = new();

    /// <summary>
    /// Label for the forward button depending on the current page. On delivery and payment,
    /// unregistered desktop users are sent to log in or register first, and users without a valid
    /// default contact address for the chosen delivery method are sent to the address step.
    /// Unlisted pages get an empty label.
    /// </summary>
    protected virtual string TextGoNext()
    {
        if (RouteData.PageType == typeof(BasketPage))
            return Lng.MainApp.BasketPage.Button_Checkout;

        if (RouteData.PageType == typeof(DeliveryAndPaymentPage))
        {
            if (!AppEnvironment.IsMobileDevice.GetValueOrDefault() && !AppEnvironment.IsMobileMaui() &&
                SessionService.User.IsNotRegisteredUser)
                return Lng.MainApp.DeliveryAndPaymentPage.Button_LoginOrRegister;

            if (SessionService.User.Addresses.Count == 0 ||
                !SessionService.User.IsValidDefaultContactAddress(SessionService.Order.DeliveryMethod))
                return Lng.MainApp.DeliveryAndPaymentPage.Button_Address;

            return Lng.MainApp.DeliveryAndPaymentPage.Button_Checkout;
        }

        if (RouteData.PageType == typeof(AddressDataPage))
        {
            return Lng.MainApp.AddressDataPage.Button_GoToCheckout;
        }

        return string.Empty;
    }

    #endregion protected method

    #region private method

    /// <summary>
    /// Navigates to nextStepType if given, otherwise to the step after the current page, or the
    /// last step when already at the end. If the current page is not in the list, FindIndex gives
    /// -1 and the first step is used. Failures, such as an unknown nextStepType, are logged and not
    /// rethrown.
    /// </summary>
    protected virtual async Task OnGoNext(string debugInfo = null, Type nextStepType = null,
        bool replaceInHistory = false,
        [CallerMemberName] string callerMemberName = null)
    {
        try
        {
            int currentIndexStep = OrderProgressSteps.FindIndex(p => p.PageType == RouteData.PageType);
            var nextProgressStep = nextStepType != null
                ? OrderProgressSteps.First(p => p.PageType == nextStepType)
                : OrderProgressSteps.Count > currentIndexStep + 1
                    ? OrderProgressSteps[currentIndexStep + 1]
                    : OrderProgressSteps.Last();

            NavigationService.NavigateTo(nextProgressStep.Url, debugInfo ?? $"{nameof(OrderProcessBasePage)}.{nameof(OnGoNext)}_1",
                replaceInHistory: replaceInHistory);
        }
        catch (Exception e)
        {
            SessionService.SendLogError(
                $"{nameof(OrderProcessBasePage)}.{nameof(OnGoNext)} (debugInfo: {debugInfo}, nextStepType: {nextStepType}, currentProgressSteps: {(OrderProgressSteps?.Select(x => x.Name)).GetStringLog()}) -> throw an unexpected exception (CallerMemberName: {callerMemberName})",
                e, nameof(OnGoNext));
        }
    }

    /// <summary>
    /// Sets IsRedirecting so PtOnParametersSetAsync skips its work, renders once inside a
    /// PtDelay(20) scope, then performs a native back navigation.
    /// </summary>
    protected virtual async Task GoBack(string debugInfo = null)
    {
        IsRedirecting = true;
        await using (var delay = new PtDelay(20))
        {
            await InvokeAsync(StateHasChanged);
        }

        await NavigationService.NativeBack(debugInfo ?? $"{nameof(OrderProcessBasePage)}.{nameof(GoBack)}_1");
    }

    protected CouponItem CouponInfo { get; set; } = new();

    protected List<OrderItem> Items { get; set; } = new();

    protected List<PaymentProviderDisplay> Providers { get; set; } = new();

    protected List<Delivery> AvailableDeliveryMethods { get; set; } = new();
    protected OrderRules OrderRules { get; set; }

    /// <summary>
    /// Stored on SessionService.Order rather than the page, so the value is shared with the order
    /// and GetDeliveryCost reads it from there.
    /// </summary>
    public ParcelSizeCodes? RequiredParcelSize
    {
        get => SessionService.Order.RequiredParcelSize;
        set => SessionService.Order.RequiredParcelSize = value;
    }

    protected Delivery CurrentDelivery { get; set; }

    protected PaymentProviderDisplay CurrentPaymentProvider { get; set; }

    protected bool IsItemsRefreshing { get; set; }

    /// <summary>
    /// Set once by SetOrderRules to the minimum order value and not reset in this class.
    /// </summary>
    public decimal? StartBaseChargeValue { get; set; }

    protected bool ShowBaseChargeInfo { get; set; }

    protected bool AllElectronicDeliveredProduct { get; private set; }
    protected bool AllInstantPrintDeliveredProduct { get; private set; }

    /// <summary>
    /// Rebuilds Items from SessionService.Order.Products. The IsItemsRefreshing guard makes a
    /// concurrent call return at once. Each line resolves its cached and versioned product, flags
    /// availability problems, collects its images, and RefreshValues runs once at the end.
    /// </summary>
    protected virtual async Task OnRefreshItems()
    {
        if (IsItemsRefreshing)
        {
            return;
        }

        IsItemsRefreshing = true;
        await InvokeAsync(StateHasChanged);
        // With no order or shop the method returns after clearing Items, and no recompute runs.
        Items.Clear();

        if (SessionService.Order == null || SessionService.Shop == null)
        {
            return;
        }

        foreach (var orderProduct in SessionService.Order.Products)
        {
            var notifyOptionsNoLongerAvailable = false;
            var positionUnavailableInternalE = false;
            Product product =
                ProductHelper.SearchProduct(
                    SessionService, null, orderProduct.ProductId);
            MpkProduct mpkProduct = null;

            // A failed fetch marks the line as internally unavailable instead of stopping the
            // whole rebuild.
            try
            {
                mpkProduct = await SessionService.GetMpkProduct(orderProduct.ProductId, orderProduct.ProductVersion);
            }
            catch (Exception e)
            {
                Console.WriteLine($"{nameof(MpkProduct)}_1 with Id={orderProduct.ProductId} generate exception. {e.Message}");
                positionUnavailableInternalE = true;
            }

            if (product == null)
            {
                Console.WriteLine(
                    $"Product with Id={orderProduct.ProductId} doesn't exists. OrderProduct {orderProduct.ProductName} disabled");
            }
            else
            {
                try
                {
                    if (mpkProduct == null)
                    {
                        positionUnavailableInternalE = true;
                        Console.WriteLine(
                            $"MpkProduct with Id={orderProduct.ProductId} and Version={orderProduct.ProductVersion} doesn't exists. OrderProduct {orderProduct.ProductName} disabled");
                    }
                    else
                    {
                        // Any selected option code the versioned product no longer offers marks
                        // the line's options unavailable. Checking stops at the first such code.
                        var selectedOptionCodes =
                            orderProduct.OptionCodes?.Split(',', StringSplitOptions.RemoveEmptyEntries);
                        if (selectedOptionCodes != null)
                        {
                            foreach (var selectedOptionCode in selectedOptionCodes)
                            {
                                if (!mpkProduct.OptionsCodes.Contains(selectedOptionCode))
                                {
                                    notifyOptionsNoLongerAvailable = true;
                                    Console.WriteLine(
                                        $"Product with Id={orderProduct.ProductId} doesn't contains option with code '{selectedOptionCode}'. OrderProduct {orderProduct.ProductName} disabled");
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine($"{nameof(MpkProduct)}_2 with Id={orderProduct.ProductId} generate exception. {e.Message}");
                    positionUnavailableInternalE = true;
                }
            }

            // The order product takes its delivery type from the versioned product.
            // IsDeliveryMethodAvailable and the terminal check in RefreshPricesAndDelivery read
            // this field.
            if (mpkProduct != null)
            {
                orderProduct.Delivery = mpkProduct.DeliveryType;
            }

            var orderItem = new OrderItem
            {
                Product = mpkProduct,
                Category = ProductHelper.SearchCategory(SessionService, product?.Parent, product?.Id),
                OrderProduct = orderProduct,
                CachedProduct = product,
                PositionUnavailable = product == null || positionUnavailableInternalE,
                OptionUnavailable = notifyOptionsNoLongerAvailable,
                PositionUnavailableInternalE = positionUnavailableInternalE
            };
            orderItem.CategorySummedQuantityPriceTiers =
                ProductHelper.SearchCategoryBySummedQuantityPriceTiers(orderItem.Category);
            orderItem.CategorySummedQuantityParcelSizeTiers =
                ProductHelper.SearchCategoryBySummedQuantityParcelSizeTiers(orderItem.Category);

            // The combined channel-and-platform check runs first. The separate checks then record
            // which of the two failed, and a line can be flagged for both.
            if (orderItem.CachedProduct != null && !orderItem.CachedProduct.Availability.IsAvailable(
                    SessionService.SalesChannel.Uid,
                    AppEnvironment.GetPtPlatform()))
            {
                if (!orderItem.CachedProduct.Availability.IsAvailable(SessionService.SalesChannel.Uid))
                {
                    orderItem.PositionUnavailableByChannel = true;
                }

                if (!orderItem.CachedProduct.Availability.IsAvailable(AppEnvironment.GetPtPlatform()))
                {
                    orderItem.PositionUnavailableByPlatform = true;
                }

                orderItem.PositionUnavailable = true;
            }

            #region prepare list of print pictures

            // Images come from page files when the product has pages, otherwise from prints.
            // Resources the order cannot resolve are skipped.
            if (orderProduct.Pages.Count > 0)
            {
                foreach (var page in orderProduct.Pages)
                {
                    foreach (var file in page.Files)
                    {
                        var orderResource = file.GetOrderResource(SessionService.Order);
                        if (orderResource != null)
                        {
                            orderItem.ImagesResources.Add(orderResource);
                        }
                    }
                }
            }
            else
            {
                foreach (var print in orderProduct.Prints)
                {
                    var orderResource = print.GetOrderResource(SessionService.Order);
                    if (orderResource != null)
                    {
                        orderItem.ImagesResources.Add(orderResource);
                    }
                }
            }

            #endregion

            Items.Add(orderItem);
        }

        await RefreshValues();
        IsItemsRefreshing = false;
    }


    /// <summary>
    /// Decides whether a delivery fits the basket. Electronic delivery is allowed only when every
    /// line is electronic, and any other method is refused when every line is electronic. Terminal
    /// lines and instant printing follow the same rule. In-store pickup needs only the order value
    /// in range. Other methods also need the required parcel size to be enabled, unless none is
    /// required.
    /// </summary>
    public static bool IsDeliveryMethodAvailable(List<OrderItem> basket, ParcelSizeCodes? requiredParcelSize,
        decimal orderValue, Delivery delivery)
    {
        #region is electonic delivery 

        if (delivery.DeliveryMethod == DeliveryMethod.ElectronicDelivery)
        {
            // All is true on an empty basket, so an empty basket allows only electronic delivery.
            if (basket.All(p => p.OrderProduct.Delivery == ProductDelivery.Electronic))
            {
                return true;
            }

            return false;
        }
        else
        {
            if (basket.All(p => p.OrderProduct.Delivery == ProductDelivery.Electronic))
            {
                return false;
            }
        }

        #endregion

        #region is instant print order and normal delivery has been chosen 

        if (delivery.DeliveryMethod == DeliveryMethod.InstantPrinting)
        {
            if (basket.All(p => p.OrderProduct.Delivery == ProductDelivery.Terminal))
            {
                return true;
            }

            return false;
        }
        else
        {
            if (basket.All(p => p.OrderProduct.Delivery == ProductDelivery.Terminal))
            {
                return false;
            }
        }

        #endregion

        // A null MaxOrderValue means no upper limit. For example, with a minimum of 20 and no
        // maximum, any value from 20 up is accepted.
        if (delivery.DeliveryMethod == DeliveryMethod.InStorePickup && orderValue >= delivery.MinOrderValue &&
            orderValue <= delivery.MaxOrderValue.GetValueOrDefault(decimal.MaxValue))
        {
            return true;
        }

        // When the parcel size passes, the value range check is the same as for pickup. A value
        // below the minimum falls through to false.
        if (requiredParcelSize == null || delivery.EnabledParcelSizes.Contains(requiredParcelSize.Value))
        {
            if (orderValue >= delivery.MinOrderValue)
            {
                return orderValue <= delivery.MaxOrderValue.GetValueOrDefault(decimal.MaxValue);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null when the delivery is available, otherwise the reasons as localized strings with
    /// duplicates removed. The list can be empty when the refusal comes from the electronic or
    /// instant-print rules.
    /// </summary>
    public static List<string> GetUnavailabilityMessage(LngService Lng, List<OrderItem> items,
        ParcelSizeCodes? requiredParcelSize, decimal orderValue, string orderCurrencySymbol, Delivery delivery)
    {
        if (IsDeliveryMethodAvailable(items, requiredParcelSize, orderValue, delivery))
        {
            return null;
        }

        var preparedList = new List<string>();
        if (orderValue < delivery.MinOrderValue)
        {
            preparedList.Add(Lng.MainApp.BasketPage.UnavailableDue_MinOrderValue.Replace("{MinVal}",
                delivery.MinOrderValue.ToCurrency(orderCurrencySymbol)));
        }

        if (delivery.MaxOrderValue != null && orderValue > delivery.MaxOrderValue)
        {
            preparedList.Add(Lng.MainApp.BasketPage.UnavailableDue_MaxOrderValue.Replace("{MaxVal}",
                delivery.MaxOrderValue.Value.ToCurrency(orderCurrencySymbol)));
        }

        // If any line could fit this delivery in some size, the lines whose current size is the
        // required one, or larger than the delivery's maximum, are explained one by one. Otherwise
        // a single "does not match at all" message is returned.
        if (requiredParcelSize != null && !delivery.EnabledParcelSizes.Contains(requiredParcelSize.Value))
        {
            if (items.Any(p => p.OrderProduct.Delivery == ProductDelivery.Thickness ||
                               (p.OrderProduct.Delivery == ProductDelivery.ParcelSize &&
                                ((p.OrderProduct.CurrentParcelSize != null && delivery.EnabledParcelSizes.Contains(p.OrderProduct
                                     .CurrentParcelSize.Value)) || (p.OrderProduct.MinParcelSize != null && delivery.EnabledParcelSizes.Contains(p
                                     .OrderProduct.MinParcelSize.Value)))
                               )))
            {
                foreach (var item in items)
                {
                    // A line whose smallest size is not enabled gets a product-size message.
                    // Otherwise its quantity pushed it up a size: per product or per category
                    // group, depending on how the quantity was summed.
                    if (item.OrderProduct.Delivery == ProductDelivery.ParcelSize &&
                        (item.OrderProduct.CurrentParcelSize == requiredParcelSize ||
                         item.OrderProduct.CurrentParcelSize > delivery.MaxParcelSize.GetValueOrDefault()))
                    {
                        if (!delivery.EnabledParcelSizes.Contains(item.OrderProduct.MinParcelSize.Value))
                        {
                            preparedList.Add(string.Format(Lng.MainApp.BasketPage.UnavailableDue_ProductSize,
                                item.OrderProduct.ProductName));
                        }
                        else if (item.OrderProduct.CurrentParcelSizeRoot == ParcelSizeRoot.IndividualQuantity)
                        {
                            preparedList.Add(string.Format(Lng.MainApp.BasketPage.UnavailableDue_ProductQuantity,
                                item.OrderProduct.ProductName));
                        }
                        else
                        {
                            preparedList.Add(string.Format(Lng.MainApp.BasketPage.UnavailableDue_CategoryQuantity,
                                item.OrderProduct.CurrentParcelSizeGroupName));
                        }
                    }
                }
            }
            else
            {
                preparedList.Add(Lng.MainApp.BasketPage.UnavailableDue_NotMatchAtAll);
            }
        }

        // Distinct collapses repeated messages. For example, two lines in the same quantity group
        // yield one category message.
        return preparedList.Distinct().ToList();
    }

    /// <summary>
    /// Stores the user's choice and recomputes, which also re-applies delivery and charges.
    /// </summary>
    protected async Task OnSelectProvider(PaymentProviderDisplay paymentProvider)
    {
        CurrentPaymentProvider = paymentProvider;
        await RefreshValues();
    }

    /// <summary>
    /// Also stores the Uid on the order, so the remembered Uid is preferred if the selection is
    /// later dropped and re-picked in RefreshPricesAndDelivery.
    /// </summary>
    protected async Task SetDeliveryMethod(Delivery delivery)
    {
        CurrentDelivery = delivery;
        SessionService.Order.DeliveryMethodUid = delivery.Uid;
        await RefreshValues();
    }

    #endregion private method

    #region public classes


    /// <summary>
    /// One step of the order progress bar. Index is 1-based and is set only by Create and
    /// RefreshIndexes, so steps built elsewhere keep Index 0.
    /// </summary>
    public class OrderProgressStep
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public Type PageType { get; set; }
        public int Index { get; private set; }

        /// <summary>
        /// True for the current step and every step at or before it, which lets the bar fill up to
        /// the current page. False if the current page is not in the list.
        /// </summary>
        public bool PtHrIsFill(List<OrderProgressStep> items, Type currentPageType)
        {
            if (currentPageType == PageType)
            {
                return true;
            }

            var current = items.FirstOrDefault(x => x.PageType == currentPageType);
            return current != null && current.Index >= Index;
        }

        /// <summary>
        /// Only steps strictly before the current page can be navigated to. The current step and
        /// later ones cannot.
        /// </summary>
        public bool CanRedirect(List<OrderProgressStep> items, Type currentPageType)
        {
            if (currentPageType == PageType)
            {
                return false;
            }

            var current = items.FirstOrDefault(x => x.PageType == currentPageType);
            return current != null && current.Index > Index;
        }

        /// <summary>
        /// Integer percentage of the current index over the step count, truncated. With four steps,
        /// step 2 gives 50 and the last step 100. An unknown page gives 0.
        /// </summary>
        public static int GetCurrentProgressPercentage(List<OrderProgressStep> items, Type currentPageType)
        {
            var current = items.FirstOrDefault(x => x.PageType == currentPageType);
            if (current != null)
            {
                return (int)((double)current.Index / items.Count * 100);
            }

            return 0;
        }

        public static string GetCurrentName(List<OrderProgressStep> items, Type currentPageType)
        {
            var current = items.FirstOrDefault(x => x.PageType == currentPageType);
            if (current != null)
            {
                return current.Name;
            }

            return "-";
        }

        public static int GetCurrentIndex(List<OrderProgressStep> items, Type currentPageType)
        {
            var current = items.FirstOrDefault(x => x.PageType == currentPageType);
            if (current != null)
            {
                return current.Index;
            }

            return -1;
        }

        /// <summary>
        /// Builds the steps in order: basket, delivery and payment, then, outside re-checkout, an
        /// optional account-choice step and an optional address step, and finally checkout.
        /// </summary>
        public static List<OrderProgressStep> Create(SessionService sessionService, LngService lng)
        {
            var items = new List<OrderProgressStep>();
            items.Add(
                new OrderProgressStep
                {
                    Name = lng.MainApp.BasketPage.Title,
                    Url = sessionService.ReferenceBasePage.GetUrlToBasket(),
                    PageType = typeof(BasketPage)
                });

            items.Add(
                new OrderProgressStep
                {
                    Name = lng.MainApp.DeliveryAndPaymentPage.Title,
                    Url = sessionService.ReferenceBasePage.GetUrlOrderStepDeliveryAndPayment(),
                    PageType = typeof(DeliveryAndPaymentPage)
                });

            if (sessionService.OrderMode != OrderMode.ReCheckout)
            {
                // IsMobileDevice must be exactly false here; a null value does not add the
                // account-choice step.
                if (AppEnvironment.IsMobileDevice == false && !AppEnvironment.IsMobileMaui() &&
                    sessionService.User.IsNotRegisteredUser)
                {
                    items.Add(
                        new OrderProgressStep
                        {
                            Name = lng.MainApp.UserAccountChoicePage.Title,
                            Url = sessionService.ReferenceBasePage.GetUrlOrderStepUserAccountChoice(),
                            PageType = typeof(UserAccountChoicePage)
                        });
                }

                // The address step appears when the user has no addresses, is not registered, or
                // lacks a valid default contact address for the order's delivery method.
                if (sessionService.User.Addresses.Count == 0 ||
                    sessionService.User.IsNotRegisteredUser ||
                    !sessionService.User.IsValidDefaultContactAddress(sessionService.Order.DeliveryMethod))
                {
                    items.Add(
                        new OrderProgressStep
                        {
                            Name = lng.MainApp.AddressDataPage.Title,
                            Url = sessionService.ReferenceBasePage.GetUrlOrderStepAddressData(),
                            PageType = typeof(AddressDataPage)
                        });
                }
            }

            items.Add(
                new OrderProgressStep
                {
                    Name = lng.MainApp.PageCheckout.Title,
                    Url = sessionService.ReferenceBasePage.GetUrlOrderStepToCheckout(),
                    PageType = typeof(CheckoutPage2)
                });

            // Numbers the steps 1, 2, 3 and so on in list order.
            foreach (var step in items)
            {
                step.Index = items.IndexOf(step) + 1;
            }

            return items;
        }

        public static void RefreshIndexes(List<OrderProgressStep> orderProgressSteps)
        {
            foreach (var step in orderProgressSteps)
            {
                step.Index = orderProgressSteps.IndexOf(step) + 1;
            }
        }

        /// <summary>
        /// Removes the first step of the given page type if present, then renumbers the remaining
        /// steps in either case.
        /// </summary>
        public static void RemoveStep(List<OrderProgressStep> orderProgressSteps, Type pageType)
        {
            var current = orderProgressSteps.FirstOrDefault(x => x.PageType == pageType);
            if (current != null)
            {
                orderProgressSteps.Remove(current);
            }

            RefreshIndexes(orderProgressSteps);
        }
    }

    /// <summary>
    /// View model for one basket line, pairing the order product with its cached catalogue product,
    /// versioned product, category links and availability flags.
    /// </summary>
    public class OrderItem
    {
        public MpkProduct Product { get; set; }
        public Category Category { get; set; }
        public Category CategorySummedQuantityPriceTiers { get; set; }
        public Category CategorySummedQuantityParcelSizeTiers { get; set; }
        public OrderProduct OrderProduct { get; set; }
        public Product CachedProduct { get; set; }

        public bool PositionUnavailable { get; set; }
        public bool PositionUnavailableByPlatform { get; set; }
        public bool PositionUnavailableByChannel { get; set; }
        public bool PositionUnavailableInternalE { get; set; }
        public bool OptionUnavailable { get; set; }

        public bool ShowDeleteConfirm { get; set; }
        /// <summary>
        /// Any single flag makes the line unavailable. OptionUnavailable is not part of this check.
        /// </summary>
        public bool IsUnavailable => PositionUnavailable || PositionUnavailableByChannel || PositionUnavailableByPlatform || PositionUnavailableInternalE;

        public List<OrderResource> ImagesResources { get; set; } = new List<OrderResource>();
    }

    public class GroupedOrderItems
    {
        public Category Category { get; set; }
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();
    }

    /// <summary>
    /// Coupon entry state for the page, with one flag per reason a coupon was refused.
    /// </summary>
    public class CouponItem
    {
        public string DiscountCouponCode { get; set; }

        /// <summary>
        /// Blokuje możliwość wprowadzenia kuponu, gdy zostanie zaaplikowany
        /// </summary>
        public bool DiscountCouponDisable { get; set; }

        public MpkCoupon LastLoadedCoupon { get; set; }
        public bool IsCouponRefresh { get; set; }


        #region messages info for a coupon

        /// <summary>
        /// Kupon nie istnieje
        /// </summary>
        public bool ShowNoCouponInfo { get; set; }

        /// <summary>
        /// Przy aplikowaniu kuponu nie naliczyły się żadne rabaty dla aktualnie istniejących pozycji w koszyku
        /// </summary>
        public bool ShowNoCouponDiscountInfo { get; set; }

        /// <summary>
        /// Kupon o danej nazwie istnieje, ale termin jego użycia już upłynął
        /// </summary>
        public bool ShowCouponExpiredInfo { get; set; }

        /// <summary>
        /// W lokalizacji, z której składane jest zamówienie, nie można użyć danego kuponu rbatowego
        /// </summary>
        public bool ShowNoCouponForThisLocation { get; set; }

        /// <summary>
        /// W danym koszyku nie osiągnięta została minimalna wartość zakupu, wymagana dla danego kuponu rabatowego
        /// </summary>
        public bool ShowNoMinimumValueForCoupon { get; set; }

        public bool ShowNoCouponOnlyOneTime { get; set; }
        public bool ShowNoCouponOnlyFirstOrder { get; set; }
        public bool ShowNoCouponOnlyForRegisteredUser { get; set; }
        public bool ShowNoCouponOnlyForRegisteredAndMobileUser { get; set; }

        #endregion messages info for a coupon

        /// <summary>
        /// Checks the coupon in a fixed order: existence, edition, target group, channel and
        /// platform, state, minimum value, one-time use, first order. The first failure sets its
        /// flag and returns. Flags are not cleared here apart from the expiry flag on success, so
        /// ResetCouponValidation is needed to start a fresh check. DiscountCouponDisable is set
        /// even when the coupon is refused.
        /// </summary>
        public void ApplyCoupon(SessionService sessionService, MpkCoupon coupon)
        {
            LastLoadedCoupon = coupon;
            DiscountCouponDisable = true;
            if (coupon == null)
            {
                // szukanie kuponu poprzednio wpisanego i nieznalezionego oraz usunięcie go
                if (sessionService.User.ShopsData.TryGetValue(sessionService.Shop.ShopNumber, out var shopData))
                {
                    // The entered code is cleared only if it matches the code remembered for this
                    // shop.
                    if (shopData.CouponSticky == DiscountCouponCode)
                    {
                        DiscountCouponCode = string.Empty;
                    }
                }

                ShowNoCouponInfo = true;
                return;
            }

            // Any coupon type other than Standard requires the Pro edition. Otherwise it is
            // reported as not found.
            if (coupon.CouponType != MpkCoupon.CouponTypes.Standard &&
                sessionService.Subscription.Edition != MpkEdition.Pro)
            {
                // brak profesjonalnej wersji
                ShowNoCouponInfo = true;
                return;
            }

            if (coupon.TargetGroup == MpkCoupon.TargetGroups.RegisteredUsers &&
                sessionService.User.IsNotRegisteredUser)
            {
                ShowNoCouponOnlyForRegisteredUser = true;
                return;
            }

            if (coupon.TargetGroup == MpkCoupon.TargetGroups.RegisteredAndNativeUsers &&
                sessionService.User.IsTempUser)
            {
                ShowNoCouponOnlyForRegisteredAndMobileUser = true;
                return;
            }

            if (!coupon.Availability.IsAvailable(
                    sessionService.SalesChannel.Uid,
                    AppEnvironment.GetPtPlatform()))
            {
                ShowNoCouponForThisLocation = true;
                return;
            }

            if (coupon.CouponState != MpkCoupon.States.Active)
            {
                ShowCouponExpiredInfo = true;
                return;
            }

            // A null order makes this comparison false, so the minimum check passes.
            if (coupon.MinimumOrderValue > sessionService.Order?.ProductsValue)
            {
                ShowNoMinimumValueForCoupon = true;
                return;
            }

            if (coupon.CouponType == MpkCoupon.CouponTypes.OneTimeUser)
            {
                // The shop data comes from the coupon's shop number rather than the current shop.
                // Missing shop data counts as never used.
                if (sessionService.User.GetShopData(coupon.ShopNumber)?.IsCouponAnyUsed(coupon.Code) ?? false)
                {
                    ShowNoCouponOnlyOneTime = true;
                    return;
                }
            }

            if (coupon.CouponType == MpkCoupon.CouponTypes.FirstOrder)
            {
                if (sessionService.User.GetShopData(coupon.ShopNumber)?.CounterOrders > 0)
                {
                    ShowNoCouponOnlyFirstOrder = true;
                    return;
                }
            }


            // elementy i wartość przypisna do kuponu
            sessionService.Order.DiscountCouponCode = coupon.Code.ToUpper();
            sessionService.Order.Coupon = coupon;

            // ustawia rabat aktualnego zamówienia
            decimal discountSum = 0.0M;

            // zbiera elementy, które mają być objęte dyskontem, wylicza ich rabat i ustawia im informację o tym
            ShowNoCouponDiscountInfo = true;
            ShowCouponExpiredInfo = false;

            // A null product list on the coupon applies it to every product.
            // ShowNoCouponDiscountInfo stays true only if no product matched.
            foreach (var orderProduct in sessionService.Order.Products)
            {
                if (coupon.Products == null || coupon.Products.Contains(orderProduct.ProductId))
                {
                    if (coupon.DiscountType == MpkCoupon.DiscountTypes.Percentage)
                    {
                        // A percentage adds percent/100 of each matching product's Value. For
                        // example, 10% on 20.00 and 30.00 gives 5.00. A null percent contributes
                        // 0.
                        discountSum += (coupon.DiscountPercent / 100).GetValueOrDefault() *
                                       orderProduct.Value;
                    } //Discount Value
                    else
                    {
                        // A fixed discount is assigned rather than added, so it counts once
                        // however many products match.
                        discountSum = coupon.DiscountValue.GetValueOrDefault();
                    }

                    orderProduct.CouponApplied = true;
                    ShowNoCouponDiscountInfo = false;
                }
                else
                {
                    orderProduct.CouponApplied = false;
                }
            }

            // ustawria wynik w zamówieniu
            sessionService.Order.DiscountValue = Math.Round(discountSum, 2);
            // kończy operację naliczenia
            sessionService.Order.UpdateStatsAndTotals();
        }

        /// <summary>
        /// Valid when no refusal flag is set. A freshly created CouponItem therefore counts as
        /// valid before any coupon is applied.
        /// </summary>
        public bool IsCouponValid()
        {
            if (ShowNoCouponDiscountInfo
                || ShowCouponExpiredInfo
                || ShowNoCouponForThisLocation
                || ShowNoMinimumValueForCoupon
                || ShowNoCouponInfo
                || ShowNoCouponOnlyOneTime
                || ShowNoCouponOnlyFirstOrder
                || ShowNoCouponOnlyForRegisteredUser
                || ShowNoCouponOnlyForRegisteredAndMobileUser)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears every refusal flag and removes the coupon and discount from the order and its
        /// products. DiscountCouponDisable and DiscountCouponCode are left unchanged.
        /// </summary>
        public void ResetCouponValidation(SessionService sessionService)
        {
            ShowNoCouponDiscountInfo = false;
            ShowCouponExpiredInfo = false;
            ShowNoCouponForThisLocation = false;
            ShowNoMinimumValueForCoupon = false;
            ShowNoCouponInfo = false;
            ShowNoCouponOnlyOneTime = false;
            ShowNoCouponOnlyFirstOrder = false;
            ShowNoCouponOnlyForRegisteredUser = false;
            ShowNoCouponOnlyForRegisteredAndMobileUser = false;
            sessionService.Order.DiscountCouponCode = string.Empty;
            sessionService.Order.Coupon = null;
            sessionService.Order.DiscountValue = 0.0M;
            sessionService.Order.UpdateStatsAndTotals();
            foreach (var orderProduct in sessionService.Order.Products)
            {
                orderProduct.CouponApplied = false;
            }
        }
    }

    #endregion public classes
}

/*
 * Provides the checkout login step, where the user either signs in or continues without an
 * account. On each parameter set it uses the URL suffix to reset the sign-in modal or open a
 * consent modal. Registered users are sent straight to the basket if the order has items, or home
 * otherwise. After a successful sign-in, OnSuccessLogin removes this step from the progress list
 * and picks the next page: address entry, or CheckoutPage2 if the user has saved addresses. If the
 * session's order is still the same one, it first reconciles the order's discount coupon with the
 * user's sticky coupon for the shop, and may go to the basket instead. If the order changed, it
 * goes back.
 */
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Pages.Users.Components;
using LorlaRa.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using MelnoLia.BlazorComponents.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using static LorlaRa.Client.Components.MpkSpinner;
using static LorlaRa.Client.Pages.Main.Components.OrderProgressPresenter;
using static MelnoLia.CosmosDb.Model.Mpk.MpkCoupon;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Main
{
    /// <summary>
    /// The sub-path routes all render this page. Their last segment drives the modal handling in
    /// PtOnParametersSetAsync. Only the plain login route exists without the config prefix.
    /// </summary>
    [Route("/{ConfigParameter}/checkout/login")]
    [Route("/{ConfigParameter}/checkout/login/pass-forgot")]
    [Route("/{ConfigParameter}/checkout/login/pass-error")]
    [Route("/{ConfigParameter}/checkout/login/pass-success")]
    [Route("/{ConfigParameter}/checkout/login/tc")]
    [Route("/{ConfigParameter}/checkout/login/pp")]
    [Route("/checkout/login")]
    public class UserAccountChoicePage : OrderProcessBasePage
    {

        /// <summary>
        /// Captured before any sign-in, so OnSuccessLogin can tell whether the session's order
        /// survived the login.
        /// </summary>
        private Guid? CacheOrderUid { get; set; }

        /// <summary>
        /// Set by the reference capture during rendering, so it is null until the first full
        /// render. Any modal action requested before then is skipped.
        /// </summary>
        protected UserSignInSectionLogin? userSignInSectionLogin { get; set; } = null!;

        protected override Task OnInitializedAsync()
        {
            CacheOrderUid = SessionService.Order?.Uid;
            return base.OnInitializedAsync();
        }

        /// <summary>
        /// Suffix checks run on the whole URI. For example, ".../checkout/login/pp" opens the "pp"
        /// consent modal. The pass-forgot, pass-error and pass-success paths match no branch and
        /// leave the modal as it is. A URI with a query string ends with neither suffix.
        /// </summary>
        protected override async Task PtOnParametersSetAsync()
        {
            await base.PtOnParametersSetAsync();

            if (NavigationService.Uri.EndsWith("login") && userSignInSectionLogin != null)
            {
                userSignInSectionLogin.ResetModal();
            }
            else if (NavigationService.Uri.EndsWith("pp") && userSignInSectionLogin != null)
            {
                userSignInSectionLogin.ShowConsentModal("pp");
            }
            else if(NavigationService.Uri.EndsWith("tc") && userSignInSectionLogin != null)
            {
                userSignInSectionLogin.ShowConsentModal("tc");
            }


            // The comparison is exact, so a page type derived from this one never takes the
            // auto-skip below.
            if (RouteData.PageType == typeof(UserAccountChoicePage))
            {
                // True only when a user exists and is registered. A null user gives a null bool?,
                // which is not equal to false, so that user sees the page like an unregistered
                // one.
                if (SessionService.User?.IsNotRegisteredUser == false)
                {
                    if (SessionService.Order != null && SessionService.Order.ItemsCount > 0)
                    {
                        // The progress steps are rebuilt from the session before leaving, so the
                        // basket shows steps that match a signed-in user.
                        OrderProgressSteps.Clear();
                        OrderProgressSteps.AddRange(OrderProgressStep.Create(SessionService, Lng));

                        await RedirectToBasket("UserAccountChoicePage.PtOnParametersSetAsync_1");
                    }
                    else
                        await RedirectToHomePage("UserAccountChoicePage.PtOnParametersSetAsync_2");

                    // Returns without setting IsInitialized, so the page keeps showing its spinner
                    // while the redirect happens.
                    return;
                }
            }

            IsInitialized = true;

        }

        private async Task OnSuccessLogin()
        {

            // The login step is always dropped. The address step is dropped as well when the user
            // already has at least one address.
            OrderProgressStep.RemoveStep(OrderProgressSteps, typeof(UserAccountChoicePage));

            var nextStepType = typeof(AddressDataPage);

            if (SessionService.User != null && SessionService.User.Addresses.Count > 0)
            {
                OrderProgressStep.RemoveStep(OrderProgressSteps, typeof(AddressDataPage));
                nextStepType = typeof(CheckoutPage2);
            }

            // Verifico che dopo il login la sessione sia rimasta uguale ovvero che sia stata ripristinata

            if (CacheOrderUid == SessionService.Order?.Uid)
            {


                // This coupon reconciliation requires a user, an order, and a routed page other
                // than BasketPage. Otherwise the user goes straight on to the next step.
                if (SessionService.User != null && SessionService.Order != null && this.RouteData.PageType != typeof(BasketPage))
                {

                    var currentShopData = SessionService.User.GetShopData(SessionService.Order.ShopNumber);

                    // A shop the user has no data for skips all coupon logic.
                    if (currentShopData != null)
                    {

                        if (!string.IsNullOrEmpty(SessionService.Order?.DiscountCouponCode))
                        {

                            // Only a sticky coupon that differs from the order's current code
                            // competes with it. A matching or empty sticky skips to the
                            // used-coupon check.
                            if (!string.IsNullOrEmpty(currentShopData.CouponSticky) && currentShopData.CouponSticky != SessionService.Order.DiscountCouponCode)
                            {

                                var couponSticky = await CouponApiService.GetCouponAsync(SessionService.Order.ShopNumber, currentShopData.CouponSticky, SessionService.Subscription.Edition);

                                if (couponSticky != null && couponSticky.IsAvailable(SessionService.Subscription, SessionService.Order.SalesChannel.SalesChannelId, AppEnvironment.GetPtPlatform()))
                                {
                                    var couponCurrent = await CouponApiService.GetCouponAsync(SessionService.Order.ShopNumber, SessionService.Order.DiscountCouponCode, SessionService.Subscription.Edition);

                                    if (couponCurrent != null)
                                    {
                                        
                                        // Snapshot of the current discount before the sticky
                                        // coupon is tried on the order. For example, if the
                                        // current discount is 5 and the sticky coupon gives 8, the
                                        // sticky code is kept and the user goes to the basket. If
                                        // it gives 5 or less, the current coupon is applied again.
                                        var discountValue = SessionService.Order.DiscountValue;

                                        CouponInfo.ApplyCoupon(SessionService, couponSticky);

                                        if (discountValue < SessionService.Order.DiscountValue)
                                        {
                                            SessionService.Order.DiscountCouponCode = currentShopData.CouponSticky;
                                            IsRedirecting = true;
                                            await RedirectToBasket("UserAccountChoicePage.OnSuccessLogin_A");
                                            return;
                                        }
                                        else
                                        {
                                            // ApplyCoupon already changed the order to the sticky
                                            // coupon, so the current coupon must be re-applied to
                                            // restore the original discount.
                                            CouponInfo.ApplyCoupon(SessionService, couponCurrent);
                                        }

                                    }
                                    else
                                    {
                                        // The current code could not be fetched, so the order
                                        // takes the sticky code. Only the code is set here;
                                        // ApplyCoupon is not called.
                                        SessionService.Order.DiscountCouponCode = currentShopData.CouponSticky;
                                        IsRedirecting = true;
                                        await RedirectToBasket("UserAccountChoicePage.OnSuccessLogin_C");
                                        return;
                                    }

                                }

                            }

                            // Reached when the sticky coupon did not win, was unavailable, or was
                            // not needed. A gift code or store voucher that IsCouponAnyUsed
                            // reports and that is still available sends the user to the basket.
                            // Any other coupon continues to the next step.
                            if (currentShopData.IsCouponAnyUsed(SessionService.Order.DiscountCouponCode))
                            {

                                var couponCurrent = await CouponApiService.GetCouponAsync(SessionService.Order.ShopNumber, SessionService.Order.DiscountCouponCode, SessionService.Subscription.Edition);

                                if (couponCurrent != null && couponCurrent.IsAvailable(SessionService.Subscription, SessionService.Order.SalesChannel.SalesChannelId, AppEnvironment.GetPtPlatform()) &&  ( couponCurrent.CouponType == CouponTypes.CouponGiftCode || couponCurrent.CouponType == CouponTypes.CouponStoreVoucher))
                                {
                                    IsRedirecting = true;
                                    await RedirectToBasket("UserAccountChoicePage.OnSuccessLogin_B");
                                    return;
                                }
                            }

                        }
                        else if (!string.IsNullOrEmpty(currentShopData.CouponSticky))
                        {

                            // The order has no coupon but the user has a sticky one. If it is
                            // available in this subscription, sales channel and platform, its code
                            // is set on the order and the user goes to the basket.
                            var couponSticky = await CouponApiService.GetCouponAsync(SessionService.Order.ShopNumber, currentShopData.CouponSticky, SessionService.Subscription.Edition);


                            if (couponSticky != null && couponSticky.IsAvailable(SessionService.Subscription, SessionService.Order.SalesChannel.SalesChannelId, AppEnvironment.GetPtPlatform()))
                            {
                                SessionService.Order.DiscountCouponCode = currentShopData.CouponSticky;
                                IsRedirecting = true;
                                await RedirectToBasket("UserAccountChoicePage.OnSuccessLogin_C");
                                return;
                            }


                        }


                    }

                }

                // The default path when no coupon rule redirected: continue to the address page or
                // to CheckoutPage2, as chosen above.
                await OnGoNext("UserAccountChoicePage.OnSuccessLogin_1", nextStepType);

            }
            else
            {
                // The session's order changed during login, so the page leaves instead of
                // continuing the checkout with a different order.
                await GoBack();
            }

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning early keeps the layout out of the render until PtOnParametersSetAsync
            // finishes. A registered user being redirected never gets past this spinner.
            if (!IsInitialized)
            {
                builder.OpenComponent<MpkSpinner>(0);
                builder.AddComponentParameter(1, "Mode", Modes.Center);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column ptg-customizable-layout ptl-page-delivery-and-payment");

            // Top bar with order progress and close icon
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "ptg-top ptl-top");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", " container-md");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-10 col-md-12");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "ptl-top-content");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex flex-row align-items-center justify-content-between  ");
            builder.AddAttribute(16, "style", "position: relative; overflow: hidden;");
            builder.OpenComponent<OrderProgressPresenter>(17);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The close icon and the footer back button both call GoBack, the same as the sign-in
            // section's OnGoBack.
            builder.OpenComponent<PtIcon>(18);
            builder.AddComponentParameter(19, "Src", PtMaterialIcons.Close);
            builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, () => GoBack()));
            builder.AddComponentParameter(21, "Class", "ptg-top-icon-close ptl-top-icon-close");
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Sign-in and guest sections
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "ptg-page-container ptg-content ptl-content");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", " container");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-12 col-lg-5 offset-lg-1");
            builder.OpenComponent<UserSignInSectionLogin>(30);
            builder.AddComponentParameter(31, "OnGoBack", EventCallback.Factory.Create(this, () => GoBack()));
            // With this set to false, a successful sign-in is handled by OnSuccessLogin through
            // OnSuccessMpkLogin.
            builder.AddComponentParameter(32, "UseBackNavigateToOnSuccessMpkLogin", false);
            builder.AddComponentParameter(33, "OnSuccessMpkLogin", EventCallback.Factory.Create(this, OnSuccessLogin));
            // The null-conditional chain passes null if there is no session or no reference base
            // page.
            builder.AddComponentParameter(34, "SuccessRedirectUrl", SessionService?.ReferenceBasePage?.GetUrlToBasket("/sign-success"));
            // This is what fills userSignInSectionLogin, which PtOnParametersSetAsync uses to
            // drive the modals.
            builder.AddComponentReferenceCapture(35, value => userSignInSectionLogin = (UserSignInSectionLogin)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "col-12 col-lg-5 offset-lg-1");
            builder.OpenComponent<UserSignInSectionCustomer>(38);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Footer with back and continue-without-account buttons
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "ptg-footer");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "container-fluid container-md");
            builder.AddAttribute(43, "style");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "row");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "col-12");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "d-flex align-items-center flex-wrap justify-content-between justify-content-md-center flex-md-nowrap flex-row ptl-content");

            builder.OpenComponent<MpkButtonSimple>(50);
            builder.AddComponentParameter(51, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5 my-1");
            builder.AddComponentParameter(52, "Text", Lng.MainApp.AddressDataPage.Button_Back);
            builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, () => GoBack()));
            builder.AddComponentParameter(54, "IconPt", (PtMaterialIcons?)PtMaterialIcons.ChevronLeft);
            builder.AddComponentParameter(55, "UseDefaultStyle", false);
            builder.AddComponentParameter(56, "IsLinkButton", true);
            builder.CloseComponent();

            builder.OpenComponent<MpkButton>(57);
            builder.AddComponentParameter(58, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5 my-1");
            builder.AddComponentParameter(59, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
            builder.AddComponentParameter(60, "Text", Lng.MainApp.UserAccountChoicePage.Button_ContinueWithoutAccount);
            // Continuing without an account calls OnGoNext with a null step type and false, unlike
            // the sign-in path, which passes an explicit next page.
            builder.AddComponentParameter(61, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnGoNext("UserAccountChoicePage.razor_1", null, false)));
            builder.AddComponentParameter(62, "IconPt", (PtMaterialIcons?)PtMaterialIcons.ChevronRight);
            builder.AddComponentParameter(63, "IconLocation", MpkButtonIconAlign.Right);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Covers the page while OnSuccessLogin redirects to the basket, because IsRedirecting
            // is set just before each of those calls.
            if (IsRedirecting)
            {
                builder.OpenComponent<MpkSpinner>(64);
                builder.AddComponentParameter(65, "Mode", Modes.Center);
                builder.CloseComponent();
            }
        }


    }
}

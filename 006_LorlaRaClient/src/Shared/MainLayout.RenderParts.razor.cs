/*
 * Builds MainLayout's markup in code with a RenderTreeBuilder, starting from RenderLayoutContent.
 * It emits, in order, an optional promo strip, the header, a main element that wraps the routed
 * Body, a container of modals, and loading spinners. Most choices read shared state from
 * SessionService (shop, sales channel, order, user, current page) together with layout flags and
 * modal booleans kept on the partial class, so each re-render reflects their current values. Every
 * modal stays in the tree and is shown or hidden through an IsActive flag, which its
 * IsActiveChanged callback writes back. Small helpers emit repeated components at a caller-given
 * base sequence plus fixed offsets, so callers space their base numbers apart.
 */
using Radzen.Blazor;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Web;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.BlazorComponents.Extensions;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Users;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using NodaTime;
using Radzen;
using PtIcon = MelnoLia.BlazorComponents.Components.PtIcon;
using PtMaterialIcons = MelnoLia.BlazorComponents.Components.PtMaterialIcons;
using PtSubscriptionBase = MelnoLia.CosmosDb.Model.MelnoLia.PtSubscriptionBase;
using PtSubscriptionKind = MelnoLia.CosmosDb.Model.MelnoLia.PtSubscriptionKind;
using DocumentTypes = MelnoLia.CosmosDb.Model.MelnoLia.DocumentTypes;
using HomePage = LorlaRa.Client.Pages.Main.HomePage;
using ProductsPage = LorlaRa.Client.Pages.Products.ProductsPage;
using ProductDetailsPage = LorlaRa.Client.Pages.Products.ProductDetailsPage;
using DeveloperModal = LorlaRa.Client.Pages.Developer.DeveloperModal;
using ConsentComponent = LorlaRa.Client.Pages.Users.Components.ConsentComponent;

namespace LorlaRa.Client.Shared
{
    public partial class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Enum values used for the header and menu icons, each kept under one name so every call
        /// site refers to the constant rather than a cast.
        /// </summary>
        private const PtMaterialIcons PromoToggleIcon = (PtMaterialIcons)171;
        private const PtMaterialIcons GoBackIcon = (PtMaterialIcons)108;
        private const PtMaterialIcons ChangeShopIcon = (PtMaterialIcons)304;
        private const PtMaterialIcons AccountIcon = (PtMaterialIcons)0;
        private const PtMaterialIcons OrdersIcon = (PtMaterialIcons)24;
        private const PtMaterialIcons AddressesIcon = (PtMaterialIcons)124;
        private const PtMaterialIcons PreferencesIcon = (PtMaterialIcons)29;
        private const PtMaterialIcons ShareOrderIcon = (PtMaterialIcons)116;
        private const PtMaterialIcons SignOutIcon = (PtMaterialIcons)63;

        /// <summary>
        /// Subscription kinds compared with the session subscription in RenderShopLogoAndText to
        /// decide whether a demo or test badge is shown next to the shop name.
        /// </summary>
        private const PtSubscriptionKind DemoSubscriptionKind = (PtSubscriptionKind)2;
        private const PtSubscriptionKind TestSubscriptionKind = (PtSubscriptionKind)1;

        /// <summary>
        /// Document types passed to GetTexts from the consent links in RenderConsentForm, one for
        /// each consent that may need re-accepting.
        /// </summary>
        private const DocumentTypes PrivacyPolicyDocument = (DocumentTypes)0;
        private const DocumentTypes TermsAndConditionsDocument = (DocumentTypes)1;

        #region Rendering

        /// <summary>
        /// Entry point for the layout body; every other Render method here is reached from it,
        /// directly or through RenderModals and RenderHeader. The promo strip and header only
        /// render once a shop is in the session, so the layout can render before the session is
        /// loaded without dereferencing a null shop.
        /// </summary>
        private void RenderLayoutContent(RenderTreeBuilder builder)
        {
            // The promo strip is suppressed while the current page reports it is redirecting. When
            // no page has registered yet (ReferenceBasePage null), the strip is still allowed.
            if (DisplayTop && DisplayPromoHeader
                && (SessionService.ReferenceBasePage == null || !SessionService.ReferenceBasePage.IsRedirecting)
                && SessionService.Shop != null)
            {
                RenderPromoHeader(builder);
            }

            // The header needs a registered page that has finished its base initialization,
            // because RenderHeader and its helpers read Lng, SalesChannelFriendlyId and navigation
            // methods from that page.
            if (DisplayTop && SessionService.ReferenceBasePage != null && SessionService.ReferenceBasePage.IsBaseInitialized && SessionService.Shop != null)
            {
                RenderHeader(builder);
            }

            // The ptg-main-with-promo class follows DisplayPromoHeader alone, so it is added even
            // when the strip itself was suppressed by the redirect or missing-shop checks above.
            builder.OpenElement(224, "main");
            builder.AddAttribute(225, "class", "d-flex flex-column flex-fill ptg-main " + (DisplayPromoHeader ? "ptg-main-with-promo" : ""));
            builder.AddContent(227, Body);

            // The modal container sits inside main after Body, so every modal is mounted on every
            // page the layout hosts.
            builder.OpenElement(229, "div");
            builder.AddAttribute(230, "class", "ptl-layout-modals");
            RenderModals(builder);
            builder.CloseElement();

            // Two spinners with separate sequence numbers: one for the layout's own local refresh,
            // one for a background task reported by the current page. Both can appear together,
            // and both sit inside main because main is closed only afterwards.
            if (IsLocalRefresh)
            {
                builder.OpenComponent<MpkSpinner>(569);
                builder.AddComponentParameter(570, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }

            if (SessionService.ReferenceBasePage != null && SessionService.ReferenceBasePage.IsBackgroundTask)
            {
                builder.OpenComponent<MpkSpinner>(571);
                builder.AddComponentParameter(572, "Mode", MpkSpinner.Modes.Center);
                builder.CloseComponent();
            }

            // Closes the main element opened above, after the modals and spinners have been placed
            // inside it.
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the colored strip above the header from the shop's promo settings: background
        /// color, image, text size, color and content. Called only when SessionService.Shop is not
        /// null, so the shop is dereferenced here without further checks.
        /// </summary>
        private void RenderPromoHeader(RenderTreeBuilder builder)
        {
            var promoText = SessionService.Shop.PromoHeaderText;

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "d-flex flex-row align-items-center ptg-header-promo");
            // Colors are inserted into inline style strings as stored on the shop. For example, a
            // background of #ff0000 gives "background-color: #ff0000;".
            builder.AddAttribute(45, "style", $"background-color: {SessionService.Shop.PromoHeaderBackgroundColor};");

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "d-flex flex-row flex-fill align-items-center justify-content-center ptg-header-promo-content");
            builder.OpenComponent<ResourceImage>(50);
            builder.AddComponentParameter(51, "ClassDiv", "ptg-header-promo-ratio");
            builder.AddComponentParameter(52, "ResourceLink", SessionService.Shop.PromoHeaderImage);
            builder.CloseComponent();
            builder.OpenElement(54, "span");
            builder.AddAttribute(55, "class");
            builder.AddAttribute(56, "style", $"font-size: {promoText.Size}px; color: {promoText.Color};");
            // The promo text is passed through HtmlEncodeEx and then emitted as a MarkupString, so
            // Blazor inserts the result as raw markup instead of escaping it again.
            builder.AddContent(58, (MarkupString)promoText.Text.HtmlEncodeEx());
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "d-flex align-items-center justify-content-end ptg-header-promo-content-right");
            builder.OpenComponent<PtIcon>(63);
            builder.AddComponentParameter(64, "Src", PromoToggleIcon);
            // The icon only flips the session's promo-text visibility flag. Any part of the UI
            // that reads BindableShopPromoTextVisible reacts to the change; this strip itself is
            // always drawn when its conditions hold.
            builder.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create(this, () =>
            {
                SessionService.BindableShopPromoTextVisible = !SessionService.BindableShopPromoTextVisible;
            }));
            builder.AddComponentParameter(66, "Class", "ptg-header-promo-icon");
            // Uses !important so the icon takes the promo text color over the icon component's own
            // styling.
            builder.AddComponentParameter(67, "Style", $"color: {promoText.Color} !important;");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Builds the header bar: a left group with back icons and either the shop logo and name or
        /// a page title, and a right group with the basket and account buttons. homePage is
        /// non-null only on the exact home page route, and isProductsRoute covers the product list
        /// and product details pages.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            var homePage = GetCurrentHomePage();
            bool isProductsRoute = RouteData.PageType == typeof(ProductsPage) || RouteData.PageType == typeof(ProductDetailsPage);

            builder.OpenElement(68, "header");
            builder.AddAttribute(69, "class", "ptg-header");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "container-fluid container-md");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "row");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "col-12 ptl-col");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "d-flex align-items-center ptl-header-content");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "d-flex flex-row align-items-center justify-content-between w-100 h-100");

            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "d-flex flex-row align-items-center h-100");

            // In the MAUI app on a products route, a back icon is drawn. A handler supplied
            // through OnGoBack takes precedence; otherwise the click asks the current page for a
            // native back step.
            if (SessionService.IsMauiApp && isProductsRoute)
            {
                AddGoBackIcon(builder, 89, GoBackIcon,
                    OnGoBack ?? EventCallback.Factory.Create(this, () => SessionService.ReferenceBasePage.NativeBack("MainLayout.razor_9")));
            }

            // The second back icon is for the home page's location list in the MAUI app. Because
            // homePage is null on products routes, at most one of these two icons renders.
            if (SessionService.IsMauiApp && homePage?.CurrentModal == HomePage.ModalViews.LocationList)
            {
                AddGoBackIcon(builder, 93, GoBackIcon,
                    EventCallback.Factory.Create(this, () => SessionService.ReferenceBasePage.NativeBack("MainLayout.razor_5")));
            }

            // The web app, or any route outside the product pages, shows the shop logo and name.
            // The MAUI app on product pages shows a text title instead.
            if (!SessionService.IsMauiApp || !isProductsRoute)
            {
                RenderShopLogoAndText(builder, homePage);
            }
            else
            {
                // Title fallback chain: start from the localized products title, then use the
                // category title on the product list or the product's category title on the
                // details page, and return to the localized title if that value is null, empty or
                // whitespace. For example, a details page whose ProductCategoryTitle is "" shows
                // the generic products title.
                string title = SessionService.ReferenceBasePage.Lng.ShopApp.ProductsPage.Title;
                if (RouteData.PageType == typeof(ProductsPage))
                {
                    // The route type and the registered page are checked separately, so if the
                    // registered page is not yet the routed page type, the default title is kept.
                    if (SessionService.ReferenceBasePage is ProductsPage productsPage)
                    {
                        title = productsPage.CategoryTitle;
                    }
                }
                else if (RouteData.PageType == typeof(ProductDetailsPage))
                {
                    if (SessionService.ReferenceBasePage is ProductDetailsPage detailsPage)
                    {
                        title = detailsPage.ProductCategoryTitle;
                    }
                }

                if (string.IsNullOrWhiteSpace(title))
                {
                    title = SessionService.ReferenceBasePage.Lng.ShopApp.ProductsPage.Title;
                }

                builder.OpenElement(135, "span");
                builder.AddAttribute(136, "class", "ptl-text-shop-maui");
                builder.AddContent(138, title);
                builder.CloseElement();
            }

            // Closes the left group before opening the right-aligned group for the basket and
            // account buttons.
            builder.CloseElement();

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "d-flex flex-row align-items-center justify-content-end");
            RenderBasketButton(builder);
            // DisableAccountIcon hides both the sign-in button and the account menu, while the
            // basket button is unaffected.
            if (!DisableAccountIcon)
            {
                RenderAccountButtons(builder);
            }
            builder.CloseElement();

            // These six closes match, from the inside out, the header element and the five nested
            // divs opened at the top of this method.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the clickable logo-and-name block. A click anywhere in it goes to
        /// OnHeaderLogoClick, including clicks on the back or change-shop icons drawn inside it.
        /// With no shop in the session, only the empty wrapper div is emitted.
        /// </summary>
        private void RenderShopLogoAndText(RenderTreeBuilder builder, HomePage homePage)
        {
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "d-flex flex-row align-items-center h-100 ptl-logo-and-text");
            builder.AddAttribute(99, "style", "overflow: hidden;");
            builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnHeaderLogoClick));

            if (SessionService.Shop != null)
            {
                // On the home page outside the location list, the MAUI app shows a navigation icon
                // in place of the logo, while the web app shows the shop logo.
                if (homePage != null && homePage.CurrentModal != HomePage.ModalViews.LocationList)
                {
                    if (SessionService.IsMauiApp)
                    {
                        // EnableChangeShopAsBackAction turns the icon into the change-shop icon,
                        // which redirects to the MAUI shop selection page instead of stepping back
                        // natively.
                        if (SessionService.EnableChangeShopAsBackAction)
                        {
                            AddGoBackIcon(builder, 102, ChangeShopIcon,
                                EventCallback.Factory.Create(this, () => SessionService.ReferenceBasePage.RedirectToMauiShopSelectPage("MainLayout.razor_6", false)));
                        }
                        else
                        {
                            AddGoBackIcon(builder, 106, GoBackIcon,
                                EventCallback.Factory.Create(this, () => SessionService.ReferenceBasePage.NativeBack("MainLayout.razor_8")));
                        }
                    }
                    else
                    {
                        AddShopLogo(builder, 110, SessionService.Shop.Logo);
                    }
                }
                else if (SessionService.SalesChannel != null)
                {
                    var channel = SessionService.SalesChannel;
                    // The channel icon is used only when enabled, present and pointing at a
                    // non-empty resource id; otherwise the shop logo stands in. For example,
                    // IconEnable true with ResourceUId Guid.Empty falls back to the shop logo.
                    bool hasChannelIcon = channel.IconEnable && channel.Icon != null && channel.Icon.ResourceUId != Guid.Empty;
                    AddShopLogo(builder, 113, hasChannelIcon ? channel.Icon : SessionService.Shop.Logo);
                }

                builder.OpenElement(119, "span");
                builder.AddAttribute(120, "class", "ptl-text-shop");

                // The channel's external name replaces the shop name only when the session has a
                // channel, the current page carries a channel friendly id, and the home page's
                // location list is not open.
                bool showChannelName = SessionService.SalesChannel != null
                    && SessionService.ReferenceBasePage?.SalesChannelFriendlyId.HasValue == true
                    && (homePage == null || homePage.CurrentModal != HomePage.ModalViews.LocationList);

                builder.OpenElement(122, "span");
                builder.AddAttribute(123, "class", "ptl-text-shop-value");
                // The chosen name is run through HtmlEncodeEx and emitted as raw markup, as with
                // the promo text.
                builder.AddContent(125, (MarkupString)(showChannelName ? SessionService.SalesChannel.ExternalName : SessionService.Shop.ShopName).HtmlEncodeEx());
                builder.CloseElement();

                // Badge choice, in order of precedence: preview shop, then demo subscription, then
                // test subscription. The "-normal" suffix means none of them matched, and in that
                // case no badge is rendered.
                string badgeText = LngCommon.Enums.ShopVisibilityDisplay[SessionService.Shop.ShopVisibility];
                string badgeSuffix = "-normal";
                if (SessionService.Shop.IsPreview)
                {
                    badgeText = "Preview";
                    badgeSuffix = "-preview";
                }
                else if (((PtSubscriptionBase)SessionService.Subscription).Kind == DemoSubscriptionKind)
                {
                    badgeText = LngCommon.Enums.PtSubscriptionKindDisplay[DemoSubscriptionKind];
                    badgeSuffix = "-demo";
                }
                else if (((PtSubscriptionBase)SessionService.Subscription).Kind == TestSubscriptionKind)
                {
                    badgeText = LngCommon.Enums.PtSubscriptionKindDisplay[TestSubscriptionKind];
                    badgeSuffix = "-test";
                }

                if (badgeSuffix != "-normal")
                {
                    builder.OpenElement(130, "div");
                    // The suffix becomes a CSS modifier, for example "ptl-shop-info
                    // ptl-shop-info-demo", so each badge kind can be styled separately.
                    builder.AddAttribute(131, "class", "ptl-shop-info ptl-shop-info" + badgeSuffix);
                    builder.OpenComponent<RadzenBadge>(133);
                    builder.AddComponentParameter(134, "Text", badgeText);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Closes the outer ptl-text-shop span, which holds both the name and the optional
                // badge.
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Renders the basket link with a product-count label. Nothing is emitted when there is no
        /// order, when the basket button is disabled, or when the order's product list is null or
        /// empty.
        /// </summary>
        private void RenderBasketButton(RenderTreeBuilder builder)
        {
            var order = SessionService.Order;
            if (order == null || DisableBasketButton || order.Products == null || order.Products.Count <= 0)
            {
                return;
            }

            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "d-flex flex-row align-items-center ptl-shopping-card");
            builder.OpenComponent<MpkButtonSimple>(146);
            builder.AddComponentParameter(147, "Text", Lng.CommonApp.UserMenu_Basket);
            builder.AddComponentParameter(148, "IconPt", GetBasketIcon());
            builder.AddComponentParameter(149, "OnClick", EventCallback.Factory.Create(this, OnBasketClick));
            builder.AddComponentParameter(150, "Class", "ptl-shopping-card");
            builder.AddComponentParameter(151, "UseDefaultStyle", false);
            builder.AddComponentParameter(152, "IsLinkButton", true);
            builder.AddComponentParameter(153, "LinkButtonVerticalOnMobile", true);
            // The count is read from SessionService.Order each time this child fragment renders,
            // not captured when the button is built.
            builder.AddComponentParameter(154, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(155, "span");
                content.AddAttribute(156, "class", "ptl-shopping-card-notify-text");
                content.AddContent(158, SessionService.Order.ProductsCount);
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the right-hand account controls. An unregistered user gets either a small menu
        /// or a plain sign-in button, and MoreIconVisible decides separately whether the full
        /// account menu is added.
        /// </summary>
        private void RenderAccountButtons(RenderTreeBuilder builder)
        {
            var user = SessionService.User;
            if (user != null && user.IsNotRegisteredUser)
            {
                // Orders are summed across every entry in ShopsData. For example, counters of 0
                // and 2 give 2, so a native-app user with past orders gets a menu offering both
                // sign-in and the orders view rather than a single sign-in button.
                if (user.IsNativeAppUser && user.ShopsData.Sum(x => x.Value.CounterOrders) > 0)
                {
                    builder.OpenComponent<MpkButtonMenu>(159);
                    builder.AddComponentParameter(160, "IconPt", AccountIcon);
                    builder.AddComponentParameter(161, "Text", Lng.CommonApp.UserMenu_MyAccount);
                    builder.AddComponentParameter(162, "Class", "ptl-account ptg-components-mpk-button-link-vertical");
                    builder.AddComponentParameter(163, "ChildContent", (RenderFragment)(menu =>
                    {
                        // Each menu item is built by AddUserMenuItem, which uses five sequence
                        // slots, so the base numbers here are spaced at least five apart.
                        AddUserMenuItem(menu, 164, () => SessionService.ReferenceBasePage.RedirectToSignIn("MainLayout.razor_3", false, false),
                            Lng.CommonApp.UserMenu_SignIn, AccountIcon);
                        AddUserMenuItem(menu, 170, () => OnModalUserManageShow(UserManageModal.ModalContent.Orders),
                            Lng.CommonApp.UserMenu_Orders, OrdersIcon);
                    }));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MpkButtonSimple>(175);
                    builder.AddComponentParameter(176, "Text", Lng.CommonApp.UserMenu_SignIn);
                    builder.AddComponentParameter(177, "IconPt", AccountIcon);
                    builder.AddComponentParameter(178, "OnClick", EventCallback.Factory.Create(this,
                        () => SessionService.ReferenceBasePage.RedirectToSignIn("MainLayout.razor_4", false, false)));
                    builder.AddComponentParameter(179, "UseDefaultStyle", false);
                    builder.AddComponentParameter(180, "IsLinkButton", true);
                    builder.AddComponentParameter(181, "LinkButtonVerticalOnMobile", true);
                    builder.AddComponentParameter(182, "Class", "ptl-sign-in");
                    builder.CloseComponent();
                }
            }

            if (MoreIconVisible())
            {
                builder.OpenComponent<MpkButtonMenu>(183);
                builder.AddComponentParameter(184, "IconPt", AccountIcon);
                // The menu label shows the user's nick and falls back to the email when the nick
                // is null or empty.
                builder.AddComponentParameter(185, "Text", !string.IsNullOrEmpty(SessionService.User.Nick) ? SessionService.User.Nick : SessionService.User.Email);
                builder.AddComponentParameter(186, "Class", "ptl-account ptg-components-mpk-button-link-vertical");
                builder.AddComponentParameter(187, "ChildContent", (RenderFragment)(menu =>
                {
                    AddUserMenuItem(menu, 188, () => OnModalUserManageShow(UserManageModal.ModalContent.Account),
                        Lng.CommonApp.UserMenu_Account, AccountIcon);
                    AddUserMenuItem(menu, 194, () => OnModalUserManageShow(UserManageModal.ModalContent.Addresses),
                        Lng.CommonApp.UserMenu_Addresses, AddressesIcon);
                    AddUserMenuItem(menu, 200, () => OnModalUserManageShow(UserManageModal.ModalContent.Orders),
                        Lng.CommonApp.UserMenu_Orders, OrdersIcon);
                    AddUserMenuItem(menu, 206, () => OnModalUserManageShow(UserManageModal.ModalContent.Preferences),
                        Lng.CommonApp.UserMenu_Preferences, PreferencesIcon);

                    // The share-order item is added only when ButtonShareOrderVisible allows it. A
                    // divider then separates the sign-out item from the management entries.
                    if (ButtonShareOrderVisible())
                    {
                        AddUserMenuItem(menu, 211, OnModalShareOrderShow, Lng.CommonApp.UserMenu_ShareOrder, ShareOrderIcon);
                    }

                    menu.OpenComponent<PtHr>(216);
                    menu.AddComponentParameter(217, "Style", "display: block;");
                    menu.CloseComponent();

                    AddUserMenuItem(menu, 219, () => SessionService.ReferenceBasePage.LogoutUser("MainLayout.razor_7"),
                        Lng.CommonApp.UserMenu_SignOut, SignOutIcon);
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Emits every layout modal in a fixed order. Each one is always mounted and toggled by its
        /// IsActive boolean, and its IsActiveChanged callback writes the new state back so closing
        /// from inside the modal keeps the flag in step.
        /// </summary>
        private void RenderModals(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MpkErrorModal>(232);
            builder.AddComponentParameter(233, "Title", ModalUserAddressErrorTitle);
            builder.AddComponentParameter(234, "Message", ModalUserAddressErrorMessage);
            builder.AddComponentParameter(235, "OnClose", EventCallback.Factory.Create(this, ModalUserAddressErrorClose));
            builder.AddComponentParameter(236, "IsActive", IsModalUserAddressErrorActive);
            // Two-way binding for the address error modal: the modal reports its new active state
            // and the layout stores it.
            builder.AddComponentParameter(237, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalUserAddressErrorActive = value));
            builder.CloseComponent();

            RenderTemporaryProductModal(builder);
            RenderDeveloperModals(builder);
            RenderShareOrderModal(builder);
            RenderConsentModal(builder);

            // The unexpected-error modal cannot be dismissed by clicking outside it. Its only
            // button calls OnModalUnexpectedErrorClose.
            builder.OpenComponent<MpkModal>(528);
            builder.AddComponentParameter(529, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(530, "Title", Lng.App.MainLayoutPage.Modal_UnexpectedError_Title);
            builder.AddComponentParameter(531, "EnableClickOverModal", false);
            builder.AddComponentParameter(532, "IsActive", IsModalUnexpectedErrorActive);
            builder.AddComponentParameter(533, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalUnexpectedErrorActive = value));
            builder.AddComponentParameter(534, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(535, "div");
                content.AddAttribute(536, "class", "d-flex flex-column");
                content.OpenElement(538, "span");
                content.AddContent(540, ModalUnexpectedErrorMessage);
                content.CloseElement();
                // The button is given HtmlButtonType.Button, and AddMpkButton passes that to the
                // component as HtmlButtonType.
                AddMpkButton(content, 542, Lng.App.MainLayoutPage.Button_ModalErrorOk, MpkButtonType.Primary,
                    () => OnModalUnexpectedErrorClose(), "mx-1 mx-sm-3 mx-md-4 mx-xl-5 mt-3", HtmlButtonType.Button);
                content.CloseElement();
            }));
            builder.CloseComponent();

            // The user-deleted modal follows the same pattern: click-outside is disabled and the
            // single button runs ModalUserDeletedOrNotFoundClose.
            builder.OpenComponent<MpkModal>(549);
            builder.AddComponentParameter(550, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(551, "Title", Lng.App.MainLayoutPage.Modal_UserDeleted_Title);
            builder.AddComponentParameter(552, "EnableClickOverModal", false);
            builder.AddComponentParameter(553, "IsActive", ModalUserDeletedOrNotFoundIsActive);
            builder.AddComponentParameter(554, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => ModalUserDeletedOrNotFoundIsActive = value));
            builder.AddComponentParameter(555, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(556, "div");
                content.AddAttribute(557, "class", "d-flex flex-column");
                content.OpenElement(559, "span");
                content.AddContent(561, Lng.App.MainLayoutPage.Modal_UserDeleted_Desc);
                content.CloseElement();
                AddMpkButton(content, 563, Lng.App.MainLayoutPage.Modal_UserDeleted_ButOk, MpkButtonType.Primary,
                    () => ModalUserDeletedOrNotFoundClose(), "mx-1 mx-sm-3 mx-md-4 mx-xl-5 mt-3", HtmlButtonType.Button);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Modal shown while a temporary order product is pending. It has no top bar and ignores
        /// clicks outside, so the user must either remove the product
        /// (TemporaryOrderProductDiscard) or continue (TemporaryOrderProductFinalize).
        /// </summary>
        private void RenderTemporaryProductModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MpkModal>(239);
            builder.AddComponentParameter(240, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(241, "EnableClickOverModal", false);
            builder.AddComponentParameter(242, "DisplayTopBar", false);
            builder.AddComponentParameter(243, "IsActive", IsTemporaryOrderProductModalActive);
            builder.AddComponentParameter(244, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsTemporaryOrderProductModalActive = value));
            builder.AddComponentParameter(245, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(246, "div");
                content.AddAttribute(247, "class", "d-flex flex-column align-items-center justify-content-center ptl-modal-temporary-editor");

                content.OpenElement(249, "div");
                content.AddAttribute(250, "class", "mb-4 mt-3 d-flex flex-column align-items-center justify-content-center");
                content.OpenElement(252, "span");
                content.AddAttribute(253, "class", "mb-1 ptl-text ptl-text-title");
                content.AddContent(255, Lng.App.MainLayoutPage.Modal_TmpProductTitle);
                content.CloseElement();
                content.OpenElement(257, "span");
                content.AddAttribute(258, "class", "mb-1 ptl-text ptl-text-info");
                // The localized info text is emitted as raw markup after HtmlEncodeEx.
                content.AddContent(260, (MarkupString)Lng.App.MainLayoutPage.Modal_TmpProductInfo.HtmlEncodeEx());
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(262, "div");
                content.AddAttribute(263, "class", "container");
                content.AddAttribute(264, "style", "margin-top: 25px; margin-bottom: 14px;");
                content.OpenElement(266, "div");
                content.AddAttribute(267, "class", "row");
                content.OpenElement(269, "div");
                content.AddAttribute(270, "class", "col-12");
                content.OpenElement(272, "div");
                content.AddAttribute(273, "class", "d-flex flex-row align-items-center justify-content-between w-100");

                content.OpenComponent<MpkButtonSimple>(275);
                content.AddComponentParameter(276, "Text", Lng.App.MainLayoutPage.Modal_TmpProduct_ButtonRemove);
                content.AddComponentParameter(277, "OnClick", EventCallback.Factory.Create(this, TemporaryOrderProductDiscard));
                content.AddComponentParameter(278, "Class", "mx-2");
                content.AddComponentParameter(279, "UseDefaultStyle", false);
                content.AddComponentParameter(280, "IsLinkButton", true);
                content.CloseComponent();

                AddMpkButton(content, 282, Lng.App.MainLayoutPage.Modal_TmpProduct_ButtonContinue, MpkButtonType.Primary,
                    TemporaryOrderProductFinalize, "mx-2");

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders three left-side developer panels: the developer info modal, a navigation log and
        /// a debug log. Each has its own close handler and active flag.
        /// </summary>
        private void RenderDeveloperModals(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MpkModal>(288);
            builder.AddComponentParameter(289, "OnClose", EventCallback.Factory.Create(this, OnModalDevInfoClose));
            builder.AddComponentParameter(290, "Type", MpkModal.ModalType.Left);
            builder.AddComponentParameter(291, "IsActive", IsModalDevInfoActive);
            builder.AddComponentParameter(292, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalDevInfoActive = value));
            builder.AddComponentParameter(293, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DeveloperModal>(294);
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MpkModal>(296);
            builder.AddComponentParameter(297, "OnClose", EventCallback.Factory.Create(this, OnModalNavigationLogClose));
            // The navigation log panel drops the dimmed backdrop and can be resized horizontally,
            // starting at a col-3 width.
            builder.AddComponentParameter(298, "DisplaySmokyOverModal", false);
            builder.AddComponentParameter(299, "HorizontalResizable", true);
            builder.AddComponentParameter(300, "Type", MpkModal.ModalType.Left);
            builder.AddComponentParameter(301, "ClassContent", "col-3");
            builder.AddComponentParameter(302, "IsActive", IsModalNavigationLogActive);
            builder.AddComponentParameter(303, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalNavigationLogActive = value));
            builder.AddComponentParameter(304, "ChildContent", (RenderFragment)(content =>
            {
                // If there is no navigation service or no history, the panel stays empty; the
                // history list and the raw log are then both skipped.
                if (NavigationService?.NavigationHistory == null)
                {
                    return;
                }

                content.OpenElement(305, "div");
                content.AddAttribute(306, "class", "d-flex flex-column");
                content.AddAttribute(307, "style", "overflow: auto; max-height: 50%;");
                foreach (var item in NavigationService.NavigationHistory)
                {
                    // The history entry flagged IsActive is drawn in blue and the others in black.
                    // Each entry shows its URL, with null shown as empty, plus its PosId and debug
                    // info.
                    string color = item.IsActive ? "blue" : "black";

                    content.OpenElement(309, "div");
                    content.AddAttribute(310, "class", "d-flex flex-column");
                    content.AddAttribute(311, "style", "margin-top: 4px; border-top: 1px solid red");
                    content.OpenElement(313, "div");
                    content.OpenElement(315, "span");
                    content.AddAttribute(316, "style", $"font-size: 12px; font-weight: bolder; color: {color};");
                    content.AddContent(318, item.Url ?? "");
                    content.CloseElement();
                    content.CloseElement();
                    content.OpenElement(320, "div");
                    content.OpenElement(322, "pre");
                    content.AddAttribute(323, "style", $"font-size: 11px; line-height: 1.1; text-wrap: wrap; font-weight: bolder; color: {color};");
                    content.AddContent(325, $"({item.PosId}) - {item.DebugInfo}");
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }
                content.CloseElement();

                content.OpenElement(327, "div");
                content.AddAttribute(328, "class", "d-flex flex-column");
                content.AddAttribute(329, "style", "overflow: auto; max-height: 50%; border-top: 4px solid black;");
                // The raw log lines are numbered from 1 and zero-padded to three digits. For
                // example, the seventh line shows as "007: ...", and numbers past 999 simply grow
                // wider.
                int lineNumber = 1;
                foreach (string line in NavigationService.NavigationLog)
                {
                    content.OpenElement(331, "pre");
                    content.AddAttribute(332, "style", "font-size: 11px; text-wrap: wrap; font-weight: bolder; margin-bottom: 2px; margin-top: 2px;");
                    content.AddContent(334, $"{lineNumber++:D3}: {line}");
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MpkModal>(336);
            builder.AddComponentParameter(337, "OnClose", EventCallback.Factory.Create(this, OnModalBetaLogClose));
            builder.AddComponentParameter(338, "HorizontalResizable", true);
            builder.AddComponentParameter(339, "Type", MpkModal.ModalType.Left);
            builder.AddComponentParameter(340, "IsActive", IsModalBetaLogActive);
            builder.AddComponentParameter(341, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalBetaLogActive = value));
            builder.AddComponentParameter(342, "ChildContent", (RenderFragment)(content =>
            {
                // The debug log panel renders nothing when Logger.DebugLog is null. Otherwise
                // entries are listed oldest first by Date.
                if (Logger.DebugLog == null)
                {
                    return;
                }

                content.OpenElement(343, "div");
                content.AddAttribute(344, "class", "d-flex flex-column");
                content.AddAttribute(345, "style", "overflow: auto;");
                foreach (var entry in Logger.DebugLog.OrderBy(x => x.Date))
                {
                    content.OpenElement(347, "div");
                    content.AddAttribute(348, "class", "d-flex flex-column");
                    content.AddAttribute(349, "style", "margin-top: 4px; border-top: 1px solid red");
                    content.OpenElement(351, "div");
                    content.OpenElement(353, "span");
                    content.AddAttribute(354, "style", "font-size: 12px; font-weight: bolder; color: red;");
                    content.AddContent(356, entry.Date.ToString());
                    content.CloseElement();
                    content.CloseElement();
                    content.OpenElement(358, "div");
                    content.OpenElement(360, "pre");
                    content.AddAttribute(361, "style", "font-size: 11px; line-height: 1.1; text-wrap: wrap; font-weight: bolder;");
                    content.AddContent(363, entry.Log);
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Share-order modal with two states. If the order has no SharedUId yet, it offers cancel
        /// and share; once shared, it shows the read-only link, a copy button and a button to turn
        /// sharing off. With no order it renders empty.
        /// </summary>
        private void RenderShareOrderModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MpkModal>(365);
            builder.AddComponentParameter(366, "Class", "ptl-modal-shareorder");
            builder.AddComponentParameter(367, "OnClose", EventCallback.Factory.Create(this, OnModalShareOrderHide));
            builder.AddComponentParameter(368, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(369, "IsActive", IsModalShareOrderActive);
            builder.AddComponentParameter(370, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalShareOrderActive = value));
            builder.AddComponentParameter(371, "ChildContent", (RenderFragment)(content =>
            {
                if (SessionService.Order == null)
                {
                    return;
                }

                content.OpenElement(372, "div");
                content.AddAttribute(373, "class", "d-flex flex-column align-items-center justify-content-center");

                if (!SessionService.Order.SharedUId.HasValue)
                {
                    content.OpenElement(375, "div");
                    content.AddAttribute(376, "class", "mb-5 d-flex flex-column align-items-center justify-content-center");
                    content.OpenElement(378, "span");
                    content.AddAttribute(379, "class", "mb-1 ptl-text ptl-text-title");
                    content.AddAttribute(380, "style", "font-size: 18px;");
                    content.AddContent(382, Lng.App.MainLayoutPage.ModalShareOrder_Title);
                    content.CloseElement();
                    content.OpenElement(384, "span");
                    content.AddAttribute(385, "class", "mt-1 ptl-text ptl-text-desc");
                    content.AddContent(387, Lng.App.MainLayoutPage.ModalShareOrder_Desc);
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(389, "div");
                    content.AddAttribute(390, "class", "d-flex flex-row align-items-center justify-content-center");
                    AddMpkButton(content, 392, Lng.App.MainLayoutPage.ModalShareOrder_Button_Cancel, MpkButtonType.Primary,
                        OnModalShareOrderHide, "mx-1");
                    AddMpkButton(content, 398, Lng.App.MainLayoutPage.ModalShareOrder_Button_Share, MpkButtonType.Danger,
                        OnShareOrderClick, "mx-1");
                    content.CloseElement();
                }
                else
                {
                    content.OpenElement(403, "div");
                    content.AddAttribute(404, "class", "mb-5 d-flex flex-column align-items-center justify-content-center");
                    content.OpenElement(406, "span");
                    content.AddAttribute(407, "class", "mb-1 ptl-text ptl-text-title");
                    content.AddAttribute(408, "style", "font-size: 18px;");
                    content.AddContent(410, Lng.App.MainLayoutPage.ModalSharedOrder_Title);
                    content.CloseElement();
                    content.OpenElement(412, "span");
                    content.AddAttribute(413, "class", "mt-1 ptl-text ptl-text-desc");
                    content.AddContent(415, Lng.App.MainLayoutPage.ModalSharedOrder_Desc);
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(416, "div");
                    content.AddAttribute(417, "class", "d-flex flex-column align-items-center justify-content-center");
                    content.AddAttribute(418, "style", "width: 100%;");
                    content.OpenElement(420, "div");
                    content.AddAttribute(421, "class", "d-flex flex-row align-items-center justify-content-center");
                    content.AddAttribute(422, "style", "width: 100%;");
                    content.OpenComponent<RadzenTextBox>(424);
                    // The link text comes from GetSharedOrderLink and is read-only, so the box
                    // only displays the link for the copy action next to it.
                    content.AddComponentParameter(425, "Value", GetSharedOrderLink());
                    content.AddComponentParameter(426, "ReadOnly", true);
                    content.AddComponentParameter(427, "Style", "width: 100%; text-align: center;");
                    content.CloseComponent();
                    AddMpkButton(content, 429, Lng.App.MainLayoutPage.ModalSharedOrder_Button_Clipboard, MpkButtonType.Primary,
                        OnSharedOrderLinkClipboard, "ms-2");
                    content.CloseElement();

                    AddMpkButton(content, 435, Lng.App.MainLayoutPage.Button_DisableShareOrder, MpkButtonType.Danger,
                        OnDisableSharedOrderMode, "my-1 mt-3");
                    content.CloseElement();
                }

                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Consent re-acceptance modal. It ignores clicks outside and wraps RenderConsentForm in a
        /// RadzenTemplateForm bound to ModalMpkConsentFormModel, with separate handlers for valid
        /// and invalid submits.
        /// </summary>
        private void RenderConsentModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MpkModal>(441);
            builder.AddComponentParameter(442, "Class", "ptl-modal-mpk-consents");
            builder.AddComponentParameter(443, "EnableClickOverModal", false);
            builder.AddComponentParameter(444, "Title", ModalMpkConsentTitle);
            builder.AddComponentParameter(445, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(446, "StyleContent", "max-width:");
            builder.AddComponentParameter(447, "IsActive", IsModalMpkConsentReAcceptingActive);
            builder.AddComponentParameter(448, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalMpkConsentReAcceptingActive = value));
            builder.AddComponentParameter(449, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RadzenTemplateForm<FormMpkConsentModel>>(450);
                content.AddComponentParameter(451, "Data", ModalMpkConsentFormModel);
                content.AddComponentParameter(452, "Submit", EventCallback.Factory.Create<FormMpkConsentModel>(this, OnModalMpkConsentReAcceptingValid));
                content.AddComponentParameter(453, "InvalidSubmit", EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnModalMpkConsentReAcceptingInvalid));
                content.AddComponentParameter(454, "Style", "width: 100%;");
                // The form's child content receives an EditContext that is not used; the fragment
                // only calls RenderConsentForm with the form's builder.
                content.AddComponentParameter(455, "ChildContent", (RenderFragment<EditContext>)(context => form => RenderConsentForm(form)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the consent form: the message as raw markup, one consent control per document
        /// that needs re-accepting, an optional select-all link, and the action buttons.
        /// </summary>
        private void RenderConsentForm(RenderTreeBuilder form)
        {
            form.OpenElement(456, "div");
            form.AddAttribute(457, "class", "container-fluid container-md");
            form.OpenElement(459, "div");
            form.AddAttribute(460, "class", "row");
            form.OpenElement(462, "div");
            form.AddAttribute(463, "class", "col-12");
            form.OpenElement(465, "div");
            form.AddAttribute(466, "class", "d-flex flex-column");

            form.OpenElement(468, "span");
            form.AddAttribute(469, "class", "ptl-text-message mt-3");
            // ModalMpkConsentMessage is emitted as a MarkupString without passing through
            // HtmlEncodeEx, unlike the promo and name texts.
            form.AddContent(471, (MarkupString)ModalMpkConsentMessage);
            form.CloseElement();

            form.OpenElement(473, "div");
            form.AddAttribute(474, "class", "row");
            form.OpenElement(476, "div");
            form.AddAttribute(477, "class", "col-12");
            form.OpenElement(479, "div");
            form.AddAttribute(480, "class", "d-flex flex-column mt-3");

            if (ModalMpkConsentNeedAcceptingPrivacyPolicy)
            {
                // Each consent reads its checkbox value from the form model and writes changes
                // back through the lambda. Its dialog link gets a callback that calls GetTexts
                // with the matching document type.
                AddConsent(form, 482, "ComponentNameSystemPrivacyPolicy",
                    Lng.CommonApp.SystemPrivacyPolicy.ToSolutionText(SessionService.Brand),
                    ConsentComponent.ConsentParameter.Create("PP", Lng.CommonApp.DialogTitlePrivacyPolicy, ModalMpkPrivacyPolicyText,
                        EventCallback.Factory.Create(this, () => GetTexts(PrivacyPolicyDocument))),
                    ModalMpkConsentFormModel.ConsentSystemPrivacyPolicy,
                    value => ModalMpkConsentFormModel.ConsentSystemPrivacyPolicy = value);
            }

            if (ModalMpkConsentNeedAcceptingTermsAndConditions)
            {
                AddConsent(form, 490, "ComponentNameSystemTermsAndCoditions",
                    Lng.CommonApp.SystemTermsAndConditions.ToSolutionText(SessionService.Brand),
                    ConsentComponent.ConsentParameter.Create("TC", Lng.CommonApp.DialogTitleTermsAndConditions, ModalMpkTermsAndConditionsText,
                        EventCallback.Factory.Create(this, () => GetTexts(TermsAndConditionsDocument))),
                    ModalMpkConsentFormModel.ConsentSystemTermsAndConditions,
                    value => ModalMpkConsentFormModel.ConsentSystemTermsAndConditions = value);
            }

            // Select-all is offered only when both documents need accepting, since with a single
            // consent it would duplicate that one checkbox.
            if (ModalMpkConsentNeedAcceptingPrivacyPolicy && ModalMpkConsentNeedAcceptingTermsAndConditions)
            {
                form.OpenElement(498, "div");
                form.AddAttribute(499, "class", "row my-1 ");
                form.OpenElement(501, "div");
                form.AddAttribute(502, "class", "col-12");
                form.OpenElement(504, "div");
                form.AddAttribute(505, "class", "ptg-components-mpk-button-link ptl-components-mpk-button-link");
                form.AddAttribute(506, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalMpkConsentOnSelectAll));
                form.OpenElement(508, "span");
                form.AddAttribute(509, "class", "ptl-text");
                form.AddContent(511, Lng.CommonApp.ConsentSelectAll);
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }

            // Closes the three containers of the consent list opened before the checkboxes.
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            form.OpenElement(513, "div");
            form.AddAttribute(514, "class", "d-flex flex-row mt-3 align-items-center justify-content-end");
            // The account-page button is given type Button, while the save button is given type
            // Submit, so only save triggers the form's Submit or InvalidSubmit handler.
            AddMpkButton(form, 516, Lng.App.MainLayoutPage.Modal_MpkConsentReAcceptingButtonAccountPage, MpkButtonType.Secondary,
                OnModalMpkConsentReAcceptingAccountClick, "me-2", HtmlButtonType.Button);
            AddMpkButton(form, 523, Lng.App.MainLayoutPage.Modal_MpkConsentReAcceptingButtonSave, MpkButtonType.Primary,
                htmlButtonType: HtmlButtonType.Submit);
            form.CloseElement();

            // Closes the four outer containers opened at the top of the form.
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
        }

        #endregion

        #region Render helpers

        /// <summary>
        /// Returns the registered page only when both the route and the page's runtime type are
        /// exactly HomePage. The GetType check rejects subclasses that the is test would accept, so
        /// callers treat any other page as not the home page and get null.
        /// </summary>
        private HomePage GetCurrentHomePage()
        {
            var page = SessionService.ReferenceBasePage;
            if (RouteData.PageType == typeof(HomePage) && page is HomePage homePage && page.GetType() == typeof(HomePage))
            {
                return homePage;
            }
            return null;
        }

        /// <summary>
        /// Emits a clickable icon using sequence through sequence+3, so callers must leave at least
        /// four numbers before their next sequence.
        /// </summary>
        private static void AddGoBackIcon(RenderTreeBuilder builder, int sequence, PtMaterialIcons icon, EventCallback onClick)
        {
            builder.OpenComponent<PtIcon>(sequence);
            builder.AddComponentParameter(sequence + 1, "Src", icon);
            builder.AddComponentParameter(sequence + 2, "OnClick", onClick);
            builder.AddComponentParameter(sequence + 3, "Class", "ptl-icon-go-back");
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a ResourceImage using sequence through sequence+2.
        /// </summary>
        private static void AddShopLogo(RenderTreeBuilder builder, int sequence, ResourceLink logo)
        {
            builder.OpenComponent<ResourceImage>(sequence);
            builder.AddComponentParameter(sequence + 1, "ResourceLink", logo);
            builder.AddComponentParameter(sequence + 2, "ClassDiv", "ptl-logo-shop");
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one account-menu item with its icon on the left, using sequence through
        /// sequence+4.
        /// </summary>
        private void AddUserMenuItem(RenderTreeBuilder menu, int sequence, Func<Task> onClick, string text, PtMaterialIcons icon)
        {
            menu.OpenComponent<MpkButtonMenuItem>(sequence);
            menu.AddComponentParameter(sequence + 1, "OnClick", EventCallback.Factory.Create(this, onClick));
            menu.AddComponentParameter(sequence + 2, "Text", text);
            menu.AddComponentParameter(sequence + 3, "IconPt", icon);
            menu.AddComponentParameter(sequence + 4, "IconLocation", MpkButtonIconAlign.Left);
            menu.CloseComponent();
        }

        /// <summary>
        /// Emits an MpkButton using sequence through sequence+5. Each optional parameter keeps its
        /// own fixed offset even when earlier ones are omitted, so every parameter always has the
        /// same sequence across renders. Callers space calls at least six apart; for example, 392
        /// and 398.
        /// </summary>
        private void AddMpkButton(RenderTreeBuilder builder, int sequence, string text, MpkButtonType buttonType,
            Func<Task> click = null, string cssClass = null, HtmlButtonType? htmlButtonType = null)
        {
            builder.OpenComponent<MpkButton>(sequence);
            builder.AddComponentParameter(sequence + 1, "Text", text);
            builder.AddComponentParameter(sequence + 2, "ButtonType", buttonType);
            if (htmlButtonType.HasValue)
            {
                builder.AddComponentParameter(sequence + 3, "HtmlButtonType", htmlButtonType.Value);
            }
            if (click != null)
            {
                // The click handler takes no arguments, so the MouseEventArgs the button supplies
                // is discarded.
                builder.AddComponentParameter(sequence + 4, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, click));
            }
            if (cssClass != null)
            {
                builder.AddComponentParameter(sequence + 5, "Class", cssClass);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a ConsentComponent using sequence through sequence+7. The single parameter is
        /// wrapped in a one-element array, and the value flows in through Value and back out
        /// through ValueChanged.
        /// </summary>
        private void AddConsent(RenderTreeBuilder form, int sequence, string name, string text,
            ConsentComponent.ConsentParameter parameter, bool value, Action<bool> valueChanged)
        {
            form.OpenComponent<ConsentComponent>(sequence);
            form.AddComponentParameter(sequence + 1, "Class", "mt-3");
            form.AddComponentParameter(sequence + 2, "Name", name);
            form.AddComponentParameter(sequence + 3, "Text", text);
            form.AddComponentParameter(sequence + 4, "Parameters", new[] { parameter });
            form.AddComponentParameter(sequence + 5, "Value", value);
            form.AddComponentParameter(sequence + 6, "ValueChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
            // An empty fragment is passed for RenderValidators, so no validator markup is added
            // inside the consent component.
            form.AddComponentParameter(sequence + 7, "RenderValidators", (RenderFragment)(validators => { }));
            form.CloseComponent();
        }

        #endregion
    }
}

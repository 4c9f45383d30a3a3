/*
 * Builds parts of the main layout by hand on a RenderTreeBuilder: a badge with the cart's product
 * count, the user menu for signed-out and signed-in users, the body of a modal for a product kept
 * from a signed-out session, and a diagnostic view of navigation history and log. Most click
 * handlers forward to SessionService.ReferenceBasePage, and each call passes its own tag string,
 * so no two call sites share one. Other handlers open the user management modal on a chosen tab.
 * SessionService is dereferenced without a null check, so it must be set before any render method
 * or handler here runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Users;
using LorlaRa.Client.Services;
using LorlaRa.Shared;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.BlazorComponents.Extensions;

namespace LorlaRa.Client.Shared;

/// <summary>
/// Glowny szablon na stronie.
/// </summary>
[AutoConstructor]
public partial class MainLayout : LayoutComponentBase
{
    #region Props

    /// <summary>
    /// Serwis nawigacji.
    /// </summary>
    protected NavigationService NavigationService { get; set; } = null!;

    /// <summary>
    /// Serwis sesji.
    /// </summary>
    public SessionService SessionService { get; set; } = null!;

    /// <summary>
    /// Serwis <see cref="Lng"/>
    /// </summary>
    private LngService Lng { get; }

    /// <summary>
    /// Określa czy modalne okno <see cref="ErrorForUser"/> jest aktywne.
    /// </summary>
    private bool IsModalUserAddressErrorActive { get; set; } = false;

    /// <summary>
    /// Okno Beta log
    /// </summary>
    public bool IsModalBetaLogActive { get; set; }

    /// <summary>
    /// Okno nawigacji
    /// </summary>
    public bool IsModalNavigationLogActive { get; set; }

    /// <summary>
    /// modal developerska
    /// </summary>
    public bool IsModalDevInfoActive { get; set; }

    /// <summary>
    /// Okno udostepniania zamowienia
    /// </summary>
    public bool IsModalShareOrderActive { get; set; }

    /// <summary>
    /// Okno obsługi odrzuconego zamówienia
    /// </summary>
    private bool IsTemporaryOrderProductModalActive { get; set; } = false;

    #endregion

    /// <summary>
    /// Event wywołany w momencie kliknięcia w promka.
    /// </summary>
    private void OnClickShopPromo()
    {
        // The promo flag lives on the session service, not on the layout, so any other component
        // reading it sees the change. Each click flips it, for example false to true, then back to
        // false.
        SessionService.BindableShopPromoTextVisible = !SessionService.BindableShopPromoTextVisible;
    }

    /// <summary>
    /// Metoda typu callback.
    /// </summary>
    private async Task OnClickCloseModalUserAddressError()
    {
        // Closing the address error modal navigates back through the base page.
        // IsModalUserAddressErrorActive is not changed here.
        await SessionService.ReferenceBasePage.NativeBack("MainLayout.razor_9");
    }

    /// <summary>
    /// Jawne otwarcie strony do logowania
    /// </summary>
    private async Task OnSignInPage()
    {
        // This is the same redirect as the sign-in item in the signed-out menu, with the same two
        // false arguments but a different tag.
        await SessionService.ReferenceBasePage.RedirectToSignIn("MainLayout.razor_4", false, false);
    }

    /// <summary>
    /// Event wywołany w momencie kliknięcia w <see cref="App.MainLayoutPage_ShopUnavailable"/>
    /// </summary>
    private async Task OnSelectShopClick()
    {
        // storeCurrentLocationForReturn is passed as a named false argument. The call is awaited,
        // so the handler finishes only after the base page call completes.
        await SessionService.ReferenceBasePage.RedirectToMauiShopSelectPage("MainLayout.razor_6", storeCurrentLocationForReturn: false);
    }

    /// <summary>
    /// Event wywołany w momencie kliknięcia w 'edycje koszyka zakupów'
    /// </summary>
    private async Task OnToCardPageClick()
    {
        // This performs the same back navigation as closing the address error modal, with its own
        // tag.
        await SessionService.ReferenceBasePage.NativeBack("MainLayout.razor_8");
    }

    /// <summary>
    /// Handles the beta log modal's click by navigating back through the base page.
    /// IsModalBetaLogActive is left as it is.
    /// </summary>
    private async Task OnModalBetaLogClick()
    {
        // Awaiting the call lets the event callback re-render the layout only after the navigation
        // call has finished.
        await SessionService.ReferenceBasePage.NativeBack("MainLayout.razor_5");
    }

    /// <summary>
    /// Wygenerowanie znacznika liczby produktów w koszyku.
    /// </summary>
    /// <param name="builder">Budowany obiekt znacznika.</param>
    private void BuildShoppingCardNotifyProductCount(RenderTreeBuilder builder)
    {
        // The count is read when the fragment renders, so the badge changes only when the layout
        // re-renders.
        builder.OpenElement(155, "span");
        builder.AddAttribute(156, "class", "ptl-shopping-card-notify-text");
        // Every element built in this file carries this same valueless attribute, so keep it on
        // any element added here.
        builder.AddAttribute(157, "b-ve4krv8n9o");
        builder.AddContent(158, SessionService.Order.ProductsCount);
        builder.CloseElement();
    }

    /// <summary>
    /// Wygenerowanie znacznika przycisków menu dla niezalogowanego użytkownika.
    /// </summary>
    /// <param name="builder">Budowany obiekt znacznika.</param>
    private void BuildUserMenuItemsNotLoggedUsers(RenderTreeBuilder builder)
    {
        // Signed-out users get exactly two items: sign-in, then orders.
        builder.OpenComponent<MpkButtonMenuItem>(164);
        // Because the callback is created with this as receiver, the layout re-renders after the
        // handler's task completes.
        builder.AddAttribute(165, "OnClick", EventCallback.Factory.Create(this, async () =>
        {
            await SessionService.ReferenceBasePage.RedirectToSignIn("MainLayout.razor_3", false, false);
        }));
        builder.AddAttribute(166, "Text", Lng.CommonApp.UserMenu_SignIn);
        builder.AddAttribute(167, "IconPt", PtMaterialIcons.AssignmentInd);
        builder.AddAttribute(168, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
        // Sequence numbers are fixed literals, so each element keeps the same number on every
        // render, which the renderer's diff relies on. Any new element needs its own number.
        builder.AddMarkupContent(169, "\r\n\r\n                                                            ");
        builder.OpenComponent<MpkButtonMenuItem>(170);
        builder.AddAttribute(171, "OnClick", EventCallback.Factory.Create(this, async () =>
        {
            // The orders tab of the user management modal is offered here even without a signed-in
            // user.
            await OnModalUserManageShow(UserManageModal.ModalContent.Orders);
        }));
        builder.AddAttribute(172, "Text", Lng.CommonApp.UserMenu_Orders);
        builder.AddAttribute(173, "IconPt", PtMaterialIcons.ReceiptLong);
        builder.AddAttribute(174, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wygenerowanie znacznika przycisków menu dla zalogowanego użytkownika.
    /// </summary>
    /// <param name="builder">Budowany obiekt znacznika.</param>
    private void BuildUserMenuItemsLoggedUsers(RenderTreeBuilder builder)
    {
        // The fixed order is account, addresses, orders, preferences, the optional share item, a
        // separator, then sign-out.
        builder.OpenComponent<MpkButtonMenuItem>(188);
        builder.AddAttribute(189, "OnClick", EventCallback.Factory.Create(this, () =>
        {
            // The lambda returns the task instead of awaiting it, and the event callback awaits
            // it.
            return OnModalUserManageShow(UserManageModal.ModalContent.Account);
        }));
        builder.AddAttribute(190, "Text", Lng.CommonApp.UserMenu_Account);
        builder.AddAttribute(191, "IconPt", PtMaterialIcons.AssignmentInd);
        builder.AddAttribute(192, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
        builder.AddMarkupContent(193, "\r\n\r\n                                                    ");
        builder.OpenComponent<MpkButtonMenuItem>(194);
        builder.AddAttribute(195, "OnClick", EventCallback.Factory.Create(this, () =>
        {
            return OnModalUserManageShow(UserManageModal.ModalContent.Addresses);
        }));
        builder.AddAttribute(196, "Text", Lng.CommonApp.UserMenu_Addresses);
        builder.AddAttribute(197, "IconPt", PtMaterialIcons.LocationCity);
        builder.AddAttribute(198, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
        builder.AddMarkupContent(199, "\r\n                                                    ");
        builder.OpenComponent<MpkButtonMenuItem>(200);
        builder.AddAttribute(201, "OnClick", EventCallback.Factory.Create(this, () =>
        {
            return OnModalUserManageShow(UserManageModal.ModalContent.Orders);
        }));
        builder.AddAttribute(202, "Text", Lng.CommonApp.UserMenu_Orders);
        builder.AddAttribute(203, "IconPt", PtMaterialIcons.ReceiptLong);
        builder.AddAttribute(204, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
        builder.AddMarkupContent(205, "\r\n\r\n                                                    ");
        builder.OpenComponent<MpkButtonMenuItem>(206);
        builder.AddAttribute(207, "OnClick", EventCallback.Factory.Create(this, () =>
        {
            return OnModalUserManageShow(UserManageModal.ModalContent.Preferences);
        }));
        builder.AddAttribute(208, "Text", Lng.CommonApp.UserMenu_Preferences);
        builder.AddAttribute(209, "IconPt", PtMaterialIcons.AccountCircle);
        builder.AddAttribute(210, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
        // This is evaluated on every render. When it returns false, the numbers 211 to 215 are
        // simply absent, which the diff handles because they stay constant.
        if (ButtonShareOrderVisible())
        {
            builder.OpenComponent<MpkButtonMenuItem>(211);
            // The method group is passed directly, so the click invokes OnModalShareOrderShow with
            // this component as receiver.
            builder.AddAttribute(212, "OnClick", EventCallback.Factory.Create(this, OnModalShareOrderShow));
            builder.AddAttribute(213, "Text", Lng.CommonApp.UserMenu_ShareOrder);
            builder.AddAttribute(214, "IconLocation", MpkButtonIconAlign.Left);
            builder.AddAttribute(215, "IconPt", PtMaterialIcons.Send);
            builder.CloseComponent();
        }
        // The separator and the sign-out item are always rendered, whether or not the share item
        // is shown.
        builder.OpenComponent<PtHr>(216);
        builder.AddAttribute(217, "Style", "display: block;");
        builder.CloseComponent();
        builder.AddMarkupContent(218, "\r\n\r\n                                                    ");
        builder.OpenComponent<MpkButtonMenuItem>(219);
        builder.AddAttribute(220, "OnClick", EventCallback.Factory.Create(this, () =>
        {
            // Sign-out goes through the base page with its own tag. The returned task is awaited
            // by the callback before the re-render.
            return SessionService.ReferenceBasePage.LogoutUser("MainLayout.razor_7");
        }));
        builder.AddAttribute(221, "Text", Lng.CommonApp.UserMenu_SignOut);
        builder.AddAttribute(222, "IconPt", PtMaterialIcons.PowerOff);
        builder.AddAttribute(223, "IconLocation", MpkButtonIconAlign.Left);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wygenerowanie znacznika modalnego okna do edycji produktu dodanego wcześniej w sesji niezalogowanego klienta.
    /// </summary>
    /// <param name="builder">Budowany obiekt znacznika.</param>
    private void BuildTemporaryOrderProductModal(RenderTreeBuilder builder)
    {
        // The modal body is a title and info block, followed by a nested container holding one row
        // with two buttons.
        builder.OpenElement(246, "div");
        builder.AddAttribute(247, "class", "d-flex flex-column align-items-center justify-content-center ptl-modal-temporary-editor");
        builder.AddAttribute(248, "b-ve4krv8n9o");

        builder.OpenElement(249, "div");
        builder.AddAttribute(250, "class", "mb-4 mt-3 d-flex flex-column align-items-center justify-content-center");
        builder.AddAttribute(251, "b-ve4krv8n9o");

        builder.OpenElement(252, "span");
        builder.AddAttribute(253, "class", "mb-1 ptl-text ptl-text-title");
        builder.AddAttribute(254, "b-ve4krv8n9o");
        builder.AddContent(255, Lng.App.MainLayoutPage.Modal_TmpProductTitle);
        builder.CloseElement();
        builder.AddMarkupContent(256, "\r\n                            ");
        builder.OpenElement(257, "span");
        builder.AddAttribute(258, "class", "mb-1 ptl-text ptl-text-info");
        builder.AddAttribute(259, "b-ve4krv8n9o");
        // The info text passes through HtmlEncodeEx, and the result is cast to MarkupString, so
        // the renderer inserts it as markup rather than escaping it again.
        builder.AddContent(260, (MarkupString)Lng.App.MainLayoutPage.Modal_TmpProductInfo.HtmlEncodeEx());
        builder.CloseElement();
        builder.CloseElement();


        builder.AddMarkupContent(261, "\r\n                        \r\n                        ");
        builder.OpenElement(262, "div");
        builder.AddAttribute(263, "class", "container");
        builder.AddAttribute(264, "style", "margin-top: 25px; margin-bottom: 14px;");
        builder.AddAttribute(265, "b-ve4krv8n9o");
        builder.OpenElement(266, "div");
        builder.AddAttribute(267, "class", "row");
        builder.AddAttribute(268, "b-ve4krv8n9o");
        builder.OpenElement(269, "div");
        builder.AddAttribute(270, "class", "col-12");
        builder.AddAttribute(271, "b-ve4krv8n9o");
        builder.OpenElement(272, "div");
        builder.AddAttribute(273, "class", "d-flex flex-row align-items-center justify-content-between w-100");
        builder.AddAttribute(274, "b-ve4krv8n9o");

        // The discard action is a link-style button, because UseDefaultStyle is false and
        // IsLinkButton is true. Clicking it runs TemporaryOrderProductDiscard.
        builder.OpenComponent<MpkButtonSimple>(275);
        builder.AddAttribute(276, "Text", Lng.App.MainLayoutPage.Modal_TmpProduct_ButtonRemove);
        builder.AddAttribute(277, "OnClick", EventCallback.Factory.Create(this, TemporaryOrderProductDiscard));
        builder.AddAttribute(278, "Class", "mx-2");
        builder.AddAttribute(279, "UseDefaultStyle", false);
        builder.AddAttribute(280, "IsLinkButton", true);
        builder.CloseComponent();
        builder.AddMarkupContent(281, "\r\n\r\n                                        ");

        builder.OpenComponent<MpkButton>(282);
        builder.AddAttribute(283, "Text", Lng.App.MainLayoutPage.Modal_TmpProduct_ButtonContinue);
        // This button component takes its handler through the Click parameter, typed for
        // MouseEventArgs, unlike the OnClick parameter of the button before it. It runs
        // TemporaryOrderProductFinalize.
        builder.AddAttribute(284, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, TemporaryOrderProductFinalize));
        builder.AddAttribute(285, "Class", "mx-2");
        builder.AddAttribute(286, "ButtonType", MpkButtonType.Primary);
        builder.CloseComponent();

        // These five closes match the flex row, column, row, container and outer div. The title
        // block was already closed earlier.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// odpowiednio przerenderiwuje treść w zależności od: <see cref="NavigationService.NavigationHistory"/> i <see cref="NavigationService.NavigationLog"/>
    /// </summary>
    /// <param name="builder">Budowany obiekt znacznika.</param>
    private void BuildForIsModalNavigationLogActive(RenderTreeBuilder builder)
    {
        // If the service or its history is null, nothing is rendered, and that includes the log
        // pane below.
        if (NavigationService?.NavigationHistory != null)
        {
            builder.OpenElement(305, "div");
            builder.AddAttribute(306, "class", "d-flex flex-column");
            builder.AddAttribute(307, "style", "overflow: auto; max-height: 50%;");
            builder.AddAttribute(308, "b-ve4krv8n9o");
            // Each history entry gets its own block with a red top border. The active entry is
            // drawn in blue and all others in black.
            foreach (var con in NavigationService.NavigationHistory)
            {
                builder.OpenElement(309, "div");
                builder.AddAttribute(310, "class", "d-flex flex-column");
                builder.AddAttribute(311, "style", "margin-top: 4px; border-top: 1px solid red");
                builder.AddAttribute(312, "b-ve4krv8n9o");
                builder.OpenElement(313, "div");
                builder.AddAttribute(314, "b-ve4krv8n9o");
                builder.OpenElement(315, "span");
                builder.AddAttribute(316, "style", $"font-size: 12px; font-weight: bolder; color: {(con.IsActive ? "blue" : "black")};");
                builder.AddAttribute(317, "b-ve4krv8n9o");
                // A null Url renders as an empty span rather than failing.
                builder.AddContent(318, con.Url ?? "");
                builder.CloseElement();
                builder.CloseElement();
        
                builder.AddMarkupContent(319, "\r\n                                    ");
        
                builder.OpenElement(320, "div");
                builder.AddAttribute(321, "b-ve4krv8n9o");
                builder.OpenElement(322, "pre");
                builder.AddAttribute(323, "style", $"font-size: 11px; line-height: 1.1; text-wrap: wrap; font-weight: bolder; color: {(con.IsActive ? "blue" : "black")};");
                builder.AddAttribute(324, "b-ve4krv8n9o");
                // The entry prints as its PosId in parentheses followed by its debug info. For
                // example, PosId 3 gives "(3) - " plus the info, and text-wrap lets long info
                // wrap.
                builder.AddContent(325, $"({con.PosId}) - {con.DebugInfo}");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        
            // Both panes are capped at half the height and scroll on their own, so a long log
            // cannot push the history out of view.
            builder.AddMarkupContent(326, "\r\n                        ");

            builder.OpenElement(327, "div");
            builder.AddAttribute(328, "class", "d-flex flex-column");
            builder.AddAttribute(329, "style", "overflow: auto; max-height: 50%; border-top: 4px solid black;");
            builder.AddAttribute(330, "b-ve4krv8n9o");

            // The counter starts at 1 and increases once per log line. With D3 formatting, 1
            // prints as "001", 42 as "042", and 1000 as "1000", since D3 sets only a minimum
            // width.
            var lp = 1;
            foreach (var str in NavigationService.NavigationLog)
            {
                builder.OpenElement(331, "pre");
                builder.AddAttribute(332, "style", "font-size: 11px; text-wrap: wrap; font-weight: bolder; margin-bottom: 2px; margin-top: 2px;");
                builder.AddAttribute(333, "b-ve4krv8n9o");
                // The post-increment prints the current number before advancing, so the first line
                // shows 001.
                builder.AddContent(334, $"{lp++:D3}: {str}");
                builder.CloseElement();
            }

            // This closes the log pane, which is the last element this fragment emits.
            builder.CloseElement();
        }
    }
}

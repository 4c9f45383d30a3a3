/*
 * Renders the signed-in user's management screen as a full-screen modal and picks its section
 * (account, addresses, preferences or orders) from the route segment. It also renders an
 * order-details overlay that shows an order status page in an iframe. Each time parameters are
 * set, the route text is mapped to a ModalContent value, captured child views may be reset, and
 * the component is marked initialized; BuildRenderTree draws nothing before that. Menu clicks
 * change the section only by navigating, so the section is recomputed from the route on the next
 * parameter set. The overlay opens from the orderuid query value or through
 * OnModalOrderDetailsShow, and OnModalOrderDetailsClose closes it by stepping browser history
 * back.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Users.Components;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.BlazorComponents.Extensions;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen.Blazor;
using System;
using System.Threading.Tasks;

namespace LorlaRa.Client.Pages.Users;

[Route("{ConfigParameter}/user/{CurrentContentString}")]
[Route("{ConfigParameter}/user/{CurrentContentString}/{ModalUrl}")]
public class UserManageModal : BasePage
{
    /// <summary>
    /// Attribute name added to every element this class renders (through AddClass, RenderMenuItem
    /// and the iframe), so stylesheet rules scoped on this attribute apply to markup built by hand
    /// here.
    /// </summary>
    private const string ScopeId = "b-kczfrw7n0r";

    /// <summary>
    /// Supplies the current user, the language texts, the base page used for navigation and logout,
    /// and error logging.
    /// </summary>
    [Inject] public SessionService SessionService { set; get; } = null!;
    private LngService Lng => SessionService.Lng;
    private LngCommonService LngCommon => SessionService.LngCommon;


    /// <summary>
    /// Compared exactly, case included, with lowercase enum names. "orders" selects Orders, but
    /// "Orders" or any unknown text falls back to Account.
    /// </summary>
    [Parameter] public string CurrentContentString { set; get; } = null!;
    /// <summary>
    /// Derived from CurrentContentString in PtOnParametersSetAsync rather than bound from the
    /// route.
    /// </summary>
    public ModalContent CurrentContent { set; get; }

    [Parameter] public string? ModalUrl { set; get; }

    /// <summary>
    /// Read from the query string. When it has a value, the order-details overlay opens for that
    /// order once parameters have been processed.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orderuid")] public Guid? OrderUid { set; get; } = null!;

    /// <summary>
    /// These four references are set by reference capture in RenderCurrentContent when their
    /// section is rendered, and stay null until then.
    /// </summary>
    protected UserAccountModal? userAccountModal { set; get; }
    protected UserAddressesModal? userAddressesModal { set; get; }
    protected UserConsentsModal? userConsentsModal { set; get; }
    protected UserOrdersModal? userOrdersModal { set; get; }

    /// <summary>
    /// Lowercased, these names are the route segments that select each section.
    /// </summary>
    public enum ModalContent
    {
        Account,
        Addresses,
        Preferences,
        Orders
    }

    protected override async Task PtOnParametersSetAsync()
    {
        try
        {
            // If the user data check fails, IsInitialized is never set, so the component keeps
            // rendering nothing.
            var checkUserdata = await SessionService.IsSuccessCheckUserData();
            if (!checkUserdata)
            {
                return;
            }

            // An empty or whitespace-only segment means the account section.
            if (string.IsNullOrWhiteSpace(CurrentContentString))
            {
                CurrentContent = ModalContent.Account;
            }
            else if (CurrentContentString == ModalContent.Orders.ToString().ToLower())
            {
                CurrentContent = ModalContent.Orders;
            }
            else if (CurrentContentString == ModalContent.Addresses.ToString().ToLower())
            {
                CurrentContent = ModalContent.Addresses;
            }
            else if (CurrentContentString == ModalContent.Preferences.ToString().ToLower())
            {
                CurrentContent = ModalContent.Preferences;
            }
            else
            {
                CurrentContent = ModalContent.Account;
            }

            // The URL path, query left aside, already ends at the section itself, so every child
            // view that has been captured is reset to its first screen. Children that have not been
            // rendered yet are null and are skipped.
            var uriPath = NavigationService.Uri.Split('?')[0];
            if (uriPath.EndsWith(CurrentContent.ToString().ToLower(), StringComparison.InvariantCultureIgnoreCase))
            {
                userAccountModal?.ResetModalView();
                userAddressesModal?.ResetModalView();
                userConsentsModal?.ResetModalView();
                userOrdersModal?.ResetModalView();
            }
            else if (NavigationService.Uri.Contains(CurrentContent.ToString().ToLower()))
            {
                if (!NavigationService.Uri.EndsWith(CurrentContent.ToString().ToLower()))
                {
                    await NavigationService.ChangeUrl(NavigationService.Uri.Replace(NavigationService.Uri.Substring(NavigationService.Uri.LastIndexOf("/")), ""));
                }
            }

            // Must be set before rendering is wanted, because BuildRenderTree returns early while
            // it is false.
            IsInitialized = true;
            await base.PtOnParametersSetAsync();

            // Renders first and waits briefly so the overlay component is in the tree before it is
            // activated for the requested order.
            if (OrderUid.HasValue)
            {
                await InvokeAsync(StateHasChanged);
                await Task.Delay(5);
                OnModalOrderDetailsShow(OrderUid.Value);
            }
        }
        catch (Exception e)
        {
            // Logs under this method's name and rethrows, so callers still see the failure.
            SessionService.SendLogError("UserManageModal.OnParametersSetAsync -> throw an unexpected exception.", e);
            throw;
        }
    }


    /// <summary>
    /// Used by MenuItemClass to mark the selected menu entry.
    /// </summary>
    private bool IsCurrentContent(ModalContent content)
    {
        return content == CurrentContent;
    }

    /// <summary>
    /// Clicking the section already shown does nothing. Otherwise it navigates to the section's
    /// URL, and the new route drives CurrentContent on the next parameter set.
    /// </summary>
    private async Task ChangeContent(ModalContent content)
    {
        if (CurrentContent == content)
        {
            return;
        }

        NavigationService.NavigateTo(GetUrlRedirectToAccountPage(content), "UserManageModal.ChangeContent_1");
    }

    /// <summary>
    /// Leaves the modal by navigating back to the URL that preceded "/user". Used by the close icon
    /// and by the orders view's ForceClose callback.
    /// </summary>
    private async Task GoBack()
    {
        await NavigationService.BackNavigateTo(NavigationService.GetUrlBefore("/user"), "UserManageModal.GoBack_1");
    }

    #region ModalOrderDetails

    /// <summary>
    /// Guards against opening the overlay twice. MpkModal's IsActiveChanged callback can also set
    /// it.
    /// </summary>
    public bool IsModalOrderDetailsActive { set; get; } = false;
    private string ModalOrderDetailsSrc { set; get; } = null!;

    /// <summary>
    /// Builds the iframe address from the shop number and the order id, then shows the overlay.
    /// Unless ignoreJsNavi is true, it pushes a "/details" history entry, which
    /// OnModalOrderDetailsClose later steps back over.
    /// </summary>
    public async Task OnModalOrderDetailsShow(Guid orderUid, bool ignoreJsNavi = false)
    {
        try
        {
            if (IsModalOrderDetailsActive)
            {
                return;
            }

            ModalOrderDetailsSrc = SessionService.ReferenceBasePage.GetOrderStatusUri(SessionService.Shop?.ShopNumber, orderUid).ToString();

            IsModalOrderDetailsActive = true;

            if (!ignoreJsNavi)
            {
                await SessionService.ReferenceBasePage.NavigationService.PushState("UserManageModal.OnModalOrderDetailsShow_1", "/details");
            }

            StateHasChanged();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("UserOrdersModal.OnModalOrderDetailsShow -> throw an unexpected exception.", e);
            throw;
        }
    }

    /// <summary>
    /// IsRefreshing makes BuildRenderTree render nothing while the overlay is torn down. After a
    /// short delay the overlay flag is cleared and history goes back one step. The iframe source is
    /// then emptied, the view re-renders, and history goes back one more step, so two steps in
    /// total.
    /// </summary>
    private async Task OnModalOrderDetailsClose()
    {
        try
        {
            IsRefreshing = true;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            IsModalOrderDetailsActive = false;
            await SessionService.ReferenceBasePage.NavigationService.NativeBack("UserManageModal.OnModalOrderDetailsClose_1", 1);

            ModalOrderDetailsSrc = string.Empty;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(10);
            await SessionService.ReferenceBasePage.NavigationService.NativeBack("UserManageModal.OnModalOrderDetailsClose_2", 1);
        }
        catch (Exception e)
        {
            SessionService.SendLogError("UserOrdersModal.OnModalOrderDetailsClose -> throw an unexpected exception.", e);
            throw;
        }
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Produces no markup while refreshing, before initialization, or without a user. Sequence
    /// numbers are fixed literals with gaps, because AddClass consumes two numbers (sequence and
    /// sequence + 1) for every element.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsRefreshing || !IsInitialized || SessionService.User is null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        AddClass(builder, 1, "ptl-mpk-modal ptl-user-manage-modal ");

        builder.OpenElement(3, "div");
        AddClass(builder, 4, "container-fluid ptl-mpk-modal-type ptl-mpk-modal-type-Full");

        builder.OpenElement(6, "div");
        AddClass(builder, 7, "ptl-mpk-modal-type-Full-content");

        RenderTopBar(builder, 9);

        builder.OpenElement(31, "div");
        AddClass(builder, 32, "ptl-mpk-modal-child-content");

        builder.OpenElement(34, "div");
        // Native app users get the container class without footer spacing and see neither menu.
        AddClass(builder, 35, "container-fluid container-md " + (SessionService.User.IsNativeAppUser ? "ptl-mpk-modal-child-content-container" : "ptl-mpk-modal-child-content-container-with-footer"));

        builder.OpenElement(37, "div");
        AddClass(builder, 38, "row");

        if (!SessionService.User.IsNativeAppUser)
        {
            RenderDesktopMenu(builder, 40);
        }

        // Content column: full width first on small screens, nine columns and second position from
        // the md breakpoint.
        builder.OpenElement(113, "div");
        AddClass(builder, 114, "col-12 order-0 col-md-9 order-md-1 ptl-content");
        if (SessionService.User is not null)
        {
            RenderCurrentContent(builder, 116);
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        if (!SessionService.User.IsNativeAppUser)
        {
            RenderMobileMenu(builder, 127);
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The overlay is always in the tree; whether it shows is controlled through its IsActive
        // parameter.
        RenderOrderDetailsModal(builder, 202);

        builder.CloseElement();
    }

    /// <summary>
    /// Each render helper opens its own region, so its sequence numbers restart at 0 without
    /// clashing with the caller's numbers.
    /// </summary>
    private void RenderTopBar(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        AddClass(builder, 1, "d-flex flex-row align-items-center justify-content-center ptl-top");

        builder.OpenElement(3, "div");
        AddClass(builder, 4, " container");
        builder.OpenElement(6, "div");
        AddClass(builder, 7, "row");
        builder.OpenElement(9, "div");
        AddClass(builder, 10, "col-12");
        builder.OpenElement(12, "div");
        AddClass(builder, 13, "ptl-top-content");
        builder.OpenComponent<TopTitlePresenter>(15);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Close icon in the top bar; it leaves the modal through GoBack.
        builder.OpenComponent<PtIcon>(16);
        builder.AddComponentParameter(17, "Src", PtMaterialIcons.Close);
        builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, GoBack));
        builder.AddComponentParameter(19, "Class", "ptl-icon ptg-top-icon-close");
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Desktop side menu, hidden below the md breakpoint. "flex-row" lays each item's icon and text
    /// side by side. Entries are ordered Account, Addresses, Orders, Preferences.
    /// </summary>
    private void RenderDesktopMenu(RenderTreeBuilder builder, int sequence)
    {
        const string direction = "flex-row";

        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        AddClass(builder, 1, "d-none d-md-block col-12 order-1 col-md-3 order-md-0 ptl-menu-desktop");
        builder.OpenElement(3, "div");
        AddClass(builder, 4, "d-flex flex-column ptl-menu-desktop-content");

        RenderMenuItem(builder, 6, MenuItemClass(direction, ModalContent.Account), PtMaterialIcons.AccountCircle, Lng.CommonApp.UserMenu_Account,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Account)));
        RenderMenuItem(builder, 7, MenuItemClass(direction, ModalContent.Addresses), PtMaterialIcons.Home, Lng.CommonApp.UserMenu_Addresses,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Addresses)));
        RenderMenuItem(builder, 8, MenuItemClass(direction, ModalContent.Orders), PtMaterialIcons.ReceiptLong, Lng.CommonApp.UserMenu_Orders,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Orders)));
        RenderMenuItem(builder, 9, MenuItemClass(direction, ModalContent.Preferences), PtMaterialIcons.Settings, Lng.CommonApp.UserMenu_Preferences,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Preferences)));

        builder.OpenComponent<PtHr>(10);
        builder.AddComponentParameter(11, "Class", "ptl-hr");
        builder.CloseComponent();

        // On desktop, signing out also asks the main layout to close the user modal.
        RenderMenuItem(builder, 12, SignOutItemClass(direction), PtMaterialIcons.Logout, Lng.CommonApp.UserMenu_SignOut,
            EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                SessionService.ReferenceBasePage.LogoutUser("UserManageModal.razor_1");
                SessionService.ReferenceMainLayout.OnModalUserManageClose();
            }));

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Bottom menu shown only below the md breakpoint. "flex-column" stacks icon over text, and
    /// Preferences comes before Orders. Its sign-out entry only logs the user out.
    /// </summary>
    private void RenderMobileMenu(RenderTreeBuilder builder, int sequence)
    {
        const string direction = "flex-column";

        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        AddClass(builder, 1, "d-flex align-items-center d-md-none ptl-menu-mobile");
        builder.OpenElement(3, "div");
        AddClass(builder, 4, "d-flex flex-row ptl-menu-mobile-content");

        RenderMenuItem(builder, 6, MenuItemClass(direction, ModalContent.Account), PtMaterialIcons.AccountCircle, Lng.CommonApp.UserMenu_Account,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Account)));
        RenderMenuItem(builder, 7, MenuItemClass(direction, ModalContent.Addresses), PtMaterialIcons.Home, Lng.CommonApp.UserMenu_Addresses,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Addresses)));
        RenderMenuItem(builder, 8, MenuItemClass(direction, ModalContent.Preferences), PtMaterialIcons.Settings, Lng.CommonApp.UserMenu_Preferences,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Preferences)));
        RenderMenuItem(builder, 9, MenuItemClass(direction, ModalContent.Orders), PtMaterialIcons.ReceiptLong, Lng.CommonApp.UserMenu_Orders,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeContent(ModalContent.Orders)));

        // A 1px wide divider that stands vertically between the items of the horizontal bar.
        builder.OpenComponent<PtHr>(10);
        builder.AddComponentParameter(11, "Width", "1px");
        builder.AddComponentParameter(12, "Height", "unset");
        builder.CloseComponent();

        RenderMenuItem(builder, 13, SignOutItemClass(direction), PtMaterialIcons.Logout, Lng.CommonApp.UserMenu_SignOut,
            EventCallback.Factory.Create<MouseEventArgs>(this, () => SessionService.ReferenceBasePage.LogoutUser("UserManageModal.razor_2")));

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Appends "ptl-menu-item-selected" only for the section currently shown.
    /// </summary>
    private string MenuItemClass(string direction, ModalContent content)
    {
        return $"d-flex {direction} align-items-center justify-content-start ptl-menu-item " + (IsCurrentContent(content) ? "ptl-menu-item-selected" : "");
    }

    /// <summary>
    /// Sign-out is never a section, so its item never gets the selected class.
    /// </summary>
    private static string SignOutItemClass(string direction)
    {
        return $"d-flex {direction} align-items-center justify-content-start ptl-menu-item";
    }

    /// <summary>
    /// Static because it reads only its arguments and ScopeId. Its own region keeps the inner
    /// numbers 0 to 10 separate for every item.
    /// </summary>
    private static void RenderMenuItem(RenderTreeBuilder builder, int sequence, string cssClass, PtMaterialIcons icon, string text, EventCallback<MouseEventArgs> onClick)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        // Blazor wires the EventCallback as the div's click handler.
        builder.AddAttribute(2, "onclick", onClick);
        builder.AddAttribute(3, ScopeId);

        builder.OpenComponent<PtIcon>(4);
        builder.AddComponentParameter(5, "Class", "ptl-menu-item-icon");
        builder.AddComponentParameter(6, "Src", icon);
        builder.CloseComponent();

        builder.OpenElement(7, "span");
        AddClass(builder, 8, "ptl-menu-item-text");
        builder.AddContent(10, text);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Renders only the child for the current section, with Account as the fallback. Each case uses
    /// distinct sequence numbers so that switching sections replaces the child instead of reusing
    /// it.
    /// </summary>
    private void RenderCurrentContent(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        switch (CurrentContent)
        {
            case ModalContent.Addresses:
                builder.OpenComponent<UserAddressesModal>(0);
                builder.AddComponentReferenceCapture(1, value => userAddressesModal = (UserAddressesModal)value);
                builder.CloseComponent();
                break;
            case ModalContent.Preferences:
                builder.OpenComponent<UserConsentsModal>(2);
                builder.AddComponentReferenceCapture(3, value => userConsentsModal = (UserConsentsModal)value);
                builder.CloseComponent();
                break;
            case ModalContent.Orders:
                builder.OpenComponent<UserOrdersModal>(4);
                // The orders view can close the whole modal through this callback, which runs
                // GoBack.
                builder.AddComponentParameter(5, "ForceClose", EventCallback.Factory.Create(this, GoBack));
                builder.AddComponentReferenceCapture(6, value => userOrdersModal = (UserOrdersModal)value);
                builder.CloseComponent();
                break;
            case ModalContent.Account:
            default:
                builder.OpenComponent<UserAccountModal>(7);
                builder.AddComponentReferenceCapture(8, value => userAccountModal = (UserAccountModal)value);
                builder.CloseComponent();
                break;
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// Full-type MpkModal whose close action runs OnModalOrderDetailsClose. Its body is an iframe
    /// loading ModalOrderDetailsSrc with a centered spinner placed alongside it.
    /// </summary>
    private void RenderOrderDetailsModal(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenComponent<MpkModal>(0);
        builder.AddComponentParameter(1, "Title", Lng.UserApp.UserOrdersModal.ModalOrderDetailsTitle);
        builder.AddComponentParameter(2, "Type", MpkModal.ModalType.Full);
        builder.AddComponentParameter(3, "OnClose", EventCallback.Factory.Create(this, OnModalOrderDetailsClose));
        builder.AddComponentParameter(4, "IsActive", IsModalOrderDetailsActive);
        // Keeps IsModalOrderDetailsActive in step when the modal changes its own active state.
        builder.AddComponentParameter(5, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => { IsModalOrderDetailsActive = value; }));
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            AddClass(content, 1, "d-flex align-items-center ptl-order-content justify-content-center w-100 h-100");

            content.OpenElement(3, "iframe");
            // Lazy loading lets the browser defer fetching the order page.
            content.AddAttribute(4, "loading", "lazy");
            content.AddAttribute(5, "class", "w-100 h-100");
            content.AddAttribute(6, "src", ModalOrderDetailsSrc);
            content.AddAttribute(7, ScopeId);
            content.CloseElement();

            content.OpenComponent<MpkSpinner>(8);
            content.AddComponentParameter(9, "Mode", MpkSpinner.Modes.Center);
            content.CloseComponent();

            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseRegion();
    }

    /// <summary>
    /// Adds the class and the scope attribute on two consecutive sequence numbers, so callers leave
    /// a gap of one after each call.
    /// </summary>
    private static void AddClass(RenderTreeBuilder builder, int sequence, string cssClass)
    {
        builder.AddAttribute(sequence, "class", cssClass);
        builder.AddAttribute(sequence + 1, ScopeId);
    }

    #endregion
}

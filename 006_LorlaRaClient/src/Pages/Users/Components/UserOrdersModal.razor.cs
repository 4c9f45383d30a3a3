/*
 * Shows a modal listing the signed-in customer's orders, a few at a time, with an order-details
 * view and a way to restore an old order. Pages come from OrderApiService and are appended to
 * CurrentLoadedOrders, whose Count is the skip offset for the next request. The total order count
 * is cached and fetched again only after five minutes. The component subscribes to
 * MauiProgram.OnResume when initialized and unsubscribes on dispose. RestoreOrder switches the
 * session to the chosen order's shop; if that fails, it rolls back to the order that was active
 * before.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.Components;
using LorlaRa.Shared.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;

namespace LorlaRa.Client.Pages.Users.Components;

public partial class UserOrdersModal : ComponentBase, IAsyncDisposable
{
    [Inject] public SessionService SessionService { get; set; } = null!;
    private LngService Lng => SessionService.Lng;
    private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon => SessionService.LngCommon;
    
    [Inject] public required OrderApiService OrderApiService { get; set; }
    [Inject] public required IJSRuntime JSRuntime { get; set; }
    [Inject]  public NavigationService NavigationService { get; set; }
    
    /// <summary>
    /// Invoked only after a successful restore, so the parent can close this modal before the
    /// redirect to the basket.
    /// </summary>
    [Parameter] public EventCallback ForceClose { get; set; }

    private bool IsFirstRequest { get; set; } = true;
    
    public long OrdersCount { get; set; } = 0;
    public int CurrentLoaded { get; set; } = 0;
    
    /// <summary>
    /// Items are only ever appended, so Count is the number already fetched and is passed as the
    /// skip value for the next page.
    /// </summary>
    private List<OrderShortCustomerInfo> CurrentLoadedOrders = new();
    /// <summary>
    /// Starts true and is cleared only after the first page loads; LoadMore sets it again while it
    /// fetches.
    /// </summary>
    private bool IsBusy { get; set; } = true;

    /// <summary>
    /// A value of -1 makes CanLoadMore return false whatever has been loaded.
    /// </summary>
    private int CountOrders { get; set; } = 0;
    private DateTime LastCheckOrdersCount { get; set; }
    /// <summary>
    /// With the count last checked at 10:00, GetOrders fetches it again only on a call at or after
    /// 10:05.
    /// </summary>
    private static readonly TimeSpan FrequencyGetCountOrders = new TimeSpan(0, 0, minutes: 5, 0);

    public bool IsModalOrderDetailsActive { get; set; }
    private string ModalOrderDetailsSrc { get; set; }

    private bool IsModalErrorActive { get; set; }
    private string ModalErrorTitle { get; set; }
    private string ModalErrorMessage { get; set; }
    private string ModalErrorOk { get; set; }

    /// <summary>
    /// Kept in a field so that the exact delegate added to OnResume can be removed again in
    /// OnAppResume and DisposeAsync.
    /// </summary>
    private EventHandler? AppResumeHandler;

    /// <summary>
    /// Hides both the details and error views and clears the details source. It does not touch
    /// browser history.
    /// </summary>
    public void ResetModalView()
    {
        IsModalOrderDetailsActive = false;
        ModalOrderDetailsSrc = string.Empty;
        IsModalErrorActive = false;
        
        StateHasChanged();
    }
    
    protected override void OnInitialized()
    {
        base.OnInitialized();
        
        // The lambda discards the sender and args and does not await the returned task.
        AppResumeHandler = (_, _) => OnAppResume();
        MauiProgram.OnResume += AppResumeHandler;
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Clearing the list first makes the skip offset zero, so the first request returns the
            // newest page of five.
            CurrentLoadedOrders.Clear();
            await GetOrders(takeElements: 5);
            
            IsBusy = false;
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(message: $"{nameof(UserOrdersModal)}.{nameof(OnInitializedAsync)} -> throw an unexpected exception.", ex: ex, callerMemberName: nameof(OnInitializedAsync));
            throw;
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // When the current URI ends with "/details", another five orders are appended after the
        // ones already loaded.
        if (NavigationService.Uri.EndsWith("/details", StringComparison.InvariantCultureIgnoreCase))
        {
            await GetOrders(takeElements: 5);    
        }
    }

    public async Task OnModalOrderDetailsShow(OrderShortCustomerInfo? orderShortCustomerInfo, bool ignoreJsNavi = false)
    {
        try
        {
            // A null order leaves ModalOrderDetailsSrc as it was and only shows the view again.
            if (orderShortCustomerInfo != null)
            {
                ModalOrderDetailsSrc = SessionService.ReferenceBasePage.GetOrderStatusUri(orderShortCustomerInfo.ShopNumber, orderShortCustomerInfo.OrderUId).ToString();
            }

            IsModalOrderDetailsActive = true;
            
            // Pass true when the "/details" history entry already exists, so that no second entry
            // is pushed.
            if (!ignoreJsNavi)
            {
                await SessionService.ReferenceBasePage.NavigationService.PushState($"{nameof(UserAccountModal)}.{nameof(OnModalOrderDetailsShow)}_1", "/details");        
            }

            StateHasChanged();
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(message: $"{nameof(UserOrdersModal)}.{nameof(OnModalOrderDetailsShow)} -> throw an unexpected exception.", ex: ex, callerMemberName: nameof(OnModalOrderDetailsShow));
            throw;
        }
    }
    
    private async Task OnModalOrderDetailsClose()
    {
        try
        {
            IsModalOrderDetailsActive = false;
            
            // Pops the history entry pushed by OnModalOrderDetailsShow. The source is cleared only
            // after that step.
            await SessionService.ReferenceBasePage.NavigationService.NativeBack($"{nameof(UserAccountModal)}.{nameof(OnModalOrderDetailsClose)}_1", 1);
            
            ModalOrderDetailsSrc = string.Empty;
            StateHasChanged();
            
            // Appends the next StepLoadItems orders. For example, with 5 loaded, it requests skip
            // 5 and take 5.
            await GetOrders(takeElements: StepLoadItems);
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(message: $"{nameof(UserOrdersModal)}.{nameof(OnModalOrderDetailsClose)} -> throw an unexpected exception.", ex: ex, callerMemberName: nameof(OnModalOrderDetailsClose));
            throw;
        }
    }
    
    private async Task RestoreOrder(OrderShortCustomerInfo order)
    {
        // The current shop and order are saved before anything changes, so the finally block can
        // switch back to them.
        string backupShopNumber = SessionService.Shop!.ShopNumber;
        Guid? backupOrderUid = SessionService.Order?.Uid;
        
        bool isSuccess = false;

        try
        {
            // If either the payment reset or the shop initialization returns false, isSuccess
            // stays false and the finally block rolls back, but no error view is shown.
            if (await SessionService.OrderPaymentReset(order.ShopNumber, order.OrderUId))
            {
                if (await SessionService.ShopInitialize(order.ShopNumber, false))
                {
                    // Replaces the old shop number with the new one in the current URI. For
                    // example, ".../shopA/..." becomes ".../shopB/...".
                    string reloadUrl = SessionService.ReferenceBasePage.NavigationService.Uri.Replace(backupShopNumber, order.ShopNumber);
                    
                    await SessionService.ReferenceBasePage.SetUrl(reloadUrl);
                    
                    await SessionService.UserUpdateDefaultShop(order.ShopNumber);
                    
                    await SessionService.ReferenceMainLayout.RefreshAsync();
                    
                    if (ForceClose.HasDelegate)
                    {
                        await ForceClose.InvokeAsync();
                    }
                    
                    await SessionService.ReferenceBasePage.RedirectToBasket($"{nameof(UserOrdersModal)}.{nameof(RestoreOrder)}", false, true);
                    
                    isSuccess = true;
                }
            }
        }
        catch (Exception ex)
        {
            // An exception here is logged and turned into the error view with its own "/error"
            // history entry, which OnModalErrorMessageHide pops again.
            SessionService.SendLogError(message: $"{nameof(UserOrdersModal)}.{nameof(RestoreOrder)}_1 -> throw an unexpected exception.", ex: ex, callerMemberName: nameof(RestoreOrder));
            
            IsModalErrorActive = true;
            await SessionService.ReferenceBasePage.NavigationService.PushState($"{nameof(UserAccountModal)}.{nameof(RestoreOrder)}_1", "/error");
            
            ModalErrorTitle = Lng.UserApp.UserOrdersModal.Notification_RestoreOrderTitle;
            ModalErrorMessage = Lng.UserApp.UserOrdersModal.Notification_RestoreOrderDesc;
            ModalErrorOk = Lng.UserApp.UserOrdersModal.Notification_RestoreOrderOkButton;
        }
        finally
        {
            // Runs after any unsuccessful restore, whether from a false result or an exception,
            // and reloads the saved order.
            if (!isSuccess)
            {
                try
                {
                    if (backupOrderUid != null)
                    {
                        var tempOrder = await SessionService.orderApiService.GetOrderAsync(backupShopNumber, backupOrderUid.Value, null);

                        // A null tempOrder also differs from the current shop number, so the
                        // backup shop is initialized again even when the order is not found.
                        if (tempOrder?.ShopNumber != SessionService.Shop.ShopNumber)
                        {
                            await SessionService.ShopInitialize(backupShopNumber, false);
                        }

                        if (tempOrder != null)
                        {
                            await SessionService.OrderSet(tempOrder);

                            string reloadUrl = SessionService.ReferenceBasePage.NavigationService.Uri.Replace(backupShopNumber, tempOrder.ShopNumber);
                            
                            await SessionService.ReferenceBasePage.SetUrl(reloadUrl);

                            // Calls the JavaScript function "deleteBrowserHistory" after the URL
                            // is reset. An exception in this rollback is logged and rethrown.
                            await JSRuntime.InvokeVoidAsync("deleteBrowserHistory");

                            await SessionService.UserUpdateDefaultShop(tempOrder.ShopNumber);
                            await SessionService.UserUpdateCurrentOrder(tempOrder.ShopNumber, tempOrder.Uid);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SessionService.SendLogError($"{nameof(UserOrdersModal)}.{nameof(RestoreOrder)}_2 -> throw an unexpected exception.", ex, nameof(RestoreOrder));
                    throw;
                }
            }
        }
    }

    private async Task OnModalErrorMessageHide()
    {
        IsModalErrorActive = false;
        
        await SessionService.ReferenceBasePage.NavigationService.NativeBack($"{nameof(UserAccountModal)}.{nameof(OnModalErrorMessageHide)}_1", 1);
        
        // InvokeAsync marshals the rerender onto the renderer's dispatcher.
        await InvokeAsync(StateHasChanged);
    }

    public async Task GetOrders(int takeElements)
    {
        try
        {
            // The first call always fetches the count and sets the timestamp, so the five-minute
            // check below does not fire again on that same call.
            if (IsFirstRequest)
            {
                IsFirstRequest = false;
                LastCheckOrdersCount = DateTime.Now;
                CountOrders = await OrderApiService.CountOrdersCustomer(SessionService.User.Uid, SessionService.User.IsNativeAppUser);
            }
            
            if (DateTime.Now >= LastCheckOrdersCount.Add(FrequencyGetCountOrders))
            {
                LastCheckOrdersCount = DateTime.Now;
                CountOrders = await OrderApiService.CountOrdersCustomer(SessionService.User.Uid, SessionService.User.IsNativeAppUser);
            }

            // Uses the loaded count as the skip offset. Whatever the server returns, including an
            // empty list, is appended unchanged.
            List<OrderShortCustomerInfo> ordersPart = await OrderApiService.GetOrderCustomerInfo(SessionService.User.Uid, SessionService.User.IsNativeAppUser, CurrentLoadedOrders.Count, takeElements);
            CurrentLoadedOrders.AddRange(ordersPart);
        }
        catch (Exception ex)
        {
            SessionService.SendLogError($"{nameof(UserOrdersModal)}.{nameof(GetOrders)} -> throw an unexpected exception.", ex, nameof(GetOrders));
            throw;
        }
    }

    private const int StepLoadItems = 5;
    public async Task LoadMore()
    {
        try
        {
            // The busy state is rendered and given a short delay before the request starts.
            IsBusy = true;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(20);

            List<OrderShortCustomerInfo> ordersPart = await OrderApiService.GetOrderCustomerInfo(SessionService.User.Uid, SessionService.User.IsNativeAppUser, CurrentLoadedOrders.Count, StepLoadItems);
            CurrentLoadedOrders.AddRange(ordersPart);

            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            // A short delay lets the new rows render before scrolling to the first new item's
            // HtmlId. When nothing new was returned, null is passed as the id.
            await Task.Delay(10);

            // This call scrolls to the first order of the page just loaded.
            await JSRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToElementId", ordersPart.FirstOrDefault()?.HtmlId);
        }
        catch (Exception ex)
        {
            SessionService.SendLogError($"{nameof(UserOrdersModal)}.{nameof(LoadMore)} -> throw an unexpected exception.", ex, nameof(LoadMore));
            throw;
        }
    }
    
    public async Task OnAppResume()
    {
        try
        {
            // On resume, an open details view is closed, which also loads another page; otherwise
            // five more orders are appended.
            if (IsModalOrderDetailsActive)
            {
                await OnModalOrderDetailsClose();
            }
            else
            {
                await GetOrders(takeElements: 5);
            }
        }
        catch (Exception)
        {
            // The exception is not rethrown. Instead the handler is removed, so later resumes no
            // longer reach this component.
            MauiProgram.OnResume -= AppResumeHandler;
        }
    }

    public bool CanLoadMore()
    {
        // For example, CountOrders 12 with 10 loaded gives true, while 12 loaded, or CountOrders
        // -1, gives false.
        return CountOrders == -1 ? false : CountOrders > CurrentLoadedOrders.Count ? true : false;
    }

    public async ValueTask DisposeAsync()
    {
        // Removes the same delegate added in OnInitialized. Removing it after OnAppResume has
        // already done so has no further effect.
        MauiProgram.OnResume -= AppResumeHandler;
    }
}

/*
 * Shows the end of checkout for one order, identified by a GUID route value with an optional
 * config prefix. Each time parameters are set, it loads the order for the session shop, or the
 * page's own shop number. For online wire-transfer orders it also loads that sales channel's
 * wire-transfer provider. Any failure is logged and redirects to the home page. The other methods
 * build an order status URL, carrying order, shop and language, or go to the account orders view.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Users;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Main
{
    [Route("/checkout/end/{OrderUid:guid}")]
    [Route("/{ConfigParameter}/checkout/end/{OrderUid:guid}")]
    public partial class OrderSuccessPage : BasePage
    {
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private OrderApiService OrderApiService { get; set; }
        [Inject] private SessionService SessionService { get; set; }
        private LngService Lng => SessionService.Lng;

        [Parameter] public Guid OrderUid { get; set; }

        private MpkOrder Order { get; set; }
        private PaymentProviderWireTransfer WireTransfer { get; set; }
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            try
            {
                Order = await OrderApiService.GetOrderAsync(SessionService.Shop?.ShopNumber ?? ShopNumber, OrderUid, SessionService.Shop);

                // The provider type is matched by enum name, ignoring case, and is called on the
                // constant, so a null provider string just yields false.
                if (Order.PaymentMethod == PaymentMethod.Online && PaymentProviderType.WireTransfer.ToString().Equals(Order.PaymentProviderStringType, StringComparison.InvariantCultureIgnoreCase))
                {
                    WireTransfer = await SessionService.GetPaymentProviderWireTransfer(Order.SalesChannel.SalesChannelId);
                }

                // Set only after every load succeeds, so the catch path never marks the page
                // initialized.
                IsInitialized = true;

            }
            catch (Exception ex)
            {
                SessionService.SendLogError("OrderSuccessPage.OnParametersSetAsync", ex, nameof(OnParametersSetAsync));
                await RedirectToHomePage("OrderSuccessPage.OnParameterSetAsync_1");
            }

        }

        private async Task GoToUrlOrderStatus()
        {
            Uri uri = null;
            Dictionary<string, string> queryString = new()
            {
                { "order", Order.Uid.ToString() },
                { "shop", Order.ShopNumber },
                { "lng", Lng.SelectedLng }
            };

            // The server URL is joined directly to "order/status", so it must end with a slash;
            // AddQueryString encodes each value.
            uri = new Uri(QueryHelpers.AddQueryString(AppEnvironment.GetServerUrl + "order/status", queryString));

            // Relies on Order having been loaded.
            await JsRuntime.InvokeVoidAsync("redirect", uri);
        }
        private async Task RedirectToOrderHistory(Guid orderUid)
        {
            // The order id is appended with "?", so the account page URL is expected to carry no
            // query string.
            NavigationService.NavigateTo(SessionService.ReferenceBasePage.GetUrlRedirectToAccountPage(UserManageModal.ModalContent.Orders) + $"?orderuid={orderUid}", "OrderSuccessPage.RedirectToOrderHistory_1");
        }

        private string GetUrlOrderStatus()
        {
            // Lets markup ask for the link before the order loads, giving an empty string.
            if (Order == null)
            {
                return string.Empty;
            }

            Dictionary<string, string> queryString = new()
            {
                { "order", Order.Uid.ToString() },
                { "shop", Order.ShopNumber },
                { "lng", Lng.SelectedLng }
            };

            var uri = new Uri(QueryHelpers.AddQueryString(AppEnvironment.GetServerUrl + "order/status", queryString));
            return uri.ToString();
        }

    }
}

/*
 * Client-side wrappers for the shop/Order routes: each method copies its arguments into a request
 * object, posts it to a fixed route with the inherited PostAsync, and hands back one field of the
 * reply, or null (-1 for the count) when no reply arrives. The class keeps no state beyond the
 * MpkClient given to the base. ReplaceOrderAsync and CheckoutOrderAsync change the caller's order
 * in place before posting, so those edits stay even when the post fails.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;
using System;
using System.Net.Mail;
using LorlaRa.Shared.Interfaces;

namespace LorlaRa.Client.Services.Api
{
    public class OrderApiService : BaseApiService
    {
        public OrderApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Fetches only the order's ETag, through the timestamp-v2 request keyed by document id and
        /// shop number, without loading the order; null when there is no reply or it has no ETag.
        /// </summary>
        public async Task<string> GetOrderETagV2(string documentId, string shopNumber, CancellationToken cancellationToken = default)
        {
            var request = new GetOrderTimestampV2Request()
            {
                DocumentId = documentId,
                ShopNumber = shopNumber
            };

            var response = await PostAsync<GetOrderTimestampV2Response, GetOrderTimestampV2Request>("shop/Order/get-order-timestamp-v2", request);

            return response?.ETag;
        }

        /// <summary>
        /// Fetches one order by shop number and id; queryOnlyStatus is passed through as is, and
        /// leaving it null leaves it unset in the request.
        /// </summary>
        public async Task<MpkOrder> GetOrderAsync(string shopNumber, Guid orderUId, MpkShop shop, OrderStatus? queryOnlyStatus = null, CancellationToken cancellationToken = default)
        {
            var request = new GetOrderRequest()
            {
                ShopNumber = shopNumber,
                OrderUId = orderUId,
                QueryOnlyStatus = queryOnlyStatus
            };

            var response = await PostAsync<GetOrderResponse, GetOrderRequest>("shop/Order/get-order", request);

            if (response?.Order == null)
                return null;

            // With a shop given, the order's currency code, symbol and VAT rate are replaced by
            // the shop's values; with a null shop the values from the reply are kept.
            if(shop != null)
            {
                response.Order.CurrencyCode = shop.CurrencyCode;
                response.Order.CurrencySymbol = shop.CurrencySymbol;
                response.Order.VatRate = shop.VatRate;
            }

            return response.Order;
        }

        /// <summary>
        /// Looks an order up by its shared id alone, with no shop number, and unlike GetOrderAsync
        /// copies no shop values onto it.
        /// </summary>
        public async Task<MpkOrder> GetOrderSharedAsync(Guid orderSharedUId, OrderStatus? queryOnlyStatus = null, CancellationToken cancellationToken = default)
        {
            var request = new GetOrderSharedRequest()
            {
                OrderSharedUId = orderSharedUId,
                QueryOnlyStatus = queryOnlyStatus
            };

            var response = await PostAsync<GetOrderSharedResponse, GetOrderSharedRequest>("shop/Order/get-order-shared", request);

            if (response?.Order == null)
                return null;

            return response.Order;
        }

        /// <summary>
        /// Returns the UserUId from the reply, or null when no reply arrives.
        /// </summary>
        public async Task<Guid?> GetOrderBelongInfoAsync(Guid orderUId, CancellationToken cancellationToken = default)
        {
            var request = new GetOrderBelongInfoRequest()
            {
                OrderUId = orderUId
            };

            var response = await PostAsync<GetOrderBelongInfoResponse, GetOrderBelongInfoRequest>("shop/Order/get-order-belong-info", request);

            if (response == null)
                return null;

            return response.UserUId;
        }

        /// <summary>
        /// Builds the whole new order on the client, so user and shop must not be null. OrderDate
        /// is UTC now, while StorageExpirationDate is local now plus seven days, e.g. a call at
        /// 14:00 local time expires at 14:00 seven days later.
        /// </summary>
        public async Task<MpkOrder> CreateOrderAsync(MpkAppUser user, MpkShop shop, SalesChannel salesChannel, CancellationToken cancellationToken = default)
        {
            user.ShopsData.TryGetValue(shop.ShopNumber, out var userShopData);

            // A new order always starts as Prepare with payment PENDING and LOCAL storage, and copies
            // language, currency and VAT from the shop.
            var request = new CreateOrderRequest()
            {
                Order = new MpkOrder()
                {
                    Brand = shop.Brand,
                    ShopNumber = shop.ShopNumber,
                    OrderDate = DateTimeOffset.UtcNow,
                    StorageExpirationDate = DateTimeOffset.Now.AddDays(7),
                    UserUId = user.Uid,
                    OrderStatus = OrderStatus.Prepare,
                    PaymentStatus = PaymentStatus.Pending,
                    Storage = StorageType.LOCAL,
                    Language = shop.LanguageCode,
                    CurrencyCode = shop.CurrencyCode,
                    CurrencySymbol = shop.CurrencySymbol,
                    VatRate = shop.VatRate,
                    SalesChannel = new Seller(salesChannel, shop),
                    Customer = new CustomerData(user.GetDefaultContactAddress()),
                    UserAgent = AppEnvironment.UserAgent,
                },
            };

            // The order from the reply is returned, not the local object built above; null when no
            // reply arrives.
            var response = await PostAsync<CreateOrderResponse, CreateOrderRequest>("shop/Order/create-order", request);

            if (response == null)
                return null;

            return response.Order;
        }

        /// <summary>
        /// Sends the caller's order as a full replacement. Each call stamps the current UserAgent
        /// and resets StorageExpirationDate to seven days from now, so repeated saves keep pushing
        /// the expiry forward.
        /// </summary>
        public async Task<MpkOrder> ReplaceOrderAsync(MpkOrder order, bool setOrderNumber = false, CancellationToken cancellationToken = default)
        {
            order.UserAgent = AppEnvironment.UserAgent;
            order.StorageExpirationDate = DateTimeOffset.Now.AddDays(7);

            var request = new ReplaceOrderRequest()
            {
                Order = order,
                SetOrderNumber = setOrderNumber
            };

            var response = await PostAsync<ReplaceOrderResponse, ReplaceOrderRequest>("shop/Order/replace-order", request);

            if (response == null)
                return null;

            return response.Order;
        }

        /// <summary>
        /// Sends the order in Checkout mode, or ReCheckout when recheckout is true, with
        /// lngIsoCode; the whole reply is returned. Only UserAgent is stamped here, so the storage
        /// expiry is left as it is.
        /// </summary>
        public async Task<CheckoutOrderResponse> CheckoutOrderAsync(MpkOrder order, string lngIsoCode, bool recheckout, CancellationToken cancellationToken = default)
        {
            order.UserAgent = AppEnvironment.UserAgent;

            var request = new CheckoutOrderRequest()
            {
                RequestMode = recheckout ? CheckoutOrderRequest.Mode.ReCheckout : CheckoutOrderRequest.Mode.Checkout, 
                Order = order,
                LngIsoCode = lngIsoCode
            };

            var response = await PostAsync<CheckoutOrderResponse, CheckoutOrderRequest>("shop/Order/checkout-order", request);

            if (response == null)
                return null;
            
            return response;
        }

        /// <summary>
        /// Identifies the order by shop number, Uid and SystemId, so order must not be null; null
        /// means no reply, which callers can tell apart from a false Status.
        /// </summary>
        public async Task<bool?> RemoveOrder(MpkOrder order, CancellationToken cancellationToken = default)
        {
            var request = new RemoveOrderV2Request
            {
                ShopNumber = order.ShopNumber,
                OrderUid = order.Uid,
                DocumentId = order.SystemId
            };

            var response = await PostAsync<RemoveOrderV2Response, RemoveOrderV2Request>("shop/Order/remove-order-v2", request);

            return response?.Status;
        }

        public async Task<bool?> IsOrderEmpty(string shopNumber, Guid orderUid, CancellationToken cancellationToken = default)
        {
            var request = new IsOrderEmptyRequest
            {
                ShopNumber = shopNumber,
                OrderUid = orderUid
            };

            // This call, unlike most in this class, passes true and the caller's token to
            // PostAsync.
            var response = await PostAsync<IsOrderEmptyResponse, IsOrderEmptyRequest>("shop/Order/is-order-empty", request, true, cancellationToken);
            
            return response?.IsEmpty;
        }

        /// <summary>
        /// Sends source and destination order ids with shop number and logged-in user id, and
        /// returns the order in the reply.
        /// </summary>
        public async Task<MpkOrder> MergeOrder(Guid orderSourceUId, Guid orderDestinationUId, string shopNumber, Guid loggedUserUId, CancellationToken cancellationToken = default)
        {
            var request = new MergeOrderRequest
            {
                ShopNumber = shopNumber,
                OrderSourceUid = orderSourceUId,
                OrderDestinationUid = orderDestinationUId,
                UserUId = loggedUserUId
            };

            var response = await PostAsync<MergeOrderResponse, MergeOrderRequest>("shop/Order/merge-order", request);
            
            return response?.Order;
        }

        public async Task<MpkOrder> RewriteOrder(Guid orderUId, string shopNumber, Guid userUId, CancellationToken cancellationToken = default)
        {
            var request = new RewriteOrderRequest
            {
                ShopNumber = shopNumber,
                OrderUId = orderUId,
                UserUId = userUId
            };

            var response = await PostAsync<RewriteOrderResponse, RewriteOrderRequest>("shop/Order/rewrite-order", request);
            
            return response?.Order;
        }

        /// <summary>
        /// -1 marks a call with no reply, so a real count of 0 stays distinguishable.
        /// </summary>
        public async Task<int> CountOrdersCustomer(Guid userUId, bool isNativeAppUser)
        {
            var request = new CountOrdersCustomerRequest
            {
                UserUId = userUId,
                IsNativeAppUser = isNativeAppUser
            };

            var response = await PostAsync<CountOrdersCustomerResponse, CountOrdersCustomerRequest>("shop/Order/count-orders-customer", request);
            
            return response != null ? response.Count : -1;
        }

        /// <summary>
        /// skipElements and takeElements go to the server as given, e.g. skip 20 and take 10 ask
        /// for the third page of ten.
        /// </summary>
        public async Task<List<OrderShortCustomerInfo>> GetOrderCustomerInfo(Guid userUId, bool isNativeAppUser, int skipElements, int takeElements)
        {
            var request = new GetOrderCustomerInfoRequest()
            {
                TakeElements = takeElements,
                SkipElements = skipElements,
                UserUId = userUId,
                IsNativeAppUser = isNativeAppUser,
            };

            var response = await PostAsync<GetOrderCustomerInfoResponse, GetOrderCustomerInfoRequest>("shop/Order/get-orders-customer-info", request);

            return response?.Orders;
        }
    }
}

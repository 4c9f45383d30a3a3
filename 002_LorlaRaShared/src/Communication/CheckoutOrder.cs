/*
 * Carries an order to checkout and back. The request holds the order, a mode and an optional
 * language code. The response returns the order with a state, an optional failure message and
 * optional online payment data. The two non-default response constructors fix the state: one sets
 * Success together with the payment data, and the other records the given failure state and
 * message and leaves the payment data null.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CheckoutOrderRequest : BaseRequest
    {
        /// <summary>
        /// Checkout is the first member, so a request that never sets RequestMode defaults to
        /// Checkout.
        /// </summary>
        public enum Mode { Checkout, ReCheckout }
        /// <summary>
        /// Mode.Checkout - nowe dane, Mode.ReCheckout - ponowny przerachunek tego co zyskał serwer - ważne przy płatnościach. 
        /// </summary>
        public Mode RequestMode { get; set; }

        public MpkOrder Order { get; set; }

        public string? LngIsoCode { get; set; }
    }
    public class CheckoutOrderResponse : BaseResponse
    {
        /// <summary>
        /// Success is the first member, so a response built with the parameterless constructor
        /// reports Success until ResponseState is set.
        /// </summary>
        public enum ResponseStates
        {
            Success, ErrorSubscriptionNotExists, ErrorDealerNotExists, ErrorSubscriptionExpired, ErrorShopNotExists,
            ErrorPtPaymentTicketCreate
        }

        /// <summary>
        /// Nullable, so a response can leave the coupon outcome unset, and neither non-default
        /// constructor sets it.
        /// </summary>
        public bool? CouponApplied { get; set; }
        public MpkOrder Order { get; set; }
        public ResponseStates ResponseState { get; set; }
        public string OperationFailedMessage { get; set; }
        
        public string? OnlinePayQueryString { get; set; }
        public string? OnlinePayUrl { get; set; }

        public CheckoutOrderResponse()
        {
        }

        public CheckoutOrderResponse(MpkOrder order, string? onlinePayQueryString, string? onlinePayUrl)
        {
            Order = order;
            ResponseState = ResponseStates.Success;
            OnlinePayQueryString = onlinePayQueryString;
            OnlinePayUrl = onlinePayUrl;
        }

        /// <summary>
        /// The state is stored as given, so passing Success here yields a Success response with a
        /// null Order.
        /// </summary>
        public CheckoutOrderResponse(string message, ResponseStates state)
        {
            ResponseState = state;
            OperationFailedMessage = message;
            OnlinePayQueryString = null;
            OnlinePayUrl = null;
        }
    }
}

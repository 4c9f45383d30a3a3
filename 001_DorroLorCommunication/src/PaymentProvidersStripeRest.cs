/*
 * Stripe provider test pair. Instead of provider settings, the request names the shop by ShopUid
 * next to the payment ticket.
 */
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;

namespace DorroLor.Communication
{
    public class PaymentProviderStripeTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public Guid ShopUid { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderStripeTestResponse : PaymentProviderTestBaseResponse
    {
    }
}

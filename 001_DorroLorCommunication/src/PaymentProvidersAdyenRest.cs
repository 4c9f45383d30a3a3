/*
 * Adyen provider test pair. Unlike some sibling requests, this request carries no provider
 * settings, only a payment ticket.
 */
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace DorroLor.Communication
{
    public class PaymentProviderAdyenTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderAdyenTestResponse : PaymentProviderTestBaseResponse
    {
    }
}

/*
 * PayU provider test pair. The request sends only a payment ticket, and the reply is the shared
 * test response.
 */
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace DorroLor.Communication
{
    public class PaymentProviderPayUTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderPayUTestResponse : PaymentProviderTestBaseResponse
    {
    }
}

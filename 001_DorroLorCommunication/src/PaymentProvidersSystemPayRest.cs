/*
 * SystemPay provider test pair. The request sends the provider settings, an email and a payment
 * ticket, and the reply is the shared test response.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace DorroLor.Communication
{
    public class PaymentProviderSystemPayTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public PaymentProviderSystemPay PaymentProvider { get; set; }
        public string Email { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderSystemPayTestResponse : PaymentProviderTestBaseResponse
    {
    }
}

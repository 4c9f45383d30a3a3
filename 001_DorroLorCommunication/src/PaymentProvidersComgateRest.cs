/*
 * Defines the shared base of the provider-test replies and the Comgate test pair. The Comgate
 * request adds provider settings and an email next to the payment ticket.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace DorroLor.Communication
{
    public abstract class PaymentProviderTestBaseResponse : BaseResponse
    {
        /// <summary>
        /// The initializer runs for each new instance, so each response gets its own
        /// RandomString(10) result unless the setter replaces it.
        /// </summary>
        public string Secure { get; set; } = HttpAuthentication.RandomString(10);

        public ErrorCode? Error { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class PaymentProviderComgateTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public PaymentProviderComgate PaymentProvider { get; set; }
        public string Email { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderComgateTestResponse : PaymentProviderTestBaseResponse
    {
    }
}

/*
 * Three provider test pairs: Klarna, Mollie and MultiSafepay. Each request sends provider settings
 * with a payment ticket and gets back the shared test response. Only the Klarna request also
 * carries a country code, as a plain string.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace DorroLor.Communication
{
    public class PaymentProviderKlarnaTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public string CountryCode { get; set; }
        public PaymentProviderKlarna PaymentProvider { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderKlarnaTestResponse : PaymentProviderTestBaseResponse
    {
    }

    public class PaymentProviderMollieTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public PaymentProviderMollie PaymentProvider { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderMollieTestResponse : PaymentProviderTestBaseResponse
    {
    }

    public class PaymentProviderMultiSafepayTestRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public PaymentProviderMultiSafepay PaymentProvider { get; set; }
        public PtPaymentTicket PtPaymentTicket { get; set; }
    }

    public class PaymentProviderMultiSafepayTestResponse : PaymentProviderTestBaseResponse
    {
    }
}

/*
 * Billing enums: what a payment ticket refers to, who pays a billing ticket, and a billing payment
 * state.
 */
using MelnoLia.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum PaymentTicketTypes
    {
        MpkOrder = 00,
        PtBilling = 1,
        /// <summary>
        /// 9999 lies far outside the other values, so new ticket types can be added below it.
        /// </summary>
        NotRecognized = 9999
    }

    public enum PtBillingTicketTypes
    {
        PtPayment = 00,
        DealerPayment = 1
    }

    public enum BillingPaymentStatus
    {
        NotPaid = 00,
        Overdue = 1,
        Paid = 2,
        Cancelled = 3,
        Unset = 4,
        Open = 5,
        Closed = 6,
    }
}

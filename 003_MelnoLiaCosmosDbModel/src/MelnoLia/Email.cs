/*
 * Defines the stored shape of outgoing emails and billing payments. Email is an abstract base that
 * records its concrete type name, send status, error tracking, addresses and content. EmailAddress
 * and EmailErrors are parts of it. BillingPayment holds invoice data and payment-ticket state. Its
 * enums are serialized as names, and a deserialization hook keeps PaymentTicketStatus from loading
 * as zero.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public abstract class Email : CosmosDocument
    {
        /// <summary>
        /// Set to local time when the object is constructed. A stored value replaces it during
        /// deserialization.
        /// </summary>
        public DateTimeOffset CreateDate { get; set; } = DateTimeOffset.Now;

        /// <summary>
        /// Subclasses pass their own type, so Type holds the class name without its namespace.
        /// </summary>
        protected Email(Type type)
        {
            Type = type.Name;
        }

        /// <summary>
        /// The parameterless path records "Email" as the type name.
        /// </summary>
        protected Email() : this(typeof(Email))
        { }

        public string Type { get; set; }
        public string CreateSource { get; set; }
        /// <summary>
        /// Written as the enum member's name rather than its number, so stored documents depend on
        /// the member names.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public EmailStatus Status { get; set; }
        public DateTimeOffset? SentDate { get; set; }
        public EmailErrors Errors { get; set; }
        public EmailAddress To { get; set; }
        public EmailAddress From { get; set; }
        public EmailAddress ReplyTo { get; set; }
        public List<EmailAddress> BccCollection { get; set; }
        public List<EmailAddress> CcCollection { get; set; }
        public string Subject { get; set; }
        public string Html { get; set; }
        public string Text { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string DisplayName { get; set; }

        public EmailAddress()
        { }

        public EmailAddress(string address)
        {
            Address = address;
            // A single-argument address carries no display name.
            DisplayName = null;
        }

        public EmailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }
    }

    public class EmailErrors
    {
        public int Count { get; set; }
        public DateTimeOffset LastAttempt { get; set; }
        public string? LastError { get; set; }
    }

    public class InvoiceData
    {
        public string CompanyName { get; set; }
        public string? VatID { get; set; } = null;
        public string Address { get; set; }
        public string PostCodeAndCity { get; set; }
        public string CountryISOCode { get; set; }
        public string Email { get; set; }
        public UnitMoney ValueNet { get; set; }
        public UnitMoney ValueVat { get; set; }
        public decimal? ValueVatRate { get; set; }
        public UnitMoney ValueGross { get; set; }
        public DateTimeOffset PaymentDate { get; set; }
    }

    public class BillingPayment
    {
        public UnitMoney Value { get; set; }
        public UnitMoney PrePaidValue { get; set; }
        public UnitMoney PaidValue { get; set; }
        public UnitMoney ToPayValue { get; set; }
        public DateTimeOffset DueDate { get; set; }
        public DateTimeOffset? PaymentDate { get; set; }
        public string InvoiceNumber { get; set; }
        public InvoiceData InvoiceData { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public BillingPaymentStatus PaymentStatus { get; set; }
        public bool IsEuDynamicVatOSS { get; set; }
        public decimal? VatRate { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentProviderType? PaymentProviderType { get; set; }

        public Guid? PaymentTicketUId { get; set; }
        public DateTimeOffset? PaymentTicketCreateDate { get; set; }

        /// <summary>
        /// Computed only and never serialized. Unset, Open and Closed all give "unset", and only
        /// Cancelled gives "Gray". Any other status value throws when read, so a new
        /// BillingPaymentStatus member needs an arm here.
        /// </summary>
        [JsonIgnore]
        public string PaymentColor => PaymentStatus switch
        {
            BillingPaymentStatus.Unset => "unset",
            BillingPaymentStatus.Open => "unset",
            BillingPaymentStatus.Closed => "unset",
            BillingPaymentStatus.Cancelled => "Gray",
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// A missing property keeps this initializer value.
        /// </summary>
        public Mpk.PaymentStatus PaymentTicketStatus { get; set; } = Mpk.PaymentStatus.NotPaid;

        // Ensure a default is used if data is missing.
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
        {
            // A stored value of zero is replaced after loading, so zero never survives
            // deserialization.
            if (PaymentTicketStatus == 0)
                PaymentTicketStatus = Mpk.PaymentStatus.NotPaid;
        }
    }
}

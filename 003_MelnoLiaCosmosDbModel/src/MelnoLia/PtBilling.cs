/*
 * Records one billing of a subscription with PtPayment and DealerPayment amounts, partitioned by
 * the billed account's number.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtBilling : CosmosDocument
    {
        /// <summary>
        /// AccountUid and AccountNumber both identify the billed account; only AccountNumber feeds
        /// PartitionKey.
        /// </summary>
        public Guid AccountUid { get; set; }
        public string AccountNumber { get; set; }
        public string AccountCompanyName { get; set; }
        public string Number { get; set; }
        public DateTimeOffset CreateDate { get; set; }

        /// <summary>
        /// Azienda che ha emesso la fattura
        /// </summary>
        public string DealerCode { get; set; } = "PT";

        public Guid SubscriptionUid { get; set; }
        public string SubscriptionObjectNumber { get; set; }
        public string SubscriptionObjectName { get; set; }
        public BillingPayment PtPayment { get; set; }
        public BillingPayment DealerPayment { get; set; }


        public Guid DealerUid { get; set; }
        public string DealerAccountNumber { get; set; }
        public string DealerAccountCompanyName { get; set; } 

        /// <summary>
        /// Stored as the enum name rather than its number.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Reason Reason { get; set; } 
        public bool IsTestBilling { get; set; }


        /// <summary>
        /// All billings of one account share its AccountNumber partition.
        /// </summary>
        public override string PartitionKey => AccountNumber;

        /// <summary>
        /// Populate makes Json.NET set false when the stored JSON has no SoftDeleted property.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool SoftDeleted { get; set; }


        public string MessageEnglish { get; set; }
        public string MessageLocal { get; set; }

        public string PromotionId { get; set; }
    }
}

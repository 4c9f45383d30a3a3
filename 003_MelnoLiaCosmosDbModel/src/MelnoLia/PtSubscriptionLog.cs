/*
 * Records one operation on a subscription and uses the subscription's Guid as the partition key,
 * so all entries for a subscription sit together. It stores the operation, the event, who acted
 * and when, billing-file counts and subscription dates before and after, and messages in English
 * and a local language. It also derives a display color from the operation.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtSubscriptionLog : CosmosDocument
    {
        public override string PartitionKey => SubscriptionUid.ToString();


        public Guid SubscriptionUid { get; set; }
        public string SubscriptionNumber { get; set; }
        

        [JsonConverter(typeof(StringEnumConverter))]
        public Operation Operation { get; set; }
        /// <summary>
        /// Computed and excluded from JSON, so serialization never evaluates it. Any Operation
        /// value not listed here throws ArgumentOutOfRangeException, so a new Operation member
        /// needs a color here before it is displayed.
        /// </summary>
        [JsonIgnore]//computed
        public string OperationColor =>
            Operation switch
            {
                Operation.Create => "Blue",
                Operation.Renewal_Auto => "Blue",
                Operation.Renewal_Manual => "Blue",
                Operation.Manual_Change => "Blue",
                Operation.Exchange => "Blue",
                Operation.Unlock => "Blue",
                Operation.Purchase => "Blue",
                Operation.Utilization => "Black",
                Operation.Expired_Bfile => "Red",
                Operation.Expired_Date => "Red",
                Operation.Lock => "Red",
                Operation.Autorenewal_Disabled => "Green",
                Operation.Autorenewal_Set => "Green",
                Operation.Transfer => "Green",
                Operation.Test => "Gray",
                _ => throw new ArgumentOutOfRangeException()
            };
        [JsonConverter(typeof(StringEnumConverter))]
        public Event Event { get; set; }
        public DateTimeOffset Date { get; set; }
        public string User { get; set; }


        public int BillingFilesValue { get; set; }
        public int BillingFilesBefore { get; set; }
        public int BillingFilesAfter { get; set; }
        
        
        public DateTimeOffset? SubsDateBefore { get; set; }
        public DateTimeOffset SubsDateAfter { get; set; }

        public string MessageEnglish { get; set; }

        public string MessageLocal { get; set; }
    }
}

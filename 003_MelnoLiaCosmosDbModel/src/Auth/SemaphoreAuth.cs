/*
 * A semaphore auth record whose Type defaults to "Semaphore" and whose SystemId maps to JSON "id"
 * and is skipped in XML.
 */
using Newtonsoft.Json;

using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Auth
{
    public class SemaphoreAuth : AuthBase
    {
        public static string SemaphoreAuthType = "Semaphore";
        public const string PrefixSubscriptionShop = "SubscriptionShop_";
        public const string PrefixOrderShop = "OrderShop_";

        /// <summary>
        /// Hiding the base property only adds these attributes; the value is still stored in base
        /// SystemId.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [XmlIgnore]
        public new string SystemId { get => base.SystemId; set => base.SystemId = value; }

        public override string Type { get; set; } = SemaphoreAuthType;
    }
}

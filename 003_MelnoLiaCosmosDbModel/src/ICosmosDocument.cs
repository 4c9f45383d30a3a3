/*
 * Declares the members that Cosmos DB document models share and maps them to JSON names. id,
 * _etag, _ts and ttl are Cosmos DB system properties, while Uid is a separate GUID. Every member
 * is XmlIgnore, so XML serialization skips all of them.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model
{
    public interface ICosmosDocument
    {
        [JsonProperty(PropertyName = "Uid")]
        [XmlIgnore]
        Guid Uid { get; set; }

        [JsonProperty(PropertyName = "id")]
        [XmlIgnore]
        string SystemId { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        [XmlIgnore]
        string ETag { get; set; }

        [JsonProperty(PropertyName = "_ts")]
        [XmlIgnore]
        long Timestamp { get; set; }

        /// <summary>
        /// A null TimeToLive leaves ttl out of the JSON entirely.
        /// </summary>
        [JsonProperty(PropertyName = "ttl", NullValueHandling = NullValueHandling.Ignore)]
        [XmlIgnore]
        int? TimeToLive { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty name here, so SelfLink is never written to or read
        /// from JSON.
        /// </summary>
        [Obsolete("Nie ma w CosmosDb3")]
        [JsonProperty(PropertyName = "_self")]
        [JsonIgnore]
        [XmlIgnore]
        string SelfLink { get; set; }

        /// <summary>
        /// Getter only and JsonIgnore, so the partition key is computed by implementers and is not
        /// serialized.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        string PartitionKey { get; }

    }

}

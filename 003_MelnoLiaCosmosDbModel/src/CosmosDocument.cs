/*
 * Base type for documents stored in Azure Cosmos DB. It maps the system fields (id, _etag, _ts,
 * ttl) to JSON names and keeps all of them out of XML. Each subclass supplies its own partition
 * key. Two static helpers either copy those fields from one document to another or replace them
 * with fresh values.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model;

public abstract class CosmosDocument : ICosmosDocument
{
    [JsonIgnore]
    [XmlIgnore]
    public abstract string PartitionKey { get; }

    [JsonProperty(PropertyName = "id")]
    [XmlIgnore]
    public string? SystemId { get; set; } = System.Guid.NewGuid().ToString();

    [JsonProperty(PropertyName = "Uid")]
    [XmlIgnore]
    public Guid Uid { get; set; } = Guid.NewGuid();

    [JsonProperty(PropertyName = "_etag")]
    [XmlIgnore]
    public string? ETag { get; set; }

    [JsonProperty(PropertyName = "_ts")]
    [XmlIgnore]
    public long Timestamp { get; set; }

    /// <summary>
    /// A null TimeToLive leaves the "ttl" key out of the JSON entirely, rather than writing ttl:
    /// null.
    /// </summary>
    [JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName = "ttl")]
    [XmlIgnore]
    public int? TimeToLive { get; set; }

    [Obsolete("Nie ma w CosmosDb3")]
    [JsonIgnore]
    [JsonProperty(PropertyName = "_self")]
    [XmlIgnore]
    public string? SelfLink { get; set; }

    [Obsolete("Nie ma w CosmosDb3")]
    [JsonIgnore]
    [XmlIgnore]
    public CosmosDocumentLink DocumentLink => new CosmosDocumentLink(SelfLink, PartitionKey);

    [Obsolete("KM. Trudno mi sobie wyobrazić sens tej metody")]
    public static void UpdateDbProperties(ICosmosDocument currentDocument, ICosmosDocument newDocument)
    {
        currentDocument.SystemId = newDocument.SystemId;
        currentDocument.Uid = newDocument.Uid;
        currentDocument.ETag = newDocument.ETag;
        currentDocument.Timestamp = newDocument.Timestamp;
        currentDocument.TimeToLive = newDocument.TimeToLive;
    }

    public static void RemoveDbProperties(ICosmosDocument currentDocument)
    {
        // The instance gets new identifiers and loses its ETag and ttl, so it no longer carries
        // the identity, concurrency tag or expiry of a stored document.
        currentDocument.SystemId = Guid.NewGuid().ToString();
        currentDocument.Uid = Guid.NewGuid();
        currentDocument.ETag = null;
        currentDocument.Timestamp = 1;
        currentDocument.TimeToLive = null;
    }

   
}

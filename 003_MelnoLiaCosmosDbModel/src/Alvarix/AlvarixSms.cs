/*
 * Cosmos document for one SMS tied to a shop order, partitioned by shop number, with enums stored
 * as their names and failed send attempts summarised in a nested error record.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace MelnoLia.CosmosDb.Model.Alvarix;

public class AlvarixSmsErrors
{
    public int Count { get; set; }
    public DateTimeOffset LastAttempt { get; set; }
    public string? LastError { get; set; }
}

public class AlvarixSms : CosmosDocument
{
    public override string PartitionKey => ShopNumber;
    public Guid? OrderUid { get; set; }
    public string? ShopNumber { get; set; }
    public string? OrderNumber { get; set; }
    [JsonIgnore]
    public string FullOrderNumber => ShopNumber + "-" + OrderNumber;

    [JsonConverter(typeof(StringEnumConverter))]
    public MpkBrand Brand { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public MpkSmsDirection Direction { get; set; }
    public string? CreateSource { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public EmailStatus Status { get; set; }
    /// <summary>
    /// Set to local time when the object is constructed; a deserialized document gets its stored
    /// value instead when the JSON holds one.
    /// </summary>
    public DateTimeOffset CreateDate { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset? SentDate { get; set; }
    public AlvarixSmsErrors? Errors { get; set; }
    [JsonProperty("BFCosts")]
    public int BillingFileCosts { get; set; }
    public bool BillingFileUtilized { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public SmsProviderType SmsProvider { get; set; }
    public string? Number { get; set; } 
    public string? Text { get; set; }
}

/*
 * A base log document partitioned by shop number; the constructor stamps the type name and
 * creation time.
 */
#nullable enable

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkLog : CosmosDocument
{
    public MpkLog(Type type)
    {
        // Type.Name is the short name without namespace, and CreateDate is the local current time
        // with its offset.
        Type = type.Name;
        CreateDate = DateTimeOffset.Now;
    }
        
    public override string PartitionKey => ShopNumber!;

    public string? Type { get; set; }
    public DateTimeOffset CreateDate { get; set; }
        
    [JsonConverter(typeof(StringEnumConverter))]
    public MpkBrand Brand { get; set; }
        
    public string? HardwareId { get; set; }
    public string? ShopNumber { get; set; }
}

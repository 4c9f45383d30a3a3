/*
 * Base Cosmos document for a shop terminal, partitioned by shop number; subclasses override Type,
 * Product and RefreshLocalData to supply their own defaults and derived data.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Alvarix;
public class AlvarixTerminal : CosmosDocument
{
    public override string PartitionKey => ShopNumber!;

    public virtual string? Type { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public virtual MpkTerminalProduct Product { get; set; }

    /// <summary>
    /// The Order values keep shop number, terminal number, name and token in that sequence relative
    /// to each other in written JSON.
    /// </summary>
    [JsonProperty(Order = -4)]
    public string? ShopNumber { get; set; }
    [JsonProperty(Order = -3)]
    public int TerminalNumber { get; set; }
    [JsonIgnore]
    public string FullTerminalNumber => $"{ShopNumber}-T{TerminalNumber}";
    [JsonProperty(Order = -1)]
    public string? TerminalName { get; set; }
    [JsonProperty(Order = 0)]
    public string? AuthorizationToken { get; set; }
    [Obsolete]
    public List<TerminalLocationInfo>? Locations { get; set; }
    public virtual void RefreshLocalData() { }
    public Guid? Location { get; set; }
    public RequestedAction Action { get; set; }
}

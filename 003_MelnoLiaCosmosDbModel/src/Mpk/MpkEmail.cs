/*
 * An email record tied to a shop and order, partitioned by shop number. After deserialization,
 * records that carry only the obsolete Category have their Kind filled in from it.
 */
#nullable enable
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Runtime.Serialization;
using System.Resources;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkEmail : MelnoLia.Email
{
    public MpkEmail() : base(typeof(MpkEmail))
    {
    }

    [XmlIgnore]
    public override string PartitionKey => ShopNumber!;

    public string? OrderId { get; set; }
    public string? ShopNumber { get; set; }
    public string? OrderNumber { get; set; }

    [XmlIgnore]
    [JsonIgnore]
    public string? FullOrderNumber => $"{ShopNumber}-{OrderNumber}";

    public Guid? SalesChannelUid { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public MpkBrand Brand { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public MpkEmailDirection Direction { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public MpkEmailKind Kind { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    [Obsolete]
    public MpkEmailCategory Category { get; set; }

    public Boolean UseCustomSmtp { get; set; }
        
    [OnDeserialized]
    internal void OnDeserializedMethod(StreamingContext context)
    {
        try
        {
            // Runs after deserialization, but Kind is only overwritten while it is still Unknown
            // and Category has been set, so an explicit Kind wins. Categories not listed keep Kind
            // as it was, and any exception is swallowed so loading continues.
            if (Kind is MpkEmailKind.Unknown && Category is not MpkEmailCategory.Unset)
            {
                Kind = Category switch
                {
                    MpkEmailCategory.NewOrder => MpkEmailKind.Order,
                    MpkEmailCategory.NewShop => MpkEmailKind.CreateShop,
                    MpkEmailCategory.NewMerchant => MpkEmailKind.CreateMerchant,
                    MpkEmailCategory.ResetPassword => MpkEmailKind.ResetPassword,
                    MpkEmailCategory.Subscription => MpkEmailKind.Subscription,
                    MpkEmailCategory.Unset => MpkEmailKind.Unknown,
                    _ => Kind
                };
            }
        }
        catch (Exception)
        {
        }
    }
}

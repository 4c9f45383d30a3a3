/*
 * Extends the base subscription with shop, brand, edition, location and terminal data, and builds
 * the subscription number from ShopNumber and CoreNumber, so shop 123 with core 4 gives MPK-123/4.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtSubscriptionTypeMpk : PtSubscriptionBase
    {
        public override string Type { get; set; } = nameof(PtSubscriptionTypeMpk);

        public override string SubscriptionNumber => $"MPK-{ShopNumber}/{CoreNumber}";


        public MpkBrand Brand { get; set; }
        public string ShopNumber { get; set; }
        public string ShopName { get; set; }
        public string ShopLanguageCode { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MpkEdition Edition { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MpkEdition RenewalEdition { get; set; }


        public int LocationsCount { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public LocationQuantityEnum LocationsCountEnum => LocationsCount >= 11 ? LocationQuantityEnum.More : (LocationQuantityEnum) LocationsCount;


        public int LocationsCapacity { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public LocationQuantityEnum LocationsCapacityEnum => LocationsCapacity >= 11 ? LocationQuantityEnum.More : (LocationQuantityEnum) LocationsCapacity;

        public int RenewalLocationCapacity { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public LocationQuantityEnum RenewalLocationCapacityEnum => RenewalLocationCapacity >= 11 ? LocationQuantityEnum.More : (LocationQuantityEnum) RenewalLocationCapacity;


        public int TerminalCount { get; set; }
        public int TerminalCapacity { get; set; }
        public int RenewalTerminalCapacity { get; set; }

        /// <summary>
        /// True only when capacity and count are both positive; not stored.
        /// </summary>
        [JsonIgnore] public bool HasActiveTerminal => TerminalCapacity > 0 && TerminalCount > 0;
    }

   
}

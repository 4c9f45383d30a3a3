using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    public class GetShopAllowedCountriesRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }
        public string ShopNumber { get; set; }
    }
    public class GetShopAllowedCountriesResponse : BaseResponse
    {
        /// <summary>
        /// Key = ISO code, Value = Native
        /// </summary>
        public Dictionary<string, string> CountriesRegionEnglish { get; set; } 
        /// <summary>
        /// Key = ISO code, Value = Native
        /// </summary>
        public Dictionary<string, string> CountriesRegionNative { get; set; }
    }
}

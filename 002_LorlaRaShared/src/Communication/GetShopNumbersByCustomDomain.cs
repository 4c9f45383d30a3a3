/*
 * Looks up shops by domain and preview flag. The response is a list of shop number and brand
 * pairs, so one domain can map to several shops.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    public class GetShopNumbersByCustomDomainRequest : BaseRequest
    {
        public string Domain { get; set; }

        public bool IsPreview { get; set; }
    }
    public class GetShopNumbersByCustomDomainResponse : BaseResponse
    {
        public class Item
        {
            public string ShopNumber { get; set; }  
            public MpkBrand Brand { get; set; }  
        }
        public List<Item> ShopsInfo { get; set; }
    }
}

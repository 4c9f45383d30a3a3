/*
 * A request that names a domain, a shop number and a preview flag. The response returns a single
 * shop in Shop.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetShopByCustomDomainRequest : BaseRequest
    {
        public string Domain { get; set; }
        public string ShopNumber { get; set; }

        public bool IsPreview { get; set; }
    }
    public class GetShopByCustomDomainResponse : BaseResponse
    {
        public MpkShop Shop { get; set; }
    }
}

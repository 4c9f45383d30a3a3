/*
 * A request that selects a shop by brand, shop number and a preview flag. The response carries the
 * shop, which the one-argument constructor sets directly.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class GetShopRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }

        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }

        public bool IsPreview { get; set; }
    }
    public class GetShopResponse : BaseResponse
    {
        public MpkShop Shop { get; set; }

        public GetShopResponse()
        {
        }

        public GetShopResponse(MpkShop shop)
        {
            Shop = shop;
        }
    }
}

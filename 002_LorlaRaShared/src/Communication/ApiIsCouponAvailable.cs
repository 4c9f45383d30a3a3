/*
 * Request and response pair that checks whether one coupon is available. The coupon is identified
 * by an optional Uid within a shop edition and shop number.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;

namespace LorlaRa.Shared.Communication;
public class IsCouponAvailableV2Request : BaseRequest
{
    // edition of shop
    public MpkEdition? MpkEdition { get; set; }
    // number of shop
    public string ShopNumber { get; set; }
    public Guid? Uid { get; set; }
}

public class IsCouponAvailableV2Response : BaseResponse
{
    public bool IsAvailable { get; set; }
}

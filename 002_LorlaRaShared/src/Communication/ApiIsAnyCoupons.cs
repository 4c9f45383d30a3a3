/*
 * Request and response pair that asks whether a shop has any coupon at all. The question is
 * narrowed by edition, shop number, sales channel and platform, and the answer is one boolean.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;

namespace LorlaRa.Shared.Communication; 
public class IsAnyCouponRequest : BaseRequest
{
    // edition of shop
    public MpkEdition? MpkEdition { get; set; }
    // number of shop
    public string ShopNumber { get; set; }
    /// <summary>
    /// This is a plain Guid, so a channel that was never set is sent as Guid.Empty rather than as
    /// null.
    /// </summary>
    public Guid SalesChannelUId { get; set; }
    public Availability.Platform Platform { get; set; }
}

public class IsAnyCouponResponse : BaseResponse
{
    // if true exist any coupon
    public bool IsAny { get; set; }

    public IsAnyCouponResponse()
    {

    }

    public IsAnyCouponResponse(bool isAny)
    {
        this.IsAny = isAny;
    }
}

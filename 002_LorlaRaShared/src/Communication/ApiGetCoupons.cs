/*
 * Request and response pair for fetching coupons as a list. The request has the same three filter
 * fields as the single-coupon lookup, and the response holds a List of MpkCoupon.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication; 
public class GetCouponsRequest : BaseRequest
{
    // edition of shop
    public MpkEdition? MpkEdition { get; set; }
    // coupon code on basket
    public string CouponCode { get; set; }
    // number of shop
    public string ShopNumber { get; set; }
}

public class GetCouponsResponse : BaseResponse
{
    public List<MpkCoupon> Coupons { get; set; }

    public GetCouponsResponse()
    {

    }

    /// <summary>
    /// Stores the list reference exactly as given, so a null argument leaves Coupons null.
    /// </summary>
    public GetCouponsResponse(List<MpkCoupon> coupons)
    {
        this.Coupons = coupons;
    }
}

/*
 * Request and response pair for looking up a single coupon. The request filters by shop edition,
 * shop number and basket coupon code, and the response wraps the one MpkCoupon that was found.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Shared.Communication;
public class GetCouponRequest : BaseRequest
{
    // edition of shop
    public MpkEdition? MpkEdition { get; set; }
    // coupon code on basket
    public string CouponCode { get; set; }
    // number of shop
    public string ShopNumber { get; set; }
}

public class GetCouponResponse : BaseResponse
{
    public MpkCoupon Coupon { get; set; }

    public GetCouponResponse()
    {

    }

    public GetCouponResponse(MpkCoupon coupon)
    {
        this.Coupon = coupon;
    }
}

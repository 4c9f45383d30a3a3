/*
 * Wraps four coupon calls to the shop back end. Each method packs its arguments into a request
 * object, posts it through the inherited PostAsync to a fixed shop/Coupon route, and returns one
 * field of the reply. The class keeps no fields of its own, since the MpkClient goes straight to
 * the base class, so the methods can be called in any order.
 */
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System.Threading;
using System.Threading.Tasks;
using Platform = MelnoLia.CosmosDb.Model.Mpk.Availability.Platform;

namespace LorlaRa.Client.Services.Api;

public class CouponApiService : BaseApiService
{
    #region Constructors (1)

    public CouponApiService(MpkClient mpkClient) : base(mpkClient)
    {
    }

    #endregion Constructors

    #region Methods (4)

    /// <summary>
    /// Returns null both when no reply comes back and when the reply carries no coupon, so a caller
    /// can't tell those two cases apart from the result.
    /// </summary>
    public async Task<MpkCoupon?> GetCouponAsync(string shopNumber, string couponCode, MpkEdition mpkEdition, CancellationToken cancellationToken = default)
    {
        var request = new GetCouponRequest
        {
            ShopNumber = shopNumber,
            CouponCode = couponCode,
            MpkEdition = mpkEdition
        };
        var response = await PostAsync<GetCouponResponse, GetCouponRequest>("shop/Coupon/get-coupon", request, true, cancellationToken);
        return response?.Coupon;
    }

    /// <summary>
    /// Builds the same request shape as GetCouponAsync but posts it to the plural route; a null
    /// reply yields null rather than an empty list.
    /// </summary>
    public async Task<List<MpkCoupon>?> GetCouponsAsync(string shopNumber, string couponCode, MpkEdition mpkEdition, CancellationToken cancellationToken = default)
    {
        var request = new GetCouponsRequest
        {
            ShopNumber = shopNumber,
            CouponCode = couponCode,
            MpkEdition = mpkEdition
        };
        var response = await PostAsync<GetCouponsResponse, GetCouponsRequest>("shop/Coupon/get-coupons", request, true, cancellationToken);
        return response?.Coupons;
    }

    /// <summary>
    /// The coupon is identified only by its ShopNumber and Uid. A null reply counts as not
    /// available, so false covers both outcomes.
    /// </summary>
    public async Task<bool> IsCouponAvailableAsync(MpkCoupon coupon, MpkEdition mpkEdition, CancellationToken cancellationToken = default)
    {
        var request = new IsCouponAvailableV2Request
        {
            ShopNumber = coupon.ShopNumber,
            Uid = coupon.Uid,
            MpkEdition = mpkEdition
        };
        var response = await PostAsync<IsCouponAvailableV2Response, IsCouponAvailableV2Request>("shop/Coupon/is-coupon-available-v2", request, true, cancellationToken);
        return response?.IsAvailable ?? false;
    }

    public async Task<bool> IsAnyCoupon(string shopNumber, Guid salesChannelUId, Platform platform, MpkEdition mpkEdition, CancellationToken cancellationToken = default)
    {
        var request = new IsAnyCouponRequest
        {
            ShopNumber = shopNumber,
            SalesChannelUId = salesChannelUId,
            MpkEdition = mpkEdition
        };
        var response = await PostAsync<IsAnyCouponResponse, IsAnyCouponRequest>("shop/Coupon/get-isany_coupon", request, true, cancellationToken);
        // A null reply is read as no coupons, the same way IsCouponAvailableAsync reads it.
        return response?.IsAny ?? false;
    }

    #endregion Methods
}

/*
 * Checks model and common-library rules on plain objects, with no server involved, so each rule
 * can be traced from its inputs alone.
 */
using DorroLor.Communication;
using LorlaRa.Shared.Localization.SectionsShared;
using MelnoLia.Common;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using Xunit;

namespace Libraries.Tests;

/// <summary>
/// Rules of the model and common libraries that the app's jobs rest on.
/// </summary>
public class ModelTests
{
    /// <summary>
    /// With no host the brand's own admin address is used. A beta host overrides the Lanralin
    /// address, and a company.net host gives the second admin address for Default.
    /// </summary>
    [Theory]
    [InlineData(MpkBrand.Lanralin, null, "https://admin.photobrand-a.example/")]
    [InlineData(MpkBrand.Lanralin, "mpkwebadmin-beta.azurewebsites.net", "https://mpkwebadmin-beta.mobilephotokiosk.example/")]
    [InlineData(MpkBrand.Default, "shop.company.net", "https://admin2.mobilephotokiosk.example/")]
    [InlineData(MpkBrand.Default, "shop.example.org", "https://admin.mobilephotokiosk.example/")]
    public void AdminAddressFollowsHostMarkersBeforeBrand(MpkBrand brand, string host, string expected)
        => Assert.Equal(expected, CommonAddresses.GetAdminUrl(brand, host));

    [Fact]
    public void CategoryFromPriceSkipsAnEmptySubcategory()
    {
        var category = new Category
        {
            Categories = { new Category { Products = { new Product { MinimalPrice = 12m } } }, new Category() },
            Products = { new Product { MinimalPrice = 15m } },
        };
        // The minimum comes from the subcategory's 12 rather than the category's own 15, and the
        // empty subcategory is passed over.
        category.RefreshMinimalPrice();
        Assert.Equal(12m, category.MinimalCategoryPrice);
    }

    [Fact]
    public void CouponIsRefusedByStandardEditionUsedUpOrExpired()
    {
        var std = new PtSubscriptionTypeMpk { Edition = MpkEdition.Std };
        var pro = new PtSubscriptionTypeMpk { Edition = MpkEdition.Pro };
        // A sticky coupon that has already started is refused by the Std edition and accepted by
        // Pro.
        var sticky = new MpkCoupon { CouponType = MpkCoupon.CouponTypes.Sticky, StartDate = DateTimeOffset.Now.AddDays(-1) };
        Assert.False(sticky.IsAvailable(std));
        Assert.True(sticky.IsAvailable(pro));

        // A usage counter at its limit of 2 gives FileExpired, and the coupon is refused even by
        // Pro.
        var usedUp = new MpkCoupon { StartDate = DateTimeOffset.Now.AddDays(-1), UsageLimit = 2, UsageCounter = 2 };
        Assert.Equal(MpkCoupon.States.FileExpired, usedUp.CouponState);
        Assert.False(usedUp.IsAvailable(pro));

        // A past ValidToDate gives TimeExpired; a StartDate two days ahead gives Pending.
        var expired = new MpkCoupon { StartDate = DateTimeOffset.Now.AddDays(-9), ValidToDate = DateTimeOffset.Now.AddDays(-1) };
        Assert.Equal(MpkCoupon.States.TimeExpired, expired.CouponState);
        var pending = new MpkCoupon { StartDate = DateTimeOffset.Now.AddDays(2) };
        Assert.Equal(MpkCoupon.States.Pending, pending.CouponState);
    }

    [Fact]
    public void CouponDiscountTextIsPercentOrPrice()
    {
        // A percent discount shows as a percent, a value discount as an amount with the currency
        // text. The expected strings use comma decimals and space grouping, and a zero value gives
        // an empty string.
        Assert.Equal("12,5%", new MpkCoupon { DiscountPercent = 12.5M }.GetDiscountText());
        Assert.Equal("1 234,50 zł", new MpkCoupon { DiscountValue = 1234.5M }.GetDiscountText("zł"));
        Assert.Equal(string.Empty, new MpkCoupon { DiscountValue = 0M }.GetDiscountText("zł"));
    }

    /// <summary>
    /// Polish letters lose their marks, the name is lower-cased with hyphens for spaces, and
    /// FriendlyId is appended.
    /// </summary>
    [Fact]
    public void ProductLinkIsUrlSafe()
        => Assert.Equal("zolte-kartki-10x15-7", new Item { Name = "Żółte kartki 10x15", FriendlyId = 7 }.NormalizedLink);

    [Fact]
    public void AvailabilityOnAnyPlatform()
    {
        // Turning off only the web still leaves the item available on Platform.All; turning all
        // four off does not.
        Assert.True(new Availability { IsForWeb = false }.IsAvailable(Availability.Platform.All));
        Assert.False(new Availability { IsForWeb = false, IsForMobiles = false, IsForDesktop = false, IsForKiosk = false }.IsAvailable(Availability.Platform.All));
    }

    [Fact]
    public void ErrorCodesHaveTextsAndUnlistedValuesGetTheirSplitName()
    {
        var texts = new EnumSectionShared().RestErrorCode;
        Assert.Equal("Bad request", texts[ErrorCode.BadRequest]);
        // An LngEnum given one text uses it for that value; an unlisted value's name is split into
        // words, so InStorePickup becomes In Store Pickup.
        var all = new MelnoLia.CosmosDb.Model.Lng.LngEnum<DeliveryMethod>((DeliveryMethod.Shipping, "Courier"));
        Assert.Equal("Courier", all[DeliveryMethod.Shipping]);
        Assert.Equal("In Store Pickup", all[DeliveryMethod.InStorePickup]);
        // GetStringedItems lists the other values too, with ParcelPoint as its LngName.
        Assert.Contains(all.GetStringedItems(), x => x.LngName == "ParcelPoint");
    }
}

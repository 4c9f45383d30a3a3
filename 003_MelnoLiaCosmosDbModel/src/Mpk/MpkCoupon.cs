/*
 * A shop's discount coupon stored in that shop's partition. Its state is worked out from usage
 * counts and local calendar dates, and its discount type from whether a percentage is set.
 * IsAvailable combines channel and platform availability, the subscription edition and the state.
 * For a Std edition, the pro-feature methods reset the coupon type and target group.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkCoupon : CosmosDocument
{
    #region Enums
    public enum CouponTypes
    {
        Standard = 10,
        Sticky = 20,
        FirstOrder = 30,
        OneTimeUser = 40,
        CouponGiftCode = 50,
        CouponStoreVoucher = 60,
    }

    public enum States
    {
        Pending = 0,
        Active,
        FileExpired,
        TimeExpired
    }

    public enum TargetGroups
    {
        AllUsers = 10,
        RegisteredUsers = 20,
        RegisteredAndNativeUsers = 30
    }

    public enum DiscountTypes
    {
        Percentage = 0,
        Value = 1
    }
    #endregion

    #region Properties

    public string? ShopNumber { get; set; }
    public Availability Availability { get; set; } = new();
    [JsonConverter(typeof(StringEnumConverter))]
    public CouponTypes CouponType { get; set; } = CouponTypes.Standard;
    public List<Guid>? Products { get; set; }

    public string? Code { get; set; }
    public string? ShortDescription { get; set; }
    public decimal? DiscountPercent { get; set; }
    public DateTimeOffset? ValidToDate { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public int UsageCounter { get; set; }
    public int UsageLimit { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public TargetGroups TargetGroup { get; set; } = TargetGroups.AllUsers;
    public decimal? DiscountValue { get; set; }
    public decimal? MinimumOrderValue { get; set; }

    #endregion

    public override string PartitionKey => ShopNumber!;

    #region Calculations

    [JsonConverter(typeof(StringEnumConverter))]
    [JsonIgnore]
    public States CouponState
    {
        get
        {
            // A UsageLimit of 0 means no limit; with a limit of 5, a counter of 5 already gives
            // FileExpired. This check runs before the date checks, so an exhausted coupon reports
            // FileExpired even when it is also out of date.
            if (UsageLimit != 0 && UsageCounter >= UsageLimit)
            {
                return States.FileExpired;
            }

            // Compares local calendar dates, so a coupon stays valid through its whole ValidToDate
            // day.
            if (ValidToDate.HasValue && ValidToDate.Value.LocalDateTime.Date < DateTime.Now.Date)
            {
                return States.TimeExpired;
            }

            // Only a start date after today is Pending; a start date of today counts as Active.
            if (StartDate.LocalDateTime.Date > DateTime.Now.Date)
            {
                return States.Pending;
            }

            return States.Active;
        }
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public DiscountTypes DiscountType
    {
        get
        {
            // A null DiscountPercent means a value discount even when DiscountValue is also null.
            // The property is written to JSON, but it has no setter, so it is only ever derived
            // again.
            if (DiscountPercent == null)
            {
                return DiscountTypes.Value;
            }

            return DiscountTypes.Percentage;
        }
    }

    #endregion

    public bool IsAvailable(PtSubscriptionTypeMpk subscription, Guid? currentChannel = null, Availability.Platform? currentPlatform = null, bool ignoreVisible = false)
    {
        // Channel and platform are checked only when passed. A Std edition accepts only Standard
        // coupons, and the state must be Active. TargetGroup, Products and MinimumOrderValue are
        // not checked here.
        if (currentChannel != null && !Availability.IsAvailable(currentChannel.Value, ignoreVisible))
        {
            return false;
        }

        if (currentPlatform != null && !Availability.IsAvailable(currentPlatform.Value, ignoreVisible))
        {
            return false;
        }

        if (subscription.Edition == MpkEdition.Std &&
            CouponType != CouponTypes.Standard)
        {
            return false;
        }

        if (CouponState != States.Active)
        {
            return false;
        }

        return true;
    }

    public string GetDiscountText(string? currencySymbol = null)
    {
        return DiscountType switch
        {
            DiscountTypes.Percentage => (DiscountPercent > 0M) ? (DiscountPercent!.Value / 100M).ToString("0.##%", Extensions.NumericExtension.nfi) : string.Empty,
            DiscountTypes.Value => (DiscountValue > 0M) ? DiscountValue!.Value.ToCurrency(currencySymbol) : string.Empty,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    public void RefreshProFeatures(PtSubscriptionTypeMpk subscription)
    {
        // A null subscription leaves the coupon unchanged; only the Std edition strips the pro
        // settings.
        if (subscription == null)
        {
            return;
        }

        if (subscription.Edition == MpkEdition.Std)
        {
            DisableProFeatures();
        }
    }

    public void DisableProFeatures()
    {
        CouponType = CouponTypes.Standard;
        TargetGroup = TargetGroups.AllUsers;
    }
}

/*
 * Subscription enums for plan mode, state, kind, product, edition, duration and location limits,
 * plus the event, operation and reason codes of subscription history.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Net.Mail;
using System.Security.Cryptography;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum PtPlanMode
    {
        Prepaid = 00,
        Postpaid = 1,
        Hybrid = 2
    }

    public enum PtSubscriptionState
    {
        Active = 00,
        ExpiredDuDate = 1,
        ExpiredDuFile = 2,
        Locked = 3,
        Debug = 4,
    }

    /// <summary>
    /// Each value equals its month count, so casting to int gives the number of months; for
    /// example, upToSixMonths gives 6.
    /// </summary>
    public enum DurationMonthsUpToEnum
    {
        upToOneMonth = 1,
        upToThreeMonths = 3,
        upToSixMonths = 6,
        upToTwelveMonths = 12,
        upToTwentyFourMonths = 24,
        upToThirtySixMonths = 36
    }

    public enum PtSubscriptionKind
    {
        Trial = 00,
        Test = 1,
        Demo = 2,
        Commercial = 3,
        Paid = 4,
        Print = 5,
        Base = 6,
        Free = 7,
        Pro = 8,
        Custom = 9,
        Partner = 10,
        OwnShop = 11,
    };

    public enum PtSubscriptionProduct
    {
        Mpk = 00,
    };

    public enum MpkEdition
    {
        Std = 00,
        Pro = 1,
        Enterprise = 2,
    };

    /// <summary>
    /// Each named value equals its count. More is int.MaxValue, so as a number it is greater than
    /// any location count.
    /// </summary>
    public enum LocationQuantityEnum
    {
        OneLocation = 1,
        TwoLocations = 2,
        ThreeLocations = 3,
        FourLocations = 4,
        FiveLocations = 5,
        SixLocations = 6,
        SevenLocations = 7,
        EightLocations = 8,
        NineLocations = 9,
        TenLocations = 10,
        More = int.MaxValue,
    }

    public enum Event
    {
        Subscription = 0,
        Utilization = 1,
        Test = 2,
    }

    /// <summary>
    /// Operation values run 0–14 without gaps, and Utilization and Test also appear as Event
    /// members.
    /// </summary>
    public enum Operation
    {
        Create = 0,
        Renewal_Auto = 1,
        Renewal_Manual = 2,
        Utilization = 3,
        Expired_Bfile = 4,
        Expired_Date = 5,
        Autorenewal_Disabled = 6,
        Autorenewal_Set = 7,
        Manual_Change = 8,
        Exchange = 9,
        Lock = 10,
        Unlock = 11,
        Test = 12,
        Transfer = 13,
        Purchase = 14,
    }

    public enum Reason
    {
        SubscriptionManualRenew = 0,
        /// <summary>
        /// SubscriptionAutoRenewal is obsolete, but value 1 remains, so stored 1s still read as
        /// this member.
        /// </summary>
        [Obsolete]
        SubscriptionAutoRenewal = 1,
        SubscriptionExchange = 2,
        SubscriptionAutoRenewalDueFiles = 3,
        SubscriptionAutoRenewalDueDate = 4,
        BillingFilesPayment = 5,
    }
}

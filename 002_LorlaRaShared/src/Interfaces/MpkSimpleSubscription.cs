/*
 * Holds subscription fields as plain values. One constructor fills it from a
 * PtSubscriptionTypeMpk. SalesChannelSearchListItem.InitSubscription then copies five of these
 * fields onto a search list item.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;

namespace LorlaRa.Shared.Interfaces;
// Simple version for search UI with cache
public class MpkSimpleSubscription
{
    public Guid UId { get; set; }
    public string ShopNumber { get; set; }
    public MpkEdition Edition { get; set; }
    public bool CanBeUse { get; set; }
    public PtSubscriptionState State { get; set; }
    public PtSubscriptionKind Kind { get; set; }
    public DateTimeOffset ExpirationDate { get; set; }
    public Guid DealerUid { get; set; }

    public MpkSimpleSubscription()
    {
    }

    /// <summary>
    /// Copies seven fields. ExpirationDate is not assigned here and stays at
    /// default(DateTimeOffset). A null subscription throws NullReferenceException on the first
    /// read.
    /// </summary>
    public MpkSimpleSubscription(PtSubscriptionTypeMpk subscription)
    {
        this.UId = subscription.Uid;
        this.ShopNumber = subscription.ShopNumber;
        this.CanBeUse = subscription.CanBeUse;
        this.State = subscription.State;
        this.Kind = subscription.Kind;
        this.Edition = subscription.Edition;
        this.DealerUid = subscription.DealerUid;
    }
}

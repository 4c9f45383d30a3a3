using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Collections.Generic;

namespace LorlaRa.Shared.Interfaces;
public class MpkShopBaseInformation
{
    // Subscription document id
    public Guid SubscriptionUId { get; set; }

    // Id of dealer (ALL IN ONE - PT account or SDK - developer account)
    public Guid DealerUId { get; set; }

    // Id of owner account (PT account or null is not paid account)
    public Guid? PtAccountUId { get; set; }

    // Number of shop (system number e.g. PTSK8888)
    public string Number { get; set; }

    // Name of shop
    public string Name { get; set; }

    // State of subscription (Active, Trial, Blocked ...)
    public PtSubscriptionState State { get; set; }

    // Visibility of shop in mpk (none - not set, public for hall of fame or private not visible)
    public ShopVisibility Visibility { get; set; }

    // Set that app can see only shops in available locations
    public bool LimitedToAvailableLocations { get; set; }

    // List of available locations guid (can be null when LimitedToAvailableLocations is false)
    public List<Guid> AvailableLocations { get; set; }
}

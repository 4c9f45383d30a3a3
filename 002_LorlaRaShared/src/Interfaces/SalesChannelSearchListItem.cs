/*
 * Search-list entry for one sales channel of a shop. It combines subscription state, shop
 * identity, branding resource links, and delivery and payment data. The listing flags are computed
 * on each read from CanBeUse, ShopVisibility and Kind, or from State alone for debug. The Init
 * methods fill the remaining fields. InitSubscription copies subscription values from an
 * MpkSimpleSubscription. InitLinks resolves icon and background links against a resource list.
 * InitDisplayItems derives the display name, pickup options, cheapest shipping and online payment.
 * The listing flags depend on CanBeUse and Kind, so they only reflect subscription data after
 * InitSubscription or direct assignment.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorlaRa.Shared.Interfaces
{
    public class SalesChannelSearchListItem
    {
        /// <summary>
        /// Gives a unique HTML id. When the shop has more than one sales channel, the friendly id
        /// is appended, so shop PTSK8888 with channel 2 gives "PTSK8888-2". Otherwise the id is
        /// just the shop number.
        /// </summary>
        public string HtmlUId => ShopHasMoreThanOneSalesChannel ? $"{this.ShopNumber}-{this.SalesChannelFriendlyId}" : this.ShopNumber;

        public MpkEdition Edition { get; set; }
        public PtSubscriptionKind Kind { get; set; }
        public PtSubscriptionState State { get; set; }
        public Guid DealerUid { get; set; }
        public bool CanBeUse { get; set; }

        /// <summary>
        /// IsListed accepts only Paid; the Ex and Talrenia variants below widen the accepted kinds
        /// to Print, Base or both. All four still require CanBeUse and Public.
        /// </summary>
        public bool IsListed => this.CanBeUse && this.ShopVisibility == ShopVisibility.Public && this.Kind == PtSubscriptionKind.Paid;
        public bool IsExListed => this.CanBeUse && this.ShopVisibility == ShopVisibility.Public && (this.Kind == PtSubscriptionKind.Paid || this.Kind == PtSubscriptionKind.Print);
        public bool IsListedTalrenia => this.CanBeUse && this.ShopVisibility == ShopVisibility.Public && (this.Kind == PtSubscriptionKind.Paid || this.Kind == PtSubscriptionKind.Base);
        public bool IsExListedTalrenia => this.CanBeUse && this.ShopVisibility == ShopVisibility.Public && (this.Kind == PtSubscriptionKind.Paid || this.Kind == PtSubscriptionKind.Print || this.Kind == PtSubscriptionKind.Base);
        /// <summary>
        /// Depends only on State. Visibility, CanBeUse and Kind are not checked.
        /// </summary>
        public bool IsListedInDebug => this.State == PtSubscriptionState.Debug;

        public string ShopETag { get; set; }
        public long ShopTimestamp { get; set; }
        public string ShopNumber { get; set; }
        public string ShopSystemId { get; set; }
        public Guid SubscriptionId { get; set; }
        public Guid ShopUId { get; set; }
        public Guid PtAccountUId { get; set; }
        public MpkBrand Brand { get; set; }
        public ShopVisibility ShopVisibility { get; set; }
        public ResourceLink ShopBanner { get; set; }
        public ResourceLink Logo { get; set; }
        public ResourceLink LogoBackground { get; set; }
        public int LogoBackgroundBrightness { get; set; }
        public string CompanyName { get; set; }
        public IEnumerable<Delivery> DeliveryMethod { get; set; }
        public string ShopName { get; set; }
        public PaymentProviders PaymentProviders { get; set; }

        public Guid SalesChannelUId { get; set; }
        public int SalesChannelFriendlyId { get; set; }
        public bool ShopHasMoreThanOneSalesChannel { get; set; }

        public bool IconEnable { get; set; }
        public ResourceLink Icon { get; set; }

        public string SearchName { get; set; }
        public string SearchDescription { get; set; }

        public LocationType LocationType { get; set; }
        public string SalesChannelName { get; set; }
        public string ShortInternalName { get; set; }

        public List<ProductStat> ProductsStats { get; set; }
        public GpsLocation GpsLocation { get; set; }
        public double? DistanceKm { get; set; }
        public List<string> CountriesIsoCodes { get; set; }

        public string DisplayIconLink { get; set; }
        public string DisplayBackgroundLink { get; set; }
        public string DisplayName { get; set; }
        public bool DisplayCanParcelPointPickup { get; set; }
        /// <summary>
        /// Set by InitDisplayItems; settable, so that the app reads it from the server's answer.
        /// </summary>
        public bool DisplayCanStorePickup { get; set; }
        public string DisplayOpenHourDescription { get; set; }
        public decimal? DisplayMinimalShippingCost { get; set; }
        public bool CanOnlinePayment { get; set; }

        /// <summary>
        /// Resolves display links by matching each ResourceLink.ResourceUId against the Uid of the
        /// given resources. pathImageNoFound is the icon link used when nothing matches. A null
        /// resource list throws as soon as a lookup is needed.
        /// </summary>
        public void InitLinks(string pathImageNoFound, List<MpkResource> resourcesWhereSearch, ResourceSize resourceSize)
        {
            // Resets both links first, so a repeated call never keeps links left over from an
            // earlier resource list.
            this.DisplayIconLink = pathImageNoFound;
            this.DisplayBackgroundLink = null;

            // An enabled icon takes precedence. When IconEnable is true and Icon is set, Logo is
            // never consulted, even if the icon resource is missing, and the fallback path
            // remains.
            if (this.IconEnable && this.Icon is not null)
            {
                // If several resources share the Uid, the first match wins.
                var resource = resourcesWhereSearch.FirstOrDefault(x => this.Icon.ResourceUId == x.Uid);
                if (resource is not null)
                {
                    this.DisplayIconLink = resource.GetLink(resourceSize);
                }
            }
            else if (this.Logo is not null)
            {
                // Reached only when the icon is disabled or Icon is null.
                var resource = resourcesWhereSearch.FirstOrDefault(x => this.Logo.ResourceUId == x.Uid);
                if (resource is not null)
                {
                    this.DisplayIconLink = resource.GetLink(resourceSize);
                }
            }

            // The background is resolved independently of the icon branch and stays null when
            // nothing matches.
            if (this.LogoBackground is not null)
            {
                var resource = resourcesWhereSearch.FirstOrDefault(x => this.LogoBackground.ResourceUId == x.Uid);
                if (resource is not null)
                {
                    this.DisplayBackgroundLink = resource.GetLink(resourceSize);
                }
            }
        }

        public void InitDisplayItems()
        {
            // Falls back to CompanyName when SearchName is null or empty.
            this.DisplayName = !string.IsNullOrEmpty(this.SearchName) ? this.SearchName : this.CompanyName;
            // With a null or empty DeliveryMethod, both pickup flags and
            // DisplayMinimalShippingCost keep whatever values they already had.
            if (this.DeliveryMethod is not null && this.DeliveryMethod.Any())
            {
                this.DisplayCanStorePickup = this.DeliveryMethod.Any(x => x.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InStorePickup);
                this.DisplayCanParcelPointPickup = this.DeliveryMethod.Any(x => x.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ParcelPoint);

                // Finds the cheapest method that is not store pickup. For example, prices 4.90 and
                // 2.50 on two non-pickup methods give 2.50. When store pickup is the only method,
                // MinBy yields null and the cost stays unset.
                var min = this.DeliveryMethod.Where(x => x.DeliveryMethod != MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InStorePickup).MinBy(x => x.Price);
                if (min is not null)
                {
                    this.DisplayMinimalShippingCost = min.Price;
                }
            }
            // PaymentProviders must not be null. The flag is set only if some enabled provider
            // passes IsAvailable for Platform.All, and this method never sets CanOnlinePayment
            // back to false.
            if (this.PaymentProviders.GetProviders(PaymentProviderState.Enabled).Any(x => x.Availability.IsAvailable(Availability.Platform.All, true)))
            {
                this.CanOnlinePayment = true;
            }
        }

        /// <summary>
        /// Copies five subscription fields, including the CanBeUse, Kind and State values that the
        /// listing flags read. simpleSubscription must not be null.
        /// </summary>
        public void InitSubscription(MpkSimpleSubscription simpleSubscription)
        {
            this.CanBeUse = simpleSubscription.CanBeUse;
            this.Edition = simpleSubscription.Edition;
            this.Kind = simpleSubscription.Kind;
            this.State = simpleSubscription.State;
            this.DealerUid = simpleSubscription.DealerUid;
        }
    }
}

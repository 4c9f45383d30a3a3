/*
 * Builds one selectable sales channel entry for a shop. The constructor works out which delivery
 * methods apply to the channel, whether store pickup, parcel-point pickup and online payment are
 * offered, and the cheapest shipping price. InitLinks then resolves the icon and background image
 * links through SessionService. InitLinks is async and separate from the constructor, so the links
 * stay null until it has been awaited.
 */
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

public class SalesChannelSelectListItem
{
    public MpkShop Shop { get; set; }
    public SalesChannel SalesChannel { get; set; }
    public IList<Delivery> DeliveryMethod { get; private set; }
    public bool CanStorePickup { get; private set; }
    public bool CanParcelPointPickup { get; private set; }
    public decimal? MinimalShippingCost { get; private set; }
    public bool CanOnlinePayment { get; private set; }
    public string CurrencyCode { get; private set; }
    public string CurrencySymbol { get; private set; }
    public string DisplayBackgroundLink { get; set; }
    public string DisplayIconLink { get; set; }
    public double? DistanceKm { get; set; }

    /// <summary>
    /// Uses the channel icon only when it is enabled, present and points to a non-empty resource,
    /// and otherwise uses the shop logo. The background always comes from the shop.
    /// </summary>
    public async Task InitLinks(
        SessionService session,
        SalesChannel channel,
        MpkShop shop
    )
    {
        if (
            channel.IconEnable
            && channel.Icon != null
            && channel.Icon.ResourceUId != Guid.Empty
        )
        {
            DisplayIconLink = await session.GetLinkAsync(
                channel.Icon,
                ResourceSize.File256
            );
        }
        else
        {
            DisplayIconLink = await session.GetLinkAsync(
                shop.Logo,
                ResourceSize.File256
            );
        }

        DisplayBackgroundLink = await session.GetLinkAsync(
            shop.LogoBackground,
            ResourceSize.File512
        );
    }

    public SalesChannelSelectListItem(
        SessionService    session,
        MpkShop shop,
        SalesChannel channel
    )
    {
        SalesChannel = channel;
        Shop = shop;
        // A delivery method with a null channel list applies to every channel; otherwise its list
        // must contain this channel's Uid.
        DeliveryMethod = shop
            .DeliveryMethods.Where(x =>
                x.Availability.Channels == null
                || x.Availability.Channels.Contains(channel.Uid)
            )
            .ToList();

        if (DeliveryMethod is not null && DeliveryMethod.Count > 0)
        {
            CanStorePickup = DeliveryMethod.Where(x =>
                    x.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.InStorePickup
                )
                .Any(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), false));

            CanParcelPointPickup = DeliveryMethod.Where(x =>
                    x.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.ParcelPoint
                )
                .Any(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), false));

            // Picks the cheapest available shipping method. For available shipping prices of 12
            // and 9 this gives 9; with none, MinimalShippingCost stays null.
            var mscDelivery = DeliveryMethod
                .Where(x => x.DeliveryMethod == MelnoLia.CosmosDb.Model.Mpk.DeliveryMethod.Shipping)
                .Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), false))
                .MinBy(x => x.Price);

            if (mscDelivery is not null)
            {
                MinimalShippingCost = mscDelivery.Price;
            }
        }

        var payView = false;
        // Channels with custom providers look up their own list in the session, and a channel
        // missing from that dictionary gets no online payment. Other channels use the shop-wide
        // provider list.
        if (channel.UseCustomPaymentProviders)
        {
            if (session.ChannelsPaymentProviderDisplays.ContainsKey(channel.Uid))
            {
                payView = session.ChannelsPaymentProviderDisplays[channel.Uid].Any(x =>
                    x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true)
                );
            }
        }
        else
        {
            payView = session.ShopPaymentProviderDisplays.Any(x =>
                x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true)
            );
        }

        if (payView)
        {
            CanOnlinePayment = true;
        }

        CurrencyCode = shop.CurrencyCode;
        CurrencySymbol = shop.CurrencySymbol;
    }
}

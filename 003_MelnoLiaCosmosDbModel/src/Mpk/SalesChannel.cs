/*
 * A single place a shop sells through, such as an internet store, a physical shop or a kiosk,
 * stored in the shop document's Channels list. Each group of settings has a UseCustom flag; when
 * the flag is off the shop-level value applies, as in MpkShop.GetDefaultCouponCode, and
 * MpkShop.IsMultiLocation reads these flags. Parent is set by MpkShop.RefreshLocalValues and is
 * not serialized, and the display names read the owning shop through it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class SalesChannel
{
    /// <summary>
    /// A fresh Guid is created for each new instance; when a stored document is deserialized, its
    /// value replaces this one.
    /// </summary>
    public Guid Uid { get; set; } = Guid.NewGuid();

    public string ChannelNumber { get; set; }

    public Availability Availability { get; set; } = new();
    public PaymentProviders PaymentProviders { get; set; } = new();
    public GpsLocation GpsLocation { get; set; } = new();
    public MpkOrderSmsNotificationShop NotificationSmsShop { get; set; } = new();
    public MpkOrderSmsNotificationCustomer NotificationSmsCustomer { get; set; } = new();

    /// <summary>
    /// Combines the name with FriendlyId, so two channels with the same name still get distinct
    /// links once friendly ids are assigned.
    /// </summary>
    [JsonIgnore]
    public string NormalizedLink => $"{Name}-{FriendlyId}".TextToUrl();
    
    [JsonIgnore]
    public MpkShop Parent { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public LocationType LocationType { get; set; } = LocationType.PhysicalShop;

    public int FriendlyId { get; set; }
    
    /// <summary>
    /// Left null until MpkShop.RefreshLocalValues fills it from the seller's or the company's
    /// country.
    /// </summary>
    public List<string> CountriesIsoCodes { get; set; }
    public List<ProductStat> ProductsStats { get; set; } = new();
    public string Name { get; set; }

    private string shortInternalName;
    /// <summary>
    /// Falls back to the first 15 characters of Name when no short name is set. For example, "Main
    /// Street Photo Studio" gives "Main Street Pho".
    /// </summary>
    public string ShortInternalName { get { return string.IsNullOrWhiteSpace(shortInternalName) ? Name.Substring(0, Math.Min(15, Name.Length)) : shortInternalName; } set => shortInternalName = value; }
    public string Description { get; set; }
    public bool UseCustomSeller { get; set; }
    public CompanyData Seller { get; set; }

    public bool UseCustomPaymentProviders { get; set; }
    /// <summary>
    /// Only DBA physical shops show an icon.
    /// </summary>
    [JsonIgnore]
    public bool IconEnable => LocationType == LocationType.PhysicalShopDba;
    public ResourceLink Icon { get; set; }

    public bool UseCustomOrderRules { get; set; }
    public OrderRules OrderRules { get; set; }

    private List<WorkHours> workingHours;
    /// <summary>
    /// Returns at most seven entries. When more are stored, the getter returns a new truncated
    /// list, so changes made to it are not kept; with seven or fewer it returns the stored list
    /// itself.
    /// </summary>
    public List<WorkHours> WorkingHours { get => workingHours?.Count > 7 ? workingHours.Take(7).ToList() : workingHours; set => workingHours = value; }
    public string OpenHourDescription { get; set; }

    /// <summary>
    /// Kiosks are excluded from search.
    /// </summary>
    [JsonIgnore]
    public bool Searchable => LocationType != LocationType.Kiosk;
    
    /// <summary>
    /// Customer-facing name. Internet channels and a lone physical shop show the shop name, a
    /// physical shop among several shows "ShopName - Name", and DBA shops and kiosks show their own
    /// name. The shop-name cases yield null while Parent is unset, and unknown location types
    /// throw.
    /// </summary>
    [JsonIgnore]
    public string ExternalName =>   LocationType switch
                                    {
                                        LocationType.Internet => Parent?.ShopName,
                                        LocationType.PhysicalShop => Parent?.Channels.Count > 1 ? Parent?.ShopName + " - " + Name : Parent?.ShopName,
                                        LocationType.PhysicalShopDba => Name,
                                        LocationType.Kiosk => Name,
                                        _ => throw new ArgumentOutOfRangeException()
                                    };
    /// <summary>
    /// Makes the same choice for internal use, except that internet channels take the caller's
    /// translated name and a physical shop among several shows only its Name.
    /// </summary>
    public string InternalName(string shopInternetTranslationName) =>   LocationType switch
                                                                        {
                                                                            LocationType.Internet => shopInternetTranslationName,
                                                                            LocationType.PhysicalShop => Parent?.Channels.Count > 1 ? Name : Parent?.ShopName,
                                                                            LocationType.PhysicalShopDba => Name,
                                                                            LocationType.Kiosk => Name,
                                                                            _ => throw new ArgumentOutOfRangeException()
                                                                        };

    [JsonIgnore]
    public string SearchDescription => Description;

    public bool UseCustomEmailTemplate { get; set; }
    public EmailTemplate EmailTemplate { get; set; }

    public bool UseCustomNotificationToCustomer { get; set; }
    public CustomerEmailNotifications NotificationCustomer { get; set; }

    public bool UseCustomNotificationToShop { get; set; }
    public ShopEmailNotifications NotificationShop { get; set; }

    public bool UseCustomNotificationSmsToShop { get; set; }
    public bool UseCustomNotificationSmsToCustomer { get; set; }

    public string QrCodeValue { get; set; }

    public string QrCodeUrl { get; set; }
}

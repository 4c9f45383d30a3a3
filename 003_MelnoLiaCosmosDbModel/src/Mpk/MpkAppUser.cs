/*
 * Holds one app user as a Cosmos document partitioned by brand, with contact data cleaned up as it
 * is assigned, linked social logins, a list of addresses, consents, per-shop data and a short
 * activity log. The default-address getters pick an address, and the validity check tests the
 * chosen contact address against the fields its delivery method needs. Per-shop entries are keyed
 * by shop number and carry order counters, coupon usage and the last payment choice. AddLog prunes
 * the log by age and by count before appending.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkAppUser : CosmosDocument
{
    /// <summary>
    /// The partition key is the enum name of Brand, so every user of one brand shares a partition.
    /// </summary>
    public override string PartitionKey => Brand.ToString();
    [JsonConverter(typeof(StringEnumConverter))]
    public MpkBrand Brand { get; set; }
    public bool IsTempUser { get; set; }
    public bool IsNativeAppUser { get; set; }
        
    /// <summary>
    /// Computed and not stored: a user counts as not registered when either the temp flag or the
    /// native-app flag is set.
    /// </summary>
    [JsonIgnore] public bool IsNotRegisteredUser => IsTempUser || IsNativeAppUser;
    /// <summary>
    /// Ignored by JSON, so the value lives only in memory and is false again after a reload.
    /// </summary>
    [JsonIgnore] public bool HasTempUserAcceptedSystemConsentsByFileUploads { get; set; }

    public DateTime DateCreate { get; set; }

    [JsonIgnore] private string? nick;

    public string? Nick
    {
        get => nick;
        set
        {
            // Non-empty values are trimmed, so a whitespace-only nick becomes an empty string;
            // null and empty are stored unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                nick = value.Trim();
            }
            else
            {
                nick = value;
            }
        }
    }

    [JsonIgnore] private string? email;

    public string? Email
    {
        get => email;
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                email = value.Trim().ToLower();
            }
            else
            {
                email = value;
            }
        }
    }

    [JsonIgnore] private string? phone;

    public string? Phone
    {
        get => phone;
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                phone = value.Trim();
            }
            else
            {
                phone = value;
            }
        }
    }
        
    [JsonIgnore]
    public string PhoneNormalized
    {
        get
        {
            if (string.IsNullOrEmpty(Phone) || string.IsNullOrWhiteSpace(Phone))
            {
                return string.Empty;
            }
                
            // Keeps digits only, e.g. "+48 (12) 345-67" becomes "481234567"; a null, empty or
            // blank phone gives an empty string.
            return new string(Phone.Where(char.IsDigit).ToArray());
        }
    }
        
    public string? PasswordHash { get; set; }
    /// <summary>
    /// Not read from JSON, so it is false after deserialization until code sets it.
    /// </summary>
    [JsonIgnore]
    public bool PasswordIsSet { get; set; }
    public DateTimeOffset? DatePasswordLastChange { get; set; }

    public string? FacebookId { get; set; }
    public string? FacebookPictureUrl { get; set; }
    public DateTimeOffset? DateFacebookLinked { get; set; }
    public DateTimeOffset? DateFacebookUnlinked { get; set; }
    
    public string? GoogleId { get; set; }
    public string? GooglePictureUrl { get; set; }
    public DateTimeOffset? DateGoogleLinked { get; set; }
    public DateTimeOffset? DateGoogleUnlinked { get; set; }
    
    public string? AppleId { get; set; }
    public string? ApplePictureUrl { get; set; }
    public DateTimeOffset? DateAppleLinked { get; set; }
    public DateTimeOffset? DateAppleUnlinked { get; set; }
    
    [JsonIgnore]
    public uint ConnectedSocialProfiles
    {
        get
        {
            // Counts providers with a non-empty id, from 0 to 3; e.g. Facebook and Apple ids set
            // give 2. Link and unlink dates play no part.
            uint result = 0U;
            
            if (!string.IsNullOrEmpty(FacebookId))
            {
                result++;
            }
            
            if (!string.IsNullOrEmpty(GoogleId))
            {
                result++;
            }
            
            if (!string.IsNullOrEmpty(AppleId))
            {
                result++;
            }
            
            return result;
        }
    }
    
    public Guid? AddressContactDefaultUid { get; set; }
    public Guid? AddressDeliveryDefaultUid { get; set; }
    public List<CustomerData> Addresses { get; set; } = new();

    public MpkAppUserConsent ConsentSystem { get; set; } = new();
    public Dictionary<string, MpkAppUserShopData> ShopsData { get; set; } = new();
    public MpkAppUserShopData? GetShopData(string shopNumber)
    {
        // Returns null when the shop number is not a key; a null key makes the dictionary throw
        // ArgumentNullException.
        ShopsData.TryGetValue(shopNumber, out var result);

        return result;
    }
    
    public string? DefaultShopNumber { get; set; }
    
    public DateTimeOffset? OrderDateFirst { get; set; }
    public DateTimeOffset? OrderDateLast { get; set; }
    
    /// <summary>
    /// Uses the address whose UId matches the stored default. If that uid is unset or matches
    /// nothing, it falls back to the first address, and returns null only when the list is empty.
    /// </summary>
    public CustomerData? GetDefaultContactAddress()
    {
        if (AddressContactDefaultUid != null)
        {
            var result = Addresses.FirstOrDefault(x => x.UId == AddressContactDefaultUid.Value);

            if (result != null)
            {
                return result;
            }
        }

        return Addresses.FirstOrDefault();
    }

    /// <summary>
    /// Same lookup as the contact address but with the delivery uid, so both can return the same
    /// entry.
    /// </summary>
    public CustomerData? GetDefaultDeliveryAddress()
    {
        if (AddressDeliveryDefaultUid != null)
        {
            var result = Addresses.FirstOrDefault(x => x.UId == AddressDeliveryDefaultUid.Value);

            if (result != null)
            {
                return result;
            }
        }

        return Addresses.FirstOrDefault();
    }

    /// <summary>
    /// Returns false when there is no contact address at all. Otherwise the required fields depend
    /// first on the delivery method and then on the address type.
    /// </summary>
    public bool IsValidDefaultContactAddress(DeliveryMethod deliveryMethod)
    {
        var result = false;

        var address = GetDefaultContactAddress();

        if (address != null)
        {
            // Store pickup needs only first and last name.
            if (deliveryMethod == DeliveryMethod.InStorePickup)
            {
                result =
                    !string.IsNullOrEmpty(address.FirstName) &&
                    !string.IsNullOrEmpty(address.LastName);
            }
            else if (deliveryMethod is DeliveryMethod.ElectronicDelivery or DeliveryMethod.InstantPrinting)
            {
                // Electronic delivery and instant printing need the names plus phone and email,
                // but no postal fields.
                result =
                    !string.IsNullOrEmpty(address.FirstName) &&
                    !string.IsNullOrEmpty(address.LastName) &&
                    !string.IsNullOrEmpty(address.Phone) &&
                    !string.IsNullOrEmpty(address.Email);
            }
            else if (address.AddressType == AddressType.Private)
            {
                result =
                    !string.IsNullOrEmpty(address.FirstName) &&
                    !string.IsNullOrEmpty(address.LastName) &&
                    !string.IsNullOrEmpty(address.Address) &&
                    !string.IsNullOrEmpty(address.PostCode) &&
                    !string.IsNullOrEmpty(address.City) &&
                    !string.IsNullOrEmpty(address.CountryIsoCode);
            }
            else
            {
                // Any non-private address type must also carry a company name and a VAT id.
                result =
                    !string.IsNullOrEmpty(address.FirstName) &&
                    !string.IsNullOrEmpty(address.LastName) &&
                    !string.IsNullOrEmpty(address.Address) &&
                    !string.IsNullOrEmpty(address.PostCode) &&
                    !string.IsNullOrEmpty(address.City) &&
                    !string.IsNullOrEmpty(address.CountryIsoCode) &&
                    !string.IsNullOrEmpty(address.CompanyName) &&
                    !string.IsNullOrEmpty(address.VatId);
            }

        }

        return result;
    }

    public List<MpkAppUserLog> Logs { get; set; } = new();

    public void AddLog(MpkAppUserLog log)
    {
        try
        {
            // Drops entries whose UTC date is more than 14 days before today's UTC date, searching
            // again after each removal. An entry 15 days old goes; one exactly 14 days old stays.
            while (Logs.FirstOrDefault(x => x.Date.UtcDateTime.Date < DateTime.UtcNow.Date.AddDays(-14)) != null)
            {
                var item = Logs.FirstOrDefault(x => x.Date.UtcDateTime.Date < DateTime.UtcNow.Date.AddDays(-14));

                if (item != null)
                {
                    Logs.Remove(item);
                }
            }

            // With more than 40 left, only the 40 newest by Date are kept. Because the new entry
            // is added afterwards, the list can hold 41.
            if (Logs.Count > 40)
            {
                foreach (var item in Logs.OrderByDescending(x => x.Date).Skip(40))
                {
                    Logs.Remove(item);
                }
            }

            // Any exception thrown above is swallowed, and if it comes before this line the new
            // entry is not added.
            Logs.Add(log);
        }
        catch (Exception)
        {
        }
    }
}

public class MpkAppUserConsent
{
    public DateTimeOffset? TermsAndConditionsAcceptationDate { get; set; }
    public DateTimeOffset? PrivacyPolicyAcceptationDate { get; set; }
    public DateTimeOffset? NewsletterAcceptationDate { get; set; }
}

public class MpkAppUserShopCouponData
{
    /// <summary>
    /// The property is ignored by both Newtonsoft and System.Text.Json, so it is never persisted.
    /// </summary>
    [JsonIgnore]
    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore), DefaultValue(null)]
    [System.Text.Json.Serialization.JsonIgnore]
    public MpkCoupon.CouponTypes? LastType { get; set; }
        
    public int Counter { get; set; }
    public string? Code { get; set; }
    public DateTimeOffset LastUsedDate { get; set; }
}

public class MpkAppUserShopData
{
    public string? ShopNumber { get; set; }
    public string? ShopName { get; set; }

    public Guid? CurrentOrderUid { get; set; }
    public string? LastUsedPaymentProviderType { get; set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public PaymentProviderType? GetLastUsedPaymentProviderType
    {
        get
        {
            // Parses the stored name case-insensitively. Null is returned for an empty value or a
            // name that matches no member, while a numeric string parses to that underlying value.
            if (!string.IsNullOrEmpty(LastUsedPaymentProviderType))
            {
                try
                {
                    if (Enum.TryParse(LastUsedPaymentProviderType, true, out PaymentProviderType result))
                    {
                        return result;
                    }
                }
                catch
                {
                }
            }

            return null;
        }
    }
    public Guid? LastUsedDeliveryMethodUId { get; set; }
    
    public DateTimeOffset? NewsletterAcceptationDate { get; set; }
    
    public int CounterOrders { get; set; }
    public decimal CounterOrderCosts { get; set; }
    
    public DateTimeOffset? DateFirstOrder { get; set; }
    public DateTimeOffset? DateLastOrder { get; set; }
    
    public string? CouponSticky { get; set; }
    public List<MpkAppUserShopCouponData> Coupons { get; set; } = new();
    /// <summary>
    /// Matches by upper-casing both sides. A stored entry with a null Code, or a null argument,
    /// throws NullReferenceException.
    /// </summary>
    public bool IsCouponAnyUsed(string code) => Coupons.Any(x => x.Code!.ToUpper() == code.ToUpper());
    public MpkAppUserShopCouponData? GetCouponData(string code) => Coupons.FirstOrDefault(x => x.Code!.ToUpper() == code.ToUpper());
}

public class MpkAppUserLog
{
    public DateTimeOffset Date { get; set; }
    public string? Shop { get; set; } // (if none then System)
    [JsonConverter(typeof(StringEnumConverter))]
    public MpkAppUserOperationType Operation { get; set; }
    public string? InternalComment { get; set; }

    /// <summary>
    /// The log is stamped with local now and the shop "System". Without an operation, Operation
    /// keeps the enum's default value.
    /// </summary>
    public static MpkAppUserLog CreateSystemLog(string? internalComment = null, MpkAppUserOperationType? operation = null)
    {
        var result = new MpkAppUserLog
        {
            Date = DateTimeOffset.Now,
            Shop = "System",
            InternalComment = internalComment
        };

        if (operation != null)
        {
            result.Operation = operation.Value;
        }

        return result;
    }
}

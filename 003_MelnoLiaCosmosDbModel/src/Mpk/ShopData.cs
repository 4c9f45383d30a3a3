/*
 * Small value types embedded in shop and channel documents: company data, daily working hours,
 * social links and parcel size definitions. Link and ShopParcelSizes find their members by
 * reflection, so a new Link property on MpkShop, or a new ShopParcelSize property on
 * ShopParcelSizes, is included in their results without further changes.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class CompanyData
{
    public string CompanyName { get; set; }
    public string Address { get; set; }
    public string PostCode { get; set; }
    public string City { get; set; }
    public string CountryIsoCode { get; set; }
    public string VatID { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string TimeZoneDbId { get; set; }
    public string TimeZoneWindowsId { get; set; }
}

public class WorkHours
{
    [JsonIgnore]
    public bool IsClosed => !IsOpen;
    public bool IsOpen { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }

    public DayOfWeek Day { get; set; }
    //nie wiem czy to powinno być tutaj ale jest i jest
    public bool OnlySundayShopping { get; set; }

    /// <summary>
    /// Builds a week of seven entries: Monday to Friday open 8:00–16:00, Saturday with the same
    /// hours but closed, and Sunday closed with zero times, appended last. All times sit on
    /// DateTime.MinValue's date.
    /// </summary>
    public static List<WorkHours> CreateAllDays()
    {
        var hours = new List<WorkHours>();
        foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
        {
            // DayOfWeek starts at Sunday, so Sunday is skipped here and added after the loop,
            // which puts it at the end of the list.
            if (day == DayOfWeek.Sunday) continue;
            var d = new WorkHours
            {
                Day = day,
                From = DateTime.MinValue.AddHours(8).AddMinutes(0),
                To = DateTime.MinValue.AddHours(16).AddMinutes(0),
                IsOpen = true
            };
            if (d.Day == DayOfWeek.Saturday)
                d.IsOpen = false;

            hours.Add(d);
        }

        hours.Add(new WorkHours
        {
            Day = DayOfWeek.Sunday,
            From = DateTime.MinValue,
            To = DateTime.MinValue,
            IsOpen = false
        });

        return hours;
    }
}

public class Link
{
    public string Url { get; set; }
    public bool Enabled { get; set; }

    /// <summary>
    /// Counts the shop's Link properties that are enabled and have a non-empty Url. Null links are
    /// not counted.
    /// </summary>
    public static int GetActiveLinks(MpkShop shop)
    {
        return MpkShop.ShopPropertyInfos
            .Where(x => x.PropertyType == typeof(Link))
            .Count(x =>
            {
                var obj = x.GetValue(shop);
                if (obj != null)
                {
                    var link = (Link)obj;
                    if (link.Enabled && !string.IsNullOrEmpty(link.Url))
                        return true;
                }

                return false;
            });
    }
    
    /// <summary>
    /// Pairs each enabled link that has a non-empty Url with its property name, for example
    /// ("LinkFacebook", link). All other links become a null placeholder and are then filtered out.
    /// </summary>
    public static List<(string, Link)> GetShopLinks(MpkShop shop)
    {
        return MpkShop.ShopPropertyInfos
            .Where(x => x.PropertyType == typeof(Link))
            .Select(x =>
            {
                var obj = x.GetValue(shop);
                if (obj != null)
                {
                    var link = (Link)obj;
                    if (link.Enabled && !string.IsNullOrEmpty(link.Url))
                        return (x.Name, link);
                }

                return (null, null);
            })
            .Where(x => x.Item2 != null)
            .ToList();
    }
}
    
public class ShopParcelSizes
{
    /// <summary>
    /// Gathered once by reflection: every public ShopParcelSize property declared on this class.
    /// </summary>
    protected static IList<PropertyInfo> properties = typeof(ShopParcelSizes)
        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Where(x => x.PropertyType == typeof(ShopParcelSize))
        .ToList();
        
    /// <summary>
    /// Returns the current values of those properties as a new list; a property set to null appears
    /// as a null entry.
    /// </summary>
    public IList<ShopParcelSize> GetAsList()
    {
        return properties.Select(x => (ShopParcelSize)x.GetValue(this)).ToList();
    }

    /// <summary>
    /// Each size starts with its Code preset, so a fresh instance already carries all seven codes.
    /// </summary>
    public ShopParcelSize A { get; set; } = new() { Code = ParcelSizeCodes.A };
    public ShopParcelSize B { get; set; } = new() { Code = ParcelSizeCodes.B };
    public ShopParcelSize C { get; set; } = new() { Code = ParcelSizeCodes.C };
    public ShopParcelSize D { get; set; } = new() { Code = ParcelSizeCodes.D };
    public ShopParcelSize E { get; set; } = new() { Code = ParcelSizeCodes.E };
    public ShopParcelSize F { get; set; } = new() { Code = ParcelSizeCodes.F };
    public ShopParcelSize X { get; set; } = new() { Code = ParcelSizeCodes.X };
}

public class ShopParcelSize
{
    public ParcelSizeCodes Code { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
}

public class ProductParcelSizeTier 
{
    public ParcelSizeCodes Code { get; set; }
    public int StartQuantity { get; set; }
}

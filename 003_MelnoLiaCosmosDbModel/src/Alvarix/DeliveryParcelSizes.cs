/*
 * Holds a price and enabled flag for six fixed parcel size slots, each created with its matching
 * code, and lists the slots through reflection so callers can iterate all of them or only the
 * enabled ones.
 */
using System.Reflection;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Alvarix;
public class DeliveryParcelSizes
{
    public DeliveryParcelSize A { get; set; } = new DeliveryParcelSize { Code = ParcelSizeCodes.A };
    public DeliveryParcelSize B { get; set; } = new DeliveryParcelSize { Code = ParcelSizeCodes.B };
    public DeliveryParcelSize C { get; set; } = new DeliveryParcelSize { Code = ParcelSizeCodes.C };
    public DeliveryParcelSize D { get; set; } = new DeliveryParcelSize { Code = ParcelSizeCodes.D };
    public DeliveryParcelSize E { get; set; } = new DeliveryParcelSize { Code = ParcelSizeCodes.E };
    public DeliveryParcelSize F { get; set; } = new DeliveryParcelSize { Code = ParcelSizeCodes.F };

    /// <summary>
    /// Casts the value of each public instance property of DeliveryParcelSizes, so every such
    /// property must be a DeliveryParcelSize; a slot set to null appears here as null.
    /// </summary>
    public IList<DeliveryParcelSize> GetAsList() => properties.Select(x => (DeliveryParcelSize)x.GetValue(this)!).ToList();
    /// <summary>
    /// A slot set to null makes the Enabled check throw.
    /// </summary>
    public IList<DeliveryParcelSize> GetEnabledAsList() => properties.Select(x => (DeliveryParcelSize)x.GetValue(this)!).Where(x => x.Enabled).ToList();

    protected static IList<PropertyInfo> properties = typeof(DeliveryParcelSizes).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList();
}

public class DeliveryParcelSize
{
    public ParcelSizeCodes Code { get; set; }
    public decimal? Price { get; set; }
    public bool Enabled { get; set; }
}

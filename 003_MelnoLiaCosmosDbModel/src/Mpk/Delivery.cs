/*
 * Describes one delivery option of a shop as a JSON-serialized model: method, payment, base price,
 * order value limits, allowed regions and per-parcel-size pricing, with enum fields stored by
 * name. EnabledParcelSizes, MaxParcelSize, FreeFromEnabled and HasMaximum are derived from stored
 * fields and marked JsonIgnore, so they never reach the stored document. GetPrice chooses between
 * the flat Price and a price taken from the enabled parcel sizes held in ParcelSizes.
 */
using System.Linq;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Alvarix;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class Delivery
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public DeliveryMethod DeliveryMethod { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentMethod PaymentMethod { get; set; }
        public string ParcelPointOperator { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public decimal MinOrderValue { get; set; }
        /// <summary>
        /// Null means there is no upper order value limit, and HasMaximum reports whether one is
        /// set.
        /// </summary>
        public decimal? MaxOrderValue { get; set; }
        /// <summary>
        /// Null means there is no free-delivery threshold, and FreeFromEnabled is derived from
        /// this.
        /// </summary>
        public decimal? FreeFromValue { get; set; }
        /// <summary>
        /// Seznam krajů, kde je dopravu povoleno doručovat - například - (CZ-JHC|CZ-PLK|CZ-KVK|CZ-VYS|CZ-JHM|CZ-LBK|CZ-OLK|CZ-MSK|CZ-MSK)
        /// </summary>
        public string Region { get; set; }

        public Availability Availability { get; set; } = new Availability();

        /// <summary>
        /// Initialized so that the derived members and GetPrice can call GetEnabledAsList without a
        /// null check, unless null is later assigned.
        /// </summary>
        public DeliveryParcelSizes ParcelSizes { get; set; } = new DeliveryParcelSizes();

        /// <summary>
        /// Returns the codes of the enabled parcel sizes in the order GetEnabledAsList gives them.
        /// When none are enabled, it returns an empty list rather than null.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<global::MelnoLia.CosmosDb.Model.Mpk.ParcelSizeCodes> EnabledParcelSizes
        {
            get
            {
                var parcelSizes = ParcelSizes.GetEnabledAsList();
                if (parcelSizes != null && parcelSizes.Count > 0)
                {
                    return parcelSizes.Select(x => x.Code).ToList();
                }
                return new System.Collections.Generic.List<global::MelnoLia.CosmosDb.Model.Mpk.ParcelSizeCodes>();
            }
        }

        /// <summary>
        /// Takes the last code of EnabledParcelSizes as it stands, without sorting, or null when
        /// none are enabled. Each read rebuilds that list twice.
        /// </summary>
        [JsonIgnore]
        public global::MelnoLia.CosmosDb.Model.Mpk.ParcelSizeCodes? MaxParcelSize
        {

            get
            {
                if (EnabledParcelSizes.Count > 0)
                {
                    return EnabledParcelSizes.Last();
                }
                return null;
            }

        }

        public bool IsDefault { get; set; }

        public int GroupIndex { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DeliveryOrderAccessibility OrderAccessibilityPhone { get; set; } = DeliveryOrderAccessibility.Required;

        [JsonConverter(typeof(StringEnumConverter))]
        public DeliveryOrderAccessibility OrderAccessibilityEmail { get; set; } = DeliveryOrderAccessibility.Required;

        /// <summary>
        /// The setter discards assignments, so the value always follows FreeFromValue.
        /// </summary>
        [JsonIgnore]
        public bool FreeFromEnabled
        {
            get
            {
                return FreeFromValue.HasValue;
            }
            set
            {
            }
        }

        [JsonIgnore]
        public bool HasMaximum
        {
            get
            {
                return MaxOrderValue.HasValue;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the price of the smallest enabled parcel size, ordered by Code, that has a price
        /// and is at least as large as the largest size in the order. Otherwise it falls back to
        /// Price, including for a null or empty order list. Example: enabled sizes ranked 1 (price
        /// 50), 2 (no price) and 3 (price 80), with an order whose largest size is 2, give 80,
        /// because 2 is skipped for lacking a price.
        /// </summary>
        public decimal GetPrice(System.Collections.Generic.List<global::MelnoLia.CosmosDb.Model.Mpk.ParcelSizeCodes> orderParcelSizes = null)
        {
            if (orderParcelSizes == null)
            {
                return Price;
            }
            var parcelSizes = ParcelSizes.GetEnabledAsList();
            // The Count check on the order list keeps Max from running on an empty sequence, where
            // it would throw.
            if (parcelSizes != null && parcelSizes.Count > 0 && orderParcelSizes.Count > 0)
            {
                var sortedParcelSizes = parcelSizes.OrderBy(x => x.Code).ToList();
                if (sortedParcelSizes.Count > 0)
                {
                    var maxOrderParcelSize = orderParcelSizes.Max();
                    if (sortedParcelSizes.Any(x => x.Code >= maxOrderParcelSize))
                    {
                        var parcelSize = sortedParcelSizes.Where(x => x.Price != null).FirstOrDefault(x => x.Code >= maxOrderParcelSize);
                        if (parcelSize != null)
                        {
                            return parcelSize.Price.Value;
                        }
                    }
                }
            }
            return Price;
        }

        /// <summary>
        /// Makes the same selection as the list overload, for a single parcel size that is taken as
        /// the largest in the order.
        /// </summary>
        public decimal GetPrice(global::MelnoLia.CosmosDb.Model.Mpk.ParcelSizeCodes? orderParcelSizes = null)
        {
            if (orderParcelSizes == null)
            {
                return Price;
            }
            var parcelSizes = ParcelSizes.GetEnabledAsList();
            if (parcelSizes != null && parcelSizes.Count > 0 && orderParcelSizes.HasValue)
            {
                var sortedParcelSizes = parcelSizes.OrderBy(x => x.Code).ToList();
                if (sortedParcelSizes.Count > 0)
                {
                    var maxOrderParcelSize = orderParcelSizes.Value;
                    if (sortedParcelSizes.Any(x => x.Code >= maxOrderParcelSize))
                    {
                        var parcelSize = sortedParcelSizes.Where(x => x.Price != null).FirstOrDefault(x => x.Code >= maxOrderParcelSize);
                        if (parcelSize != null)
                        {
                            return parcelSize.Price.Value;
                        }
                    }
                }
            }
            return Price;
        }

        /// <summary>
        /// A new Guid is made for each constructed instance, and deserialization replaces it when
        /// the stored JSON carries a Uid.
        /// </summary>
        public System.Guid Uid { get; set; } = System.Guid.NewGuid();
    }
}

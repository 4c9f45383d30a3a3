/*
 * Models a catalog tree of categories and products with their display settings, and adds
 * hand-written Newtonsoft.Json converters, resource-link identity, SMS provider lookup by country,
 * printer-format equality and client user-agent data. A Category holds child Categories and
 * Products. RefreshMinimalPrice walks that tree bottom-up, so each child's MinimalCategoryPrice is
 * ready before its parent reads it. CalculatePresenterSizeModifiers writes per-product sizing that
 * only lives in memory. The converters write and read every field by a fixed key name, including
 * MinimalCategoryPrice and ShowPromoLabel, which the attributes otherwise keep out of JSON.
 * SmsProviders finds its providers by reflecting over its own public properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using MelnoLia.Extensions;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.Mpk {
    /// <summary>
    /// A node in the catalog tree; Name, Description, OrderIndex, Availability and Image come from
    /// the Item base, as used below.
    /// </summary>
    public class Category : Item {
        private BanerText text1;
        private BanerText text2;
        [JsonConverter(typeof(StringEnumConverter))]
        public PresenterMode PresenterMode { get; set; }

        /// <summary>
        /// Created on first read from the current Name in black at size 36 and then cached, so
        /// later Name changes do not reach it; assigning null makes the next read build a fresh
        /// default.
        /// </summary>
        public BanerText Text1 {
            get {
                return this.text1 ?? (this.text1 = new BanerText {
                    Color = "rgb(0, 0, 0)",
                    Size = 36,
                    Text = Name
                });
            }
            set { text1 = value; }
        }

        /// <summary>
        /// Same lazy default as Text1, but built from Description at size 24.
        /// </summary>
        public BanerText Text2 {
            get {
                return this.text2 ?? (this.text2 = new BanerText {
                    Color = "rgb(0, 0, 0)",
                    Size = 24,
                    Text = Description
                });
            }
            set {
                text2 = value;
            }
        }

        public string CallToActionHeader { get; set; }
        public string CallToActionText { get; set; }
        public ResourceLink Background { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ContainerLocation TextLocation { get; set; } = ContainerLocation.TopRight;

        [JsonConverter(typeof(StringEnumConverter))]
        public ContainerLocation PriceLocation { get; set; } = ContainerLocation.BottomRight;

        /// <summary>
        /// Both lists start empty, but CategoryConverter assigns null when the JSON has no such
        /// key, which RefreshMinimalPrice checks for.
        /// </summary>
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<Product> Products { get; set; } = new List<Product>();

        [JsonConverter(typeof(StringEnumConverter))]
        public CategoryType Type { get; set; } = CategoryType.ProductGroup;

        public bool SummedQuantityPriceTiers { get; set; }
        public bool SummedQuantityParcelSizeTiers { get; set; }

        /// <summary>
        /// Builds a new merged list on every read, so changes to the returned list do not touch
        /// Categories or Products; OrderBy is a stable sort, so on equal OrderIndex the categories
        /// stay ahead of the products.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public List<Item> CategoriesAndProducts {
            get {
                var lstTemp = new List<Item>();
                lstTemp.AddRange(Categories);
                lstTemp.AddRange(Products);
                return lstTemp.OrderBy(i => i.OrderIndex).ToList();
            }
        }

        [JsonIgnore]
        public List<Product> PromotedProducts {
            // Returns a new filtered list on each call.
            get { return Products.Where(p => p.PromotedProduct).ToList(); }
        }

        public override string ToString() {
            return Name + "\r\n" + Description;
        }

        /// <summary>
        /// Computes the lowest nonzero price among visible children, with 0 meaning "no price";
        /// subcategories are refreshed first, hidden ones included, so their MinimalCategoryPrice
        /// values are current before this level reads them.
        /// </summary>
        public void RefreshMinimalPrice() {
            if (Categories != null) {
                foreach (var c in Categories) {
                    c.RefreshMinimalPrice();
                }
            }

            // Zero is the "nothing found yet" sentinel, so a category with no priced, available
            // children ends with MinimalCategoryPrice 0.
            decimal minPrice = 0;
            if (Categories != null && Categories.Count > 0) {
                // A null Availability counts as available; otherwise the child must be Visible and
                // have no ImportError.
                var availableCategories = Categories.Where(c => c.Availability == null || (c.Availability.Visible && !c.Availability.ImportError));
                foreach (var category in availableCategories) {
                    // Zero prices are skipped, and any nonzero price replaces a sentinel 0; e.g.
                    // subcategory prices 0, 15, 10 give 0 → 15 → 10.
                    minPrice = category.MinimalCategoryPrice != 0 && (category.MinimalCategoryPrice < minPrice || minPrice == 0) ? category.MinimalCategoryPrice : minPrice;
                }
            }

            if (Products != null && Products.Count > 0) {
                var availableProducts = Products.Where(p => p.Availability == null || (p.Availability.Visible && !p.Availability.ImportError));
                foreach (var product in availableProducts) {
                    // Only a strictly lower price wins, so among products with equal prices the
                    // first one in list order sets ShowPromoLabel.
                    if (product.MinimalPrice != 0 && (product.MinimalPrice < minPrice || minPrice == 0)) {
                        minPrice = product.MinimalPrice;
                        // ShowPromoLabel changes only when a product sets a new minimum; if a
                        // subcategory holds the lowest price, or no product is priced, the flag
                        // keeps its previous value.
                        ShowPromoLabel = product.ShowDiscountInfo;
                    }
                }
            }

            MinimalCategoryPrice = minPrice;
        }

        public void CalculatePresenterSizeModifiers() {
            // ze wzgledu na to, że wielkość prezentowania produktu w presenterze (tak jak i wielkość cen zaokrąglany jest w góre)
            // ten algorytm dostosowywuje rozmiar prezentowania produktu
            var imageGroups = Products.Where(p => p.Image != null).ToLookup(p => p.Image).Where(g => g.Count() > 1 && g.Key != null);
            // Products are grouped by Image through ResourceLink equality, so separate link
            // objects with the same ResourceUId share a group; only groups with two or more
            // products are handled, and products outside them keep whatever modifier they already
            // had.
            foreach (var imageGroup in imageGroups) {
                // The lookup keeps keys in first-seen order, so after the descending sort the
                // largest SurfaceArea comes first.
                var surfaceGroup = imageGroup.OrderByDescending(p => p.SurfaceArea).ToLookup(p => p.SurfaceArea);
                // If every product sharing the image has the same area there is nothing to scale,
                // so the group is skipped.
                if (surfaceGroup.Count() == 1)
                    continue;

                // Spreads the distinct areas over 0 to 20; e.g. areas 4, 2 and 1 give 3 keys, step
                // 10, modifiers 0, 10 and 20, and products with equal area share a modifier.
                var step = 20.0 / (surfaceGroup.Count() - 1);

                var i = 0;
                foreach (var surfaces in surfaceGroup) {
                    foreach (var prod in surfaces) {
                        prod.PresenterSizeModifier = (int)(i * step);
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Kept out of default JSON and XML, but CategoryConverter writes and reads both of these
        /// values explicitly.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public decimal MinimalCategoryPrice { get; set; }

        [XmlIgnore, JsonIgnore]
        public bool ShowPromoLabel { get; set; }
    }

    /// <summary>
    /// A leaf item in the catalog; its JSON shape is set field by field in ProductConverter.
    /// </summary>
    public class Product : Item {
        private string shortNameInCategory;
        public string ShortNameInCategory {
            // Falls back to Name when unset or whitespace, so ProductConverter writes Name in that
            // case, and reading that JSON back stores it as an explicit value.
            get { return !string.IsNullOrWhiteSpace(shortNameInCategory) ? shortNameInCategory : Name; }
            set { shortNameInCategory = value; }
        }
        public string VariantName { get; set; }
        public decimal SurfaceArea { get; set; }
        public bool PromotedProduct { get; set; }
        public decimal MinimalPrice { get; set; }
        public bool ShowDiscountInfo { get; set; }
        public bool ShowFromLabel { get; set; }
        public ProductKind ProductKind { get; set; }
        /// <summary>
        /// Set only by Category.CalculatePresenterSizeModifiers; it is not serialized and
        /// ProductConverter does not carry it.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public int PresenterSizeModifier { get; set; }
        public int CurrentVersion { get; set; } = 1;
        public int? PreviewVersion { get; set; }
    }

    /// <summary>
    /// Maps Product to and from a flat JSON object whose key names match the property names;
    /// CanConvert matches the exact type only, not subclasses.
    /// </summary>
    public class ProductConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return (objectType == typeof(Product));
        }

        /// <summary>
        /// A missing or null value for a non-nullable field makes its cast or Enum.Parse throw.
        /// Enum.Parse is case-sensitive here and also accepts numeric strings. A missing or
        /// unparsable Id becomes Guid.Empty, and a missing Image or Availability stays null.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);

            var product = new Product {
                ShortNameInCategory = (string)obj["ShortNameInCategory"],
                VariantName = (string)obj["VariantName"],
                SurfaceArea = (decimal)obj["SurfaceArea"],
                PromotedProduct = (bool)obj["PromotedProduct"],
                MinimalPrice = (decimal)obj["MinimalPrice"],
                ShowDiscountInfo = (bool)obj["ShowDiscountInfo"],
                ShowFromLabel = (bool)obj["ShowFromLabel"],
                ProductKind = (ProductKind)Enum.Parse(typeof(ProductKind), (string)obj["ProductKind"]),
                CurrentVersion = (int)obj["CurrentVersion"],
                PreviewVersion = (int?)obj["PreviewVersion"],
                FriendlyId = (int)obj["FriendlyId"],
                IsLeaf = (bool)obj["IsLeaf"],
                ParentDir = (string)obj["ParentDir"],
                Id = Guid.TryParse((string)obj["Id"], out Guid gid) ? gid : Guid.Empty,
                Name = (string)obj["Name"],
                Description = (string)obj["Description"],
                Image = obj["Image"]?.ToObject<ResourceLink>(),
                PriceTagIconType = (PriceTagIconType)Enum.Parse(typeof(PriceTagIconType), (string)obj["PriceTagIconType"]),
                OrderIndex = (int)obj["OrderIndex"],
                Availability = obj["Availability"]?.ToObject<Availability>()
            };

            return product;
        }

        /// <summary>
        /// Enums are written as their names, matching the Enum.Parse calls in ReadJson; Image and
        /// Availability are left out when null, which ReadJson accepts.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Product prod = (Product)value;

            JObject obj = new JObject();
            obj.Add("ShortNameInCategory", prod.ShortNameInCategory);
            obj.Add("VariantName", prod.VariantName);
            obj.Add("SurfaceArea", prod.SurfaceArea);
            obj.Add("PromotedProduct", prod.PromotedProduct);
            obj.Add("MinimalPrice", prod.MinimalPrice);
            obj.Add("ShowDiscountInfo", prod.ShowDiscountInfo);
            obj.Add("ShowFromLabel", prod.ShowFromLabel);
            obj.Add("ProductKind", prod.ProductKind.ToString());
            obj.Add("CurrentVersion", prod.CurrentVersion);
            obj.Add("PreviewVersion", prod.PreviewVersion);
            obj.Add("FriendlyId", prod.FriendlyId);
            obj.Add("IsLeaf", prod.IsLeaf);
            obj.Add("ParentDir", prod.ParentDir);
            obj.Add("Id", prod.Id.ToString());
            obj.Add("Name", prod.Name);
            obj.Add("Description", prod.Description);
            if (prod.Image != null)
                obj.Add("Image", JObject.FromObject(prod.Image));
            obj.Add("PriceTagIconType", prod.PriceTagIconType.ToString());
            obj.Add("OrderIndex", prod.OrderIndex);
            if (prod.Availability != null)
                obj.Add("Availability", JObject.FromObject(prod.Availability));

            obj.WriteTo(writer);
        }
    }

    /// <summary>
    /// Maps Category to and from JSON with the same field-by-field rules as ProductConverter, plus
    /// the nested child lists.
    /// </summary>
    public class CategoryConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return (objectType == typeof(Category));
        }

        /// <summary>
        /// A missing Text1 or Text2 is assigned as null, so the lazy getter later rebuilds the
        /// default banner. A missing Categories or Products key leaves that list null instead of
        /// empty. A missing MinimalCategoryPrice or ShowPromoLabel makes the cast throw.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);

            var category = new Category {
                PresenterMode = (PresenterMode)Enum.Parse(typeof(PresenterMode), (string)obj["PresenterMode"]),
                Text1 = obj["Text1"]?.ToObject<BanerText>(),
                Text2 = obj["Text2"]?.ToObject<BanerText>(),
                CallToActionHeader = (string)obj["CallToActionHeader"],
                CallToActionText = (string)obj["CallToActionText"],
                Background = obj["Background"]?.ToObject<ResourceLink>(),
                TextLocation = (ContainerLocation)Enum.Parse(typeof(ContainerLocation), (string)obj["TextLocation"]),
                PriceLocation = (ContainerLocation)Enum.Parse(typeof(ContainerLocation), (string)obj["PriceLocation"]),
                Categories = obj["Categories"]?.ToObject<List<Category>>(),
                Products = obj["Products"]?.ToObject<List<Product>>(),
                Type = (CategoryType)Enum.Parse(typeof(CategoryType), (string)obj["Type"]),
                MinimalCategoryPrice = (decimal)obj["MinimalCategoryPrice"],
                ShowPromoLabel = (bool)obj["ShowPromoLabel"],
                FriendlyId = (int)obj["FriendlyId"],
                IsLeaf = (bool)obj["IsLeaf"],
                ParentDir = (string)obj["ParentDir"],
                Id = Guid.TryParse((string)obj["Id"], out Guid gid) ? gid : Guid.Empty,
                Name = (string)obj["Name"],
                Description = (string)obj["Description"],
                Image = obj["Image"]?.ToObject<ResourceLink>(),
                PriceTagIconType = (PriceTagIconType)Enum.Parse(typeof(PriceTagIconType), (string)obj["PriceTagIconType"]),
                OrderIndex = (int)obj["OrderIndex"],
                Availability = obj["Availability"]?.ToObject<Availability>()
            };

            return category;
        }

        /// <summary>
        /// Reading Text1 and Text2 here goes through the lazy getters, so the output contains the
        /// default banners even if none was ever set.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Category category = (Category)value;

            JObject obj = new JObject();

            obj.Add("PresenterMode", category.PresenterMode.ToString());
            if (category.Text1 != null)
                obj.Add("Text1", JObject.FromObject(category.Text1));
            if (category.Text2 != null)
                obj.Add("Text2", JObject.FromObject(category.Text2));
            obj.Add("CallToActionHeader", category.CallToActionHeader);
            obj.Add("CallToActionText", category.CallToActionText);
            if (category.Background != null)
                obj.Add("Background", JObject.FromObject(category.Background));
            obj.Add("TextLocation", category.TextLocation.ToString());
            obj.Add("PriceLocation", category.PriceLocation.ToString());
            // Child lists are written in full, so the whole subtree ends up in one JSON object.
            if (category.Categories != null)
                obj.Add("Categories", JArray.FromObject(category.Categories));
            if (category.Products != null)
                obj.Add("Products", JArray.FromObject(category.Products));
            obj.Add("Type", category.Type.ToString());
            obj.Add("MinimalCategoryPrice", category.MinimalCategoryPrice);
            obj.Add("ShowPromoLabel", category.ShowPromoLabel);
            obj.Add("FriendlyId", category.FriendlyId);
            obj.Add("IsLeaf", category.IsLeaf);
            obj.Add("ParentDir", category.ParentDir);
            obj.Add("Id", category.Id.ToString());
            obj.Add("Name", category.Name);
            obj.Add("Description", category.Description);
            if (category.Image != null)
                obj.Add("Image", JObject.FromObject(category.Image));
            obj.Add("PriceTagIconType", category.PriceTagIconType.ToString());
            obj.Add("OrderIndex", category.OrderIndex);
            if (category.Availability != null)
                obj.Add("Availability", JObject.FromObject(category.Availability));

            obj.WriteTo(writer);
        }
    }

    /// <summary>
    /// Points at a stored resource; identity is ResourceUId alone, and the obsolete ResourceId
    /// plays no part in equality or hashing.
    /// </summary>
    public class ResourceLink : IEquatable<ResourceLink> {
        /// <summary>
        /// With DefaultValueHandling.Ignore, a null ResourceId is left out when the default
        /// serializer is used.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [Obsolete]
        public string ResourceId { get; set; }

        public Guid ResourceUId { get; set; }

        public bool Equals(ResourceLink other) {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return this.ResourceUId.Equals(other.ResourceUId);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // ResourceLink.
            if (obj.GetType() != GetType())
                return false;
            return Equals((ResourceLink)obj);
        }

        /// <summary>
        /// Hashes only ResourceUId, matching Equals, which lets links act as grouping and
        /// dictionary keys.
        /// </summary>
        public override int GetHashCode() {
            return ResourceUId.GetHashCode();
        }

    }

    public class ResourceLinks : List<ResourceLink> {
        public ResourceLinks() : base() {
        }

        public ResourceLinks(IEnumerable<ResourceLink> value) : base(value) {
        }
    }

    /// <summary>
    /// Carries both identifiers; unlike the attribute on ResourceId, WriteJson always writes
    /// ResourceId, even as a JSON null.
    /// </summary>
    public class ResourceLinkConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return (objectType == typeof(ResourceLink));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            JObject obj = JObject.Load(reader);
            ResourceLink resourceLink = new ResourceLink {
                ResourceId = (string)obj["ResourceId"],
                ResourceUId = Guid.TryParse((string)obj["ResourceUId"], out Guid guid) ? guid : Guid.Empty
            };

            return resourceLink;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            ResourceLink resourceLink = (ResourceLink)value;

            JObject jobj = new JObject();
            jobj.Add("ResourceId", resourceLink.ResourceId);
            jobj.Add("ResourceUId", resourceLink.ResourceUId.ToString());

            jobj.WriteTo(writer);
        }
    }

/// <summary>
/// Holds one property per SMS provider; each lookup method reads the current values of those
/// properties at call time.
/// </summary>
public class SmsProviders {
    /// <summary>
    /// Collected once per process; only properties whose type is a strict subclass of
    /// SmsProviderBase are included, so a property typed SmsProviderBase itself would be missed.
    /// </summary>
    private static readonly IList<System.Reflection.PropertyInfo> providersProperties = typeof(SmsProviders).GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .Where(x => x.PropertyType.IsSubclassOf(typeof(SmsProviderBase)))
            .ToList();

    /// <summary>
    /// Picks the provider whose CountryIsoCode matches ignoring case, then one marked "*", then the
    /// first provider in property order; e.g. "pl" matches "PL", and with ProviderSmsApi as the
    /// only property it is returned in every case.
    /// </summary>
    public SmsProviderBase GetProvider(string countryIsoCode) {
        var result = providersProperties
            .Select(x => (SmsProviderBase)x.GetValue(this))
            .ToList();

        var provider = result
            .FirstOrDefault(x => x.CountryIsoCode?.Equals(countryIsoCode, StringComparison.InvariantCultureIgnoreCase) == true);

        if (provider == null)
            provider = result.FirstOrDefault(x => x.CountryIsoCode?.Equals("*", StringComparison.InvariantCultureIgnoreCase) == true)
                    ?? result.FirstOrDefault();

        return provider;
    }

    public IList<SmsProviderBase> GetProviders() {
        return providersProperties
            .Select(x => (SmsProviderBase)x.GetValue(this))
            .ToList();
    }

    /// <summary>
    /// Filters the current provider values by their State.
    /// </summary>
    public IList<SmsProviderBase> GetProviders(SmsProviderState state) {
        return providersProperties
            .Select(x => (SmsProviderBase)x.GetValue(this))
            .Where(x => x.State == state)
            .ToList();
    }

    /// <summary>
    /// Compares the declared property type exactly, so passing a base type or the runtime type of a
    /// value assigned to a differently typed property finds nothing and returns null.
    /// </summary>
    public SmsProviderBase GetProviderOfType(Type type) {
        return providersProperties
                .Where(x => x.PropertyType == type)
                .Select(x => (SmsProviderBase)x.GetValue(this))
                .FirstOrDefault();
    }

    public ProviderSmsApi ProviderSmsApi { get; set; } = new ProviderSmsApi();
}

/// <summary>
/// Shared settings for every provider; both enums are written to JSON as names.
/// </summary>
public class SmsProviderBase {
    [JsonConverter(typeof(StringEnumConverter))]
    public SmsProviderState State { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public SmsProviderType Provider { get; set; }
    public string CountryIsoCode { get; set; }
}

public class ProviderSmsApi : SmsProviderBase {
    public string ApiToken { get; set; }
    public int BillingFilePerPoint { get; set; }
}

/// <summary>
/// Describes a printer, its media and a format; two formats are equal when PrinterName, MediaName
/// and FormatName match ignoring case, and FormatSizeInfo is not compared.
/// </summary>
public class TerminalFormat : IEquatable<TerminalFormat> {
    public string MediaName { get; set; }
    public string FormatName { get; set; }
    public string PrinterName { get; set; }
    public string FormatSizeInfo { get; set; }

    /// <summary>
    /// Not serialized; built from ToString each time it is read.
    /// </summary>
    [JsonIgnore]
    public string DisplayName { get { return ToString(); } }

    public override string ToString() {
        return $"{this.PrinterName} - {this.MediaName} - {this.FormatName}: ({this.FormatSizeInfo})";
    }

    public bool Equals(TerminalFormat other) {
        if (ReferenceEquals(null, other))
            return false;
        if (ReferenceEquals(this, other))
            return true;

        // ToLower uses the current culture, and two null names compare as equal through the
        // null-conditional operator.
        if (this.PrinterName?.ToLower() == other.PrinterName?.ToLower())
            if (this.MediaName?.ToLower() == other.MediaName?.ToLower())
                if (this.FormatName?.ToLower() == other.FormatName?.ToLower())
                    return true;

        return false;
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj))
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        if (obj.GetType() != GetType())
            return false;
        return Equals((TerminalFormat)obj);
    }

    /// <summary>
    /// Uses only MediaName and FormatName, which equal formats always share, so the hash stays
    /// consistent with Equals; unchecked lets the multiply by 397 wrap on overflow instead of
    /// throwing.
    /// </summary>
    public override int GetHashCode() {
        unchecked {
            return ((this.MediaName != null ? this.MediaName.ToLower().GetHashCode() : 0) * 397) ^ (this.FormatName != null ? this.FormatName.ToLower().GetHashCode() : 0);
        }
    }
}

/// <summary>
/// Pairs a location's identifier with its display name.
/// </summary>
public class TerminalLocationInfo {
    public Guid LocationUId { get; set; }
    public string LocationName { get; set; }
}

/// <summary>
/// Describes the calling client; AppType is written to JSON as its name.
/// </summary>
public class UserAgent {
    [JsonConverter(typeof(StringEnumConverter))]
    public AppType AppType { get; set; }
    public string ApplicationVersion { get; set; }
    public string OS { get; set; }
    public string Browser { get; set; }
    public string Device { get; set; }
    public bool? IsMobileDevice { get; set; }
    /// <summary>
    /// String and IsInitialized are left out of JSON, so they exist only in memory.
    /// </summary>
    [JsonIgnore]
    public string String { get; set; }
    [JsonIgnore]
    public bool IsInitialized { get; set; }
}
}

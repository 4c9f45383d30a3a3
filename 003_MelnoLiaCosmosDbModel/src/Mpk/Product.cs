/*
 * Catalog model for products and their options. ProductItem sizes one part of an MpkProduct and
 * falls back to the product's own size unless CustomSize is set. Option and OptionItem hold
 * selectable extras with prices. Item is a tree node whose Parent setter records the chain of
 * ancestor ids. Properties marked JsonIgnore or XmlIgnore exist only at runtime and are never
 * written to stored documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class ProductItem
    {
        /// <summary>
        /// Each instance gets a fresh Guid that is never serialized, so the value changes after
        /// every load.
        /// </summary>
        [JsonIgnore]
        public Guid LocalUId { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public string NameInFile { get; set; }

        public ResourceLink Image { get; set; }

        public bool Required { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CustomTextOption CustomTextOption { get; set; }

        public string PromptForCustomText { get; set; }

        public bool CustomSize { get; set; }

        public decimal WidthMm { get; set; }

        public decimal HeightMm { get; set; }

        /// <summary>
        /// Joins kind, template name and item name with hyphens; for example, kind "Kind", template
        /// "Mug" and item "Front" give "Kind-Mug-Front".
        /// </summary>
        public static string GetLngDynamicKey(MpkProductTemplate productTemplate, ProductItem productItem)
        {
            return $"{productTemplate.ProductKind}-{productTemplate.Name}-{productItem.Name}";
        }

        /// <summary>
        /// The item's own size is used only when CustomSize is true. Otherwise the item's WidthMm
        /// is ignored, even if it is set.
        /// </summary>
        public static decimal GetProductWidthMm(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize ? productItem.WidthMm : product.WidthMm;
        }

        public static decimal GetProductHeightMm(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize ? productItem.HeightMm : product.HeightMm;
        }
        
        /// <summary>
        /// Converts millimetres to pixels through inches (25.4 mm each) at the product Dpi, without
        /// rounding: 100 mm at 300 dpi gives 100 / 25.4 * 300 ≈ 1181.10. Without CustomSize, the
        /// product's stored pixel width is returned instead.
        /// </summary>
        public static decimal GetProductWidthPx(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize
                       ? productItem.WidthMm / 25.4m * product.Dpi
                       : product.WidthPx;
        }

        public static decimal GetProductHeightPx(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize
                       ? productItem.HeightMm / 25.4m * product.Dpi
                       : product.HeightPx;
        }
        /// <summary>
        /// Uses the same conversion as the plain pixel size but at OptimumDpi, so custom items are
        /// scaled to the product's optimum resolution.
        /// </summary>
        public static decimal GetProductOptimumWidthPx(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize
                       ? productItem.WidthMm / 25.4m * product.OptimumDpi
                       : product.OptimumWidthPx;
        }

        public static decimal GetProductOptimumHeightPx(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize
                       ? productItem.HeightMm / 25.4m * product.OptimumDpi
                       : product.OptimumHeightPx;
        }

        /// <summary>
        /// Custom items use MinimumDpi; all others use MinimalWidthPx. The height variant below
        /// works the same way.
        /// </summary>
        public static decimal GetProductMinimumWidthPx(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize
                       ? productItem.WidthMm / 25.4m * product.MinimumDpi
                       : product.MinimalWidthPx;
        }

        public static decimal GetProductMinimumHeightPx(MpkProduct product, ProductItem productItem)
        {
            return productItem.CustomSize
                       ? productItem.HeightMm / 25.4m * product.MinimumDpi
                       : product.MinimalHeightPx;
        }
    }

    /// <summary>
    /// One step of a quantity-based price list. PromotionalPrice is null when no promotion is
    /// stored.
    /// </summary>
    public class PriceTier
    {
        public int StartQuantity { get; set; }

        public decimal Price { get; set; }

        public decimal? PromotionalPrice { get; set; }
    }

    public class Option
    {
        /// <summary>
        /// Cache behind SelectedItem, filled by the first read that finds a match.
        /// </summary>
        private OptionItem selectedItem;

        public string Id { get; set; }

        public string Name { get; set; }

        public string DefaultItemCode { get; set; }

        public bool Enabled { get; set; }

        [Obsolete]
        public ResourceLink Image { get; set; }

        public List<OptionItem> Items { get; set; } = new List<OptionItem>();

        /// <summary>
        /// Always true for every Option, whereas OptionItem stores the same flag per item.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public bool AllowEnableAndDelete => true;

        /// <summary>
        /// Wraps Id in angle brackets: Id "size" gives "&lt;size&gt;", and a null Id gives
        /// "&lt;&gt;".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string KeywordId => "<" + Id + ">";

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public OptionItem SelectedItem
        {
            // Picks the enabled item whose Id equals DefaultItemCode, otherwise the first enabled
            // item, and caches it; the lookup itself never picks a disabled item. When nothing
            // qualifies the result is null and the search runs again on every read, so items
            // enabled later are still found. An explicitly set value is returned as it is, and
            // setting null brings the lookup back.
            get => selectedItem ?? (selectedItem = Items.Where(x => x.Enabled).FirstOrDefault(i => i.Id == DefaultItemCode) ?? Items.FirstOrDefault(x => x.Enabled));
            set => selectedItem = value;
        }

        /// <summary>
        /// Joins every item's Code with commas, enabled or not. Codes A and B build "A,B,", which
        /// is trimmed to "A,B"; an empty list gives an empty string.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string Codes => Items.Aggregate(string.Empty, (current, item) => current + item.Code + ",").TrimEnd(',');

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// True for any text other than null, empty or whitespace.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string PreviewUrl { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public bool ShowPreview { get; set; }
    }

    public class OptionItem
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public decimal Price { get; set; }

        public bool Enabled { get; set; }

        public bool IsPriceReadonly { get; set; }

        public bool IsNameReadonly { get; set; }

        public bool IsCodeReadonly { get; set; }

        public bool AllowEnableAndDelete { get; set; }

        public ResourceLink Image { get; set; }

        public ResourceLink PreviewImage { get; set; }

        /// <summary>
        /// Display-only value filled at runtime. It is dropped on save and is null after a load.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string NameWithPrice { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string ErrorMessage { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);
    }

    public class Item
    {
        /// <summary>
        /// Ancestor id chain, root first and ending with this item's Id. It stays null until Parent
        /// is assigned.
        /// </summary>
        private Guid[] parentsIds;
        private Category parent;
        Availability availability = new Availability();

        /// <summary>
        /// Joins Name and FriendlyId with a hyphen, for example "Mugs-12", before passing the text
        /// to TextToUrl.
        /// </summary>
        [JsonIgnore]
        public string NormalizedLink => (Name + "-" + FriendlyId).TextToUrl();

        [JsonIgnore]
        public string NormalizedFullLink { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PriceTagIconType PriceTagIconType { get; set; } = PriceTagIconType.Regular;

        public int FriendlyId { get; set; }

        public bool IsLeaf { get; set; }

        public string ParentDir { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public Guid[] ParentIds => parentsIds;

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public ResourceLink Image { get; set; }

        public int OrderIndex { get; set; }

        public Availability Availability
        {
            // Creates a new empty Availability whenever the field is null, so reads never return
            // null, even after null is assigned or deserialized.
            get => availability ??= new Availability();
            set => availability = value;
        }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public Category Parent
        {
            get => parent;
            set
            {
                // This must come first because GetParents walks the Parent getter, which returns
                // this field.
                parent = value;
                parentsIds = value != null ? GetParents(this) : new List<Guid> { Id }.ToArray();
            }
        }

        private Guid[] GetParents(Item item)
        {
            var list = new List<Guid> { item.Id };
            if (item.Parent != null)
            {
                list.InsertRange(0, GetParents(item.Parent));
            }

            return list.ToArray();
        }

        public static void GetFriendlyUsagePath(Item productOrCategory, List<string> currentPathItems)
        {
            if (productOrCategory?.Parent != null)
            {
                currentPathItems.Add(productOrCategory.Parent.Name);
                GetFriendlyUsagePath(productOrCategory.Parent, currentPathItems);
            }
        }
    }
}

/*
 * Describes a product template stored as its own Cosmos DB document and referenced from
 * MpkProduct.ProductTemplate, holding the editor type, item list and a grouping index. Placeholder
 * holds an integer rectangle.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MpkProductTemplate : CosmosDocument
    {
        #region CosmosDocument
        /// <summary>
        /// With this default value, every template uses the same partition key.
        /// </summary>
        public string ProductTemplate { get; set; } = "ProductTemplate";

        public override string PartitionKey => ProductTemplate;
        #endregion

        [JsonConverter(typeof(StringEnumConverter))]
        public ProductKind ProductKind { get; set; }

        public string Name { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EditorTypes EditorType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ItemModes ItemMode { get; set; }

        public List<ProductItem> Items { get; set; } = new List<ProductItem>();

        public int PrintPackPhotosQuantity { get; set; } = 10;

        [JsonIgnore]
        public int Count
        {
            get
            {
                // Print pack editors report the configured photo quantity, 10 by default, instead
                // of the item count. Other editors count Items, or give 0 when Items is null.
                if (EditorType == EditorTypes.PrintPackEditor) return PrintPackPhotosQuantity;

                return Items?.Count ?? 0;
            }
        }

        /// Used for grouping product templates.
        /// Additional grouping feature (between that are not class sets).
        /// Allow integers eg.
        /// 100 - base items
        /// 200 - other items
        /// 300 - special items
        public int GroupIndex { get; set; }

        /// <summary>
        /// Joins the ProductKind name and Name with a hyphen, so two templates with the same kind
        /// and name share one key.
        /// </summary>
        public static string GetLngDynamicKey(MpkProductTemplate productTemplate)
        {
            return $"{productTemplate.ProductKind}-{productTemplate.Name}";
        }
    }

    /// <summary>
    /// A rectangle given as whole numbers X, Y, Width and Height; MpkResource keeps a list of
    /// these.
    /// </summary>
    public class Placeholder
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

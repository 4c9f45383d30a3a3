/*
 * Models one product line in an order: product and option identity, pricing, parcel size,
 * delivery, and content held as legacy Items, Prints or Pages. UpdateStatsAndTotals derives
 * Quantity, Price, Value and billing file costs from whichever content is present. It checks Items
 * first, then Prints or Pages, then falls back to the case with no content. The totals depend on
 * the lists, BasePrice, OptionsPrice and SetQuantity being set first, and each call overwrites
 * them. GetAllFiles flattens prints and page files into one array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class OrderProduct
{
    public Guid UId { get; set; } = Guid.NewGuid();

    /// <summary>
    /// With Populate, a JSON document that lacks Editor is read as V2, which is also the enum's
    /// first member.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [DefaultValue(EditorVersion.V2)]
    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public EditorVersion Editor { get; set; }

    [XmlAttribute]
    public Guid ProductId { get; set; }

    [XmlAttribute]
    public int ProductVersion { get; set; }

    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public Guid? DownloadLocationUid { get; set; }

    public string ThumbnailUrl { get; set; }

    [XmlAttribute]
    public bool CouponApplied { get; set; }

    [XmlAttribute]
    [JsonConverter(typeof(StringEnumConverter))]
    public OutputType OutputType { get; set; } = OutputType.Mpk;

    [Obsolete]
    [JsonConverter(typeof(StringEnumConverter))]
    public ProductType ProductType { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public EditorTypes EditorType { get; set; }

    [XmlAttribute]
    public string OptionCodes { get; set; }

    [XmlAttribute]
    public string OptionKeywords { get; set; }

    [XmlAttribute]
    public string ProductName { get; set; }

    [XmlAttribute]
    public string OptionNames { get; set; }

    /// <summary>
    /// Null values are left out of the JSON, and the XML serializer skips this property entirely.
    /// </summary>
    [XmlIgnore]
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string DestFolder { get; set; }

    [XmlIgnore]
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string DestDownloaderName { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal BasePrice { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal OptionsPrice { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ParcelSizeCodes? MinParcelSize { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ParcelSizeCodes? CurrentParcelSize { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ParcelSizeRoot? CurrentParcelSizeRoot { get; set; }

    [JsonIgnore]
    public string CurrentParcelSizeGroupName { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ProductDelivery Delivery { get; set; }

    [XmlAttribute]
    public int Quantity { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal Price { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal Value { get; set; }

    [XmlAttribute]
    [Obsolete]
    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public int FilesCount { get; set; }

    [XmlAttribute]
    [Obsolete]
    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public long FilesSize { get; set; }

    [XmlAttribute]
    [Obsolete]
    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public int ItemsCount { get; set; }

    /// <summary>
    /// Used as a multiplier, or as the whole quantity, in the Prints/Pages branch and the
    /// no-content branch of UpdateStatsAndTotals.
    /// </summary>
    [XmlAttribute]
    public int SetQuantity { get; set; } = 1;

    [Obsolete]
    public List<OrderItem> Items { get; set; } = new List<OrderItem>();

    public List<PrintFile> Prints { get; set; } = new List<PrintFile>();

    public List<Page> Pages { get; set; } = new List<Page>();

    /// <summary>
    /// Stored in JSON under the short name BFCosts.
    /// </summary>
    [XmlIgnore]
    [JsonProperty("BFCosts")]
    public int BillingFileCosts { get; set; }

    public void UpdateStatsAndTotals()
    {
        // Legacy Items take priority. When any exist, Prints and Pages are ignored and totals are
        // summed from the items after each item refreshes its own file stats.
        if (this.Items.Count > 0)
        {
            this.Items.ForEach(i => i.UpdateStatsAndTotals());

            // Quantity is summed after Value, and Price is then derived as Value divided by
            // Quantity. For example, a Value of 10.00 over 3 gives 3.33. If the item quantities
            // total zero, Price is set to zero.
            this.Value = Math.Round(this.Items.Sum(i => i.Value), 2);
            this.FilesCount = this.Items.Sum(i => i.FilesCount);
            this.FilesSize = this.Items.Sum(i => i.FilesSize);
            this.Quantity = this.Items.Sum(i => i.Quantity);

            this.Price = this.Quantity != 0 ? Math.Round(this.Value / this.Quantity, 2) : 0m;
            this.ItemsCount = this.Items.Count;
        }
        else if (this.Prints.Count > 0 || this.Pages.Count > 0)
        {
            // Pages recompute their file costs first so that the sum below uses fresh values;
            // Prints are summed as they stand.
            this.Pages.ForEach(p => p.UpdateStatsAndTotals());

            // Page costs are used when any page exists; otherwise print costs are used.
            this.BillingFileCosts = this.Pages.Count > 0
                ? this.Pages.Sum(p => p.BillingFileCosts)
                : this.Prints.Sum(p => p.BillingFileCosts);
            // With pages, or with the PrintPackEditor type, Quantity is just SetQuantity.
            // Otherwise each print's quantity is multiplied by it, so prints of 2 and 3 with
            // SetQuantity 4 give 20.
            this.Quantity = this.Pages.Count > 0 || this.EditorType == EditorTypes.PrintPackEditor
                ? this.SetQuantity
                : this.Prints.Sum(p => p.Quantity) * this.SetQuantity;
            // Unlike the Items branch, Price here is the unit price from base and options, and
            // Value is not rounded; 1.25 + 0.50 at Quantity 20 gives 35.00.
            this.Price = this.BasePrice + this.OptionsPrice;
            this.Value = this.Price * this.Quantity;
        }
        else
        {
            // With no content, the billing file costs equal SetQuantity.
            this.BillingFileCosts = this.SetQuantity;
            this.Quantity = this.SetQuantity;
            this.Price = this.BasePrice + this.OptionsPrice;
            this.Value = this.Price * this.Quantity;
        }
    }

    public OrderFile[] GetAllFiles()
    {
        // Distinct removes repeated prints using the default equality comparer. Page files follow
        // in page order and are not deduplicated.
        return this.Prints.Distinct()
            .Concat<OrderFile>(this.Pages.SelectMany(p => p.Files, (p, f) => f))
            .ToArray();
    }

    /// <summary>
    /// Nested in this class, so it is referenced as OrderProduct.EditorVersion.
    /// </summary>
    public enum EditorVersion
    {
        V2,
        V3
    }
}

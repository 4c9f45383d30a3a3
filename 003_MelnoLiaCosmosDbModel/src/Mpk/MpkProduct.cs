/*
 * Models a shop product stored as a Cosmos DB document and partitioned by its shop number, with
 * its print size, prices, delivery, image processing and printer routing settings. Pixel sizes are
 * computed from the millimetre dimensions and the stored Dpi and are not persisted. Reading
 * CropOptions or CropOptionsForMobile turns a legacy CropMode into both crop fields and
 * FullFrameOptions, then marks CropMode as Deprecated. The deserialization hook adds a default
 * parcel tier and moves legacy delivery data. RefreshMinimalPrice recomputes the display price
 * flags from Prices and Options, and RefreshProFeatures strips features for the Std edition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MpkProduct : Product, ICosmosDocument
    {
        private string destinationPattern;
        /// <summary>
        /// Backing fields for the crop properties; while a legacy CropMode is pending, either crop
        /// getter overwrites both of them together.
        /// </summary>
        private CropOptions cropOptions;
        private CropOptions cropOptionsForMobile;

        #region Base

        /// <summary>
        /// The shop number doubles as the Cosmos DB partition key, so products with the same
        /// ShopNumber share a partition.
        /// </summary>
        [JsonIgnore] // Never should be serialized.
        [System.Xml.Serialization.XmlIgnore]
        public string PartitionKey => ShopNumber;

        /// <summary>
        /// Each new instance gets a fresh GUID string as the document id; deserialization replaces
        /// it when the stored JSON carries an id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [System.Xml.Serialization.XmlIgnore]
        public string SystemId { get; set; } = Guid.NewGuid().ToString();

        [JsonProperty(PropertyName = "Uid")]
        [System.Xml.Serialization.XmlIgnore]
        public Guid Uid { get; set; } = Guid.NewGuid();

        public string ShopNumber { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        [System.Xml.Serialization.XmlIgnore]
        public string ETag { get; set; }

        /// <summary>
        /// Mapped to the _ts field that the server maintains; it starts at 1 on objects that were
        /// not read from the store.
        /// </summary>
        [JsonProperty(PropertyName = "_ts")]
        [System.Xml.Serialization.XmlIgnore]
        public long Timestamp { get; set; } = 1;

        /// <summary>
        /// Left out of JSON when null, so the container's default time-to-live applies; a value
        /// sets this document's lifetime in seconds.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "ttl")]
        [System.Xml.Serialization.XmlIgnore]
        public int? TimeToLive { get; set; }

        public int Version { get; set; } = 1;

        #endregion

        #region DownloadLocation

        public Guid? DownloadLocationUid { get; set; }

        public string DownloadLocationName { get; set; }

        #endregion

        #region Create

        public List<TerminalFormat> TerminalsFormat { get; set; }
        
        public DateTime CreateDate { get; set; }

        public DateTime? ExpiredDate { get; set; }

        #endregion
        
        #region Product type

        /// All small informations about this product.
        /// For example: You can use this property to decide which the special information on the print label, or hook handler.
        [JsonConverter(typeof(StringEnumConverter))]
        public SnapshotType SnapshotType { get; set; }

        #endregion
        
        #region Sorting

        [JsonIgnore] // Always handle by a separate documents.
        [System.Xml.Serialization.XmlIgnore]
        public int OrderIndex { get; set; }

        #endregion

        #region Dimensions
   
        /// Product width [mm].
        public decimal WidthMm { get; set; }

        /// Product height [mm].
        public decimal HeightMm { get; set; }

        #endregion
        
        #region Resolutions

        /// <summary>
        /// Capped at 150: Dpi 600 gives 150, while Dpi 100 stays 100.
        /// </summary>
        [JsonIgnore]
        public decimal MinimumDpi => Math.Min(Dpi, 150);

        /// <summary>
        /// Capped at 300, so Dpi 600 gives an optimum of 300.
        /// </summary>
        [JsonIgnore]
        public decimal OptimumDpi => Math.Min(Dpi, 300);

        public decimal Dpi { get; set; }

        /// <summary>
        /// Converts millimetres to inches (divide by 25.4) and multiplies by the optimum dpi,
        /// without rounding: WidthMm 100 at OptimumDpi 300 gives about 1181.1 px.
        /// </summary>
        [JsonIgnore]
        public decimal OptimumWidthPx => (WidthMm / 25.4m) * OptimumDpi;

        [JsonIgnore]
        public decimal OptimumHeightPx => (HeightMm / 25.4m) * OptimumDpi;

        [JsonIgnore]
        public decimal MinimalWidthPx => (WidthMm / 25.4m) * MinimumDpi;

        [JsonIgnore]
        public decimal MinimalHeightPx => (HeightMm / 25.4m) * MinimumDpi;

        #endregion

        #region Dimensions in pixels

        /// <summary>
        /// Uses the full Dpi with no cap: WidthMm 100 at Dpi 600 gives about 2362.2 px.
        /// </summary>
        [JsonIgnore]
        public decimal WidthPx => (WidthMm / 25.4m) * Dpi;

        [JsonIgnore]
        public decimal HeightPx => (HeightMm / 25.4m) * Dpi;

        #endregion

        #region Price

        public List<PriceTier> Prices { get; set; }

        #endregion
        
        #region Delivery

        [JsonConverter(typeof(StringEnumConverter))]
        public ProductDelivery DeliveryType { get; set; }

        /// <summary>
        /// Legacy delivery field. For two shops, OnDeserialized copies it into DeliveryType and
        /// then resets it to Any.
        /// </summary>
        [Obsolete]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProductDelivery Delivery { get; set; }

        /// <summary>
        /// Records that the legacy Delivery value was already moved, so the move in OnDeserialized
        /// happens only once for a stored document.
        /// </summary>
        [Obsolete]
        public bool DeliveryTypeIsSet { get; set; }

        public List<ProductParcelSizeTier> ParcelSizesTier { get; set; }

        #endregion

        #region Time

        public ReadyTimeMinutes ReadyTimeMinutes { get; set; }

        #endregion

        #region Image processing

        /// <summary>
        /// Obsolete - use FullFrameOptions and PhotoProcessing to achieve similar results.
        /// Crop mode is deprecated. This to be replaced by PhotoProcessing and FullFrameOptions.
        /// Photo processing options.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public CropOptions CropOptions
        {
            // This getter has side effects. While CropMode still holds a legacy value, it derives
            // the crop option, copies it into the mobile field, sets FullFrameOptions and marks
            // CropMode as Deprecated, so later reads return the stored field. Serializers read
            // getters, so serializing the product also performs this migration.
            get
            {
                #pragma warning disable CS0612, CS0618 // Type or member is obsolete
                if (CropMode != CropMode.Deprecated)
                {
                    // CropMode None maps to NoCrop, or to NoCropProcessed when PhotoProcessing is
                    // not None. Any other legacy mode, such as FitToFrame, maps to Crop.
                    cropOptions = CropMode == CropMode.None
                        ? (PhotoProcessing == PhotoProcessing.None ? CropOptions.NoCrop : CropOptions.NoCropProcessed)
                        : CropOptions.Crop;
                    cropOptionsForMobile = cropOptions;
                    // Inside this branch CropMode is never Deprecated, so this assignment always
                    // gives Fill.
                    FullFrameOptions = CropMode == CropMode.Deprecated ? FullFrameOptions.None : FullFrameOptions.Fill;
                    // Setting Deprecated has to come last, because the steps above still read the
                    // legacy mode.
                    CropMode = CropMode.Deprecated;
                }
                #pragma warning restore CS0612, CS0618 // Type or member is obsolete

                return cropOptions;
            }
            set => cropOptions = value;
        }

        /// <summary>
        /// Obsolete - use FullFrameOptions and PhotoProcessing to achieve similar results.
        /// Crop mode is deprecated. This to be replaced by PhotoProcessing and FullFrameOptions.
        /// Photo processing options for mobile. This property should be obsolete if the migration process would be done.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public CropOptions CropOptionsForMobile
        {
            // Runs the same migration as CropOptions but writes the mobile field first. Whichever
            // getter runs first does the conversion, and the other one then only returns its
            // field.
            get
            {
                #pragma warning disable CS0612, CS0618 // Type or member is obsolete
                if (CropMode != CropMode.Deprecated)
                {
                    cropOptionsForMobile = CropMode == CropMode.None
                        ? (PhotoProcessing == PhotoProcessing.None ? CropOptions.NoCrop : CropOptions.NoCropProcessed)
                        : CropOptions.Crop;
                    cropOptions = cropOptionsForMobile;
                    FullFrameOptions = CropMode == CropMode.Deprecated ? FullFrameOptions.None : FullFrameOptions.Fill;
                    CropMode = CropMode.Deprecated;
                }
                #pragma warning restore CS0612, CS0618 // Type or member is obsolete

                return cropOptionsForMobile;
            }
            set => cropOptionsForMobile = value;
        }

        public FullFrameOptions FullFrameOptions { get; set; }
        public PhotoProcessing PhotoProcessing { get; set; }

        #endregion

        #region Border

        [JsonConverter(typeof(StringEnumConverter))]
        public BorderMode BorderMode { get; set; } = BorderMode.UserChoice;
        public decimal BorderSizeMm { get; set; } = 3m;
        
        [JsonIgnore]
        public decimal BorderSizePx => (BorderSizeMm / 25.4m) * Dpi;

        #endregion
  
        #region Product template

        /// Only for digital type of products.
        public MpkProductTemplate ProductTemplate { get; set; }

        #endregion
        
        #region Extended description

        public ResourceLinks AdditionalImages { get; set; }

        public string ExtendedDescriptionHtml { get; set; }

        #endregion
        
        #region Destination pattern

        public string DestinationPattern
        {
            get
            {
                // Null or whitespace patterns are returned as stored. Otherwise the <OrderId>\
                // segment is removed and the numbered tokens are renamed: Prints\<OrderId>\<No:##>
                // reads back as Prints\<SeqNo2>. The stored value itself is not changed.
                if (!string.IsNullOrWhiteSpace(destinationPattern))
                {
                    // Do not want subFolding based on OrderNumber
                    return destinationPattern
                        .Replace("<OrderId>\\", "")
                        .Replace("<No:" + "#>", "<SeqNo1>")
                        .Replace("<No:" + "##>", "<SeqNo2>")
                        .Replace("<No:" + "###>", "<SeqNo3>");
                }

                return destinationPattern;
            }
            set => destinationPattern = value;
        }

        public string FilePattern { get; set; }

        #endregion

        #region Printer

        [JsonConverter(typeof(StringEnumConverter))]
        public OutputType OutputType { get; set; }

        [System.Xml.Serialization.XmlElement("DLS_PrintChanelId")]
        public string DlsPrintChanelId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DlsRealizationType DlsRealizationType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DlsColorType DlsColorType { get; set; }

        [System.Xml.Serialization.XmlElement("MS_SizeName")]
        public string MsSizeName { get; set; }

        public string EpsonPrintChannel { get; set; }

        public string NoritsuPrintChannel { get; set; }

        #endregion

        #region Obsolete

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [Obsolete]
        public CropType CropType { get; set; }

        [JsonIgnore]
        private List<Option> options;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public string OptionsCodes => Options.Aggregate(string.Empty, (current, option) => current + option.Codes + ",").TrimEnd(',');

        [Obsolete("Nie ma w CosmosDb3")]
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public CosmosDocumentLink DocumentLink => new CosmosDocumentLink(SelfLink, PartitionKey);
        
        #endregion

        public List<Option> Options
        {
            // Creates an empty list on first read, so the getter never returns null, even after
            // null was assigned or the JSON had no options.
            get => options ?? (options = new List<Option>());
            set => options = value;
        }
        
        [JsonIgnore] // Can't be serialized. Property only for calculations.
        [System.Xml.Serialization.XmlIgnore]
        public List<PriceTier> ActivePrices
        {
            get
            {
                // Each read returns a new list sorted by StartQuantity, or null when Prices is
                // null; Prices itself keeps its order.
                var prices = Prices;
                if (prices is null)
                    return null;

                return prices.OrderBy(p => p.StartQuantity).ToList();
            }
        }
        
        #region Obsolete

        /// <summary>Legacy self link property.</summary>
        [Obsolete("Nie ma w CosmosDb3")]
        [JsonProperty(PropertyName = "_self")]
        [JsonIgnore] // Can't be serialized. Any time set by client SDK.
        [System.Xml.Serialization.XmlIgnore]
        public string SelfLink { get; set; }

        #region](CropMode) Obsolete - Crop mode is deprecated. This to be replaced by PhotoProcessing and FullFrameOptions.

        /// <summary>
        /// Defaults to Deprecated. Because Deprecated is also the declared default value, it is
        /// left out of JSON, and a document without the field keeps Deprecated, which the crop
        /// getters treat as already migrated.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)] // Mobile property. Without this part client will use default value.
        [System.ComponentModel.DefaultValue(CropMode.Deprecated)]
        [Obsolete]
        public CropMode CropMode { get; set; } = CropMode.Deprecated;

        #endregion

        #endregion
        
        #region Display

        #region Prices

        /// <summary>Recalculate [MinimalPrice], [OldMinimalPrice], [ShowFromLabel] and [ShowDiscountInfo] prooperties after prices changes.</summary>
        public void RefreshMinimalPrice()
        {
            // Needs a non-null, non-empty Prices list, because Min throws on a null or empty
            // sequence. The lowest base price is compared with the lowest non-zero promotional
            // price: prices 10 and 8 with promotions 0 and 7 give 7.
            decimal minPrice = ActivePrices.Min(p => p.Price);
            decimal? minPromoPrice = ActivePrices.Where(p => p.PromotionalPrice != 0).Min(p => p.PromotionalPrice);

            // The promotion is used only when it is positive and not above the base minimum; a tie
            // also counts as a discount and sets ShowDiscountInfo.
            if (minPrice >= minPromoPrice && minPromoPrice > 0)
            {
                minPrice = minPromoPrice.Value;

                ShowDiscountInfo = true;
            }
            else
            {
                ShowDiscountInfo = false;
            }

            var optionsPriceIncrease = 0m;
            var anyOptionsHasPrice = false;

            // An option raises the starting price only when every one of its items is enabled and
            // priced, and then by its cheapest item: items at 2 and 3 add 2. Any enabled priced
            // item, even in an option that adds nothing (items at 2 and 0), still sets
            // anyOptionsHasPrice.
            foreach (var option in Options)
            {
                anyOptionsHasPrice = anyOptionsHasPrice || option.Items.Any(i => i.Enabled && i.Price > 0m);

                if (option.Items.Any() && option.Items.All(i => i.Enabled && i.Price > 0m))
                    optionsPriceIncrease += option.Items.Min(i => i.Price);
            }

            minPrice += optionsPriceIncrease;

            MinimalPrice = minPrice;

            // The "from" label is shown when there are several price tiers or when any option can
            // cost extra.
            ShowFromLabel = ActivePrices.Count > 1 || anyOptionsHasPrice;
        }

        #endregion

        public override string ToString()
        {
            // Width and height are formatted with at least two digits and no decimals, so 9 x 13
            // mm gives "Print - 09x13" for a product named Print.
            return $"{Name} - {WidthMm:00}x{HeightMm:00}";
        }

        #endregion

        #region Hooks

        /// <summary>Migration with legacy versions of models and documents, from 01.2017.</summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Json.NET calls this once it has filled the object. A missing or empty parcel tier
            // list is replaced by one tier with code A starting at quantity 1, so the list always
            // has at least one tier after loading.
            if (ParcelSizesTier is null || ParcelSizesTier?.Count == 0)
            {
                ParcelSizesTier = new List<ProductParcelSizeTier>();
                ParcelSizesTier.Add(new ProductParcelSizeTier { Code = ParcelSizeCodes.A, StartQuantity = 1 });
            }

            // The legacy Delivery value is moved into DeliveryType only for these two shop
            // numbers; every other shop keeps both fields as stored.
            if (ShopNumber == "1118" || ShopNumber == "1114")
            {
                #pragma warning disable CS0612 // Type or member is obsolete
                if (!DeliveryTypeIsSet)
                {
                    DeliveryTypeIsSet = true;
                    DeliveryType = Delivery;

                    Delivery = ProductDelivery.Any;
                }
                #pragma warning restore CS0612 // Type or member is obsolete
            }
        }

        #endregion

        #region PT

        public void RefreshProFeatures(PtSubscriptionTypeMpk subscription)
        {
            // Whether a terminal is active decides whether a Terminal delivery type can survive
            // the downgrade.
            if (subscription == null) return;

            // Only the Std edition loses pro features; a null subscription changes nothing.
            if (subscription.Edition == MpkEdition.Std)
            {
                DisableProFeatures(subscription.HasActiveTerminal);
            }
        }

        public void DisableProFeatures(bool keepDeliveryType)
        {
            // The download location is cleared in every case.
            DownloadLocationName = string.Empty;
            DownloadLocationUid = null;

            // Net effect: DeliveryType is kept only when keepDeliveryType is true and it is
            // Terminal; every other combination resets it to Any.
            if (!keepDeliveryType)
            {
                DeliveryType = ProductDelivery.Any;
            }
            else if(DeliveryType != ProductDelivery.Terminal)
            {
                DeliveryType = ProductDelivery.Any;
            }
        }
        #endregion
    }

    #region Attributes
    
    [Obsolete("Not allowed for use on the client side. Use: FullFrameOptions and PhotoProcessing")]
    public enum CropMode
    {
        /// <summary>
        /// Deprecated is the first member, with value 0, so an uninitialised CropMode also counts
        /// as already migrated.
        /// </summary>
        Deprecated,
        None, Crop, FitToFrame, FitKeepProportion, FitToFrame2, FitKeepProportion2
    }

    #endregion
}

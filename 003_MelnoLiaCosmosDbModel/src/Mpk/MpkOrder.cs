/*
 * Models a shop order stored as a Cosmos document partitioned by shop number. It carries customer,
 * delivery, payment, storage and download state together with the product tree and the uploaded
 * files. Each date appears twice: as a DateTimeOffset for JSON and as a wrapper property for XML,
 * and both map onto the same value. UpdateStatsAndTotals recomputes counts, money totals, the VAT
 * split and a download-readiness flag, taking one of two paths depending on whether UserAgent is
 * set; the path without a UserAgent uses GetAllFiles to flatten the product tree. The
 * container-name helpers build storage names from the shop number plus the order number or Uid,
 * and GetLink resolves a file against this order's Files and StorageUri.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MpkOrder : CosmosDocument
    {
        /// <summary>
        /// Version tags for OrderVersion; UpdateStatsAndTotals writes OrderVersionV3 into orders
        /// whose OrderVersion is blank when it runs the path with a UserAgent.
        /// </summary>
        public static string OrderVersionV2 = "2.0";
        public static string OrderVersionV3 = "v003.003.001.001";

        /// <summary>
        /// Derived from ShopNumber, so all orders of one shop share a Cosmos partition and
        /// ShopNumber must be set before the document is saved; XmlIgnore keeps it out of XML
        /// output.
        /// </summary>
        [XmlIgnore]
        public override string PartitionKey { get => ShopNumber; }

        /// <summary>
        /// shop number.
        /// </summary>
        public string ShopNumber { get; set; }

        /// <summary>
        /// Order number.
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// Order number as  integer.
        /// </summary>
        public int OrderNumberValue { get; set; }

        /// <summary>
        /// IgnoreAndPopulate leaves a null value out of the serialized JSON and tolerates documents
        /// that lack the property.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string OrderVersion { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string HardwareId { get; set; }

        /// <summary>
        /// StringEnumConverter stores the enum member name, so renaming a member makes documents
        /// that are already stored unreadable for that value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MpkBrand Brand { get; set; }

        /// <summary>
        /// UserAgent
        /// </summary>
        public UserAgent UserAgent { get; set; }

        /// <summary>
        /// Full order number.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public string FullOrderNumber
        {
            // Joins the two parts with a hyphen: shop "12" and order "345" give "12-345", the same
            // format as GetStorageContainerNameMobileV3 but without its null checks.
            get => ShopNumber + "-" + OrderNumber;
        }

        /// <summary>
        /// Order creation date.
        /// </summary>
        [XmlIgnore]
        public DateTimeOffset OrderDate { get; set; }

        /// <summary>
        /// Order creation date.
        /// </summary>
        [JsonIgnore]
        [XmlElement("OrderDate")]
        public XmlDateTimeOffset XmlOrderDate
        {
            // Builds a new wrapper from OrderDate on every read, and the setter writes back into
            // OrderDate, so the XML and JSON views never drift apart.
            get => new XmlDateTimeOffset(OrderDate);
            set => OrderDate = value.Value;
        }

        /// <summary>
        /// Order creation date. (local date)
        /// </summary>
        [JsonIgnore]
        [XmlElement("OrderLocalDate")]
        public XmlLocalDateTime XmlOrderLocalDate
        {
            // A local-time view of OrderDate for XML output; the setter discards the incoming
            // value, so deserializing XML leaves OrderDate unchanged.
            get => new XmlLocalDateTime(OrderDate);
            set
            {
            }
        }

        [XmlIgnore]
        public DateTimeOffset StorageExpirationDate { get; set; }

        public Guid UserUId { get; set; }

        public Guid? SharedUId { get; set; }

        public string Comments { get; set; }
        public string Language { get; set; }

        public CustomerData Customer { get; set; }

        public CustomerData DeliveryAddress { get; set; }

        public bool Invoice { get; set; }

        public Seller SalesChannel { get; set; }

        public decimal BaseChargeValue { get; set; }
        public string BaseChargeTitle { get; set; }

        [Obsolete("2023.11.22 -> MPK v3 not used! (only in view in old order)")]
        public string PaymentProvider { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentProviderType? PaymentProviderType { get; set; }
        public string PaymentProviderStringType { get; set; }
        public Guid? PaymentTicketUId { get; set; }
        public DateTimeOffset? PaymentTicketCreateDate { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ParcelSizeCodes? RequiredParcelSize { get; set; }
        public string DeliveryMethodName { get; set; }
        public string DeliveryProvider { get; set; }
        public Guid? DeliveryMethodUid { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal DeliveryCost { get; set; }

        public ParcelPoint DeliveryParcelPoint { get; set; }

        public int FilesCount { get; set; }

        public long FilesSize { get; set; }

        public int ProcessingFailedCount { get; set; }

        public int DownloadingFailedCount { get; set; }

        public int ItemsCount { get; set; }

        public int ProductsCount { get; set; }

        /// <summary>
        /// Stored in JSON under the short name "BFCosts", so renaming the C# property does not
        /// change stored documents; both paths of UpdateStatsAndTotals recompute it from the
        /// products.
        /// </summary>
        [XmlIgnore]
        [JsonProperty("BFCosts")]
        public int BillingFileCosts { get; set; }

        [XmlIgnore]
        public int BillingFileCostSettled { get; set; }
        [XmlIgnore]
        public int BillingFileCostDownloaded { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal ProductsValue { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal TotalValue { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal TotalValueExcludingVat { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal TotalVatValue { get; set; }

        public decimal? VatRate { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal TotalValueWithoutDiscount { get; set; }

        [JsonConverter(typeof(MoneyJsonConverter))]
        public decimal DiscountValue { get; set; }

        public string DiscountCouponCode { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public MpkCoupon Coupon { get; set; }

        [XmlIgnore]
        public string StorageUri { get; set; }

        public string CurrencySymbol { get; set; }

        public string CurrencyCode { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [XmlIgnore]
        public StorageType Storage { get; set; }

        /// <summary>
        /// Not stored; it is recomputed from StorageUri on each read, so a null or whitespace URI
        /// reads as Deleted. IsReadyToDownload_V3 depends on it.
        /// </summary>
        [JsonIgnore]
        public StorageStatus StorageStatus => string.IsNullOrWhiteSpace(StorageUri) ? StorageStatus.Deleted : StorageStatus.OnServer;

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentMethod PaymentMethod { get; set; } = PaymentMethod.Online;

        [JsonConverter(typeof(StringEnumConverter))]
        public DeliveryMethod DeliveryMethod { get; set; } = DeliveryMethod.InStorePickup;

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentStatus PaymentStatus { get; set; } = PaymentStatus.NotPaid;

        [JsonConverter(typeof(StringEnumConverter))]
        public DownloadStatus DownloadStatus { get; set; }

        public int DownloadCounter { get; set; }

        /// <summary>
        /// Ignore omits the list from JSON while it is null.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<DownloadLocation> DownloadLocations { get; set; }

        /// <summary>
        /// Still computed by the path of UpdateStatsAndTotals without a UserAgent, and read by the
        /// other path when it converts an order that has no OrderVersion.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [Obsolete]
        public TransferStatus TransferStatus { get; set; } = TransferStatus.None;

        [Obsolete]
        public int DaysKeptBeforeDownload { get; set; } = 7;

        [Obsolete]
        public int DaysKeptAfterDownload { get; set; } = 7;

        public int OrderStorageLifetimeInDays { get; set; } = 7;

        [JsonConverter(typeof(StringEnumConverter))]
        public OrderStatus OrderStatus { get; set; } = OrderStatus.Prepare;

        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        public MpkOrderType OrderType { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string CustomWatermarkText { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EnterProcessingStatus EnterProcessingStatus { get; set; }

        /// <summary>
        /// Serialized as "IsReadyToDownload", while the V3 flag uses "ReadyToDownload";
        /// UpdateStatsAndTotals sets one of the two and forces the other to false.
        /// </summary>
        [XmlIgnore]
        [Obsolete]
        [Newtonsoft.Json.JsonProperty(PropertyName = "IsReadyToDownload")]
        public bool IsReadyToDownload_V2
        {
            get;
            set;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonProperty(PropertyName = "ReadyToDownload")]
        public bool IsReadyToDownload_V3
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool DisableNewOrderButtonAfterPaymentSuccess { get; set; }

        [XmlIgnore]
        public DateTimeOffset? UploadDate { get; set; }

        [JsonIgnore]
        [XmlElement("UploadDate")]
        public XmlDateTimeOffset XmlUploadDate
        {
            // A null UploadDate yields a null wrapper, so XmlSerializer writes no UploadDate
            // element; a null element read back clears UploadDate.
            get => (UploadDate != null) ? new XmlDateTimeOffset(UploadDate.Value) : null;
            set => UploadDate = value?.Value;
        }

        [XmlIgnore]
        public DateTimeOffset? DownloadDate { get; set; }

        [JsonIgnore]
        [XmlElement("DownloadDate")]
        public XmlDateTimeOffset XmlDownloadDate
        {
            get => (DownloadDate != null) ? new XmlDateTimeOffset(DownloadDate.Value) : null;
            set => DownloadDate = value?.Value;
        }

        [XmlIgnore]
        public DateTimeOffset? StorageDeleteDate { get; set; }

        /// <summary>
        /// The flat resource list read by the UserAgent path of UpdateStatsAndTotals and searched
        /// by GetLink.
        /// </summary>
        public List<OrderResource> Files { get; set; } = new List<OrderResource>();

        public List<OrderProduct> Products { get; set; } = new List<OrderProduct>();

        public List<OrderFile> AdditionalFiles { get; set; } = new List<OrderFile>();

        /// <summary>
        /// Flattens files in a fixed order: item files, then page files, then prints (each print is
        /// itself an OrderFile), then AdditionalFiles if requested. Every product's Items, Pages
        /// and Prints must be non-null, because SelectMany throws on a null source. Example: two
        /// items with 3 files each, one page with 1 file and two prints give 9 files, or 10 with
        /// one additional file.
        /// </summary>
        public OrderFile[] GetAllFiles(bool includeAdditionalFiles = true)
        {
            IEnumerable<OrderFile> f = Products.SelectMany(p => p.Items, (p, i) => new { Product = p, Item = i }).SelectMany(a => a.Item.Files, (a, f) => f);

            f = f.Concat(Products.SelectMany(p => p.Pages, (p, i) => new { Product = p, Page = i })
                .SelectMany(a => a.Page.Files, (a, f) => f));

            f = f.Concat(Products.SelectMany(p => p.Prints, (p, i) => i));

            if (includeAdditionalFiles)
            {
                return f.Concat(AdditionalFiles).ToArray();
            }
            else
            {
                return f.ToArray();
            }
        }

        /// <summary>
        /// Refreshes the products first, then derives the order's counts, totals and VAT from them.
        /// Orders with a null UserAgent take the product-tree path, which also sets TransferStatus
        /// and the V2 flag; all others take the Files-based path, which sets DownloadStatus for
        /// orders with a blank OrderVersion and sets the V3 flag.
        /// </summary>
        public void UpdateStatsAndTotals()
        {
            // Must run first, because the sums below read each product's ItemsCount,
            // BillingFileCosts and Value.
            Products.ForEach(p => p.UpdateStatsAndTotals());

            if (this.UserAgent == null)
            {
                // Additional files are excluded from the counts and size here, but the
                // transfer-status check below includes them.
                OrderFile[] f = GetAllFiles(false);

                FilesCount = f.Count();
                FilesSize = f.Sum(f => f.FileSize);

                ItemsCount = Products.Sum(p => p.ItemsCount);

                BillingFileCosts = Products.Sum(p => p.BillingFileCosts);

                ProductsCount = Products.Count();

                ProductsValue = Math.Round(Products.Sum(p => p.Value), 2);

                // Example: products 100.00, base charge 5.00 and delivery 10.00 give 115.00; a
                // discount of 20.00 gives a TotalValue of 95.00, and a discount larger than the
                // subtotal is clamped to 0.
                TotalValueWithoutDiscount = Math.Round(ProductsValue + BaseChargeValue + DeliveryCost, 2);

                TotalValue = Math.Round(TotalValueWithoutDiscount - DiscountValue, 2);

                if (TotalValue < 0m) TotalValue = 0m;

                // TotalValue is treated as gross. A null or zero VatRate means no split;
                // otherwise, at 23, 95.00 / 1.23 = 77.2357… rounds to 77.24 net and 17.76 VAT.
                // Math.Round with no mode rounds midpoints to even.
                if (VatRate.GetValueOrDefault() == 0)
                {
                    TotalValueExcludingVat = TotalValue;
                    TotalVatValue = 0;
                }
                else
                {
                    //zaokroxlenie taki, alkie nalezy dla rachunków
                    TotalValueExcludingVat = Math.Round(TotalValue / (1 + (VatRate.Value / 100)), 2);

                    //zaokroxlenie taki, alkie nalezy dla rachunków
                    TotalVatValue = Math.Round(TotalValue - TotalValueExcludingVat, 2);
                }

                if (TotalValueExcludingVat < 0m) TotalVatValue = 0m;

                if (TotalValueExcludingVat < 0m) TotalVatValue = 0m;

                ///Check transfering status

                f = GetAllFiles(true);

                ///At least one file is uploading
                if (f.Any(f => f.TransferStatus == TransferStatus.Uploading))
                {
                    // The checks form a priority cascade: any Uploading file wins, then any
                    // cancelled, then any failed upload, then all Uploaded, then any Downloading,
                    // any DownloadFailed, all Downloaded and all Deleted.
                    TransferStatus = TransferStatus.Uploading;
                }
                ///At least one file is cancelled
                else if (f.Any(f => f.TransferStatus == TransferStatus.UploadCancelled))
                {
                    TransferStatus = TransferStatus.UploadCancelled;
                }
                ///At least one file is failed
                else if (f.Any(f => f.TransferStatus == TransferStatus.UploadFailed))
                {
                    TransferStatus = TransferStatus.UploadFailed;
                }
                ///All file are uploaded
                else if (f.All(f => f.TransferStatus == TransferStatus.Uploaded))
                {
                    // All() is true for an empty sequence, so an order with no files at all ends
                    // up as Uploaded.
                    TransferStatus = TransferStatus.Uploaded;
                }
                ///At least one file is downloading
                else if (f.Any(f => f.TransferStatus == TransferStatus.Downloading))
                {
                    TransferStatus = TransferStatus.Downloading;
                }
                ///At least one file is failed
                else if (f.Any(f => f.TransferStatus == TransferStatus.DownloadFailed))
                {
                    TransferStatus = TransferStatus.DownloadFailed;
                }
                ///All file are downloaded
                else if (f.All(f => f.TransferStatus == TransferStatus.Downloaded))
                {
                    TransferStatus = TransferStatus.Downloaded;
                }
                ///All file are deleted
                else if (f.All(f => f.TransferStatus == TransferStatus.Deleted))
                {
                    TransferStatus = TransferStatus.Deleted;
                }
                ///Downloaded + uploaded = failed
                else if (f.Any(f => f.TransferStatus == TransferStatus.Downloaded) && f.Any(f => f.TransferStatus == TransferStatus.Uploaded))
                {
                    // Reached only when no file is uploading, cancelled, failed or downloading and
                    // the files do not all share one state; other mixtures, such as Downloaded
                    // with Deleted, fall through to None.
                    TransferStatus = TransferStatus.DownloadFailed;
                }
                else
                {
                    TransferStatus = TransferStatus.None;
                }



                // Ready only while the order is Processing and the files are Uploaded, Downloading
                // or DownloadFailed; the V3 flag is cleared so that only one flag is set by this
                // path.
                IsReadyToDownload_V2 = (TransferStatus == TransferStatus.Uploaded || TransferStatus == TransferStatus.Downloading || TransferStatus == TransferStatus.DownloadFailed) &&
                    OrderStatus == OrderStatus.Processing;

                IsReadyToDownload_V3 = false;
            }
            else
            {

                // Counts and size come from the flat Files list (SizeInBytes) rather than the
                // product tree, and ItemsCount counts prints plus page files but not item files.
                FilesCount = Files.Count;
                FilesSize = Files.Sum(f => f.SizeInBytes);

                ItemsCount = Products.Sum(x => x.Prints.Count);
                ItemsCount += Products.Sum(x => x.Pages.Sum(p => p.Files.Count));


                // The failure counters are recomputed only on this path; the other path leaves
                // their stored values untouched.
                ProcessingFailedCount = Products.Sum(x => x.Prints.Count(p => p.ProcessingFailed));
                ProcessingFailedCount += Products.Sum(x => x.Pages.Sum(p => p.Files.Count(f => f.ProcessingFailed)));

                DownloadingFailedCount = Products.Sum(x => x.Prints.Count(p => p.DownloadFailed));
                DownloadingFailedCount += Products.Sum(x => x.Pages.Sum(p => p.Files.Count(f => f.DownloadFailed)));

                BillingFileCosts = Products.Sum(p => p.BillingFileCosts);

                ProductsCount = Products.Count();

                ProductsValue = Math.Round(Products.Sum(p => p.Value), 2);

                TotalValueWithoutDiscount = Math.Round(ProductsValue + BaseChargeValue + DeliveryCost, 2);
                // Unlike the other path, this one also clamps the pre-discount total at zero
                // before subtracting the discount.
                if (TotalValueWithoutDiscount < 0m)
                {
                    TotalValueWithoutDiscount = 0m;
                }


                TotalValue = Math.Round(TotalValueWithoutDiscount - DiscountValue, 2);
                if (TotalValue < 0m)
                {
                    TotalValue = 0m;
                }

                // Same gross-to-net split as above: for example, 123.00 at a rate of 23 gives
                // 100.00 net and 23.00 VAT.
                if (VatRate.GetValueOrDefault() == 0)
                {
                    TotalValueExcludingVat = TotalValue;
                    TotalVatValue = 0;
                }
                else
                {
                    //zaokroxlenie taki, alkie nalezy dla rachunków
                    TotalValueExcludingVat = Math.Round(TotalValue / (1 + (VatRate.Value / 100)), 2);

                    //zaokroxlenie taki, alkie nalezy dla rachunków
                    TotalVatValue = Math.Round(TotalValue - TotalValueExcludingVat, 2);
                }

                if (TotalValueExcludingVat < 0m)
                {
                    TotalValueExcludingVat = 0m;
                }

                if (TotalVatValue < 0m)
                {
                    TotalVatValue = 0m;
                }

                // For an order with a blank OrderVersion, DownloadStatus is mapped once from the
                // stored TransferStatus, which this path does not recompute, and the order is then
                // stamped with OrderVersionV3 so the mapping does not repeat. A TransferStatus
                // value outside the listed cases throws.
                if (string.IsNullOrWhiteSpace(OrderVersion))
                {
                    switch (TransferStatus)
                    {
                        case TransferStatus.None:
                        case TransferStatus.Uploading:
                        case TransferStatus.Uploaded:
                        case TransferStatus.Downloading:
                        case TransferStatus.UploadCancelled:
                        case TransferStatus.UploadFailed:
                            DownloadStatus = DownloadStatus.NotDownloaded;
                            break;
                        case TransferStatus.Downloaded:
                        case TransferStatus.Deleted:
                            DownloadStatus = DownloadStatus.Downloaded;
                            break;
                        case TransferStatus.DownloadFailed:
                            DownloadStatus = DownloadStatus.DownloadFailed;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    OrderVersion = OrderVersionV3;
                }




                // True only when StorageUri is non-blank, the download is not finished (not
                // downloaded, failed, in progress or partial), and the order is Processing,
                // Completed, or Placed with manual triggering. Example: Placed, ManualTriggering,
                // NotDownloaded and a stored URI give true.
                IsReadyToDownload_V3 = StorageStatus == StorageStatus.OnServer &&
                    (DownloadStatus == DownloadStatus.NotDownloaded || DownloadStatus == DownloadStatus.DownloadFailed
                    || DownloadStatus == DownloadStatus.Downloading || DownloadStatus == DownloadStatus.PartiallyDownloaded
                    || DownloadStatus == DownloadStatus.PartiallyDownloadFailed) &&
                    (OrderStatus == OrderStatus.Processing || OrderStatus == OrderStatus.Completed ||
                    (OrderStatus == OrderStatus.Placed && EnterProcessingStatus == EnterProcessingStatus.ManualTriggering));





                // Cleared so that only the V3 flag is set by this path.
                IsReadyToDownload_V2 = false;
            }
        }

        /// <summary>
        /// Throws when either part is null or empty; shop "12" and order "345" give "12-345".
        /// </summary>
        public string GetStorageContainerNameMobileV3()
        {
            if (string.IsNullOrEmpty(this.ShopNumber) || string.IsNullOrEmpty(this.OrderNumber))
            {
                throw new ArgumentNullException("ShopNumber || OrderNumber", "ShopNumber and OderNumber can't be null or empty");
            }

            return this.ShopNumber + "-" + OrderNumber;
        }

        /// <summary>
        /// Keys the container on the document Uid instead of the order number, so the order needs a
        /// non-empty Uid; the result looks like "12-" followed by the Guid in its default
        /// hyphenated form.
        /// </summary>
        public string GetStorageContainerNameWeb()
        {
            if (string.IsNullOrEmpty(this.ShopNumber) || this.Uid == Guid.Empty)
            {
                throw new ArgumentNullException("ShopNumber || OrderNumber", "ShopNumber and OderNumber can't be null or empty");
            }

            return $"{this.ShopNumber}-{this.Uid}";
        }

        /// <summary>
        /// Looks the file up by UId in this order's Files and builds the link from the matching
        /// entry and this order's StorageUri; a file that does not belong to the order yields an
        /// empty string instead of a link.
        /// </summary>
        public string GetLink(OrderResource file, OrderResourceSize resourceSize, bool enableBlob = false)
        {
            var f = this.Files.FirstOrDefault(x => x.UId == file.UId);

            if (f != null)
            {
                return f.GetLink(resourceSize, this.StorageUri, enableBlob);
            }

            return string.Empty;
        }
    }
}

/*
 * Holds per-file print settings and processing state for one file of an MpkOrder, serialized to
 * XML and to JSON, with attributes deciding what is omitted when it equals its default. The file
 * data itself lives elsewhere: ResourceUId points at an entry in order.Files, and the lookup
 * helpers read size, names or the storage file from the first matching entry. When nothing matches
 * they return -1, an empty string or null. PrintFile adds a copy count and PageFile a position
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk {
    public class OrderFile {
        /// <summary>
        /// Empty is the default on both sides: JSON omits the property when it is empty, and
        /// XmlSerializer skips an attribute whose value equals its DefaultValue.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ProcessingFailedReason { get; set; } = "";
        
        /// <summary>
        /// Key into order.Files; every lookup below compares it with the resource's UId.
        /// </summary>
        public Guid ResourceUId { get; set; }

        /// <summary>
        /// Backing field for CustomText, which the getter may overwrite from PromptForCustomText.
        /// </summary>
        private string customText;

        /// <summary>
        /// The instance forms pass this to the static helpers of the same name.
        /// </summary>
        public long GetFileSize(MpkOrder order) {
            return GetFileSize(order, this);
        }

        public double GetFileSizeMb(MpkOrder order) {
            return GetFileSizeMb(order, this);
        }
        
        /// <summary>
        /// Returns SizeInBytes of the first resource whose UId equals ResourceUId, so if two
        /// resources share a UId the first wins. With no match the result is -1, which callers must
        /// tell apart from a real size.
        /// </summary>
        public static long GetFileSize(MpkOrder order, OrderFile orderFile) {
            var x = order.Files.FirstOrDefault(x => x.UId == orderFile.ResourceUId);
            if (x != null) {
                return x.SizeInBytes;
            }
            
            return -1;           
        }

        /// <summary>
        /// Same lookup as GetFileSize, returning SizeInMB, or -1 when no resource matches.
        /// </summary>
        public static double GetFileSizeMb(MpkOrder order, OrderFile orderFile) {
            var x = order.Files.FirstOrDefault(x => x.UId == orderFile.ResourceUId);
            if (x != null) {
                return x.SizeInMB;
            }
            
            return -1;           
        }

        public string GetStorageFile(MpkOrder order) {
            return GetStorageFile(order, this);
        }
        
        /// <summary>
        /// Returns the matching resource's storage file for OrderResourceSize.FileOriginal, or an
        /// empty string when there is no match.
        /// </summary>
        public static string GetStorageFile(MpkOrder order, OrderFile orderFile) {
            var x = order.Files.FirstOrDefault(x => x.UId == orderFile.ResourceUId);
            if (x != null) {
                return x.GetStorageFile(OrderResourceSize.FileOriginal);
            }
            
            return string.Empty;           
        }
        
        public string GetOriginalFile(MpkOrder order) {
            return GetOriginalFile(order, this);
        }
        
        public static string GetOriginalFile(MpkOrder order, OrderFile orderFile) {
            var x = order.Files.FirstOrDefault(x => x.UId == orderFile.ResourceUId);
            if (x != null) {
                return x.Name;
            }
            
            return string.Empty;           
        }
        
        public string GetOriginalFileExt(MpkOrder order) {
            return GetOriginalFileExt(order, this);
        }
        
        public static string GetOriginalFileExt(MpkOrder order, OrderFile orderFile) {
            var x = order.Files.FirstOrDefault(x => x.UId == orderFile.ResourceUId);
            if (x != null) {
                return x.FileExt;
            }
            
            return string.Empty;           
        }
        
        public string GetOriginalFileWithExt(MpkOrder order) {
            return GetOriginalFileWithExt(order, this);
        }
        
        /// <summary>
        /// Joins Name and FileExt with nothing inserted between them, so any separator has to be
        /// part of FileExt. No match gives an empty string.
        /// </summary>
        public static string GetOriginalFileWithExt(MpkOrder order, OrderFile orderFile) {
            var x = order.Files.FirstOrDefault(x => x.UId == orderFile.ResourceUId);
            if (x != null) {
                return x.Name+x.FileExt;
            }
            
            return string.Empty;           
        }
        
        
        
        /// <summary>
        /// Ten nie powinien się w ogóle mapować do Model
        /// </summary>
        [XmlAttribute]
        [Obsolete]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public long FileSize { get; set; }
        
        /// <summary>
        /// Poprzednia nazwa pliku, w sieci storage używany tylko w przypadku starych zleceń
        /// </summary>
        [XmlAttribute]
        [Obsolete]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string StorFile { get; set; }
        
        /// <summary>
        /// Oryginalna nazwa pliku z roszerzeniem, wykorzystywanie w nazwie wydruków
        /// </summary>
        [XmlAttribute]
        [Obsolete]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string OrgFile { get; set; }
        
        /// <summary>
        /// Ścieżka lokalna pliku, tylko do wykorzystania wewnętrznie na RPI
        /// </summary>
        [XmlAttribute]
        [Obsolete]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string OrgPath { get; set; }
        
        /// <summary>
        /// custom text na wydruku
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [Obsolete]
        public string PromptForCustomText { get; set; }
        
        /// <summary>
        /// Written to JSON under the short name BFCosts and never written to XML.
        /// </summary>
        [XmlIgnore]
        [JsonProperty("BFCosts")]
        public int BillingFileCosts { get; set; }
        
        /// <summary>
        /// Katalog docelowy na lokalno - używany na RPI 
        /// </summary>
        [XmlAttribute]
        public string DestFolder { get; set; }

        /// <summary>
        /// Nazwa pliku docelowego na lokalno - używany na RPI 
        /// </summary>
        [XmlAttribute]
        public string DestFile { get; set; }

        /// <summary>
        /// Nie udało się pobrać plików na lokalno
        /// </summary>
        [DefaultValue(false)]
        [XmlAttribute]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool DownloadFailed { get; set; }

        /// <summary>
        /// Processing nie powiodł się w barku czasu
        /// </summary>
        [DefaultValue(false)]
        [XmlAttribute]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool ProcessingFailed { get; set; }

        /// <summary>
        /// Border and Effect are written to JSON as enum names, and left out when they equal
        /// NoBorder and None.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [DefaultValue(Border.NoBorder)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Border Border { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [DefaultValue(Effect.None)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Effect Effect { get; set; }

        /// <summary>
        /// With no DefaultValue attribute, Ignore compares against decimal zero, so a zero border
        /// is not written to JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal BorderSizeMm { get; set; }

        public CropInfo CropInfo { get; set; }
        public bool IsAutoCrop { get; set; }

        /// <summary>
        /// IgnoreAndPopulate omits None on write and sets None when the property is missing on
        /// read. CanDownload depends on this value.
        /// </summary>
        [XmlAttribute]
        [Obsolete]
        [DefaultValue(TransferStatus.None)]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public TransferStatus TransferStatus { get; set; } = TransferStatus.None;

        /// <summary>
        /// The initializer and DefaultValue agree on Mpk, so a new instance writes no OutputType to
        /// JSON or XML.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(OutputType.Mpk)]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [Obsolete]
        public OutputType OutputType { get; set; } = OutputType.Mpk;

        /// <summary>
        /// Always written to JSON as the enum name; a new file starts as Crop.Crop.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Crop Crop { get; set; } = Crop.Crop;

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string CustomText {
            // Reading has a side effect: a non-blank PromptForCustomText replaces customText and
            // is then cleared, so the move happens once. For example, with PromptForCustomText
            // "Hi" and customText "Old", the first read returns "Hi", and later reads also return
            // "Hi" with PromptForCustomText null. A whitespace-only legacy value is ignored and
            // left in place.
            get {
                if (!string.IsNullOrWhiteSpace(PromptForCustomText)) {
                    customText = PromptForCustomText;
                    
                    PromptForCustomText = null;
                }

                return customText;
            }
            set => customText = value;
        }

        [JsonIgnore]
        public bool CanDownload => TransferStatus != TransferStatus.Uploading && TransferStatus != TransferStatus.Deleted && TransferStatus != TransferStatus.None && TransferStatus != TransferStatus.UploadCancelled && TransferStatus != TransferStatus.UploadFailed;

        public OrderResource GetOrderResource(MpkOrder order) {
            return GetOrderResource(order.Files);
        }
        
        /// <summary>
        /// Linear search for the first resource with a matching UId. It returns null on no match
        /// and throws if resources itself is null.
        /// </summary>
        public OrderResource GetOrderResource(List<OrderResource> resources) {
            for (int i = 0; i < resources.Count; i++) {
                if (resources[i].UId == ResourceUId) {
                    return resources[i];
                }
            }
            
            return null;
        }
    }
    
    public class PrintFile : OrderFile {
        /// <summary>
        /// Starts at one, and stays at one when the XML has no Quantity attribute.
        /// </summary>
        [XmlAttribute]
        public int Quantity { get; set; } = 1;
    }

    public class PageFile : OrderFile {
        [XmlAttribute]
        public string MultiPositionName { get; set; }
    }
}

/*
 * Describes an uploaded resource file stored as a Cosmos DB document, with the original file and
 * up to five resized copies kept in CDN storage. ShopNumber is also the partition key. Three
 * reserved values mark shared resource pools, and SharedVersion, Affiliation and Brand are derived
 * from them by case-insensitive comparison. GetFile and GetLink resolve a requested size to a
 * stored file, falling back to the original. The static helpers map brands and versions to shared
 * partition keys and container names, and build language keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MpkResource : CosmosDocument
    {
        /// <summary>
        /// Reserved shop numbers used as partition keys for shared resources; the derived
        /// properties treat any other shop number as a custom shop resource.
        /// </summary>
        public static readonly string MpkV2 = "mpk-v2";
        public static readonly string MpkV3 = "mpk-v3";
        public static readonly string LanralinV2 = "lanralin-v2";

        public Guid? SharedResV2ToV3Link { get; set; }

        [XmlIgnore]
        public override string PartitionKey => ShopNumber;

        public string ShopNumber { get; set; }

        public string FileExt { get; set; }

        /// Original folder on CDN.
        /// It should be same like CosmosDocument.Id.ToString("D")
        public string StoragePath { get; set; }

        public string OrgFileName { get; set; }

        /// <summary>
        /// Path.GetExtension keeps the leading dot: "beach.JPG" gives ".JPG", and the name without
        /// extension is then "beach".
        /// </summary>
        [JsonIgnore]
        public string FileExtension => Path.GetExtension(OrgFileName);

        [JsonIgnore]
        public string OriginalNameWithoutExtension => string.IsNullOrEmpty(FileExtension) ? OrgFileName : OrgFileName.Replace(FileExtension, "");

        /// Product group info. Need to build the path, which allows second level containers in the original folder on the CDN.
        /// Use default uid GUID if resources are directly in the root folder on CDN.
        [Obsolete("2022.04.07 Instead of this propertis, a new one has been introduced: Folder.")]
        public string Category { get; set; }

        /// <summary>
        /// Passes reads and writes through to the obsolete Category, so both names always hold the
        /// same value, and both appear in JSON.
        /// </summary>
        public string Folder
        {
            #pragma warning disable CS0618 // Type or member is obsolete
            get => Category;
            set => Category = value;
            #pragma warning restore CS0618 // Type or member is obsolete
        }

        public ResourceFile OriginalFile { get; set; }
        public ResourceFile File128 { get; set; }
        public ResourceFile File256 { get; set; }
        public ResourceFile File512 { get; set; }
        public ResourceFile File1024 { get; set; }
        public ResourceFile File2048 { get; set; }

        /// Creation date (and/or time) on server side.
        public DateTimeOffset DateCreate { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ResourceType Type { get; set; }

        public List<Placeholder> Placeholders { get; set; }

        [JsonIgnore, System.Xml.Serialization.XmlIgnore]
        public ResourceSharedVersion? SharedVersion
        {
            get
            {
                // ShopNumber must not be null, because Equals is called on it. Returns V2 for the
                // mpk-v2 and lanralin-v2 keys, V3 for mpk-v3, and null for a custom shop.
                if (ShopNumber.Equals(MpkV2, StringComparison.InvariantCultureIgnoreCase) || ShopNumber.Equals(LanralinV2, StringComparison.InvariantCultureIgnoreCase))
                    return ResourceSharedVersion.V2;

                if (ShopNumber.Equals(MpkV3, StringComparison.InvariantCultureIgnoreCase))
                    return ResourceSharedVersion.V3;

                return null;
            }
        }

        [JsonIgnore, System.Xml.Serialization.XmlIgnore]
        public ResourceAffiliation Affiliation
        {
            get
            {
                // Any of the three reserved keys counts as Shared; every other shop number is
                // Custom.
                if (ShopNumber.Equals(MpkV2, StringComparison.InvariantCultureIgnoreCase)
                    || ShopNumber.Equals(MpkV3, StringComparison.InvariantCultureIgnoreCase))
                    return ResourceAffiliation.Shared;

                if (ShopNumber.Equals(LanralinV2, StringComparison.InvariantCultureIgnoreCase))
                    return ResourceAffiliation.Shared;

                return ResourceAffiliation.Custom;
            }
        }

        [JsonIgnore, System.Xml.Serialization.XmlIgnore]
        public MpkBrand? Brand
        {
            get
            {
                // Talrenia shares mpk-v2 and every brand shares mpk-v3, so resources in those
                // partitions report MPK whatever brand stored them.
                if (ShopNumber.Equals(MpkV2, StringComparison.InvariantCultureIgnoreCase) ||
                    ShopNumber.Equals(MpkV3, StringComparison.InvariantCultureIgnoreCase))
                    return MpkBrand.MPK;

                if (ShopNumber.Equals(LanralinV2, StringComparison.InvariantCultureIgnoreCase))
                    return MpkBrand.Lanralin;

                return null;
            }
        }

        public ResourceFile GetFile(ResourceSize resourceSize)
        {
            // A missing resized copy falls back to the original, so asking for File512 on a
            // resource that has only OriginalFile returns OriginalFile. Unlisted sizes also return
            // the original.
            switch (resourceSize)
            {
                case ResourceSize.File2048:
                    return File2048 ?? OriginalFile;
                case ResourceSize.File1024:
                    return File1024 ?? OriginalFile;
                case ResourceSize.File512:
                    return File512  ?? OriginalFile;
                case ResourceSize.File256:
                    return File256  ?? OriginalFile;
                case ResourceSize.File128:
                    return File128 ?? OriginalFile;
                case ResourceSize.FileOriginal:
                default:
                    return OriginalFile;
            }
        }

        public string GetLink(ResourceSize resourceSize)
        {
            // Needs a non-null result from GetFile. Joins the storage folder and the file name
            // with a slash: StoragePath "abc" and "beach_512.jpg" give "abc/beach_512.jpg".
            ResourceFile resFile =  GetFile(resourceSize);
            return StoragePath + "/" + resFile.StorageFileName; 
        }

        #region Legacy methods
        
        public static string GetFileNameBySize(MpkResource resource, ResourceSize size)
        {
            // Builds the name from the original's storage name and does not use GetFile. For the
            // original size, a null storage name becomes an empty string.
            if (size == ResourceSize.FileOriginal) return resource.OriginalFile.StorageFileName ?? "";

            var extension = resource.FileExt.Replace(".", "");

            var sizeAsText = ((int) size).ToString();

            // Removes the FileExt text, then appends the size's numeric value and the extension
            // without its dot. If that value is 512, "beach.jpg" with FileExt ".jpg" becomes
            // "beach_512.jpg".
            return $"{resource.OriginalFile.StorageFileName.Replace(resource.FileExt, "")}_{sizeAsText}.{extension}";
        }

        public static int? GetFileSize(ResourceSize size)
        {
            // Null stands for the original; every other size returns its numeric enum value.
            return size == ResourceSize.FileOriginal ? (int?)null : (int) size;
        }

        public static string GetSharedPartitionKey(MpkBrand brand, ResourceSharedVersion resourceSharedVersion = ResourceSharedVersion.V2)
        {
            // Maps a brand and a shared version (V2 by default) to one of the reserved partition
            // keys. An unknown brand or version throws ArgumentOutOfRangeException.
            switch (resourceSharedVersion)
            {
                case ResourceSharedVersion.V2:
                    switch (brand)
                    {
                        case MpkBrand.MPK:
                        // Talrenia shares MPK's V2 key; in V3 every brand uses one shared key.
                        case MpkBrand.Talrenia:
                            return MpkV2;
                        case MpkBrand.Lanralin:
                            return LanralinV2;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(brand), brand, null);
                    }
                case ResourceSharedVersion.V3:
                    switch (brand)
                    {
                        case MpkBrand.MPK:
                            return MpkV3;
                        case MpkBrand.Lanralin:
                            return MpkV3;
                        case MpkBrand.Talrenia:
                            return MpkV3;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(brand), brand, null);
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(resourceSharedVersion), resourceSharedVersion, null);
            }
        }

        public static string GetCustomContainerName(string shopNumber)
        {
            // Custom containers are named after the shop number with a "-res" suffix.
            return shopNumber + "-res";
        }

        public static string GetSharedContainerName(MpkBrand brand, ResourceSharedVersion resourceSharedVersion = ResourceSharedVersion.V2)
        {
            // Shared containers add the same suffix to the shared partition key, so MPK in V3
            // gives "mpk-v3-res".
            return GetSharedPartitionKey(brand, resourceSharedVersion) + "-res";
        }
        #endregion

        #region Inner DLS key types

        public static string GetLngDynamicNameKey(MpkResource mpkResource)
        {
            // Uses the resource's Uid string as its language key, so each resource gets its own
            // key.
            return mpkResource.Uid.ToString();
        }

        public static string GetLngDynamicFolderKey(string mpkResourceFolder, string folderNotAssignedText)
        {
            // Returns the folder name when it is non-empty and the caller's fallback text
            // otherwise; the overload below applies the same rule to a resource's Folder.
            if (!string.IsNullOrEmpty(mpkResourceFolder))
                return mpkResourceFolder;

            return folderNotAssignedText;
        }
        public static string GetLngDynamicFolderKey(MpkResource mpkResource, string folderNotAssignedText)
        {
            if (!string.IsNullOrEmpty(mpkResource.Folder))
                return mpkResource.Folder;

            return folderNotAssignedText;
        }
        #endregion
    }

    /// <summary>
    /// One stored variant of a resource file, with its storage name, byte size and pixel
    /// dimensions.
    /// </summary>
    public class ResourceFile
    {
        
        public string StorageFileName { get; set; }


        public long SizeInBytes { get; set; }
        /// <summary>
        /// Divides by 1024 twice, so 1,572,864 bytes gives 1.5.
        /// </summary>
        public double SizeInMB => (SizeInBytes / 1024.0 / 1024.0);
        
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

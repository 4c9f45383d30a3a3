/*
 * Describes an uploaded resource and builds lowercase storage file names and links for its
 * original and resized copies. GetLink chooses between a storage URL, the thumbnail blob URL and
 * an empty string. GetBestStorageFile reads the Has flags of Storage and falls back to the
 * original when the requested size is absent. GetStorageFile builds a name from UId, the size's
 * integer value and an extension. The static overloads build the same kind of name from a plain
 * file name without an instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class OrderResource
{
    public Guid UId { get; set; } = Guid.NewGuid();


    [JsonConverter(typeof(StringEnumConverter))]
    public OrderResourcePhotoStates State { get; set; }

    public string FileExt { get; set; }

    public string Name { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public DateTimeOffset? CaptureDate { get; set; }

    public long SizeInBytes { get; set; }

    /// <summary>
    /// Converts bytes to binary megabytes, so 3,145,728 bytes gives 3.0; the value is computed and
    /// kept out of serialized output.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    public double SizeInMB
    {
        get { return this.SizeInBytes / 1024.0 / 1024.0; }
    }

    public OrderStorageFile Storage { get; set; }

    /// <summary>
    /// This and the next two thumbnail properties are runtime-only and are not serialized.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    public string FileThumbnailBlobUrl { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    public int FileThumbnailOrgWidth { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    public int FileThumbnailOrgHeight { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    public bool CanDownload { get => Storage != null; }

    public string GetBestStorageFile(OrderResourceSize resourceSize)
    {
        // Without Storage there are no size flags, so the original name is returned, built from
        // FileExt.
        if (Storage == null)
        {
            return GetStorageFile(OrderResourceSize.FileOriginal);
        }

        // A sized request returns that size only if Storage reports it. Otherwise, and for any
        // other enum value, the original is used.
        switch (resourceSize)
        {
            case OrderResourceSize.File2048:
                if (!Storage.Has2048)
                {
                    return GetStorageFile(OrderResourceSize.FileOriginal);
                }
                return GetStorageFile(OrderResourceSize.File2048);
            case OrderResourceSize.File1024:
                if (!Storage.Has1024)
                {
                    return GetStorageFile(OrderResourceSize.FileOriginal);
                }
                return GetStorageFile(OrderResourceSize.File1024);
            case OrderResourceSize.File512:
                if (!Storage.Has512)
                {
                    return GetStorageFile(OrderResourceSize.FileOriginal);
                }
                return GetStorageFile(OrderResourceSize.File512);
            case OrderResourceSize.File128:
                if (!Storage.Has128)
                {
                    return GetStorageFile(OrderResourceSize.FileOriginal);
                }
                return GetStorageFile(OrderResourceSize.File128);
            case OrderResourceSize.FileOriginal:
            default:
                return GetStorageFile(OrderResourceSize.FileOriginal);
        }
    }

    /// <summary>
    /// Always uses FileExt, even when Storage holds a different Ext.
    /// </summary>
    public string GetOriginalStorageFile()
    {
        return $"{UId}{FileExt}".ToLower();
    }

    public string GetStorageFile(OrderResourceSize size)
    {
        if (Storage == null)
        {
            return $"{UId}{FileExt}".ToLower();
        }

        // The original copy uses Storage.Ext, not FileExt.
        if (size == OrderResourceSize.FileOriginal)
        {
            return $"{UId}{Storage.Ext}".ToLower();
        }
        else
        {
            // The suffix is the numeric value of the size enum member, placed after an underscore
            // and before the extension.
            string newName = ((int)size).ToString();
            return $"{UId}_{newName}{Storage.Ext}".ToLower();
        }
    }

    public string GetLink(OrderResourceSize resourceSize, string storageUri, bool enableBlob = false)
    {
        // When Storage is present, the best available size is appended to storageUri after a
        // single slash.
        if (CanDownload)
        {
            var fileName = GetBestStorageFile(resourceSize);
            return storageUri + "/" + fileName;
        }
        else
        {
            // Without Storage, the blob URL is used only when enableBlob is set and the URL is
            // non-empty. Otherwise a resource in the OnStorage state gets the original name built
            // from FileExt.
            if (enableBlob && !string.IsNullOrEmpty(FileThumbnailBlobUrl))
            {
                return FileThumbnailBlobUrl;
            }
            else
            {
                if (State == OrderResourcePhotoStates.OnStorage)
                {
                    var fileName = GetStorageFile(OrderResourceSize.FileOriginal);
                    return storageUri + "/" + fileName;
                }
            }
        }
        // Returned when no case applies, so callers must handle an empty link.
        return string.Empty;
    }

    /// <summary>
    /// Every occurrence of the extension is removed from the name, not just the ending, and dots
    /// are dropped from the extension. For example, "Img.JPG" with ".JPG" and a sized request gives
    /// "img_" plus the size value plus ".jpg".
    /// </summary>
    public static string GetStorageFile(string originalFileName, string originalFileExtension, OrderResourceSize size)
    {
        string newExt = originalFileExtension.Replace(".", "");
        if (size == OrderResourceSize.FileOriginal)
        {
            return ((originalFileExtension.Length > 0 ? originalFileName.Replace(originalFileExtension, "") : originalFileName) + "." + newExt).ToLower();
        }
        else
        {
            string newName = ((int)size).ToString();
            return $"{originalFileName.Replace(originalFileExtension, "")}_{newName}.{newExt}".ToLower();
        }
    }

    /// <summary>
    /// Sized variants map to their enum integer value; the original has no fixed size and yields
    /// null.
    /// </summary>
    public static int? GetFileSize(OrderResourceSize size)
    {
        return size == OrderResourceSize.FileOriginal ? null : (int?)size;
    }

}

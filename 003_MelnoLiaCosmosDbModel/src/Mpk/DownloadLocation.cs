/*
 * Records one download location for an order product: its identity and name, download status, date
 * and count, and the downloader that handled it, with both enums stored as names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class DownloadLocation
{
    public Guid LocationUId { get; set; }

    public string LocationName { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public DownloadStatus DownloadStatus { get; set; }

    public DateTimeOffset? DownloadDate { get; set; }

    public int DownloadCount { get; set; }

    /// <summary>
    /// The property sets no DefaultValueHandling of its own, so whether this default is applied
    /// depends on the serializer settings.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [DefaultValue(DownloaderType.DorroLorDownloader)]
    public DownloaderType DownloaderType { get; set; }

    public Guid? DownloaderId { get; set; }

    public string DownloaderName { get; set; }

    public string DownloaderVersion { get; set; }

    public bool DedicatedForTerminal { get; set; }
}

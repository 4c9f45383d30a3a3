/*
 * An order log that adds storage type, file totals and per-stage durations to MpkLog.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkOrderProgressLog : MpkLog
{
    /// <summary>
    /// The constructor fills brand, hardware id, shop and order number, and passes its own type, so
    /// Type reads "MpkOrderProgressLog".
    /// </summary>
    public MpkOrderProgressLog(MpkBrand brand, string hardwareId, string shopNumber, string orderNumber, StorageType storageType)
        : base(typeof(MpkOrderProgressLog))
    {
        Brand = brand;
        HardwareId = hardwareId;
        ShopNumber = shopNumber;
        OrderNumber = orderNumber;
        Storage = storageType;
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public StorageType Storage { get; set; }
    public string? OrderNumber { get; set; }
    /// <summary>
    /// EndOrder, the file totals and the durations keep their default values until they are
    /// assigned.
    /// </summary>
    public DateTimeOffset EndOrder { get; set; }
    public long FilesSize { get; set; }
    public int FilesCount { get; set; }
    public TimeSpan CosmosTime { get; set; }
    public TimeSpan StorageTime { get; set; }
    public TimeSpan SqlTime { get; set; }
    /// <summary>
    /// TotalTime is stored as its own value and is not computed from the three stage times.
    /// </summary>
    public TimeSpan TotalTime { get; set; }

    public string? UpdateInfo { get; set; }
    public string? OrderToken { get; set; }
}

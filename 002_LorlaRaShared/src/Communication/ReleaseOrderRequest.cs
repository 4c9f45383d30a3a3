/*
 * Request that releases an order, with its download status, an optional release date, a failure
 * reason and an optional log entry.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Shared.Communication;

public class ReleaseOrderRequest : BaseRequest
{
    /// <summary>
    /// The obsolete note says the shop number now comes from the token.
    /// </summary>
    [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
    public string? ShopNumber { get; set; }

    public MpkOrder Order { get; set; }

    public DownloadStatus DownloadStatus { get; set; }

    public DateTimeOffset? ReleaseDate { get; set; }

    public string FailedReason{ get; set; }

    /// <summary>
    /// Obsolete, like the next two properties; the note says each downloader now maps to one
    /// location.
    /// </summary>
    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public Guid? WebDownloaderUid { get; set; }

    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public string? WebDownloaderName { get; set; }
    
    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public Guid[]? SupportedLocation { get; set; }

    public PtMpkLog? MpkLog { get; set; }
}

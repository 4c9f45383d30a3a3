/*
 * Request for waiting orders in which all three of its own properties are obsolete. Their notes
 * say the shop number now comes from the token and that each downloader maps to one location.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication;

public class GetWaitingOrderRequest : BaseRequest
{
    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public Guid[]? channelsId { get; set; }

    [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
    public string? ShopNumber { get; set; }

    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public Guid? DownloaderUid { get; set; }
}

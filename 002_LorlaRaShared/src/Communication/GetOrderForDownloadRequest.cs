using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;

public class GetOrderForDownloadRequest : BaseRequest
{
    [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
    public string? ShopNumber { get; set; }

    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public Guid? WebDownloaderUid { get; set; }

    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public string? WebDownloaderName { get; set; }

    [Obsolete("2025.02.03 -> Przejście na zależność jeden downloader = jedna lokalizacja. model V3")]
    public Guid[]? LocationsId { get; set; }
    /// <summary>
    /// Identifies the single order to claim; Guid.Empty is a valid value on the wire, so the server
    /// must check it.
    /// </summary>
    public Guid OrderUId { get; set; }

    /// <summary>
    /// Client version sent with every claim; may be null when the sender does not fill it.
    /// </summary>
    public string WebDownloaderVersion { get; set; }

    /// <summary>
    /// Istotny może być tylko przy pobieraniu zamówienia do weryfikacji (android/iOS) -> wtedy zawsze ustawiane jest Verificate 
    /// </summary>
    public OrderStatus? QueryOnlyStatus { get; set; }

    /// <summary>
    /// Służy wyłącznie developerom i testerom. Kiedy ustawione jest zawsze pobieranie niezależnie od ustawionego stanu.
    /// </summary>
    public bool? IgnoreStatusDevOnly { get; set; }

    /// <summary>
    /// Służy wyłącznie developerom i testerom. Kiedy ustawione jest wraca szybko do poprzedniej wartości po pobraniu.
    /// </summary>
    public bool? KeepOriginalDownloadStatusDevOnly { get; set; }
}

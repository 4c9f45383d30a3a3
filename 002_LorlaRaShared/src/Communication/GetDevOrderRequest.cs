/*
 * Requests one order by its number, with an IgnoreStatus flag.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication;

public class GetDevOrderRequest : BaseRequest
{
    /// <summary>
    /// The obsolete note says the shop number now comes from the token.
    /// </summary>
    [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
    public string ShopNumber { get; set; }
    public string OrderNumber { get; set; }
    public bool IgnoreStatus { get; set; }
}

/*
 * Requests an order by its number plus a phone prefix and phone number.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication;
public class GetTerminalOrderRequest : BaseRequest
{
    public string PhonePrefix { get; set; }
    public string PhoneNumber { get; set; }
    public string OrderNumber { get; set; }   
}

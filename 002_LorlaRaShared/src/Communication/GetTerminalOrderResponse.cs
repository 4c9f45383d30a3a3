/*
 * Response that carries one ShortOrderInfo in its Order property.
 */
using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;

namespace LorlaRa.Shared.Communication;

public class GetTerminalOrderResponse : BaseResponse
{
    public ShortOrderInfo Order { get; set; }
}

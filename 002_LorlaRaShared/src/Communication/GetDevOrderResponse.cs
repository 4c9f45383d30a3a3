/*
 * Response that carries a single ShortOrderInfo in its Orders property.
 */
using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;
using Newtonsoft.Json;

namespace LorlaRa.Shared.Communication;

public class GetDevOrderResponse : BaseResponse
{
    public ShortOrderInfo Orders { get; set; }
}

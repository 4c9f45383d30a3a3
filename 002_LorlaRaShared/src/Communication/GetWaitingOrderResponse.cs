/*
 * Response that carries a list of ShortOrderInfo entries for waiting orders.
 */
using System.Collections.Generic;
using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;

namespace LorlaRa.Shared.Communication
{
    public class GetWaitingOrderResponse : BaseResponse
    {
        public List<ShortOrderInfo> Orders { get; set; }
    }
}

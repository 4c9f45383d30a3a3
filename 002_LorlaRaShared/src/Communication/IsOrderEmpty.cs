/*
 * A request that names an order by shop number and id. The response answers with a single IsEmpty
 * flag.
 */
using System;
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class IsOrderEmptyRequest : BaseRequest
    {
        public string ShopNumber { get; set; }
        public Guid OrderUid { get; set; }
    }
    public class IsOrderEmptyResponse : BaseResponse
    {
        public bool IsEmpty { get; set; }
    }
}

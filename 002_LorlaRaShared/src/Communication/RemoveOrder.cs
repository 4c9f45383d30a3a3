/*
 * Two removal request and response pairs, and both responses report a Status flag. The request
 * marked obsolete addresses an order by shop number and id, and the V2 request adds a document id
 * string.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Po przejściu na DBv3")]
    public class RemoveOrderRequest : BaseRequest
    {
        public string ShopNumber { get; set; }
        public Guid OrderUid { get; set; }
    } 
    [Obsolete("Po przejściu na DBv3")]
    public class RemoveOrderResponse : BaseResponse
    {
        public bool Status { get; set; }
    }
    
    public class RemoveOrderV2Request : BaseRequest
    {
        public string ShopNumber { get; set; }
        public string DocumentId { get; set; }
        public Guid OrderUid { get; set; }
    } 
    public class RemoveOrderV2Response : BaseResponse
    {
        public bool Status { get; set; }
    }
}

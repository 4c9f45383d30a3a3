/*
 * The request sends a whole order plus a SetOrderNumber flag. The response returns an order, which
 * its one-argument constructor sets directly.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class ReplaceOrderRequest : BaseRequest
    {
        public MpkOrder Order { get; set; }
        public bool SetOrderNumber { get; set; }
    }
    public class ReplaceOrderResponse : BaseResponse
    {
        public MpkOrder Order { get; set; }

        public ReplaceOrderResponse()
        {
        }

        public ReplaceOrderResponse(MpkOrder order)
        {
            Order = order;
        }
    }
}

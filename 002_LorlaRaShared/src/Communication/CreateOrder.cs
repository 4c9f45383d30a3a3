/*
 * Wraps one order for creation. The request carries it in, and the response carries an order back,
 * which the one-argument constructor sets directly.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CreateOrderRequest : BaseRequest
    {
        public MpkOrder Order { get; set; }
    }
    public class CreateOrderResponse : BaseResponse
    {
        public MpkOrder Order { get; set; }

        public CreateOrderResponse()
        {
        }

        public CreateOrderResponse(MpkOrder order)
        {
            Order = order;
        }
    }
}

/*
 * The request names an order by shop number, order id and user id, and the response returns one
 * order.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class RewriteOrderRequest : BaseRequest
    {
        public string ShopNumber { get; set; }
        public Guid OrderUId { get; set; }
        public Guid UserUId { get; set; }
    }
    public class RewriteOrderResponse : BaseResponse
    {
        public MpkOrder Order { get; set; }
    }
}

/*
 * The request names a source order, a destination order and the user within a shop. The response
 * returns one resulting order.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class MergeOrderRequest : BaseRequest
    {
        /// <summary>
        /// 2024.10.22 - brać z tokenu
        /// </summary>
        public string ShopNumber { get; set; }
        public Guid OrderSourceUid { get; set; }
        public Guid OrderDestinationUid { get; set; }
        public Guid UserUId { get; set; }
    }
    public class MergeOrderResponse : BaseResponse
    {
        public MpkOrder Order { get; set; }
    }
}

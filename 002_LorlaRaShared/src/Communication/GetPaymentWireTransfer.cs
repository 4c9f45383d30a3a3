using System;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetPaymentWireTransferRequest : BaseRequest
    {
        /// <summary>
        /// FilterActive not needed from client. (true - save results to cache)
        /// </summary>
        public bool IsPreview { get; set; }

        public string ShopNumber { get; set; }

        /// <summary>
        /// 0 for shop. channel or other
        /// </summary>
        public Guid SalesChannelUId { get; set; }
    }
    public class GetPaymentWireTransferResponse : BaseResponse
    {
        public PaymentProviderWireTransfer WireTransfer { get; set; }
    }
}

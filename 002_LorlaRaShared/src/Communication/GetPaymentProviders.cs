using System;

using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    public class GetPaymentProvidersRequest : BaseRequest
    {
        /// <summary>
        /// FilterActive not needed from client. (true - save results to cache)
        /// </summary>
        public bool IsPreview { get; set; }
        public string ShopNumber { get; set; }
    }
    public class GetPaymentProvidersResponse : BaseResponse
    {
        /// <summary>
        /// Payments assigned to shop Uid (PaymentSalesChannel == 0)
        /// </summary>
        public List<PaymentProviderDisplay> ShopPaymentProviderDisplays { get; set; }
        /// <summary>
        /// Payments assigned to channel (key = SalesChannleUid) (PaymentSalesChannel != 0)
        /// </summary>
        public Dictionary<Guid, List<PaymentProviderDisplay>> ChannelsPaymentProviderDisplays { get; set; }

    }
}

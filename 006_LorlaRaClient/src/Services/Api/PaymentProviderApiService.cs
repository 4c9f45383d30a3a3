using System;
using System.Threading;
using System.Threading.Tasks;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api
{
    public class PaymentProviderApiService : BaseApiService
    {
        public PaymentProviderApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Returns the payment providers shown for the shop and, keyed by sales channel uid, those
        /// assigned to single channels; null when the call fails.
        /// </summary>
        public async Task<GetPaymentProvidersResponse> GetPaymentProvidersAsync(string shopNumber, bool isPreview, CancellationToken cancellationToken = default)
        {
            var request = new GetPaymentProvidersRequest()
            {
                ShopNumber = shopNumber,
                IsPreview = isPreview
            };

            return await PostAsync<GetPaymentProvidersResponse, GetPaymentProvidersRequest>("shop/PaymentProvider/get-payment-providers", request, true, cancellationToken);
        }

        /// <summary>
        /// Returns the wire transfer details of one sales channel; null when the call fails.
        /// </summary>
        public async Task<GetPaymentWireTransferResponse> GetPaymentWireTransferAsync(string shopNumber, Guid salesChannelUId, bool isPreview, CancellationToken cancellationToken = default)
        {
            var request = new GetPaymentWireTransferRequest()
            {
                ShopNumber = shopNumber,
                SalesChannelUId = salesChannelUId,
                IsPreview = isPreview
            };

            return await PostAsync<GetPaymentWireTransferResponse, GetPaymentWireTransferRequest>("shop/PaymentProvider/get-payment-wire-transfer", request, true, cancellationToken);
        }
    }
}

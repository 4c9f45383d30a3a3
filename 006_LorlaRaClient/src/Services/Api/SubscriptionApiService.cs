/*
 * Reads a subscription from the shop/Subscription routes, either only its ETag or the full
 * PtSubscriptionTypeMpk, both keyed by shop number and subscription id. Both return null when no
 * reply arrives.
 */
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Threading.Tasks;
using LorlaRa.Shared.Communication;
using System.Threading;

namespace LorlaRa.Client.Services.Api
{
    public class SubscriptionApiService : BaseApiService
    {
        public SubscriptionApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// The ETag request also carries system id and account number; it goes to the
        /// get-subscription-etag-v2 route although the request type is named for a timestamp.
        /// </summary>
        public async Task<string> GetSubscriptionETag(string shopNumber, Guid subscriptionUId, string systemId, string accountNumber, CancellationToken cancellationToken = default)
        {
            //Request
            var request = new GetSubscriptionTimestampV2Request()
            {
                SystemId = systemId,
                AccountNumber = accountNumber,
                ShopNumber = shopNumber,
                SubscriptionUId = subscriptionUId
            };

            //Response
            var response = await PostAsync<GetSubscriptionTimestampV2Response, GetSubscriptionTimestampV2Request>("shop/Subscription/get-subscription-etag-v2", request);

            return response?.ETag;
        }

        /// <summary>
        /// Needs only shop number and subscription id, and returns the subscription from the reply.
        /// </summary>
        public async Task<PtSubscriptionTypeMpk> GetSubscriptionAsync(string shopNumber, Guid subscriptionUId, CancellationToken cancellationToken = default)
        {
            //Request
            var request = new GetSubscriptionRequest()
            {
                ShopNumber = shopNumber,
                SubscriptionUId = subscriptionUId
            };

            var response = await PostAsync<GetSubscriptionResponse, GetSubscriptionRequest>("shop/Subscription/get-subscription", request);

            return response?.Subscription;
        }
    }
}

/*
 * Loads one or several resources from the shop/Resource routes and turns each reply item into an
 * MpkResource with GetMpkResource; both posts pass false and the caller's token to PostAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api
{
    public class ResourceApiService : BaseApiService
    {
        public ResourceApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Returns null when no reply arrives, otherwise the reply's Resource converted with
        /// GetMpkResource.
        /// </summary>
        public async Task<MpkResource> GetResourceAsync(Guid resourceUId, CancellationToken cancellationToken = default)
        {
            var request = new GetResourceRequest()
            {
                ResourceUId = resourceUId
            };

            var response = await PostAsync<GetResourceResponse, GetResourceRequest>("shop/Resource/get-resource", request, false, cancellationToken);

            if (response == null)
                return null;

            return response.Resource.GetMpkResource();
        }

        /// <summary>
        /// Null when no reply arrives or the reply has no Resource list; otherwise every item is
        /// converted in the same order, so an empty list gives an empty list.
        /// </summary>
        public async Task<List<MpkResource>> GetResourcesAsync(List<Guid> resourcesUId, CancellationToken cancellationToken = default)
        {
            var request = new GetResourcesRequest()
            {
                ResourcesUId = resourcesUId,
            };

            var response = await PostAsync<GetResourcesResponse, GetResourcesRequest>("shop/Resource/get-resources", request, false, cancellationToken);

            if (response == null)
                return null;

            return response.Resource?.Select(x => x.GetMpkResource()).ToList();
        }
    }
}

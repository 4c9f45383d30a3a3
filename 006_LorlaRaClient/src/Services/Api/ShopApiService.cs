/*
 * Reads shops, the shop numbers behind a custom domain, shop ETags and allowed countries from the
 * shop/Shop routes, looked up either by custom domain or by shop number and brand. Every post
 * passes true and the caller's token to PostAsync, and every method returns null when no reply
 * arrives. Only GetShopAsync runs RefreshLocalValues on the shop, so a shop loaded by custom
 * domain comes back without that step.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api
{
    public class ShopApiService : BaseApiService
    {
        public ShopApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Sends the domain with isPreview as given and returns the reply's shop.
        /// </summary>
        public async Task<MpkShop> GetShopCustomDomainAsync(string customDomain, bool isPreview, CancellationToken cancellationToken = default)
        {
            var request = new GetShopByCustomDomainRequest()
            {
                Domain = customDomain,
                IsPreview = isPreview,
            };

            var response = await PostAsync<GetShopByCustomDomainResponse, GetShopByCustomDomainRequest>("shop/Shop/get-shop-by-custom-domain", request, true, cancellationToken);

            if (response == null)
                return null;

            return response?.Shop;
        }

        /// <summary>
        /// One custom domain can yield several items here, so callers get the whole ShopsInfo list,
        /// or null.
        /// </summary>
        public async Task<List<GetShopNumbersByCustomDomainResponse.Item>> GetShopNumberByCustomDomainAsync(string customDomain, bool isPreview, CancellationToken cancellationToken = default)
        {
            var request = new GetShopNumbersByCustomDomainRequest()
            {
                Domain = customDomain,
                IsPreview = isPreview,
            };

            var response = await PostAsync<GetShopNumbersByCustomDomainResponse, GetShopNumbersByCustomDomainRequest>("shop/Shop/get-shop-numbers-by-custom-domain", request, true, cancellationToken);

            return response?.ShopsInfo;
        }

        public async Task<MpkShop> GetShopAsync(string shopNumber, MpkBrand brand, bool isPreview, CancellationToken cancellationToken = default)
        {
            var request = new GetShopRequest()
            {
                ShopNumber = shopNumber,
                IsPreview = isPreview,
                Brand = brand,
            };

            var response = await PostAsync<GetShopResponse, GetShopRequest>("shop/Shop/get-shop", request, true, cancellationToken);

            if (response == null)
                return null;

            // Runs on the loaded shop before it is returned, and is skipped when the reply holds
            // no shop.
            response.Shop?.RefreshLocalValues();
            
            return response.Shop;
        }

        /// <summary>
        /// Sends the caller's current ETag and system id along with shop number and brand, and
        /// returns the ETag from the reply.
        /// </summary>
        public async Task<string> GetShopETagAsync(string shopNumber, string currentETag, MpkBrand brand, string systemId, CancellationToken cancellationToken = default)
        {
            var request = new GetShopETagV2Request()
            {
                Brand = brand,
                ShopNumber = shopNumber,
                CurrentETag = currentETag,
                SystemId = systemId
            };

            var response = await PostAsync<GetShopETagV2Response, GetShopETagV2Request>("shop/Shop/get-shop-etag-v2", request, true, cancellationToken);

            return response?.ETag;
        }

        /// <summary>
        /// Returns the whole allowed-countries reply rather than one field of it.
        /// </summary>
        public async Task<GetShopAllowedCountriesResponse> GetShopAllowedCountriesAsync(string shopNumber, MpkBrand brand, CancellationToken cancellationToken = default)
        {
            var request = new GetShopAllowedCountriesRequest()
            {
                ShopNumber = shopNumber,
                Brand = brand
            };

            var response = await PostAsync<GetShopAllowedCountriesResponse, GetShopAllowedCountriesRequest>("shop/Shop/get-shop-countries", request, true, cancellationToken);

            if (response == null)
                return null;

            return response;
        }
    }
}

/*
 * Fetches a product, or only its ETag, from the shop/Product routes, keyed by shop number, product
 * id and version; both posts pass true and the caller's token to PostAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api
{
    public class ProductApiService : BaseApiService
    {
        public ProductApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Returns the product together with the reply's lowest price over the last 30 days; both
        /// parts of the tuple are null when no reply arrives.
        /// </summary>
        public async Task<(MpkProduct, decimal?)> GetProductAsync(string shopNumber, Guid id, int version, CancellationToken cToken = default)
        {
            var request = new GetProductRequest() 
            {
                ShopNumber = shopNumber,
                Id = id,
                Version = version,
            };

            var response = await PostAsync<GetProductResponse, GetProductRequest>("shop/Product/get-product", request, true, cToken);

            return (response?.Product, response?.MinimalPriceFrom30Days);
        }

        public async Task<string> GetProductETagAsync(string shopNumber, Guid id, int version, CancellationToken cToken = default)
        {
            var request = new GetProductETagV2Request()
            {
                ShopNumber = shopNumber,
                Id = id,
                Version = version,
            };

            var response = await PostAsync<GetProductETagV2Response, GetProductETagV2Request>("shop/Product/get-product-etag-v2", request, true, cToken);

            return response?.ETag;
        }
    }
}

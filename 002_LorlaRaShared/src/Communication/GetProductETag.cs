/*
 * Two request and response pairs for a product's ETag, and both address the product by shop
 * number, version and id. The pair marked obsolete also sends a Cosmos document link, and the V2
 * pair leaves it out. Each response holds only the ETag string, which its one-argument constructor
 * sets.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Po przejściu na DBv3")]
    public class GetProductETagRequest : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }
        public int Version { get; set; }
        public Guid Id { get; set; }
        public CosmosDocumentLink DocumentLink { get; set; }
    }
    [Obsolete("Po przejściu na DBv3")]
    public class GetProductETagResponse : BaseResponse
    {
        public string ETag { get; set; }

        public GetProductETagResponse()
        {
        }

        public GetProductETagResponse(string etag)
        {
            ETag = etag;
        }
    }  
    /// <summary>
    /// Same fields as the obsolete request without DocumentLink, so a caller moves to V2 by
    /// dropping that field.
    /// </summary>
    public class GetProductETagV2Request : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }
        public int Version { get; set; }
        public Guid Id { get; set; }
    }
    public class GetProductETagV2Response : BaseResponse
    {
        public string ETag { get; set; }

        public GetProductETagV2Response()
        {
        }

        public GetProductETagV2Response(string etag)
        {
            ETag = etag;
        }
    }
}

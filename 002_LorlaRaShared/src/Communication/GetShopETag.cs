/*
 * Two request and response pairs for a shop's ETag. Both requests send the caller's current ETag
 * along with the brand and shop number. The request marked obsolete adds a preview flag and a
 * Cosmos document link, while V2 sends a system id instead. Each response holds only the ETag
 * string.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Nie używane w CosmosApi3")]
    public class GetShopETagRequest : BaseRequest
    {
        public string CurrentETag { get; set; }
        public MpkBrand Brand { get; set; }
        public string ShopNumber { get; set; }
        public bool IsPreview { get; set; }
        public CosmosDocumentLink DocumentLink { get; set; }
    }
    [Obsolete("Nie używane w CosmosApi3")]
    public class GetShopETagResponse : BaseResponse
    {
        public string ETag { get; set; }

        public GetShopETagResponse()
        {
        }

        public GetShopETagResponse(string eTag)
        {
            ETag = eTag;
        }
    }


    public class GetShopETagV2Request : BaseRequest
    {
        public string CurrentETag { get; set; }
        public MpkBrand Brand { get; set; }
        public string ShopNumber { get; set; }
        public string SystemId { get; set; }
    }
    public class GetShopETagV2Response : BaseResponse
    {
        public string ETag { get; set; }

        public GetShopETagV2Response()
        {
        }

        public GetShopETagV2Response(string eTag)
        {
            ETag = eTag;
        }
    }
}

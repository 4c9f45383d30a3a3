/*
 * Holds one ETag string, which the one-argument constructor sets and the parameterless one leaves
 * null.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetOrderTimestampV2Response : BaseResponse
    {
        public string ETag { get; set; }

        public GetOrderTimestampV2Response()
        {
        }

        public GetOrderTimestampV2Response(string eTag)
        {
            ETag = eTag;
        }
    }
}

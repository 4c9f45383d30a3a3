/*
 * Reply with the user's ETag; the string constructor sets it, while the parameterless one leaves
 * it null.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetUserTimestampResponse : BaseResponse
    {
        public string ETag { get; set; }

        public GetUserTimestampResponse() { }

        public GetUserTimestampResponse(string eTag)
        {
            ETag = eTag;
        }
    }
}

/*
 * A response marked obsolete that holds one ETag string, set by the one-argument constructor and
 * left null by the parameterless one.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Po przejściu na DBv3")]
    public class GetOrderTimestampResponse : BaseResponse
    {
        public string ETag { get; set; }

        public GetOrderTimestampResponse()
        {
        }

        public GetOrderTimestampResponse(string eTag)
        {
            ETag = eTag;
        }
    }
}

/*
 * Reply with the ETag string of the requested translation.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetTranslationETagResponse : BaseResponse
    {
        public string TranslationETag { get; set; }
    }
}

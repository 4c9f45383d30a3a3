/*
 * Request for the ETag of one translation, picked by name, version and culture name.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetTranslationETagRequest : BaseRequest
    {
        public string TranslationName { get; set; }

        public string TranslationVersion { get; set; }

        public string CultureName { get; set; }
    }
}

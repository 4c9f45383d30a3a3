/*
 * Request for one translation's resources, picked by name, version and culture name.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetTranslationRequest : BaseRequest
    {
        public string TranslationName { get; set; }

        public string TranslationVersion { get; set; }

        public string CultureName { get; set; }
    }
}

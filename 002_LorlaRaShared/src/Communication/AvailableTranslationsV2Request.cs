/*
 * Request for the culture names available for one translation name and version.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class AvailableTranslationsV2Request : BaseRequest
    {
        public string TranslationName { get; set; }

        public string TranslationVersion { get; set; }
    }
}

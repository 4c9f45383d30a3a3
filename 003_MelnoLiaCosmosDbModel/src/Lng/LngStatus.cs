/*
 * Translation states of a text; the AI members mark machine-translated variants.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Lng
{
    public enum LngStatus
    {
        Untranslated = 0,
        Translated = 1,
        OutOfDate = 2,
        TranslatedAI = 3,
        OutOfDateAI = 4,
    }
}

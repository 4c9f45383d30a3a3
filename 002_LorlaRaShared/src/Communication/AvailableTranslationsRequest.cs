/*
 * Obsolete request naming a translation and its version, asking which cultures exist for it; the
 * V2 request replaces it.
 */
using DorroLor.Communication;
using System;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("2024.11.20 Od teraz korzystamy z wersji V2, gdzie wymuszamy podanie TranslationName")]
    public class AvailableTranslationsRequest : BaseRequest
    {
        public string TranslationName { get; set; }

        public string TranslationVersion { get; set; }
    }
}

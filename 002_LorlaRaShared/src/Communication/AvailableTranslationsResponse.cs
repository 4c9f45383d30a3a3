/*
 * Obsolete reply listing available culture names; CulturesName starts as an empty list, not null,
 * after construction.
 */
using DorroLor.Communication;
using System;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("2024.11.20 Od teraz korzystamy z wersji V2, gdzie wymuszamy podanie TranslationName")]
    public class AvailableTranslationsResponse : BaseResponse
    {
        public List<string> CulturesName { get; set; } = new List<string>();
    }
}

/*
 * Reply with available culture names; CulturesName is initialized to an empty list, not null.
 */
using DorroLor.Communication;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    public class AvailableTranslationsV2Response : BaseResponse
    {
        public List<string> CulturesName { get; set; } = new List<string>();
    }
}

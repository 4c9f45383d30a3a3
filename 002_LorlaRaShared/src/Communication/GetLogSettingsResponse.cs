/*
 * Reply carrying LogSettings, a type nested in MpkSolution and brought in by using static.
 */
using DorroLor.Communication;
using static MelnoLia.CosmosDb.Model.MelnoLia.MpkSolution;

namespace LorlaRa.Shared.Communication
{
    public class GetLogSettingsResponse : BaseResponse
    {
        public LogSettings LogSettings { get; set; }
    }
}

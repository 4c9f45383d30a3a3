/*
 * Request for the log settings configured for a given brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetLogSettingsRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }
    }
}

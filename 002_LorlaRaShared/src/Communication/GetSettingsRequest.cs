/*
 * Request for the settings kept for a given brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
	public class GetSettingsRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }
    }
}

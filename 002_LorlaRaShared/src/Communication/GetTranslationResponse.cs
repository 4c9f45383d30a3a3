/*
 * Reply carrying the requested translation as an XmlLngResources object.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Communication
{
    public class GetTranslationResponse : BaseResponse
    {
        public XmlLngResources Translation { get; set; }
    }
}

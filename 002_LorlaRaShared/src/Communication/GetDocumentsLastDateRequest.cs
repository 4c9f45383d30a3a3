/*
 * A request that carries only a brand and a culture string to the server.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetDocumentsLastDateRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }
        public string Culture { get; set; }
    }
}

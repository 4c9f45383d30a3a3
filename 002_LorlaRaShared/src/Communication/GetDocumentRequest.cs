/*
 * Request for the HTML of one document type, chosen for a given brand and culture.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Shared.Communication
{
    public class GetDocumentRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }

        public string Culture { get; set; }

        public DocumentTypes DocumentType { get; set; }
    }
}

/*
 * Request to create a temporary user for a brand, with a default shop number.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CreateTempUserRequest : BaseRequest
    {
        public MpkBrand MpkBrand { get; set; }

        public string DefaultShopNumber { get; set; }
    }
}

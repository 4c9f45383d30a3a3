/*
 * Request to create a password reset token for an email within a brand and shop, with a language
 * code.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CreatePasswordResetTokenRequest : BaseRequest
    {
        public MpkBrand Brand { get; set; }

        public string Email { get; set; }

        public string LngCode { get; set; }

        public string ShopNumber { get; set; }
    }
}

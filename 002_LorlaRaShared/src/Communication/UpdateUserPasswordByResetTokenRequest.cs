/*
 * Request to set a new password hash through a reset token instead of a user identifier; the brand
 * is nullable.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserPasswordByResetTokenRequest : BaseRequest
    {
        public MpkBrand? Brand { get; set; }

        public string PasswordResetToken { get; set; }

        public string PasswordHash { get; set; }
    }
}

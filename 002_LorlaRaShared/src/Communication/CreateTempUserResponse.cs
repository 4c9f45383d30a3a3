/*
 * Reply carrying the created temporary user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CreateTempUserResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public CreateTempUserResponse() { }

        /// <summary>
        /// Convenience constructor; the parameterless one leaves User null.
        /// </summary>
        public CreateTempUserResponse(MpkAppUser user)
        {
            User = user;
        }
    }
}

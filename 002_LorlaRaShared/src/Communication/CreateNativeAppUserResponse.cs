/*
 * Reply to native app user creation, carrying the user record and its UserAuth authorization data.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CreateNativeAppUserResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public UserAuth Authorization { get; set; }

        public CreateNativeAppUserResponse() { }

        /// <summary>
        /// Sets only User; Authorization stays null until assigned.
        /// </summary>
        public CreateNativeAppUserResponse(MpkAppUser user)
        {
            User = user;
        }
    }
}

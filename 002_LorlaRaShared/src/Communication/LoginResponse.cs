/*
 * Reply to a login, carrying the logged-in user record and its UserAuth authorization data.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class LoginResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public UserAuth Authorization { get; set; }
    }
}

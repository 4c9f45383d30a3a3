/*
 * Reply carrying a single user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetUserResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public GetUserResponse() { }

        /// <summary>
        /// Shortcut that sets User; the parameterless constructor leaves it null.
        /// </summary>
        public GetUserResponse(MpkAppUser user)
        {
            User = user;
        }
    }
}

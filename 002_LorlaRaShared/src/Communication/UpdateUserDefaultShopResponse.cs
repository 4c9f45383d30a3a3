/*
 * Reply carrying the user record after the default-shop change.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserDefaultShopResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public UpdateUserDefaultShopResponse() { }

        /// <summary>
        /// Sets User directly; the parameterless constructor leaves it null.
        /// </summary>
        public UpdateUserDefaultShopResponse(MpkAppUser user)
        {
            User = user;
        }
    }
}

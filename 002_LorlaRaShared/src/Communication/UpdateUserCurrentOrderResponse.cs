/*
 * Reply carrying the user record after the current-order update.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserCurrentOrderResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public UpdateUserCurrentOrderResponse() { }

        /// <summary>
        /// Sets User directly; the parameterless constructor leaves it null.
        /// </summary>
        public UpdateUserCurrentOrderResponse(MpkAppUser user)
        {
            User = user;
        }
    }
}

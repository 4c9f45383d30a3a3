/*
 * Reply to a password change, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserPasswordResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

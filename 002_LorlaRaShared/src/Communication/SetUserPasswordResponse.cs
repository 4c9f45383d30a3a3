/*
 * Reply to setting a password, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class SetUserPasswordResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

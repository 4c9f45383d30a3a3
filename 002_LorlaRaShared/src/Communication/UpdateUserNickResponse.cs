/*
 * Reply to a nick change, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserNickResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

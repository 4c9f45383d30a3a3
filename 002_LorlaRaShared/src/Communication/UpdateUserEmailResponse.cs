/*
 * Reply to an email change, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserEmailResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

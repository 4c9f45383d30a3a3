/*
 * Reply to unlinking social accounts, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UnlinkSocialAccountResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

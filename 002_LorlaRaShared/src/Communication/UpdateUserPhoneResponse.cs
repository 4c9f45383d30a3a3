/*
 * Reply to a phone change, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserPhoneResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

/*
 * Reply to a system consent update, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserSystemConsentResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

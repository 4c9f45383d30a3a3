/*
 * Reply to a default-address change, with a success flag and the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class ChangeUserDefaultAddressResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        public bool IsSuccess { get; set; }
    }
}

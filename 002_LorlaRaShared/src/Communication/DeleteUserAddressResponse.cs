/*
 * Reply to an address deletion, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class DeleteUserAddressResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

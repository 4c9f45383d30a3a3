/*
 * Reply to an address update, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserAddressResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

/*
 * Response to an add-address request; User carries the returned MpkAppUser record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class AddUserAddressResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

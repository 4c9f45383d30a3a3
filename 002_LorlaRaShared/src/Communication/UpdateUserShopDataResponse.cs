/*
 * Reply to a shop data update, carrying the returned user record.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserShopDataResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }
    }
}

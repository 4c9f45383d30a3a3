/*
 * Request to delete one address, picked by AddressUId, from the user given by document link, UID
 * and brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class DeleteUserAddressRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        public Guid AddressUId { get; set; }
    }
}

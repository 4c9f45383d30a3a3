/*
 * Request to update one address of a user, identified by document link, UID and brand, with new
 * CustomerData.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserAddressRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        public CustomerData AddressData { get; set; }
    }
}

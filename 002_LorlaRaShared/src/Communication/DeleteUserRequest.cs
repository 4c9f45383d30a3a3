/*
 * Request to delete a user account, identified by its document link, brand and user UID.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class DeleteUserRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public MpkBrand Brand { get; set; }

        public Guid UserUId { get; set; }
    }
}

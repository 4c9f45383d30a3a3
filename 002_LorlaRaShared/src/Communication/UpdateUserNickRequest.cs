/*
 * Request to change a user's nick; the user is identified by document link, UID and brand.
 */
using System;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserNickRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        public string Nick { get; set; }
    }
}

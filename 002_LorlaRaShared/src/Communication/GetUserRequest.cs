/*
 * Request for one user record, identified by brand, user UID and the user's document link.
 */
using DorroLor.Communication;
using System;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetUserRequest : BaseRequest
    {
        public MpkBrand MpkBrand { get; set; }
        public Guid UserUId { get; set; }
        public CosmosDocumentLink DocumentLink { get; set; }
    }
}

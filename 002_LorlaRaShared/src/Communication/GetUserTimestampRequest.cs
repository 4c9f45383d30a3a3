/*
 * Request for a user's ETag, identified the same way as GetUserRequest: brand, user UID and
 * document link.
 */
using DorroLor.Communication;
using System;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetUserTimestampRequest : BaseRequest
    {
        public MpkBrand MpkBrand { get; set; }
        public Guid UserUId { get; set; }
        public CosmosDocumentLink DocumentLink { get; set; }
    }
}

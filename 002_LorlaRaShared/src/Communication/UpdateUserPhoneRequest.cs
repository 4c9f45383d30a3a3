/*
 * Request to change a user's phone number; the user is identified by document link, UID and brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
	public class UpdateUserPhoneRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }
        public string Phone { get; set; }
    }
}

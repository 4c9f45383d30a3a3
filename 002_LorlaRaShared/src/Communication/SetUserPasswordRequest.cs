/*
 * Request to set a user's password hash, with the user given by document link and UID; the brand
 * is nullable.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
	public class SetUserPasswordRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

		/// <summary>
		/// OPCJONALNE
		/// </summary>
        public MpkBrand? Brand { get; set; }

        public string PasswordHash { get; set; }
    }
}

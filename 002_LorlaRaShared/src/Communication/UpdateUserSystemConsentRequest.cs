/*
 * Request to update a user's system consent, identified by document link, UID and brand, with an
 * MpkAppUserConsent value.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserSystemConsentRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        public MpkAppUserConsent SystemConsent { get; set; }
    }
}

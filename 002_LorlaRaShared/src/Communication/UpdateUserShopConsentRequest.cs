/*
 * Request to update a user's per-shop consent data; the user is given by document link, UID and
 * brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserShopConsentRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        /// <summary>
        /// Shop data keyed by string; an empty dictionary names no shops.
        /// </summary>
        public Dictionary<string, MpkAppUserShopData> ShopsData { get; set; }
    }
}

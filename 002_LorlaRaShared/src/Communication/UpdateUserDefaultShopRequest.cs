/*
 * Request to change a user's default shop number; the user is given by document link, brand and
 * UID.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserDefaultShopRequest : BaseRequest
    {
        public CosmosDocumentLink CosmosDocumentLink { get; set; }

        public MpkBrand Brand { get; set; }

        public Guid UserUId { get; set; }

        public string ShopNumber { get; set; }
    }
}

/*
 * Request to set a user's current order for a shop; the user is given by document link, brand and
 * UID.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserCurrentOrderRequest : BaseRequest
    {
        public CosmosDocumentLink CosmosDocumentLink { get; set; }

        public MpkBrand Brand { get; set; }

        public Guid UserUId { get; set; }

        /// <summary>
        /// Nullable, so a request may carry no order UID at all.
        /// </summary>
        public Guid? OrderUId { get; set; }
        
        public string ShopNumber { get; set; }
    }
}

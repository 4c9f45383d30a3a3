/*
 * Request to replace the data a user holds for one shop; the user is given by document link, UID
 * and brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserShopDataRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        /// <summary>
        /// Numer sklepu dla którego jestesmy zainteresowani konfiguracji MpkAppUserShopData
        /// </summary>
        public string ShopNumber { get; set; }

        /// <summary>
        /// New MpkAppUserShopData for the shop named by ShopNumber above.
        /// </summary>
        public MpkAppUserShopData ShopData { get; set; }
    }
}

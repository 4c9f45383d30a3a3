using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class CheckForNewShopVersionRequest : BaseRequest
    {
        public string CurrentETag { get; set; }

        /// <summary>
        /// Keyed in source generation
        /// </summary>
        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }


        /// <summary>
        /// Not used by the newer database layer; the shop is found from the token.
        /// </summary>
        [Obsolete("2024.10.22 -> Przy przejściu na nowa .dll cosmos'a nie będzie używane")]
        public CosmosDocumentLink DocumentLink { get; set; }
    }
    public class CheckForNewShopVersionResponse : BaseResponse
    {
        /// <summary>
        /// E-Tag nowej wersji shop-a
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        /// TRUE, WHEN NewVersionAvailable of new shop record equals true.
        /// NULL, if record NewVersionAvailable = false or E-Tag not changed
        /// </summary>
        public MpkShop NewShop { get; set; }
        /// <summary>
        /// TRUE, WHEN NewVersionAvailable of new shop record equals true.
        /// FALSE, if record NewVersionAvailable = false or E-Tag not changed
        /// </summary>
        public bool NewVersionAvailable { get; set; }

        public CheckForNewShopVersionResponse()
        {
        }

        /// <summary>
        /// A null newShop must come with newVersionAvailable set to false to keep the two fields
        /// consistent.
        /// </summary>
        public CheckForNewShopVersionResponse(string eTag, MpkShop newShop, bool newVersionAvailable)
        {
            ETag = eTag;
            NewShop = newShop;
            NewVersionAvailable = newVersionAvailable;
        }
    }
}

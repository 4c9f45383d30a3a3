using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Sprawdza czy przy aktualnej, dostępnej w sklepie czy chmurze subskrypcji warto go zakupioną
    /// </summary>
    public class CheckForNewAdminPanelActionRequiredRequest : BaseRequest
    {
        public Guid SubscriptionUId { get; set; }
        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }
        public string ShopLanguageCode { get; set; }
        public MpkBrand Brand { get; set; }
    }
    public class CheckForNewAdminPanelActionRequiredResponse : BaseResponse
    {
        public enum ActionTypes
        {
            None, SubscriptionPlanChange, DocumentsChange, ServerError

        }
        /// <summary>
        /// ServerError is also reported through this value, not only through the base response.
        /// </summary>
        public ActionTypes Action { get; set; }

        /// <summary>
        /// Adres do nowych wersji subskrybcji AdminPanel - gdy:
        /// 1. kraj ze sklepu i kraj opcji dostawy jest z Wyspzradzony EU (były problemy z paypal-em) 
        /// 2. żaden z forbiddenCountries (z warunków licencji) nie jest zabroniony na shopie
        /// </summary>
        public string AdminUrl { get; set; }
    }
}

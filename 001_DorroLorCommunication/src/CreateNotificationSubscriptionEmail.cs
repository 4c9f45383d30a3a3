/*
 * Request and reply for rendering a subscription notification email as HTML. The request names the
 * subscription, an optional billing record and the notification types.
 */
using System;
using static MelnoLia.CosmosDb.Model.MelnoLia.Enums;

namespace DorroLor.Communication
{
    public class CreateNotificationEmailSubscriptionRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public SubscriptionNotificationTypes NotificationTypes { get; set; }
        public Guid SubscriptionUId { get; set; }
        /// <summary>
        /// Nullable, unlike SubscriptionUId, so a request may leave it out.
        /// </summary>
        public Guid? BillingUid { get; set; }
        public string ShopNumber { get; set; }
        public string Lng { get; set; }
    }

    public class CreateNotificationEmailSubscriptionResponse : BaseResponse
    {
        public string Html { get; set; }
    }
}

/*
 * Two request/response pairs for order notification emails. One asks the server to send the email
 * and only reports whether it was created. The other asks for the HTML of the same email. Both
 * pick a direction with EmailDirection and carry one nullable notification type for the shop side
 * and one for the customer side.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace DorroLor.Communication
{
    public class SendNotificationEmailOrderRequest : BaseRequest
    {
        public Programs? Program { get; set; }

        public MpkEmailDirection EmailDirection { get; set; }

        /// <summary>
        /// Both types are nullable, so a request can leave the side it does not target as null.
        /// </summary>
        public ShopEmailNotifications.NotificationType? ShopNotificationType { get; set; }
        public CustomerEmailNotifications.NotificationType? CustomerNotificationType { get; set; }

        /// <summary>
        /// Only the send request marks ShopNumber obsolete; the create request below keeps an
        /// unmarked ShopNumber.
        /// </summary>
        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }
        public Guid OrderUId { get; set; }
        public string Lng { get; set; }
    }

    public class SendNotificationEmailOrderResponse : BaseResponse
    {
        public bool EmailCreated { get; set; }
    }

    public class CreateNotificationEmailOrderRequest : BaseRequest
    {
        public Programs? Program { get; set; }

        public string ShopNumber { get; set; }
        public Guid OrderUId { get; set; }
        public string Lng { get; set; }

        public MpkEmailDirection EmailDirection { get; set; }

        public ShopEmailNotifications.NotificationType? ShopNotificationType { get; set; }
        public CustomerEmailNotifications.NotificationType? CustomerNotificationType { get; set; }

    }

    public class CreateNotificationEmailOrderResponse : BaseResponse
    {
        public string Html { get; set; }
    }

}

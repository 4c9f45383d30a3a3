/*
 * Request to send a shop notification email and its reply. The reply says whether the email was
 * created and has an EmailContent field, which the request's AttachEmailContent flag relates to.
 */
using System.Collections.Generic;

namespace DorroLor.Communication
{
    public class SendNewShopNotificationRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public string Lng { get; set; }

        public string ShopNumber { get; set; }
        public bool IsNewShop { get; set; }
        public List<string> EmailBccAddresses { get; set; }

        /// <summary>
        /// Defaults to false, so senders must set it explicitly to request the content.
        /// </summary>
        public bool AttachEmailContent { get; set; } = false;
    }

    public class SendNewShopNotificationResponse : BaseResponse
    {
        public bool EmailCreated { get; set; }
        public string EmailContent { get; set; }
    }
}

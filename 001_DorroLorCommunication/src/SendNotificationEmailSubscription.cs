/*
 * Request to send a subscription notification email for one subscription and an optional billing
 * record. It can carry an override address and blind-copy recipients, and the reply says whether
 * the email was created.
 */
using static MelnoLia.CosmosDb.Model.MelnoLia.Enums;
using System;
using System.Collections.Generic;

namespace DorroLor.Communication
{
    public class SendNotificationEmailSubscriptionRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public SubscriptionNotificationTypes NotificationTypes { get; set; }
        public Guid SubscriptionUId { get; set; }
        public Guid? BillingUid { get; set; }

        /// <summary>
        /// Jesli jest wypelnione to tylko na to wyslij i nie wysylaj do sklepu
        /// </summary>
        public string ForcedEmailAddress { get; set; }

        /// <summary>
        /// Blind-copy recipients. The list has no initializer and is null unless the sender sets
        /// it.
        /// </summary>
        public List<string> EmailBccAddresses { get; set; }

        public string ShopNumber { get; set; }
        public string Lng { get; set; }
    }

    public class SendNotificationEmailSubscriptionResponse : BaseResponse
    {
        public bool EmailCreated { get; set; }
    }

}

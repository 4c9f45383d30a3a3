/*
 * Defines per-order e-mail notification settings as a base class with shop-side and customer-side
 * variants, and fills the {OrderNumber} placeholder in subjects and customer messages. Real
 * notifications use the order's number, while previews use a fixed sample number.
 */
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MpkOrderEmailNotification
    {
        public static readonly string ParamsOrderNumber = "{OrderNumber}";

        /// <summary>
        /// The key and the value are both the placeholder token.
        /// </summary>
        public static readonly NameValueCollection SubjectSignatureParams = new NameValueCollection
        {
            { ParamsOrderNumber, ParamsOrderNumber }
        };

        public bool Enabled { get; set; }

        /// <summary>
        /// Left out of the JSON while null.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore), System.ComponentModel.DefaultValue(null)]
        public string Subject { get; set; }

        /// <summary>
        /// Needs a non-null order whenever value is not empty. The shop argument is not read.
        /// </summary>
        public static string PrepareSubject(string value, MpkShop shop, MpkOrder order)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var result = value.Replace("{OrderNumber}", order.OrderNumber);
            return result;
        }

        public static string PreparePreviewSubject(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // A fixed sample number shown in previews.
            var result = value.Replace("{OrderNumber}", "0001");
            return result;
        }
    }

    public class MpkOrderEmailNotificationShop : MpkOrderEmailNotification
    {
        /// <summary>
        /// Omitted from the JSON while null. VersionV2IsSimpleStyle below is omitted while false,
        /// and NotificationVersion while null.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore), System.ComponentModel.DefaultValue(null)]
        public string[] Recipients { get; set; }

        public bool SectionOrderHeaderIsActive { get; set; }

        public bool SectionBuyerAndDeliveryAddressIsActive { get; set; }

        public bool SectionOrderItemsIsActive { get; set; }


        public bool SectionOnlinePaymentsIsActive { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore), System.ComponentModel.DefaultValue(false)]
        public bool VersionV2IsSimpleStyle { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore), System.ComponentModel.DefaultValue(null)]
        public global::MelnoLia.CosmosDb.Model.MelnoLia.NotificationsVersion? NotificationVersion { get; set; }
    }

    public class MpkOrderEmailNotificationCustomer : MpkOrderEmailNotification
    {
        public static readonly NameValueCollection CustomMessageSignatureParams = new NameValueCollection
        {
            { ParamsOrderNumber, ParamsOrderNumber }
        };

        public string CustomMessage { get; set; }

        /// <summary>
        /// Unlike PrepareSubject, this accepts a null order and replaces the token with -0001
        /// instead of a real number.
        /// </summary>
        public static string PrepareCustomMessage(string value, MpkShop shop, MpkOrder order)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var result = value;
            if (order != null)
            {
                result = result.Replace("{OrderNumber}", order.OrderNumber);
            }
            else
            {
                result = result.Replace("{OrderNumber}", "-0001");
            }
            return result;
        }

        /// <summary>
        /// The preview uses 0001, not the -0001 used above for a null order.
        /// </summary>
        public static string PreparePreviewCustomMessage(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var result = value.Replace("{OrderNumber}", "0001");
            return result;
        }
    }
}

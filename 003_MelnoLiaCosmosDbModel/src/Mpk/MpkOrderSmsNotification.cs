/*
 * Holds one SMS setting, made of an on/off flag and a message template, and fills the
 * {OrderNumber} placeholder either from a real order or with a fixed sample for previews.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MpkOrderSmsNotification
    {
        public static readonly string ParamsOrderNumber = "{OrderNumber}";

        public static readonly NameValueCollection MessageParams = new()
        {
            { ParamsOrderNumber, ParamsOrderNumber }
        };

        public bool Enabled { get; set; }
        /// <summary>
        /// Message is left out of the JSON when it is null.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Message { get; set; }

        /// <summary>
        /// A null or empty template is returned unchanged. Otherwise every {OrderNumber} is
        /// replaced with order.OrderNumber.
        /// </summary>
        public static string PrepareMessage(string value, MpkShop shop, MpkOrder order)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value
                .Replace(ParamsOrderNumber, order.OrderNumber);
        }

        public static string PreparePreviewMessage(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value
                .Replace("{OrderNumber}", "0001");
        }
    }
}

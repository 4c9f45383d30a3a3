/*
 * A flattened view of a payment provider that copies only state, type name, details, availability,
 * order index and default flag. None of the subclass credential fields are carried over.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{  
    public class PaymentProviderDisplay
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentProviderState State { get; set; }
        public string Type { get; set; }
        public string Details { get; set; }

        public Availability Availability { get; set; } = new Availability();

        public int OrderIndex { get; set; }
        public bool Default { get; set; }

        public PaymentProviderDisplay()
        {
        }
    
        /// <summary>
        /// Type becomes the enum member name through ToString. Availability is the provider's own
        /// object, so changes through either one show in both.
        /// </summary>
        public PaymentProviderDisplay(PaymentProviderBase paymentProviderBase)
        {
            State = paymentProviderBase.State;
            Availability = paymentProviderBase.Availability;
            Type = paymentProviderBase.Type.ToString();
            Details = paymentProviderBase.Details;
            OrderIndex = paymentProviderBase.OrderIndex;
            Default = paymentProviderBase.Default;
        }

        /// <summary>
        /// Lists every provider, whatever its State, in OrderIndex order.
        /// </summary>
        public static List<PaymentProviderDisplay> GetPaymentProvidersDisplay(PaymentProviders paymentProviders)
        {
            return paymentProviders.GetProviders().Select(x => new PaymentProviderDisplay(x)).ToList();
        }
    }
}

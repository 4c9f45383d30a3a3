/*
 * Holds one settings object per payment provider and keeps their display order and default flag
 * consistent. The list methods go through a static reflection cache of the public instance
 * properties typed as providers, so a new provider property is picked up without further changes.
 * GetProviders returns the stored instances sorted by OrderIndex. InitializeIndex, OnMoveIndex and
 * SetAsDefault change those instances in place. UpdatePaymentProvider overwrites the stored
 * instance of a matching type with another object's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class PaymentProviders
    {
        /// <summary>
        /// Built once per process from public instance properties whose type derives from
        /// PaymentProviderBase; static members and other properties are excluded.
        /// </summary>
        private static IList<PropertyInfo> providersProperties = typeof(PaymentProviders).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(x => x.PropertyType.IsSubclassOf(typeof(PaymentProviderBase))).ToList();

        
        /// <summary>
        /// Numbers providers 0..n-1 only when every OrderIndex is 0; any non-zero index leaves them
        /// all unchanged. With all keys equal, LINQ's stable OrderBy keeps the order in which the
        /// properties were read.
        /// </summary>
        public void InitializeIndex()
        {
            var list = this.GetProviders();

            if (list.All(x => x.OrderIndex == 0))
            {
                for (var index = 0; index < list.Count; index++)
                {
                    list[index].OrderIndex = index;
                }
            }
        }

        /// <summary>
        /// Requires OrderIndex values to be 0..n-1 and to match list positions, which
        /// InitializeIndex and this method's renumbering set up. paymentProvider must be the
        /// instance held here, because Remove matches by reference. Example: with A0, B1, C2,
        /// moving C Left removes C, inserts it at 2-1=1 to give A, C, B, and renumbers them to A0,
        /// C1, B2.
        /// </summary>
        public void OnMoveIndex(PaymentProviderBase paymentProvider, PaymentProviderMoveOptions move)
        {
            var list = this.GetProviders().OrderBy(x => x.OrderIndex).ToList();
            switch (move)
            {
                case PaymentProviderMoveOptions.Left:
                    if (paymentProvider.OrderIndex == 0)
                    {
                        return;
                    }

                    list.Remove(paymentProvider);
                    list.Insert(paymentProvider.OrderIndex - 1, paymentProvider);

                    break;
                case PaymentProviderMoveOptions.Right:
                    // Already at n-1, so nothing changes. Otherwise, moving A0 Right in A, B, C
                    // inserts A at 1 and gives B, A, C.
                    if (paymentProvider.OrderIndex == list.Count - 1)
                    {
                        return;
                    }

                    list.Remove(paymentProvider);
                    list.Insert(paymentProvider.OrderIndex + 1, paymentProvider);

                    break;
                case PaymentProviderMoveOptions.Begin:
                    if (paymentProvider.OrderIndex == 0)
                    {
                        return;
                    }

                    list.Remove(paymentProvider);
                    list.Insert(0, paymentProvider);
                    break;
                case PaymentProviderMoveOptions.End:
                    if (paymentProvider.OrderIndex == list.Count - 1)
                    {
                        return;
                    }

                    list.Remove(paymentProvider);
                    list.Add(paymentProvider);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(move), move, null);
            }

            // Renumber each provider by its new position so the indexes stay contiguous.
            for (var index = 0; index < list.Count; index++)
            {
                list[index].OrderIndex = index;
            }

            // Copies each index onto the stored provider with the same Type. Every subclass sets a
            // distinct Type, so First finds exactly one match.
            var allProviders = this.GetProviders();
            for (int i = 0; i < allProviders.Count; i++)
            {
                allProviders[i].OrderIndex = list.First(x => x.Type == allProviders[i].Type).OrderIndex;
            }
        }

        /// <summary>
        /// Clears Default on every held provider, then sets it on the argument; passing an instance
        /// not held here leaves none of the held ones marked.
        /// </summary>
        public void SetAsDefault(PaymentProviderBase paymentProvider)
        {
            var allProviders = this.GetProviders();
            for (int i = 0; i < allProviders.Count; i++)
            {
                allProviders[i].Default = false;
            }

            paymentProvider.Default = true;
        }

        public PaymentProviderPayPal PayPal { get; set; } = new PaymentProviderPayPal();

        public PaymentProviderPaytrail Paytrail { get; set; } = new PaymentProviderPaytrail();

        public PaymentProviderMollie Mollie { get; set; } = new PaymentProviderMollie();

        public PaymentProviderPrzelewy24 Przelewy24 { get; set; } = new PaymentProviderPrzelewy24();

        public PaymentProviderComgate Comgate { get; set; } = new PaymentProviderComgate();

        public PaymentProviderKlarna Klarna { get; set; } = new PaymentProviderKlarna();

        public PaymentProviderMultiSafepay MultiSafepay { get; set; } = new PaymentProviderMultiSafepay();

        public PaymentProviderAdyen Adyen { get; set; } = new PaymentProviderAdyen();

        public PaymentProviderPayU PayU { get; set; } = new PaymentProviderPayU();

        public PaymentProviderPayNow PayNow { get; set; } = new PaymentProviderPayNow();

        public PaymentProviderKlix Klix { get; set; } = new PaymentProviderKlix();

        public PaymentProviderStripe Stripe { get; set; } = new PaymentProviderStripe();

        public PaymentProviderIfThenPay IfThenPay { get; set; } = new PaymentProviderIfThenPay();

        public PaymentProviderVivaWallet VivaWallet { get; set; } = new PaymentProviderVivaWallet();

        public PaymentProviderMyPos MyPos { get; set; } = new PaymentProviderMyPos();

        public PaymentProviderWireTransfer WireTransfer { get; set; } = new PaymentProviderWireTransfer();

        public PaymentProviderSystemPay SystemPay { get; set; } = new PaymentProviderSystemPay();

        /// <summary>
        /// Returns the stored instances themselves, so changes made to the items affect this
        /// object. Each provider property must be non-null, or the OrderIndex sort throws.
        /// </summary>
        public IList<PaymentProviderBase> GetProviders()
        {
            return providersProperties.Select(x => (PaymentProviderBase) x.GetValue(this)).OrderBy(x => x.OrderIndex).ToList();
        }

        /// <summary>
        /// Same as GetProviders, filtered to one State before sorting.
        /// </summary>
        public IList<PaymentProviderBase> GetProviders(PaymentProviderState state)
        {
            return providersProperties.Select(x => (PaymentProviderBase) x.GetValue(this)).Where(x => x.State == state).OrderBy(x => x.OrderIndex).ToList();
        }

        /// <summary>
        /// Matches the exact property type, so passing PaymentProviderBase or an unrelated type
        /// returns null.
        /// </summary>
        public PaymentProviderBase GetProviderOfType(Type type)
        {
            return providersProperties.Where(x => x.PropertyType == type).Select(x => (PaymentProviderBase) x.GetValue(this)).FirstOrDefault();
        }
        
        /// <summary>
        /// Copies every public instance property, including inherited ones such as State,
        /// OrderIndex, Default and Availability, from the argument onto the stored provider of the
        /// same runtime type. Reference values such as Availability end up shared between the two
        /// objects. When no property has that type the target is null, and SetValue then fails.
        /// </summary>
        public void UpdatePaymentProvider(PaymentProviderBase paymentProviderBase)
        {
            var properties = paymentProviderBase.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var targetPaymentProvider = providersProperties.Where(x => x.PropertyType == paymentProviderBase.GetType()).Select(x => (PaymentProviderBase) x.GetValue(this)).FirstOrDefault();
            foreach (var propertyInfo in properties)
            {
                propertyInfo.SetValue(targetPaymentProvider, propertyInfo.GetValue(paymentProviderBase));
            }
        }
    }
}

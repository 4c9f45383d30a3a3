/*
 * Order-level rules for a shop: a minimum order value, an optional service fee with its price,
 * name and an above-value exemption flag, an order value limit, invoice permission, a counter Guid
 * and a default coupon code, plus a field-by-field Equals.
 */
using System;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class OrderRules : IEquatable<OrderRules>
    {
        public decimal? MinimalOrderValue { get; set; }
        public bool EnableServicePayment { get; set; } = false;
        public decimal? ServicePaymentPrice { get; set; }
        public string ServicePaymentName { get; set; }
        public bool IgnoreServicePaymentAboveOrderValue { get; set; } = false;
        public decimal? OrderValueLimit { get; set; }
        public bool AllowInvoice { get; set; } = true;

        public Guid OrderCounter { get; set; }
        public string DefaultCouponCode { get; set; }

        public bool Equals(OrderRules other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Nullable decimals are equal when both are null or both hold the same value. Strings
            // compare by content, so null and an empty string differ.
            return MinimalOrderValue == other.MinimalOrderValue && EnableServicePayment == other.EnableServicePayment && ServicePaymentPrice == other.ServicePaymentPrice && IgnoreServicePaymentAboveOrderValue == other.IgnoreServicePaymentAboveOrderValue && OrderValueLimit == other.OrderValueLimit && DefaultCouponCode == other.DefaultCouponCode && OrderCounter == other.OrderCounter;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact runtime type check, so an instance of a derived type never equals a plain
            // OrderRules.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((OrderRules)obj);
        }
    }
}

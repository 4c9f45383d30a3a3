/*
 * Models a subscription record partitioned by account number, holding plan, dealer, date,
 * billing-file and price data. Derived properties turn these fields into results: days left,
 * billing files left, whether the subscription can be used or can place orders, and the current
 * plan value for both the Pt and dealer price sets. The two current-value properties share
 * calculateCurrentValue, which caps value by both the unused billing-file share and the unused
 * time share. The used-files properties price any overage on non-prepaid plans.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtSubscriptionBase : CosmosDocument
    {
        public override string PartitionKey => AccountNumber;

        public virtual string Type { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PtSubscriptionProduct Product { get; set; }

        public Guid AccountUid { get; set; }
        public string AccountNumber { get; set; }
        public string AccountCompanyName { get; set; }

        public Guid? PlanId { get; set; }
        public string PlanName { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        [DefaultValue(PtPlanMode.Prepaid)]
        public PtPlanMode PlanMode { get; set; }

        public Guid DealerUid { get; set; }
        public string DealerCode { get; set; }
        public string DealerAccountNumber { get; set; }
        public string DealerAccountCompanyName { get; set; }

        public Guid? RenewalPlanId { get; set; }
        public DateTimeOffset? LastRenewalPlanChangeDisplayInfoDate { get; set; }
        public DateTimeOffset? LastSubscriptionPlanChangeDisplayInfoDate { get; set; }

        public DateTimeOffset? LastRenewalDate { get; set; }
        public string LastRenewalUserName { get; set; }
        /// <summary>
        /// Get-only with no setter, so it is null in this class and is not filled from JSON;
        /// derived types override it with a computed number.
        /// </summary>
        public virtual string SubscriptionNumber { get; }
        public int CoreNumber { get; set; }
        public DateTimeOffset GenerateDate { get; set; }
        public DateTimeOffset StartDate { get; set; }
        public DateTimeOffset ExpirationDate { get; set; }
        [JsonIgnore]
        public int DaysLeft => (int)(ExpirationDate - DateTimeOffset.Now).TotalDays;
        public int DurationMonths { get; set; }

        /// <summary>
        /// Stored as an enum name but backed by DurationMonths. The setter writes the enum's
        /// numeric value, and the getter casts DurationMonths back, so a month count with no
        /// matching member comes back as an unnamed enum value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DurationMonthsUpToEnum DurationMonthsUpTo
        {
            get
            {
                try
                {
                    return (DurationMonthsUpToEnum)this.DurationMonths;
                }
                catch (Exception)
                {
                    return DurationMonthsUpToEnum.upToOneMonth;
                }
            }
            set
            {
                this.DurationMonths = (int)value;
            }
        }


        public int BillingFilesLimit { get; set; }
        public int BillingFilesUtilization { get; set; }
        /// <summary>
        /// Goes negative once utilization passes the limit: limit 100 and utilization 103 give -3,
        /// which the used-files properties bill as overage.
        /// </summary>
        public int BillingFilesLeft => this.BillingFilesLimit - this.BillingFilesUtilization;

        [JsonConverter(typeof(StringEnumConverter))]
        public PtSubscriptionState State { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PtSubscriptionKind Kind { get; set; }

        /// <summary>
        /// IgnoreAndPopulate omits a null text when writing and leaves it null when the field is
        /// missing on read.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string CustomWatermarkText { get; set; }


        public bool PaymentOverdueLock { get; set; }

        /// <summary>
        /// Usable only when Active and not locked for an overdue payment; placing orders
        /// additionally excludes Demo subscriptions.
        /// </summary>
        public bool CanBeUse => State == PtSubscriptionState.Active && !PaymentOverdueLock;
        public bool CanPlaceOrder => CanBeUse && Kind != PtSubscriptionKind.Demo;

        
        public UnitMoney PtTotalPrice { get; set; }
        public UnitMoney DealerTotalPrice { get; set; }
        public UnitMoney PtBfPrice { get; set; }
        public UnitMoney DealerBfPrice { get; set; }
        /// <summary>
        /// Outside the Active state a Postpaid plan is worth its full PtTotalPrice and any other
        /// plan is worth UnitMoney.ZeroEuro(); while Active the value comes from
        /// calculateCurrentValue. DealerCurrentValue applies the same rules to DealerTotalPrice.
        /// </summary>
        public UnitMoney PtCurrentValue
        {
            get
            {
                if (this.State != PtSubscriptionState.Active)
                {
                    if (PlanMode == PtPlanMode.Postpaid)
                        return PtTotalPrice;
                    return UnitMoney.ZeroEuro();
                }

                return calculateCurrentValue(PtTotalPrice);
            }
        }

        public UnitMoney DealerCurrentValue
        {
            get
            {
                if (this.State != PtSubscriptionState.Active)
                {
                    if (PlanMode == PtPlanMode.Postpaid)
                        return DealerTotalPrice;
                    return UnitMoney.ZeroEuro();
                }
                return calculateCurrentValue(DealerTotalPrice);
            }
        }

        /// <summary>
        /// Overage charge in the dealer price set, independent of State. It is
        /// UnitMoney.Zero(DealerTotalPrice) for Prepaid plans or while files remain. Otherwise it
        /// is DealerBfPrice times the excess count, passed through Round(2): with BillingFilesLeft
        /// -3 and a per-file price of 1.50 the result is 4.50. PtUsedFilesCurrentValue mirrors this
        /// with the Pt prices.
        /// </summary>
        public UnitMoney DealerUsedFilesCurrentValue
        {
            get
            {
                if (PlanMode == PtPlanMode.Prepaid)
                    return UnitMoney.Zero(DealerTotalPrice);

                if (this.BillingFilesLeft >= 0)
                    return UnitMoney.Zero(DealerTotalPrice);

                return (this.DealerBfPrice * Math.Abs(this.BillingFilesLeft)).Round(2);
            }
        }

        public UnitMoney PtUsedFilesCurrentValue
        {
            get
            {
                if (PlanMode == PtPlanMode.Prepaid)
                    return UnitMoney.Zero(PtTotalPrice);

                if (this.BillingFilesLeft >= 0)
                    return UnitMoney.Zero(PtTotalPrice);

                return (this.PtBfPrice * Math.Abs(this.BillingFilesLeft)).Round(2);
            }
        }

        /// <summary>
        /// Takes the smaller of two caps, each floored at zero. The file cap applies only to
        /// Prepaid plans with a nonzero limit and is the share of files left times the base price.
        /// The time cap applies when DurationMonths is nonzero and uses the share of the
        /// StartDate-to-ExpirationDate span still ahead of now; Postpaid takes the elapsed share
        /// and other modes take the remaining share. Example, Prepaid, base 120, limit 100, 25
        /// used, 90 of 360 days left: files 90, time 30, result 30. Any exception returns zero in
        /// the base currency.
        /// </summary>
        private UnitMoney calculateCurrentValue(UnitMoney basePrice)
        {
            try
            {
                var bfCalc = PlanMode != PtPlanMode.Prepaid || BillingFilesLimit == 0 ? decimal.MaxValue : ((decimal)BillingFilesLeft / (decimal)BillingFilesLimit) * basePrice.Value;
                bfCalc = Math.Max(bfCalc, decimal.Zero);
                
                // A zero-length StartDate-to-ExpirationDate span makes the double division
                // infinite or NaN, so the decimal cast throws and the catch returns zero.
                var dmCalc = DurationMonths == 0 ? decimal.MaxValue : PlanMode == PtPlanMode.Postpaid ? (basePrice.Value  - (decimal)(((ExpirationDate - DateTimeOffset.Now).TotalDays) / (ExpirationDate - StartDate).TotalDays) * basePrice.Value) : 
                                                                                                    (decimal)(((ExpirationDate - DateTimeOffset.Now).TotalDays) / (ExpirationDate - StartDate).TotalDays) * basePrice.Value;
                dmCalc = Math.Max(dmCalc, decimal.Zero);

                // When neither cap applies (a non-Prepaid plan with DurationMonths 0), both stay
                // decimal.MaxValue and that amount is returned.
                return new UnitMoney(basePrice.CurrencySymbol, basePrice.CurrencyCode, Math.Min(bfCalc, dmCalc));
            }
            catch(Exception)
            {
                return new UnitMoney(basePrice.CurrencySymbol, basePrice.CurrencyCode, 0);
            }
        }
        
        public List<string> PromotionHistory { get; set; } = new List<string>();
    }
}

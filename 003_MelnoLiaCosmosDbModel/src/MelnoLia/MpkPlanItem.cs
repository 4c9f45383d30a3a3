/*
 * Defines the plan documents and the enums and price containers they use, serialized with
 * Newtonsoft.Json and with enum properties written as names. PlanBase holds the fields shared by
 * all plans and identifies a plan by its Uid. MpkPlanItem adds duration, billing-file, location,
 * terminal and edition data. A plan can be stored in one of two price formats, chosen by Version.
 * In version 1, BasePrice and Location are built on each read from the obsolete flat price
 * properties. Calling Update copies those values into the stored fields and sets Version to 2,
 * after which the stored fields are returned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using static MelnoLia.CosmosDb.Model.MelnoLia.Enums;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class Enums
    {
        /// <summary>
        /// Blue to Purple take the implicit values 0 to 4. HighlightedRed is fixed at 102, so new
        /// members added after Purple continue at 5 without colliding with it.
        /// </summary>
        public enum ThemeColors
        {
            Blue,
            Cyan,
            Red,
            Yellow,
            Purple,

            HighlightedRed = 102
        }

        /// <summary>
        /// Each member's numeric value equals the month count in its name, so sixMonthOrMore casts
        /// to 6.
        /// </summary>
        public enum ExpiredMonthOrMoreEnum
        {
            oneMonthOrMore = 1,
            twoMonthOrMore = 2,
            threeMonthOrMore = 3,
            sixMonthOrMore = 6,
            twelveMonthOrMore = 12,
            twentyFourMonthOrMore = 24
        }
        public enum VatTypes
        {
            VAT,
            EUDynamicVAT_OSS,
            NoVAT
        }
        public enum PlanState
        {
            Active,
            NewForCustomer,
            NewForCustomerByPT,
            NewForDealer
        }

        public enum PromoTypes
        {
            None,
            New,
            Comeback,
            NewAndComeback,
            All,
        }

        // Subscription
        public enum SubscriptionNotificationTypes
        {
            ExpiredDueFileLimit,
            ExpiredDueDateLimit,
            LockedDueSettlement,
            AutoRenewDueFileLimit,
            AutoRenewDueDateLimit,
            BuyOrManualRenew,
            Transfer, 
            Exchange, 
            Buy, 
            ManualRenew
        }
    }

    public class Prices
    {
        /// <summary>
        /// Builds a new Prices by passing each of the source's four prices to UnitMoney.Zero;
        /// source must not be null, because its properties are read directly.
        /// </summary>
        public static Prices Zero(Prices source)
        {
            return new Prices()
            {
                PtDealerPrice = UnitMoney.Zero(source.PtDealerPrice),
                PtRegularPrice = UnitMoney.Zero(source.PtRegularPrice),
                DeRegularPriceNet = UnitMoney.Zero(source.DeRegularPriceNet),
                DeRegularPriceGross = UnitMoney.Zero(source.DeRegularPriceGross)
            };
        }

        /// <summary>
        /// Each new Prices gets its own four UnitMoney.ZeroEuro() values from these initializers.
        /// </summary>
        public UnitMoney PtDealerPrice { get; set; } = UnitMoney.ZeroEuro();
        public UnitMoney PtRegularPrice { get; set; } = UnitMoney.ZeroEuro();
        public UnitMoney DeRegularPriceNet { get; set; } = UnitMoney.ZeroEuro();
        public UnitMoney DeRegularPriceGross { get; set; } = UnitMoney.ZeroEuro();
    }

    public class Element
    {
        public bool IsAvailable { get; set; }
        public bool IsChangeable { get; set; }
        public int BaseQuantity { get; set; }
        public int BonusBillingFiles { get; set; }

        public Prices Price { get; set; } = new Prices();
    }


    public class MpkPlanItem : PlanBase
    {
        #region properties

        public int DurationMonths { get; set; }

        /// <summary>
        /// Has no storage of its own: the getter casts DurationMonths to the enum and the setter
        /// writes the enum's number back, so both properties always hold the same number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DurationMonthsUpToEnum DurationMonthsUpTo
        {
            get
            {
                try
                {
                    return (DurationMonthsUpToEnum)DurationMonths;
                }
                catch (Exception)
                {
                    return DurationMonthsUpToEnum.upToOneMonth;
                }
            }
            set
            {
                DurationMonths = (int)value;
            }
        }
        public int BillingFiles { get; set; }
        #region Location
        [Obsolete]
        public int MultiLocationBonusBillingFiles { get; set; }

        /// <summary>
        /// This is the location used once Version is no longer 1; by default it has one base unit
        /// and is available and changeable.
        /// </summary>
        private Element location = new Element() { BaseQuantity = 1,  IsAvailable=true, IsChangeable= true };

        public Element Location
        {
            get
            {
                // For version 1 a new Element is built on every read from the obsolete price
                // properties and MultiLocationBonusBillingFiles, so changes made to the returned
                // object are not kept.
                if (Version == 1)
                {
                    return new Element()
                    {
                        Price = new Prices()
                        {
                            PtDealerPrice = PtDealerPrice * decimal.One,
                            PtRegularPrice = PtRegularPrice * decimal.One,
                            DeRegularPriceGross = DeRegularPriceGross * decimal.One,
                            DeRegularPriceNet = DeRegularPriceNet * decimal.One,
                        },
                        BonusBillingFiles = MultiLocationBonusBillingFiles,
                        BaseQuantity = 1,
                        IsAvailable = true,
                        IsChangeable = true
                    };
                }
                return location;
            }
            // The setter always writes the field, but while Version is 1 the getter ignores it.
            set
            {
                location = value;
            }
        }
        #endregion
        #region billing files
        public Prices PricePerBillingFile { get; set; } = new Prices();
        #endregion
        #region Terminal
        public Element Terminal { get; set; } = new Element();
        #endregion

        #region Edition
        public MpkEdition Edition { get; set; }
        #endregion
        public string PlanAvailabilityForShops { get; set; }

        #endregion

        /// <summary>
        /// Fills the location field from the version 1 values before base.Update changes Version to
        /// 2. From then on, Location returns this field instead of building an Element, so it must
        /// already hold the migrated data. Items that are not version 1 are left unchanged.
        /// </summary>
        public override void Update()
        {
            if (Version == 1)
            {
                location.Price.PtRegularPrice = PtRegularPrice * decimal.One;
                location.Price.PtDealerPrice = PtDealerPrice * decimal.One;
                location.Price.DeRegularPriceGross = DeRegularPriceGross * decimal.One;
                location.Price.DeRegularPriceNet = DeRegularPriceNet * decimal.One;
                location.BonusBillingFiles = MultiLocationBonusBillingFiles;
                location.BaseQuantity = 1;
                location.IsAvailable = true;
                location.IsChangeable = true;
                base.Update();
            }
        }
    }

    /// <summary>
    /// Equality and hashing depend only on Uid. Changing Uid while the object is a key in a hash
    /// set or dictionary will make it impossible to find there.
    /// </summary>
    public class PlanBase : IEquatable<PlanBase>
    {
        #region properties
        /// <summary>
        /// Version 1 uses the obsolete price properties, which are kept for backward compatibility
        /// </summary>
        public int Version { get; set; } = 2;
        /// <summary>
        /// Every new instance gets a fresh Guid; deserialization overwrites it with the stored one.
        /// </summary>
        public Guid Uid { get; set; } = Guid.NewGuid();
        public string PtName { get; set; }
        public string PtPromoText { get; set; }

        /// <summary>
        /// DefaultValue only affects Newtonsoft's default-value handling and does not assign the
        /// property, so a new instance starts with default(PtPlanMode).
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [System.ComponentModel.DefaultValue(PtPlanMode.Prepaid)]
        public PtPlanMode Mode { get; set; }

        #region BasePrice
        #region Obsolete
        [Obsolete]
        public UnitMoney PtDealerPrice { get; set; } = UnitMoney.ZeroEuro();
        [Obsolete]
        public UnitMoney PtRegularPrice { get; set; } = UnitMoney.ZeroEuro();
        [Obsolete]
        public UnitMoney DeRegularPriceNet { get; set; } = UnitMoney.ZeroEuro();
        [Obsolete]
        public UnitMoney DeRegularPriceGross { get; set; } = UnitMoney.ZeroEuro();
        /// <summary>
        /// The initializer and the DefaultValue agree, so a new plan allows a promo after twelve or
        /// more expired months.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [System.ComponentModel.DefaultValue(ExpiredMonthOrMoreEnum.twelveMonthOrMore)]
        public ExpiredMonthOrMoreEnum PromoSubscriptionExpiredLimit { get; set; } = ExpiredMonthOrMoreEnum.twelveMonthOrMore;
        public Prices PromoBasePrice { get; set; } = new Prices();

        public Prices PromoLocationPrice { get; set; } = new Prices();

        public Prices PromoTerminalPrice { get; set; } = new Prices();

        /// <summary>
        /// The initializer sets HighlightedRed (102), matching the DefaultValue.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [System.ComponentModel.DefaultValue(ThemeColors.HighlightedRed)]
        public ThemeColors PromoThemeColor { get; set; } = ThemeColors.HighlightedRed;
        #endregion
        private Prices basePrice = new Prices();
        public Prices BasePrice
        {
            get
            {
                // Same version 1 rule as Location: a new Prices is built from the obsolete
                // properties on each read, and the basePrice field is used only from version 2 on.
                if (Version == 1)
                {
                    return new Prices()
                    {
                        PtDealerPrice = PtDealerPrice * decimal.One,
                        PtRegularPrice = PtRegularPrice * decimal.One,
                        DeRegularPriceNet = DeRegularPriceNet * decimal.One,
                        DeRegularPriceGross = DeRegularPriceGross * decimal.One,
                    };
                }
                return basePrice;
            }
            set
            {
                basePrice = value;
            }
        }
        #endregion

        [JsonConverter(typeof(StringEnumConverter))]
        public VatTypes VatType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [System.ComponentModel.DefaultValue(ThemeColors.Blue)]
        public ThemeColors ThemeColor { get; set; }

        public decimal? VatRate { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [System.ComponentModel.DefaultValue(PlanState.Active)]
        public PlanState PlanState { get; set; } //Active=0, NewForCustomer=1, NewForCustomerByPT=2, NewForDealer = 3

        [JsonConverter(typeof(StringEnumConverter))]
        [System.ComponentModel.DefaultValue(PromoTypes.None)]
        public PromoTypes PromoType { get; set; }

        public DateTimeOffset? PromoStartDate { get; set; }
        public DateTimeOffset? PromoEndDate { get; set; }

        public string PromoDescription { get; set; }
        public string PromoName { get; set; }
        public string PromoId { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool SoftDeleted { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool MarkToRemove { get; set; }

        public DateTimeOffset? ActivateDate { get; set; }
        public string DeName { get; set; }
        public string DePromoText { get; set; }
        public List<string> CountriesIsoCodes { get; set; } = new List<string>();

        #endregion

        #region Methods

        /// <summary>
        /// Unlike Equals(object), there is no type check here, so a PlanBase and an MpkPlanItem
        /// with the same Uid compare equal through this overload.
        /// </summary>
        public bool Equals(PlanBase other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
                return true;

            return Uid.Equals(other.Uid);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a base instance and a derived instance are
            // never equal through this overload.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PlanBase)obj);
        }

        /// <summary>
        /// Consistent with both Equals overloads, because each one ends in a Uid comparison.
        /// </summary>
        public override int GetHashCode()
        {
            return Uid.GetHashCode();
        }
        #endregion

        #region Updates

        /// <summary>
        /// Returns true for Version 1 or any lower value, and false for current items.
        /// </summary>
        public bool NeedUpdate()
        {
            return Version < 2;
        }

        public virtual void Update()
        {
            // Fills the existing basePrice instance in place rather than replacing it. The
            // obsolete properties keep their values.
            if (Version == 1)
            {
                //move old prices to the new base prices
                basePrice.PtRegularPrice = PtRegularPrice;
                basePrice.PtDealerPrice = PtDealerPrice;
                basePrice.DeRegularPriceGross = DeRegularPriceGross;
                basePrice.DeRegularPriceNet = DeRegularPriceNet;
                // Set last, so the BasePrice getter switches to the field only after the field has
                // been filled.
                Version = 2;
            }

        }
        #endregion
    }

}

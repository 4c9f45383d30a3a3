/*
 * Holds one payment attempt as a Cosmos document: who pays, how much, for which shop order or
 * dealer billing, and which payment provider handles it. Either Initialize, for a shop order, or
 * InitializeDealerPayment, for a billing, fills the ticket and sets TicketType, which is also the
 * partition key. A SetPaymentProvider overload stores a JSON round-tripped copy of the matching
 * provider payload and records the provider type. Computed members give the net and VAT amounts, a
 * display name and short texts for logs, and are kept out of the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using System;
using System.ComponentModel;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{ 
    /// <summary>
    /// WARNING: this object in cosmos space /product/pt-payment
    /// </summary>
    public class PtPaymentTicket : CosmosDocument
    {


        /// <summary>
        /// The partition key is the enum name of TicketType, e.g. "MpkOrder", "PtBilling" or
        /// "NotRecognized", so all tickets of one kind share a partition, and a ticket read back
        /// must be addressed with the same TicketType it was stored under.
        /// </summary>
        override public string PartitionKey => TicketType.ToString();

        //Payment Providers
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderPayPal PayPal { get; set; }
        /// <summary>
        /// Each provider property holds the payload for its own provider only; SetPaymentProvider
        /// fills the one matching the chosen type and leaves the others untouched.
        /// DefaultValueHandling.Include with DefaultValue(null) makes Newtonsoft write these
        /// properties even when they are null, so every property name is always present in the
        /// stored document.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderPaytrail Paytrail { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderMollie Mollie { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderPrzelewy24 Przelewy24 { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderComgate Comgate { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderKlarna Klarna { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderMultiSafepay MultiSafepay { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderPayU PayU { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderPayNow PayNow { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderKlix Klix { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderStripe Stripe { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderIfThenPay IfThenPay { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderIfThenPayResult IfThenPayResult { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderVivaWallet VivaWallet { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderAdyen Adyen { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderMyPos MyPos { get; set; }
        
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public PaymentProviderSystemPay SystemPay { get; set; }

        /// <summary>
        /// Id Transakcji w zewnętrznym systemie po udanej płatności - otrzymane z providera
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string ProviderTransactionId { get; set; }

        //MKP
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public Guid? MpkOrderUId { get; set; }
        /// <summary>
        /// The shop number and order number are kept apart; MpkFullOrderNumber and
        /// GetShortDestinationInfo join them as shop-order.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string MpkOrderNumber { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string MpkShopNumber { get; set; }
        /// <summary>
        /// Plain concatenation turns a null part into an empty string, so shop "S1" with order
        /// "1001" gives "S1-1001", while a null order number gives "S1-". JsonIgnore keeps it out
        /// of the stored document.
        /// </summary>
        [JsonIgnore]
        public string MpkFullOrderNumber => MpkShopNumber + "-" + MpkOrderNumber;

        //PT Billing
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string PtBillingObjectNumber { get; set; }
        /// <summary>
        /// The object number, name and billing number are filled by InitializeDealerPayment from
        /// the billing and are combined in the short destination text and the simple log.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string PtBillingObjectName { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public Guid? PtBillingUid { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string PtBillingNumber { get; set; }
        /// <summary>
        /// Nullable, and set only for PtBilling tickets; GetSimpleLog gives a readable text only
        /// for DealerPayment, and any other value, including null, falls through to the "not
        /// recognized" text.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        [JsonConverter(typeof(StringEnumConverter))]
        public PtBillingTicketTypes? PtBillingTicketType { get; set; }
        /// <summary>
        /// The seller account comes from the billing's own account, while the buyer account below
        /// comes from the paying PtAccount passed to InitializeDealerPayment.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public Guid? PtSellerAccountUid { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public Guid? PtBuyerAccountUid { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public Guid? PtSubscriptionUId { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public Guid? PtDealerUId { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string PtDealerShortName { get; set; }

        /// <summary>
        /// Wybrany provider integracyjny
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentProviderType PaymentProviderType { get; set; }
        /// <summary>
        /// Status płatności
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentStatus PaymentStatus { get; set; }
        /// <summary>
        /// Data zarejestrowania do systemu
        /// </summary>
        public DateTimeOffset DateCreate { get; set; }
        /// <summary>
        /// Data ostatniej edycji
        /// </summary>
        public DateTimeOffset DateEdit { get; set; }

        /// <summary>
        /// Wartość z Vat
        /// </summary>
        public UnitMoney Value { get; set; }
        /// <summary>
        /// Derived from the gross Value and VatRate on every read and never stored.
        /// </summary>
        [JsonIgnore]
        public decimal ValueWithoutVat
        {
            get
            {
                // Without a VAT rate the gross amount is returned as it is, unrounded, and
                // ValueVat then reports 0.
                if (!VatRate.HasValue)
                {
                    return Value.Value;
                }

                // VatRate is a percentage, so 23 becomes the divisor 1.23.
                var d = 1 + (VatRate.Value / 100);
                var value = Value.Value / d;
                // Math.Round on a decimal rounds a midpoint to the even digit. Example: gross
                // 100.00 at 23 gives 100 / 1.23 = 81.3008..., returned as 81.30.
                return Math.Round(value, 2);
            }
        }
        /// <summary>
        /// The VAT share is the gross minus the rounded net, so net plus VAT always adds back up to
        /// the gross rounded to two places.
        /// </summary>
        [JsonIgnore]
        public decimal ValueVat
        {
            get
            {
                if (!VatRate.HasValue)
                {
                    return 0;
                }

                // Continuing the example: 100.00 - 81.30 = 18.70; gross 123.00 at 23 gives a net
                // of 100.00 and VAT of 23.00.
                return Math.Round(Value.Value - ValueWithoutVat, 2);
            }
        }

        /// <summary>
        /// Initialize takes this from the customer and replaces it with the sales channel's country
        /// when it is blank; InitializeDealerPayment takes it from the buyer's company with no such
        /// fallback.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Wartość procentowa VAT w 23%
        /// </summary>
        public decimal? VatRate { get; set; }

        /// <summary>
        /// Kod języka, EN/PL/DE/ES/RU...
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Standardowa nazwa sprzedawanego produktu
        /// Na postawie tej nazwy w panelu MPK można będzie po PayPal Checknout znaleść ofertę i przekierować coś więcej klienta (upsell/crosssell/downsell)
        /// MPK: Np.: PT.PLN.A.15 (nazwa paczki licencyjnej)
        /// </summary>
        public string OrderItemName { get; set; }

        /// <summary>
        /// Url do strony, która pojawi się po płatności
        /// MPK: "...{store.Domain}/Checkout/Return?provider=_pid_&paymentId=tsp_id&orderId=order_id";
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string UrlReturn { get; set; }

        /// <summary>
        /// Url do strony, która pojawi się po przerwaniu płatności
        /// MPK: "...{store.Domain}/Checkout/Return?provider=_pid_&orderId=order_id";
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string UrlBack { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string UrlPay { get; set; }

        /// <summary>
        /// Url do strony, która wyświetli straus płatności
        /// MPK: "...{store.Domain}/Checkout/PaymentStatus/_payment_"
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string UrlStatus { get; set; }


        /// <summary>
        /// Url do strony, która wyświetli wybór providera oraz pozwoli spróbować zapłacić ponownie
        /// MPK: "...{store.Domain}/Checkout/PaymentStatus/_payment_?retry=1" !NOTE! Es wymagana potwierdzenie logowania !!!
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string UrlRetry { get; set; }

        /// <summary>
        /// Url do strony, która pozwoli dokonać zamówienia zarejestrowanemu klientowi i ponowić zakupy
        /// MPK: "...{store.Domain}/Checkout?orderUId=order_id". !NOTE! Es wymagana potwierdzenie logowania !!!
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DefaultValue(null)]
        public string UrlReCheckout { get; set; }

        /// <summary>
        /// Imię kupującego
        /// </summary>
        public string CustomerFirstName { get; set; }
        /// <summary>
        /// Nazwisko kupującego
        /// </summary>
        public string CustomerLastName { get; set; }
        /// <summary>
        /// Email kupującego
        /// </summary>
        public string CustomerEmail { get; set; }
        /// <summary>
        /// Telefon komórkowy kupującego
        /// </summary>
        public string CustomerPhone { get; set; }
        /// <summary>
        /// Adres siedziby kupującego (lub jego zamieszkania)
        /// </summary>
        public string CustomerAddress { get; set; }
        /// <summary>
        /// Kod pocztowy kupującego
        /// </summary>
        public string CustomerPostCode { get; set; }
        /// <summary>
        /// Miasto kupującego
        /// </summary>
        public string CustomerCity { get; set; }
        /// <summary>
        /// Nazwa kraj kupującego
        /// </summary>
        public string CustomerCountry { get; set; }
        /// <summary>
        /// Kod ISO kraju kupującego (stara się wylicznic automatycznie z nazwy kraju, niestety często jest on niepoprawnie tłumaczony)
        /// </summary>
        public string CustomerCountryIsoCode { get; set; }


        /// <summary>
        /// Nazwa firmy
        /// </summary>
        public string CustomerCompanyName { get; set; }
        /// <summary>
        /// Unikalny numer VAT (libo NIP w Polsce)
        /// </summary>
        public string CustomerVatId { get; set; }
        /// <summary>
        /// Built on each read and not stored; used where a single name for the payer is needed.
        /// </summary>
        [JsonIgnore]
        public string CustomerFullName
        {
            get
            {
                // With both names null the concatenation is a single space, which the whitespace
                // check below catches; with only a first name the result keeps a trailing space.
                var result = CustomerFirstName + " " + CustomerLastName;
                if (string.IsNullOrWhiteSpace(result))
                {
                    // Falls back to the email, which can itself be null when no customer data was
                    // set.
                    return CustomerEmail;
                }
                return result;
            }
        }

        /// <summary>
        /// Nazwa firmy sprzedawacy / uzupełni się automatycznie po poprawnej płatności
        /// </summary>
        public string SellerCompanyName { get; set; }

        /// <summary>
        /// Rodzaj płatności
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentTicketTypes TicketType { get; set; } = PaymentTicketTypes.NotRecognized;

        /// <summary>
        /// A new ticket starts with TicketType NotRecognized from the property initializer, so its
        /// partition key is "NotRecognized" until one of the initialize methods runs.
        /// </summary>
        public PtPaymentTicket()
        {

        }

        /// <summary>
        /// Gives a one-line label of what is being paid: "shop-order" for a shop order (the same
        /// text as MpkFullOrderNumber), or "objectNumber-billingNumber (objectName)" for a billing.
        /// </summary>
        public string GetShortDestinationInfo()
        {
            switch (TicketType)
            {
                case PaymentTicketTypes.MpkOrder:
                    return $"{MpkShopNumber}-{MpkOrderNumber}";
                case PaymentTicketTypes.PtBilling:
                    return $"{PtBillingObjectNumber}-{PtBillingNumber} ({PtBillingObjectName})";
                case PaymentTicketTypes.NotRecognized:
                default:
                    return "Not recognized";
            }
        }

        /// <summary>
        /// Gives a multi-line text for logs, with lines split by CR LF; Value is placed in the text
        /// through its own string form.
        /// </summary>
        public string GetSimpleLog()
        {
            switch (TicketType)
            {
                case PaymentTicketTypes.MpkOrder:
                    return $"MpkOrder {MpkShopNumber}-{MpkOrderNumber} " +
                        $"\r\nValue:{Value}";
                case PaymentTicketTypes.PtBilling:
                    // Only the DealerPayment subtype has a layout; every other billing subtype
                    // returns the fixed text below.
                    switch (PtBillingTicketType)
                    {
                        case PtBillingTicketTypes.DealerPayment:
                            return $"{PtBillingTicketType} " +
                                $"\r\n{PtBillingObjectNumber}({PtBillingObjectName}) " +
                                $"\r\n{PtBillingNumber}({Value})";
                    }
                    return "PtBilling not recognized !";
                case PaymentTicketTypes.NotRecognized:
                default:
                    return "Ticket not recognized !";
            }
        }

        /// <summary>
        /// Takes a provider object whose runtime type must match its Type value, because
        /// DeserializeJson casts it to the class chosen by that value and an instance of another
        /// class throws InvalidCastException. The provider type is recorded only after the copy
        /// succeeds, so a throwing call leaves the previous type in place. A null argument fails
        /// when Type is read.
        /// </summary>
        public void SetPaymentProvider(PaymentProviderBase paymentProviderBase)
        {
            switch (paymentProviderBase.Type)
            {
                case PaymentProviderType.PayPal:
                    // The copy goes through JSON, so later changes to the argument do not reach
                    // the ticket's copy.
                    PayPal = DeserializeJson<PaymentProviderPayPal>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.PayPal;
                    break;
                case PaymentProviderType.Paytrail:
                    Paytrail = DeserializeJson<PaymentProviderPaytrail>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Paytrail;
                    break;
                case PaymentProviderType.Mollie:
                    Mollie = DeserializeJson<PaymentProviderMollie>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Mollie;
                    break;
                case PaymentProviderType.Przelewy24:
                    Przelewy24 = DeserializeJson<PaymentProviderPrzelewy24>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Przelewy24;
                    break;
                case PaymentProviderType.Comgate:
                    Comgate = DeserializeJson<PaymentProviderComgate>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Comgate;
                    break;
                case PaymentProviderType.Klarna:
                    Klarna = DeserializeJson<PaymentProviderKlarna>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Klarna;
                    break;
                case PaymentProviderType.MultiSafepay:
                    MultiSafepay = DeserializeJson<PaymentProviderMultiSafepay>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.MultiSafepay;
                    break;
                case PaymentProviderType.PayU:
                    PayU = DeserializeJson<PaymentProviderPayU>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.PayU;
                    break;
                case PaymentProviderType.PayNow:
                    PayNow = DeserializeJson<PaymentProviderPayNow>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.PayNow;
                    break;
                case PaymentProviderType.Klix:
                    Klix = DeserializeJson<PaymentProviderKlix>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Klix;
                    break;
                case PaymentProviderType.Stripe:
                    Stripe = DeserializeJson<PaymentProviderStripe>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Stripe;
                    break;
                case PaymentProviderType.IfThenPay:
                    IfThenPay = DeserializeJson<PaymentProviderIfThenPay>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.IfThenPay;
                    break;
                case PaymentProviderType.VivaWallet:
                    VivaWallet = DeserializeJson<PaymentProviderVivaWallet>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.VivaWallet;
                    break;
                case PaymentProviderType.Adyen:
                    Adyen = DeserializeJson<PaymentProviderAdyen>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.Adyen;
                    break;
                case PaymentProviderType.MyPos:
                    MyPos = DeserializeJson<PaymentProviderMyPos>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.MyPos;
                    break;
                case PaymentProviderType.SystemPay:
                    SystemPay = DeserializeJson<PaymentProviderSystemPay>(paymentProviderBase);
                    PaymentProviderType = PaymentProviderType.SystemPay;
                    break;
                // DotPay has no property on this ticket, so it is rejected together with any value
                // outside the enum.
                case PaymentProviderType.DotPay:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Parses the provider name case-insensitively, so "stripe" and "Stripe" both give Stripe.
        /// A name that is not in the enum throws ArgumentException and a null name throws
        /// ArgumentNullException. A numeric string such as "99" parses to an undefined value and is
        /// then rejected by the switch in the other overload.
        /// </summary>
        public void SetPaymentProvider(PaymentProviders PaymentProviders, string providerType)
        {
            var t = (PaymentProviderType)Enum.Parse(typeof(PaymentProviderType), providerType, true);
            SetPaymentProvider(PaymentProviders, t);
        }

        /// <summary>
        /// Copies the chosen provider's payload out of a PaymentProviders set. The type is assigned
        /// before the switch, so it already holds the new value when the DotPay or default branch
        /// throws. When the set has no payload for that provider, the round trip of null gives null
        /// and the matching property is cleared.
        /// </summary>
        public void SetPaymentProvider(PaymentProviders PaymentProviders, PaymentProviderType providerType)
        {
            PaymentProviderType = providerType;
            switch (providerType)
            {
                case PaymentProviderType.PayPal:
                    PayPal = DeserializeJson<PaymentProviderPayPal>(PaymentProviders.PayPal);
                    break;
                case PaymentProviderType.Paytrail:
                    Paytrail = DeserializeJson<PaymentProviderPaytrail>(PaymentProviders.Paytrail);
                    break;
                case PaymentProviderType.Mollie:
                    Mollie = DeserializeJson<PaymentProviderMollie>(PaymentProviders.Mollie);
                    break;
                case PaymentProviderType.Przelewy24:
                    Przelewy24 = DeserializeJson<PaymentProviderPrzelewy24>(PaymentProviders.Przelewy24);
                    break;
                case PaymentProviderType.Comgate:
                    Comgate = DeserializeJson<PaymentProviderComgate>(PaymentProviders.Comgate);
                    break;
                case PaymentProviderType.Klarna:
                    Klarna = DeserializeJson<PaymentProviderKlarna>(PaymentProviders.Klarna);
                    break;
                case PaymentProviderType.MultiSafepay:
                    MultiSafepay = DeserializeJson<PaymentProviderMultiSafepay>(PaymentProviders.MultiSafepay);
                    break;
                case PaymentProviderType.PayU:
                    PayU = DeserializeJson<PaymentProviderPayU>(PaymentProviders.PayU);
                    break;
                case PaymentProviderType.PayNow:
                    PayNow = DeserializeJson<PaymentProviderPayNow>(PaymentProviders.PayNow);
                    break;
                case PaymentProviderType.Klix:
                    Klix = DeserializeJson<PaymentProviderKlix>(PaymentProviders.Klix);
                    break;
                case PaymentProviderType.Stripe:
                    Stripe = DeserializeJson<PaymentProviderStripe>(PaymentProviders.Stripe);
                    break;
                case PaymentProviderType.IfThenPay:
                    IfThenPay = DeserializeJson<PaymentProviderIfThenPay>(PaymentProviders.IfThenPay);
                    break;
                case PaymentProviderType.VivaWallet:
                    VivaWallet = DeserializeJson<PaymentProviderVivaWallet>(PaymentProviders.VivaWallet);
                    break;
                case PaymentProviderType.Adyen:
                    Adyen = DeserializeJson<PaymentProviderAdyen>(PaymentProviders.Adyen);
                    break;
                case PaymentProviderType.MyPos:
                    MyPos = DeserializeJson<PaymentProviderMyPos>(PaymentProviders.MyPos);
                    break;
                case PaymentProviderType.SystemPay:
                    SystemPay = DeserializeJson<PaymentProviderSystemPay>(PaymentProviders.SystemPay);
                    break;
                case PaymentProviderType.DotPay:
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Fills the ticket from a shop order as a new, unpaid MpkOrder ticket, with the provider
        /// type taken from the order itself. The provider payload is not copied here and needs a
        /// SetPaymentProvider call. The order must carry a provider type, a customer and a sales
        /// channel.
        /// </summary>
        public void Initialize(MpkOrder order, LngCountryService refLngCountryService)
        {
            if (!order.PaymentProviderType.HasValue)
            {
                // nameof gives just "PaymentProviderType" as the parameter name of the exception.
                throw new ArgumentNullException(nameof(order.PaymentProviderType));
            }
            PaymentProviderType = order.PaymentProviderType.Value;
            TicketType = PaymentTicketTypes.MpkOrder;
            // A new UnitMoney is built from the order's currency and total, so the ticket does not
            // share a money object with the order.
            Value = new UnitMoney(order.CurrencySymbol, order.CurrencyCode, order.TotalValue);
            VatRate = order.VatRate;
            MpkOrderUId = order.Uid;
            MpkOrderNumber = order.OrderNumber;
            MpkShopNumber = order.ShopNumber;
            DateCreate = DateTimeOffset.Now;
            PaymentStatus = PaymentStatus.NotPaid;

            // Read before InitializeCustomer runs, from the same customer ISO code that
            // InitializeCustomer copies into CustomerCountryIsoCode.
            CountryCode = order.Customer.CountryIsoCode;
            InitializeCustomer(order.Customer, refLngCountryService);
            SellerCompanyName = order.SalesChannel.CompanyName;
            Language = order.Language;

            // Has to come after InitializeCustomer, which would otherwise overwrite
            // CustomerCountryIsoCode. If either code is blank, both are replaced by the sales
            // channel's country, so the two codes always end up equal.
            if (string.IsNullOrWhiteSpace(CountryCode) || string.IsNullOrWhiteSpace(CustomerCountryIsoCode))
            {
                CountryCode = order.SalesChannel.CountryIsoCode;
                CustomerCountryIsoCode = order.SalesChannel.CountryIsoCode;
            }

            // InitializeCustomer already filled the country name from the customer's code; this
            // covers a blank result, for instance when that code was empty and only the sales
            // channel's country is known.
            if (string.IsNullOrWhiteSpace(CustomerCountry))
            {
                CustomerCountry = refLngCountryService.GetDisplayText(order.SalesChannel.CountryIsoCode);
            }
        }

        /// <summary>
        /// Fills the ticket as an unpaid dealer payment for a billing, with the billing as
        /// destination, the payment's amount still to pay and VAT rate, the given account as buyer
        /// and the dealer as seller. Unlike Initialize it does not set the provider type or apply a
        /// country fallback, so the provider has to be set afterwards with SetPaymentProvider.
        /// </summary>
        public void InitializeDealerPayment(PtBilling billing, BillingPayment billingPayment, PtAccount buyerPtAccount, Dealer dealer, PtSubscriptionTypeMpk subscriptionTypeMpk, LngCountryService refLngCountryService)
        {

            // The null-coalescing keeps OrderItemName non-null even when the billing has no
            // number, while PtBillingNumber below may still be null.
            OrderItemName = (billing.Number ?? "");
            TicketType = PaymentTicketTypes.PtBilling;
            PtBillingTicketType = PtBillingTicketTypes.DealerPayment;
            // The amount is copied field by field into a new UnitMoney, so later changes to the
            // billing payment do not alter the ticket.
            Value = new UnitMoney(billingPayment.ToPayValue.CurrencySymbol, billingPayment.ToPayValue.CurrencyCode, billingPayment.ToPayValue.Value);
            VatRate = billingPayment.VatRate;
            PtBillingObjectNumber = billing.SubscriptionObjectNumber;
            PtBillingObjectName = billing.SubscriptionObjectName;
            PtBillingUid = billing.Uid;
            PtBillingNumber = billing.Number;
            PtSellerAccountUid = billing.AccountUid;
            PtSubscriptionUId = billing.SubscriptionUid;
            PtDealerUId = billing.DealerUid;
            PtDealerShortName = dealer.ShortName;
            PtBuyerAccountUid = buyerPtAccount.Uid;
            DateCreate = DateTimeOffset.Now;
            PaymentStatus = PaymentStatus.NotPaid;

            // Taken from the buyer company's ISO code; InitializeCustomer copies the same code
            // into CustomerCountryIsoCode.
            CountryCode = buyerPtAccount.Company.CountryIsoCode;

            InitializeCustomer(buyerPtAccount, refLngCountryService);

            SellerCompanyName = dealer.ShortName;
            Language = subscriptionTypeMpk.ShopLanguageCode;
        }

        /// <summary>
        /// Returns the stored payload for the current PaymentProviderType. The result is null when
        /// that property was never filled, for example after Initialize set the type from the order
        /// but no SetPaymentProvider call followed.
        /// </summary>
        private PaymentProviderBase GetCurrentPaymentProvider()
        {
            // Every type that SetPaymentProvider accepts has a case here; DotPay and unknown
            // values throw.
            switch (PaymentProviderType)
            {
                case PaymentProviderType.PayPal:
                    return PayPal;
                case PaymentProviderType.Paytrail:
                    return Paytrail;
                case PaymentProviderType.Mollie:
                    return Mollie;
                case PaymentProviderType.Przelewy24:
                    return Przelewy24;
                case PaymentProviderType.Comgate:
                    return Comgate;
                case PaymentProviderType.Klarna:
                    return Klarna;
                case PaymentProviderType.MultiSafepay:
                    return MultiSafepay;
                case PaymentProviderType.PayU:
                    return PayU;
                case PaymentProviderType.PayNow:
                    return PayNow;
                case PaymentProviderType.Klix:
                    return Klix;
                case PaymentProviderType.Stripe:
                    return Stripe;
                case PaymentProviderType.IfThenPay:
                    return IfThenPay;
                case PaymentProviderType.VivaWallet:
                    return VivaWallet;
                case PaymentProviderType.Adyen:
                    return Adyen;
                case PaymentProviderType.MyPos:
                    return MyPos;
                case PaymentProviderType.SystemPay:
                    return SystemPay;
                case PaymentProviderType.DotPay:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Copies the order's customer data field by field and turns the ISO country code into a
        /// display name through the country service; Initialize may still replace the country
        /// fields afterwards.
        /// </summary>
        private void InitializeCustomer(CustomerData customer, LngCountryService refLngCountryService)
        {
            CustomerFirstName = customer.FirstName;
            CustomerLastName = customer.LastName;
            CustomerEmail = customer.Email;
            CustomerPhone = customer.Phone;
            CustomerAddress = customer.Address;
            CustomerPostCode = customer.PostCode;
            CustomerCity = customer.City;
            CustomerCountry = refLngCountryService.GetDisplayText(customer.CountryIsoCode);
            CustomerCountryIsoCode = customer.CountryIsoCode;
            CustomerCompanyName = customer.CompanyName;
            CustomerVatId = customer.VatId;
        }
        /// <summary>
        /// Takes the person's name from the account owner but all contact, address and tax data
        /// from the account's company.
        /// </summary>
        private void InitializeCustomer(PtAccount ptAccount, LngCountryService refLngCountryService)
        {
            var company = ptAccount.Company;

            CustomerFirstName = ptAccount.Owner.FirstName;
            CustomerLastName = ptAccount.Owner.LastName;
            CustomerEmail = company.Email;
            CustomerPhone = company.Phone;
            CustomerAddress = company.Address;
            CustomerPostCode = company.PostCode;
            CustomerCity = company.City;
            CustomerCountry = refLngCountryService.GetDisplayText(company.CountryIsoCode);
            CustomerCountryIsoCode = company.CountryIsoCode;
            CustomerCompanyName = company.CompanyName;
            CustomerVatId = company.VatID;

            // When the owner has no name, the company name stands in as the first name, so
            // CustomerFullName shows the company (with a trailing space) rather than the email.
            // Names made only of whitespace do not count as empty here, and CustomerFullName then
            // falls back to the email.
            if (string.IsNullOrEmpty(CustomerFirstName) && string.IsNullOrEmpty(CustomerLastName))
            {
                CustomerFirstName = company.CompanyName;
            }
        }

        /// <summary>
        /// Makes a detached copy by serializing the argument as T and reading it back with default
        /// Newtonsoft settings. Only what the JSON form carries survives, so members hidden from
        /// JSON are lost. A null argument comes back as null, and an argument whose runtime type is
        /// not T throws InvalidCastException at the cast.
        /// </summary>
        private static T DeserializeJson<T>(PaymentProviderBase paymentProviderBase) where T : PaymentProviderBase
        {
            var json = JsonConvert.SerializeObject((T)paymentProviderBase);
            var obj = JsonConvert.DeserializeObject<T>(json);
            return obj;
        }


    }
}

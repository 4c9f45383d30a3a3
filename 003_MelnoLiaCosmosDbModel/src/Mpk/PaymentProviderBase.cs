/*
 * Data shapes for payment provider settings. An abstract base carries state, details, graphic
 * URLs, availability, list position and the default flag. Each subclass adds its own credential
 * fields, mostly as a live value with a Test-prefixed counterpart. Each subclass constructor
 * stamps its PaymentProviderType into Type, and since that setter is internal, code outside this
 * assembly cannot retag an object. State and Type are written to JSON as enum member names rather
 * than numbers. PaymentProviders holds one instance of each subclass and uses Type and OrderIndex
 * to arrange them.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    /// <summary>
    /// The protected constructor allows only subclasses to be created, and every subclass shown
    /// sets Type in its own constructor.
    /// </summary>
    public abstract class PaymentProviderBase
    {
        /// <summary>
        /// Stored as the member name, so renaming a PaymentProviderState member changes how
        /// existing JSON maps back.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentProviderState State { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentProviderType Type { get; internal set; }
        public string Details { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore with a declared default of null leaves this property out of
        /// the JSON while it is null and writes it only once it is set; the next URL works the same
        /// way.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string PayChannelsGraphicSubscriptionUrl { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string PayChannelsGraphicShopUrl { get; set; }

        /// <summary>
        /// Starts as a new Availability so it is non-null on fresh objects; PaymentProviderDisplay
        /// and UpdatePaymentProvider assign this same reference rather than a copy.
        /// </summary>
        public Availability Availability { get; set; } = new Availability();

        /// <summary>
        /// Position in the shop's provider list; PaymentProviders sorts by it and renumbers it to
        /// 0..n-1 on every move.
        /// </summary>
        public int OrderIndex { get; set; }
        /// <summary>
        /// PaymentProviders.SetAsDefault clears this flag on all held providers before setting it
        /// on one.
        /// </summary>
        public bool Default { get; set; }


        protected PaymentProviderBase()
        {
        }
    }

    /// <summary>
    /// The subclasses below share one pattern: the constructor fixes Type, then live fields are
    /// followed by Test-prefixed ones.
    /// </summary>
    public class PaymentProviderPayPal : PaymentProviderBase
    {
        public PaymentProviderPayPal()
        {
            Type = PaymentProviderType.PayPal;
        }

        public string Account { get; set; }
        public string TestAccount { get; set; }
    }

    public class PaymentProviderPaytrail : PaymentProviderBase
    {
        public PaymentProviderPaytrail()
        {
            Type = PaymentProviderType.Paytrail;
        }

        public string Id { get; set; }
        public string Hash { get; set; }

        public string TestId { get; set; }
        public string TestHash { get; set; }
    }

    public class PaymentProviderMollie : PaymentProviderBase
    {
        public PaymentProviderMollie()
        {
            Type = PaymentProviderType.Mollie;
        }

        public string ApiKey { get; set; }
        public string TestApiKey { get; set; }
    }


    public class PaymentProviderComgate : PaymentProviderBase
    {
        public PaymentProviderComgate()
        {
            Type = PaymentProviderType.Comgate;
        }

        public string Id { get; set; }
        public string TestId { get; set; }
    }

    public class PaymentProviderPrzelewy24 : PaymentProviderBase
    {
        public PaymentProviderPrzelewy24()
        {
            Type = PaymentProviderType.Przelewy24;
        }

        public string Id { get; set; }
        public string ApiKey { get; set; }
        public string Crc { get; set; }

        public string TestId { get; set; }
        public string TestApiKey { get; set; }
        public string TestCrc { get; set; }
    }

    public class PaymentProviderKlarna : PaymentProviderBase
    {
        public PaymentProviderKlarna()
        {
            Type = PaymentProviderType.Klarna;
        }

        public string Username { get; set; }
        public string Password { get; set; }

        public string TestUsername { get; set; }
        public string TestPassword { get; set; }
    }

    public class PaymentProviderMultiSafepay : PaymentProviderBase
    {
        public PaymentProviderMultiSafepay()
        {
            Type = PaymentProviderType.MultiSafepay;
        }

        public string ApiKey { get; set; }
        public string TestApiKey { get; set; }
    }

    public class PaymentProviderAdyen : PaymentProviderBase
    {
        public PaymentProviderAdyen()
        {
            Type = PaymentProviderType.Adyen;
        }

        public string ApiKey { get; set; }
        public string MerchantName { get; set; }
        public string WebhookHmacKey { get; set; }

        public string TestApiKey { get; set; }
        public string TestMerchantName { get; set; }
        public string TestWebhookHmacKey { get; set; }
    }

    public class PaymentProviderPayU : PaymentProviderBase
    {
        public PaymentProviderPayU()
        {
            Type = PaymentProviderType.PayU;
        }

        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public string TestClientId { get; set; }
        public string TestClientSecret { get; set; }
    }

    public class PaymentProviderPayNow : PaymentProviderBase
    {
        public PaymentProviderPayNow()
        {
            Type = PaymentProviderType.PayNow;
        }

        public string ApiKey { get; set; }
        public string SignatureKey { get; set; }

        public string TestApiKey { get; set; }
        public string TestSignatureKey { get; set; }

        /// <summary>
        /// Static, so one value is shared by every PayNow instance in the process instead of being
        /// stored per shop.
        /// </summary>
        [JsonIgnore]
        public static string PayChannelsGraphicShopUrlStatic { get; set; }

        /// <summary>
        /// Returns this instance's own subscription graphic URL when it is non-null and non-empty,
        /// otherwise the static fallback. Whitespace is not treated as empty here.
        /// </summary>
        public string GetPayChannelsGraphicSubscriptionUrl()
        {
            if (!string.IsNullOrEmpty(PayChannelsGraphicSubscriptionUrl))
            {
                return PayChannelsGraphicSubscriptionUrl;
            }
            else
            {
                return PayChannelsGraphicSubscriptionUrlStatic;
            }
        }

        /// <summary>
        /// Process-wide fallback read by GetPayChannelsGraphicSubscriptionUrl; assigning it changes
        /// the result for every PayNow instance that has no URL of its own.
        /// </summary>
        [JsonIgnore]
        public static string PayChannelsGraphicSubscriptionUrlStatic { get; set; } = "https://resources.example/internalresources/paymentproviders_paychannel_subscription/paynow.png";
    }

    public class PaymentProviderKlix : PaymentProviderBase
    {
        public PaymentProviderKlix()
        {
            Type = PaymentProviderType.Klix;
        }

        public string BrandId { get; set; }
        public string SecretKey { get; set; }

        public string TestBrandId { get; set; }
        public string TestSecretKey { get; set; }
    }

    public class PaymentProviderStripe : PaymentProviderBase
    {
        public PaymentProviderStripe()
        {
            Type = PaymentProviderType.Stripe;
        }

        public string SecretKey { get; set; }
        public string WeebhookKey { get; set; }

        public string TestSecretKey { get; set; }
        public string TestWebookKey { get; set; }
    }

    public class PaymentProviderIfThenPay : PaymentProviderBase
    {
        public PaymentProviderIfThenPay()
        {
            Type = PaymentProviderType.IfThenPay;
        }

        public string GetawayKey { get; set; }
        public string TestGetawayKey { get; set; }
        public string Accounts { get; set; }
        public string TestAccounts { get; set; }
    }

    /// <summary>
    /// A plain holder for three strings; it does not derive from PaymentProviderBase, so
    /// PaymentProviders never lists it.
    /// </summary>
    public class PaymentProviderIfThenPayResult
    {
        public string PinCode { get; set; }
        public string RedirectUrl { get; set; }
        public string PinpayUrl { get; set; }
    }

    public class PaymentProviderVivaWallet : PaymentProviderBase
    {
        public PaymentProviderVivaWallet()
        {
            Type = PaymentProviderType.VivaWallet;
        }

        public string MerchantId { get; set; }
        public string ApiKey { get; set; }

        public string TestMerchantId { get; set; }
        public string TestApiKey { get; set; }
        
        /// <summary>
        /// A second credential set beside MerchantId and ApiKey, again with Test counterparts.
        /// </summary>
        public string SmartCheckoutClientId { get; set; }
        public string SmartCheckoutClientSecret { get; set; }
        
        public string TestSmartCheckoutClientId { get; set; }
        public string TestSmartCheckoutClientSecret { get; set; }
    }
    
    public class PaymentProviderMyPos : PaymentProviderBase
    {
        public PaymentProviderMyPos()
        {
            Type = PaymentProviderType.MyPos;
        }

        public string ClientId { get; set; }
       
        public string TestClientId { get; set; }

        public string ClientSecret { get; set; }
       
        public string TestClientSecret { get; set; }

        public string Sid { get; set; }
        
        public string TestSid { get; set; }
        public string WalletNumber { get; set; }
        
        public string TestWalletNumber { get; set; }

        public string KeyIndex { get; set; }
       
        public string TestKeyIndex { get; set; }

        public string PrivateRsaKey { get; set; }
        
        public string TestPrivateRsaKey { get; set; }
        
    }
   
    /// <summary>
    /// Holds bank and company details instead of credentials, with no Test-prefixed counterparts.
    /// </summary>
    public class PaymentProviderWireTransfer : PaymentProviderBase
    {
        public PaymentProviderWireTransfer()
        {
            Type = PaymentProviderType.WireTransfer;
        }

        public string BankAccount { get; set; }
        public string BankName { get; set; }
        public string CompanyData { get; set; }
        public string InternationalCode { get; set; }
    }

    public class PaymentProviderSystemPay : PaymentProviderBase
    {
        public PaymentProviderSystemPay()
        {
            Type = PaymentProviderType.SystemPay;
        }

        public string Key { get; set; }
        public string TestKey { get; set; }

        public string SiteId { get; set; }
        public string TestSiteId { get; set; }
       
    }
}

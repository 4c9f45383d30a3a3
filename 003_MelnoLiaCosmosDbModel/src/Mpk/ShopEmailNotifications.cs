/*
 * Works out, for one order of a shop, how shop-side order emails are sent: recipients, whether the
 * notification is on, its version, receipt template, subject and which body sections appear. Every
 * static method does the same two-step lookup. When the shop has channels and the channel matching
 * the order's SalesChannel.SalesChannelId has UseCustomNotificationToShop set, that channel's
 * NotificationShop settings for the requested NotificationType are tried first; otherwise the
 * shop's own NotificationShop settings are used. The methods differ in which conditions let the
 * channel answer stand, so a disabled or blank channel setting sometimes falls through to the shop
 * and sometimes does not. The static methods keep no state of their own, and the three instance
 * properties hold per-type default settings.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    /// <summary>
    /// Holds per-notification-type shop email settings as instance properties, plus the static
    /// resolvers that choose between channel-level and shop-level settings for an order.
    /// </summary>
    public class ShopEmailNotifications
    {
        /// <summary>
        /// Selects which of the three settings objects (OrderCheckout, OrderPaymentSuccess,
        /// OrderDownloaded) each resolver reads. Any other value cast into this enum reaches a
        /// default branch that throws ArgumentOutOfRangeException.
        /// </summary>
        public enum NotificationType
        {
            OrderCheckout,
            OrderPaymentSuccess,
            OrderDownloaded
        }

        /// <summary>
        /// Returns the addresses for a shop notification, tried in three tiers: the matching custom
        /// channel's recipients, then the shop's recipients, then the single shop.Company.Email. A
        /// tier is used only if its settings exist, are Enabled and hold at least one entry that
        /// String.IsNullOrWhiteSpace rejects. For example, Recipients of { " ", "" } fails that Any
        /// test, so the method moves to the next tier instead of returning an empty array.
        /// </summary>
        public static String[] GetToEmailAddress(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            // Channels is read without a null check, so the shop passed in must have a Channels
            // collection. With zero channels the channel tier is skipped and order.SalesChannel is
            // never read.
            if (shop.Channels.Count > 0)
            {
                // Only the first channel whose Uid equals the order's SalesChannelId is
                // considered. With no match salesChannel is null and the shop-level settings
                // decide.
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                // A channel that exists but has UseCustomNotificationToShop false is treated the
                // same as no matching channel.
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // The checks are chained with && so each later member access runs only
                            // after the earlier one proved non-null. A disabled or empty channel
                            // entry fails here and drops to the shop tier.
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null && salesChannel.NotificationShop.OrderCheckout.Enabled && salesChannel.NotificationShop.OrderCheckout.Recipients != null && salesChannel.NotificationShop.OrderCheckout.Recipients.Length > 0)
                            {
                                if (salesChannel.NotificationShop.OrderCheckout.Recipients.Any(r => !String.IsNullOrWhiteSpace(r)))
                                {
                                    // The result is a new array built by filtering Recipients
                                    // through the IsNullOrEmptyOrWhiteSpace extension, not the
                                    // stored Recipients array itself.
                                    return salesChannel.NotificationShop.OrderCheckout.Recipients.Where(x => !x.IsNullOrEmptyOrWhiteSpace()).ToArray();
                                }
                            }

                            // Breaking out of the switch instead of returning is what lets an
                            // unusable channel setting fall through to the shop-level switch
                            // below.
                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null && salesChannel.NotificationShop.OrderPaymentSuccess.Enabled && salesChannel.NotificationShop.OrderPaymentSuccess.Recipients != null && salesChannel.NotificationShop.OrderPaymentSuccess.Recipients.Length > 0)
                            {
                                if (salesChannel.NotificationShop.OrderPaymentSuccess.Recipients.Any(r => !String.IsNullOrWhiteSpace(r)))
                                {
                                    return salesChannel.NotificationShop.OrderPaymentSuccess.Recipients.Where(x => !x.IsNullOrEmptyOrWhiteSpace()).ToArray();
                                }
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null && salesChannel.NotificationShop.OrderDownloaded.Enabled && salesChannel.NotificationShop.OrderDownloaded.Recipients != null && salesChannel.NotificationShop.OrderDownloaded.Recipients.Length > 0)
                            {
                                if (salesChannel.NotificationShop.OrderDownloaded.Recipients.Any(r => !String.IsNullOrWhiteSpace(r)))
                                {
                                    return salesChannel.NotificationShop.OrderDownloaded.Recipients.Where(x => !x.IsNullOrEmptyOrWhiteSpace()).ToArray();
                                }
                            }

                            break;
                        default:
                            // Reachable only with a NotificationType value outside the three
                            // declared members, such as (NotificationType)3.
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Shop tier, reached when no usable channel setting was found. It applies the same
            // Enabled, non-null and non-blank rules to shop.NotificationShop.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled && shop.NotificationShop.OrderCheckout.Recipients != null && shop.NotificationShop.OrderCheckout.Recipients.Length > 0)
                    {
                        if (shop.NotificationShop.OrderCheckout.Recipients.Any(r => !String.IsNullOrWhiteSpace(r)))
                        {
                            return shop.NotificationShop.OrderCheckout.Recipients.Where(x => !x.IsNullOrEmptyOrWhiteSpace()).ToArray();
                        }
                    }

                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled && shop.NotificationShop.OrderPaymentSuccess.Recipients != null && shop.NotificationShop.OrderPaymentSuccess.Recipients.Length > 0)
                    {
                        if (shop.NotificationShop.OrderPaymentSuccess.Recipients.Any(r => !String.IsNullOrWhiteSpace(r)))
                        {
                            return shop.NotificationShop.OrderPaymentSuccess.Recipients.Where(x => !x.IsNullOrEmptyOrWhiteSpace()).ToArray();
                        }
                    }

                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled && shop.NotificationShop.OrderDownloaded.Recipients != null && shop.NotificationShop.OrderDownloaded.Recipients.Length > 0)
                    {
                        if (shop.NotificationShop.OrderDownloaded.Recipients.Any(r => !String.IsNullOrWhiteSpace(r)))
                        {
                            return shop.NotificationShop.OrderDownloaded.Recipients.Where(x => !x.IsNullOrEmptyOrWhiteSpace()).ToArray();
                        }
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Last resort when neither tier yields recipients: a one-element array holding the
            // company email as stored, with no blank check on it.
            return new string[] { shop.Company.Email };
        }

        /// <summary>
        /// Decides whether a shop notification of the given type should be sent. Unlike
        /// GetToEmailAddress, a custom channel that has settings for the type answers outright with
        /// its Enabled flag, so a channel-level false returns false without consulting the shop.
        /// OrderDownloaded also needs mpkEdition to be MpkEdition.Pro at either tier; for example,
        /// a channel with OrderDownloaded.Enabled true on any other edition yields false.
        /// </summary>
        public static Boolean NotificationIsEnabled(MpkShop shop, MpkOrder order, NotificationType notificationType, MpkEdition mpkEdition)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // Only the settings object has to exist here, not Enabled. That is why
                            // a disabled channel setting is a final answer rather than a
                            // fall-through.
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null)
                            {
                                return salesChannel.NotificationShop.OrderCheckout.Enabled;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null)
                            {
                                return salesChannel.NotificationShop.OrderPaymentSuccess.Enabled;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null)
                            {
                                // The edition test applies only to OrderDownloaded; checkout and
                                // payment-success notifications ignore mpkEdition.
                                return salesChannel.NotificationShop.OrderDownloaded.Enabled && mpkEdition == MpkEdition.Pro;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Shop tier. Each condition already requires Enabled, so a taken branch returns true
            // (for OrderDownloaded, true only on Pro), and a disabled shop setting ends at the
            // final return false.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationShop.OrderCheckout.Enabled;
                    }

                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationShop.OrderPaymentSuccess.Enabled;
                    }

                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled)
                    {
                        return shop.NotificationShop.OrderDownloaded.Enabled && mpkEdition == MpkEdition.Pro;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Reached when no tier has enabled settings for the type, including when
            // shop.NotificationShop is null.
            return false;
        }

        /// <summary>
        /// Returns the NotificationVersion configured for the type, or null when nothing applies.
        /// The channel tier returns the version whenever the settings object exists, even if it is
        /// disabled. The shop tier returns it only when Enabled is true, so a disabled shop setting
        /// gives null rather than its stored version.
        /// </summary>
        public static NotificationsVersion? NotificationVersion(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null)
                            {
                                // Returned as stored even when this channel setting is disabled.
                                return salesChannel.NotificationShop.OrderCheckout.NotificationVersion;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null)
                            {
                                return salesChannel.NotificationShop.OrderPaymentSuccess.NotificationVersion;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null)
                            {
                                return salesChannel.NotificationShop.OrderDownloaded.NotificationVersion;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Shop tier, gated on Enabled, unlike the channel tier above.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationShop.OrderCheckout.NotificationVersion;
                    }

                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationShop.OrderPaymentSuccess.NotificationVersion;
                    }

                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled)
                    {
                        return shop.NotificationShop.OrderDownloaded.NotificationVersion;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Null means neither tier had applicable settings. This method supplies no default
            // version, even though the OrderCheckout property below starts with V3_0.
            return null;
        }

        /// <summary>
        /// Picks the receipt template for checkout notifications only: ReceiptTemplate.Simple when
        /// VersionV2IsSimpleStyle is true, otherwise ReceiptTemplate.Default. As in
        /// NotificationVersion, a custom channel's OrderCheckout settings answer whenever they
        /// exist, while the shop's settings answer only when Enabled. With neither the result is
        /// null.
        /// </summary>
        public static ReceiptTemplate? OrderCheckoutVersionV2Template(MpkShop shop, MpkOrder order)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    // There is no Enabled check at channel level, so a disabled channel checkout
                    // setting still decides the template.
                    if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null)
                    {
                        return salesChannel.NotificationShop.OrderCheckout.VersionV2IsSimpleStyle ? ReceiptTemplate.Simple : ReceiptTemplate.Default;
                    }
                }
            }

            // The shop tier checks Enabled, so a disabled shop checkout setting yields null rather
            // than a template.
            if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
            {
                return shop.NotificationShop.OrderCheckout.VersionV2IsSimpleStyle ? ReceiptTemplate.Simple : ReceiptTemplate.Default;
            }

            return null;
        }

        /// <summary>
        /// Builds the email subject by passing the stored subject, with the shop and order, to
        /// MpkOrderEmailNotification.PrepareSubject. A channel subject is used whenever its
        /// settings exist and the subject is not blank, regardless of Enabled. A blank channel
        /// subject falls through to the shop subject, which also requires the shop setting to be
        /// Enabled. When no tier qualifies, the caller gets null rather than a default subject.
        /// </summary>
        public static String GetSubject(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null && !String.IsNullOrWhiteSpace(salesChannel.NotificationShop.OrderCheckout.Subject))
                            {
                                // The raw Subject is not altered in this method; the returned text
                                // is whatever PrepareSubject produces from it, the shop and the
                                // order.
                                return MpkOrderEmailNotification.PrepareSubject(salesChannel.NotificationShop.OrderCheckout.Subject, shop, order);
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null && !String.IsNullOrWhiteSpace(salesChannel.NotificationShop.OrderPaymentSuccess.Subject))
                            {
                                return MpkOrderEmailNotification.PrepareSubject(salesChannel.NotificationShop.OrderPaymentSuccess.Subject, shop, order);
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null && !String.IsNullOrWhiteSpace(salesChannel.NotificationShop.OrderDownloaded.Subject))
                            {
                                return MpkOrderEmailNotification.PrepareSubject(salesChannel.NotificationShop.OrderDownloaded.Subject, shop, order);
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // The shop tier needs both Enabled and a non-blank Subject; if either is missing, the
            // method reaches the null below.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled && !String.IsNullOrWhiteSpace(shop.NotificationShop.OrderCheckout.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationShop.OrderCheckout.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled && !String.IsNullOrWhiteSpace(shop.NotificationShop.OrderPaymentSuccess.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationShop.OrderPaymentSuccess.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled && !String.IsNullOrWhiteSpace(shop.NotificationShop.OrderDownloaded.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationShop.OrderDownloaded.Subject, shop, order);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Null means no non-blank subject was found in an applicable tier.
            return null;
        }

        /// <summary>
        /// Reports whether the order header section is shown in the email. Both tiers require the
        /// settings object to exist and be Enabled, so a disabled channel setting falls through to
        /// the shop instead of deciding the answer, unlike NotificationIsEnabled. If neither tier
        /// has enabled settings, the section is reported off.
        /// </summary>
        public static Boolean SectionOrderHeaderIsActive(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null && salesChannel.NotificationShop.OrderCheckout.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderCheckout.SectionOrderHeaderIsActive;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null && salesChannel.NotificationShop.OrderPaymentSuccess.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderPaymentSuccess.SectionOrderHeaderIsActive;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null && salesChannel.NotificationShop.OrderDownloaded.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderDownloaded.SectionOrderHeaderIsActive;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // The shop tier mirrors the channel tier. The first enabled settings found supply the
            // flag as stored, and that flag can itself be false.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationShop.OrderCheckout.SectionOrderHeaderIsActive;
                    }
                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationShop.OrderPaymentSuccess.SectionOrderHeaderIsActive;
                    }
                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled)
                    {
                        return shop.NotificationShop.OrderDownloaded.SectionOrderHeaderIsActive;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // False both when the section is switched off and when no enabled settings exist; the
            // return value does not tell these apart.
            return false;
        }

        /// <summary>
        /// Same two-tier, Enabled-gated lookup as SectionOrderHeaderIsActive, returning the buyer
        /// and delivery address flag. For example, a disabled channel OrderPaymentSuccess and an
        /// enabled shop OrderPaymentSuccess with the flag true give true from the shop tier.
        /// </summary>
        public static Boolean SectionBuyerAndDeliveryAddressIsActive(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null && salesChannel.NotificationShop.OrderCheckout.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderCheckout.SectionBuyerAndDeliveryAddressIsActive;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null && salesChannel.NotificationShop.OrderPaymentSuccess.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderPaymentSuccess.SectionBuyerAndDeliveryAddressIsActive;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null && salesChannel.NotificationShop.OrderDownloaded.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderDownloaded.SectionBuyerAndDeliveryAddressIsActive;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Shop tier. It returns false at the end when the shop has no enabled settings for the
            // type.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationShop.OrderCheckout.SectionBuyerAndDeliveryAddressIsActive;
                    }
                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationShop.OrderPaymentSuccess.SectionBuyerAndDeliveryAddressIsActive;
                    }
                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled)
                    {
                        return shop.NotificationShop.OrderDownloaded.SectionBuyerAndDeliveryAddressIsActive;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            return false;
        }

        /// <summary>
        /// Same lookup as the other section methods. It returns the order items flag from the first
        /// Enabled settings of the matching custom channel or, failing that, of the shop.
        /// </summary>
        public static bool SectionOrderItemsIsActive(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null && salesChannel.NotificationShop.OrderCheckout.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderCheckout.SectionOrderItemsIsActive;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null && salesChannel.NotificationShop.OrderPaymentSuccess.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderPaymentSuccess.SectionOrderItemsIsActive;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null && salesChannel.NotificationShop.OrderDownloaded.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderDownloaded.SectionOrderItemsIsActive;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Also reached when the channel settings exist but are disabled, not only when there
            // is no custom channel.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationShop.OrderCheckout.SectionOrderItemsIsActive;
                    }
                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationShop.OrderPaymentSuccess.SectionOrderItemsIsActive;
                    }
                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled)
                    {
                        return shop.NotificationShop.OrderDownloaded.SectionOrderItemsIsActive;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            return false;
        }

        /// <summary>
        /// Returns whether the online payments section is shown, which needs both the section flag
        /// from the first Enabled settings and an order whose PaymentMethod is
        /// PaymentMethod.Online. For example, with the flag true and any other payment method the
        /// result is false. Once an enabled channel setting is found, that result is final and the
        /// shop tier is not tried.
        /// </summary>
        public static bool SectionOnlinePaymentsIsActive(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomNotificationToShop)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderCheckout != null && salesChannel.NotificationShop.OrderCheckout.Enabled)
                            {
                                // The payment method test is combined here, so an enabled channel
                                // setting decides the result even when it comes out false.
                                return salesChannel.NotificationShop.OrderCheckout.SectionOnlinePaymentsIsActive && order.PaymentMethod == PaymentMethod.Online;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderPaymentSuccess != null && salesChannel.NotificationShop.OrderPaymentSuccess.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderPaymentSuccess.SectionOnlinePaymentsIsActive && order.PaymentMethod == PaymentMethod.Online;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            if (salesChannel.NotificationShop != null && salesChannel.NotificationShop.OrderDownloaded != null && salesChannel.NotificationShop.OrderDownloaded.Enabled)
                            {
                                return salesChannel.NotificationShop.OrderDownloaded.SectionOnlinePaymentsIsActive && order.PaymentMethod == PaymentMethod.Online;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // The shop tier applies the same payment method condition to its own flag.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderCheckout != null && shop.NotificationShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationShop.OrderCheckout.SectionOnlinePaymentsIsActive && order.PaymentMethod == PaymentMethod.Online;
                    }
                    break;
                case NotificationType.OrderPaymentSuccess:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderPaymentSuccess != null && shop.NotificationShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationShop.OrderPaymentSuccess.SectionOnlinePaymentsIsActive && order.PaymentMethod == PaymentMethod.Online;
                    }
                    break;
                case NotificationType.OrderDownloaded:
                    if (shop.NotificationShop != null && shop.NotificationShop.OrderDownloaded != null && shop.NotificationShop.OrderDownloaded.Enabled)
                    {
                        return shop.NotificationShop.OrderDownloaded.SectionOnlinePaymentsIsActive && order.PaymentMethod == PaymentMethod.Online;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // False when no tier has Enabled settings for the type, whatever the order's payment
            // method.
            return false;
        }

        /// <summary>
        /// Default checkout settings: enabled, every body section on, and version V3_0. The static
        /// resolvers read properties with these names from shop.NotificationShop and
        /// salesChannel.NotificationShop.
        /// </summary>
        public MpkOrderEmailNotificationShop OrderCheckout { get; set; } = new MpkOrderEmailNotificationShop
            {
                SectionOrderHeaderIsActive = true,
                SectionBuyerAndDeliveryAddressIsActive = true,
                SectionOrderItemsIsActive = true,
                SectionOnlinePaymentsIsActive = true,
                Enabled = true,
                NotificationVersion = NotificationsVersion.V3_0
            };

        /// <summary>
        /// Default payment-success settings: enabled, with only the online payments section on.
        /// NotificationVersion is not set here, so it keeps whatever MpkOrderEmailNotificationShop
        /// gives it.
        /// </summary>
        public MpkOrderEmailNotificationShop OrderPaymentSuccess { get; set; } = new MpkOrderEmailNotificationShop
        {
            SectionOrderHeaderIsActive = false,
            SectionBuyerAndDeliveryAddressIsActive = false,
            SectionOrderItemsIsActive = false,
            SectionOnlinePaymentsIsActive = true,
            Enabled = true
        };

        /// <summary>
        /// Default download settings: every section off. Neither Enabled nor NotificationVersion is
        /// set here, so both keep MpkOrderEmailNotificationShop's values. Even when enabled,
        /// NotificationIsEnabled reports this type on only for the Pro edition.
        /// </summary>
        public MpkOrderEmailNotificationShop OrderDownloaded { get; set; } = new MpkOrderEmailNotificationShop
        {
            SectionOrderHeaderIsActive = false,
            SectionBuyerAndDeliveryAddressIsActive = false,
            SectionOrderItemsIsActive = false,
            SectionOnlinePaymentsIsActive = false
        };
    }
}

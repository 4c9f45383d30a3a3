/*
 * Decides whether a customer SMS for an order event is turned on and builds its text. It looks
 * first at the order's sales channel and then at the shop-wide settings. Both static methods
 * search shop.Channels for the entry whose Uid equals order.SalesChannel.SalesChannelId. When that
 * channel exists and has UseCustomNotificationSmsToCustomer set, its NotificationSmsCustomer block
 * is read first. A channel entry that is null, or whose message is blank, drops through to the
 * shop's own NotificationSmsCustomer block, so the shop settings act as the fallback for every
 * event type.
 */
using System;
using System.Linq;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    /// <summary>
    /// Per-event SMS settings container; every entry starts as a new MpkOrderSmsNotification, so a
    /// freshly created instance has no null entries, though the public setters can still assign
    /// null.
    /// </summary>
    public class MpkOrderSmsNotificationCustomer
    {
        public MpkOrderSmsNotification OrderCheckout { get; set; } = new MpkOrderSmsNotification();
        public MpkOrderSmsNotification OrderPaymentFailed { get; set; } = new MpkOrderSmsNotification();
        public MpkOrderSmsNotification OrderInProgress { get; set; } = new MpkOrderSmsNotification();
        public MpkOrderSmsNotification OrderCompleted { get; set; } = new MpkOrderSmsNotification();
        public MpkOrderSmsNotification OrderCancelled { get; set; } = new MpkOrderSmsNotification();

        /// <summary>
        /// Selects the event in both static methods; OrderInProcess is read from the
        /// OrderInProgress property, the only member whose name differs from its property.
        /// </summary>
        public enum NotificationType
        {
            OrderCheckout,
            OrderPaymentFailed,
            OrderInProcess,
            OrderCompleted,
            OrderCancelled
        }

        /// <summary>
        /// Returns whether an SMS of the given type should go to the customer. shop.Channels must
        /// not be null. When the list has entries, order.SalesChannel must not be null either,
        /// because both are dereferenced without checks. mpkEdition is consulted only on the
        /// channel path.
        /// </summary>
        public static bool NotificationIsEnabled(MpkShop shop, MpkOrder order,
            NotificationType notificationType, MelnoLia.MpkEdition mpkEdition)
        {
            if (shop.Channels.Count > 0)
            {
                // First channel whose Uid matches the order's channel id; null when none does,
                // which sends control straight to the shop-wide switch below.
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (channel != null && channel.UseCustomNotificationSmsToCustomer)
                {
                    // In a custom channel, a present entry decides the answer outright, even when
                    // its Enabled is false, and the shop setting is then not consulted. Only a
                    // null block or a null entry breaks out to the shop-level fallback.
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderCheckout != null)
                            {
                                return channel.NotificationSmsCustomer.OrderCheckout.Enabled;
                            }

                            break;
                        case NotificationType.OrderPaymentFailed:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderPaymentFailed != null)
                            {
                                return channel.NotificationSmsCustomer.OrderPaymentFailed.Enabled; 
                            }

                            break;
                        case NotificationType.OrderInProcess:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderInProgress != null)
                            {
                                // Channel progress, completed and cancelled messages also need the
                                // Pro edition. For example, an entry with Enabled true and a
                                // non-Pro edition returns false, and the shop setting is not
                                // tried.
                                return (channel.NotificationSmsCustomer.OrderInProgress.Enabled &&
                                             mpkEdition == MelnoLia.MpkEdition.Pro);
                            }

                            break;
                        case NotificationType.OrderCompleted:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderCompleted != null)
                            {
                                return (channel.NotificationSmsCustomer.OrderCompleted.Enabled &&
                                             mpkEdition == MelnoLia.MpkEdition.Pro);
                            }

                            break;
                        case NotificationType.OrderCancelled:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderCancelled != null)
                            {
                                return (channel.NotificationSmsCustomer.OrderCancelled.Enabled &&
                                             mpkEdition == MelnoLia.MpkEdition.Pro);
                            }

                            break;
                        default:
                            // Reached only for a value outside the five named members, such as an
                            // integer cast to the enum.
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }
            
            // Shop-wide fallback. It is used when there are no channels, no matching channel, a
            // channel without custom SMS settings, or a channel that lacks this entry. Unlike the
            // channel path, no edition check applies here.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderCheckout != null &&
                        shop.NotificationSmsCustomer.OrderCheckout.Enabled)
                    {
                        return shop.NotificationSmsCustomer.OrderCheckout.Enabled;
                    }

                    break;
                case NotificationType.OrderPaymentFailed:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderPaymentFailed != null &&
                        shop.NotificationSmsCustomer.OrderPaymentFailed.Enabled)
                    {
                        return shop.NotificationSmsCustomer.OrderPaymentFailed.Enabled; 
                    }

                    break;
                case NotificationType.OrderInProcess:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderInProgress != null &&
                        shop.NotificationSmsCustomer.OrderInProgress.Enabled)
                    {
                        return shop.NotificationSmsCustomer.OrderInProgress.Enabled;
                    }

                    break;
                case NotificationType.OrderCompleted:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderCompleted != null &&
                        shop.NotificationSmsCustomer.OrderCompleted.Enabled)
                    {
                        return shop.NotificationSmsCustomer.OrderCompleted.Enabled;
                    }

                    break;
                case NotificationType.OrderCancelled:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderCancelled != null &&
                        shop.NotificationSmsCustomer.OrderCancelled.Enabled)
                    {
                        return shop.NotificationSmsCustomer.OrderCancelled.Enabled;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Reached when the shop block or its entry is null or the entry is disabled.
            return false;
        }
        
        /// <summary>
        /// Builds the SMS text for the type through MpkOrderSmsNotification.PrepareMessage with the
        /// shop and order, or returns null when no usable template is found. The channel lookup and
        /// preconditions are the same as in NotificationIsEnabled. On the channel path neither
        /// Enabled nor the edition is checked, so a non-null result does not by itself mean the SMS
        /// is enabled.
        /// </summary>
        public static string GetMessage(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            if (shop.Channels.Count > 0)
            {
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (channel != null && channel.UseCustomNotificationSmsToCustomer)
                {
                    // A channel entry is used only when its Message is not null, empty or
                    // whitespace; otherwise control falls to the shop template. For example, a
                    // channel OrderCompleted Message of "  " plus an enabled shop OrderCompleted
                    // with text yields the shop text.
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderCheckout != null &&
                                !string.IsNullOrWhiteSpace(channel.NotificationSmsCustomer.OrderCheckout.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(
                                    channel.NotificationSmsCustomer.OrderCheckout.Message, shop,
                                    order);
                            }

                            break;
                        case NotificationType.OrderPaymentFailed:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderPaymentFailed != null &&
                                !string.IsNullOrWhiteSpace(channel.NotificationSmsCustomer.OrderPaymentFailed.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(
                                    channel.NotificationSmsCustomer.OrderPaymentFailed.Message, shop,
                                    order);
                            }

                            break;
                        case NotificationType.OrderInProcess:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderInProgress != null &&
                                !string.IsNullOrWhiteSpace(channel.NotificationSmsCustomer.OrderInProgress.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(
                                    channel.NotificationSmsCustomer.OrderInProgress.Message, shop,
                                    order);
                            }

                            break;
                        case NotificationType.OrderCompleted:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderCompleted != null &&
                                !string.IsNullOrWhiteSpace(channel.NotificationSmsCustomer.OrderCompleted.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(
                                    channel.NotificationSmsCustomer.OrderCompleted.Message, shop, order);
                            }

                            break;
                        case NotificationType.OrderCancelled:
                            if (channel.NotificationSmsCustomer != null && channel.NotificationSmsCustomer != null &&
                                channel.NotificationSmsCustomer.OrderCancelled != null &&
                                !string.IsNullOrWhiteSpace(channel.NotificationSmsCustomer.OrderCancelled.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(
                                    channel.NotificationSmsCustomer.OrderCancelled.Message, shop,
                                    order);
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }
            
            // Shop templates additionally require Enabled, so a disabled shop entry yields null
            // even when its Message is filled in.
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderCheckout != null &&
                        shop.NotificationSmsCustomer.OrderCheckout.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsCustomer.OrderCheckout.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsCustomer.OrderCheckout.Message, shop,
                            order);
                    }

                    break;
                case NotificationType.OrderPaymentFailed:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderPaymentFailed != null &&
                        shop.NotificationSmsCustomer.OrderPaymentFailed.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsCustomer.OrderPaymentFailed.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsCustomer.OrderPaymentFailed.Message, shop,
                            order);
                    }

                    break;
                case NotificationType.OrderInProcess:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderInProgress != null &&
                        shop.NotificationSmsCustomer.OrderInProgress.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsCustomer.OrderInProgress.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsCustomer.OrderInProgress.Message, shop,
                            order);
                    }

                    break;
                case NotificationType.OrderCompleted:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderCompleted != null &&
                        shop.NotificationSmsCustomer.OrderCompleted.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsCustomer.OrderCompleted.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsCustomer.OrderCompleted.Message, shop, order);
                    }

                    break;
                case NotificationType.OrderCancelled:
                    if (shop.NotificationSmsCustomer != null && shop.NotificationSmsCustomer.OrderCancelled != null &&
                        shop.NotificationSmsCustomer.OrderCancelled.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsCustomer.OrderCancelled.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsCustomer.OrderCancelled.Message, shop,
                            order);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Null means neither the channel nor the shop supplied a usable template, and callers
            // must handle it.
            return null;
        }
    }
}

/*
 * Decides, per order and notification stage, whether a customer email is sent, which subject it
 * carries and which custom message goes into it, and holds the per-stage email settings with their
 * starting values. The three static lookups use the same precedence. When the shop has sales
 * channels, the channel whose Uid equals the order's SalesChannelId and whose
 * UseCustomNotificationToCustomer is true is checked first. The shop's NotificationCustomer is
 * used only when that channel has no setting for the stage. The nested NotificationType enum picks
 * the stage, and OrderPageStatus is answered without reading any setting. The methods share no
 * state, so a caller needing flag, subject and message calls each with the same shop and order.
 */
#nullable enable
using System;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System.Linq;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    /// <summary>
    /// Per-stage customer email settings, one property for each stage that the lookups below read
    /// by name (OrderCheckout, OrderPaymentFailed, OrderInProgress, OrderCompleted,
    /// OrderCancelled).
    /// </summary>
    public class CustomerEmailNotifications
    {
        /// <summary>
        /// A new instance switches on the checkout and payment-failed mails explicitly. The other
        /// three stages get a default MpkOrderEmailNotificationCustomer whose Enabled value is not
        /// set here.
        /// </summary>
        public MpkOrderEmailNotificationCustomer OrderCheckout { get; set; } = new()
        {
            Enabled = true
        };
        public MpkOrderEmailNotificationCustomer OrderPaymentFailed { get; set; } = new()
        {
            Enabled = true
        };
        /// <summary>
        /// This is the setting the NotificationType.OrderInProcess case reads; the enum member and
        /// the property have different names.
        /// </summary>
        public MpkOrderEmailNotificationCustomer OrderInProgress { get; set; } = new();
        public MpkOrderEmailNotificationCustomer OrderCompleted { get; set; } = new();
        public MpkOrderEmailNotificationCustomer OrderCancelled { get; set; } = new();

        /// <summary>
        /// Returns whether the customer email for notificationType should be sent. A channel
        /// setting wins whenever it exists, even when its Enabled is false, so a channel can switch
        /// off a stage the shop has on. Example: the channel has custom notifications on,
        /// OrderCompleted.Enabled is true, and the edition is not Pro, so the result is false and
        /// the shop is not consulted. If that channel's OrderCompleted were null instead, the case
        /// would break and the shop's OrderCompleted would decide.
        /// </summary>
        public static bool NotificationIsEnabled(MpkShop shop, MpkOrder order, NotificationType notificationType, MpkEdition mpkEdition)
        {
            // Notifications settings from sales channels -------------------------------------------
            if (shop.Channels.Count > 0)
            {
                // order.SalesChannel is read only when the shop has at least one channel, and it
                // must be set then. An order whose SalesChannelId matches no Uid gets null here
                // and goes straight to the shop settings.
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);

                // Without the channel's opt-in flag, all of its settings are ignored and the shop
                // settings decide for every stage.
                if (channel != null && channel.UseCustomNotificationToCustomer == true)
                {
                    // A case breaks, falling through to the shop settings, only when
                    // NotificationCustomer or the stage's setting is null. Any existing setting
                    // returns at once.
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCheckout != null)
                            {
                                // The channel value is returned as it is, so false ends the lookup
                                // here with no fallback to the shop.
                                return channel.NotificationCustomer.OrderCheckout.Enabled;
                            }

                            break;
                        case NotificationType.OrderPaymentFailed:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderPaymentFailed != null)
                            {
                                return channel.NotificationCustomer.OrderPaymentFailed.Enabled;
                            }

                            break;
                        // On the channel path, OrderInProcess, OrderCompleted and OrderCancelled
                        // also need the Pro edition. A false result for a disabled or non-Pro
                        // stage is final, like any other channel answer.
                        case NotificationType.OrderInProcess:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderInProgress != null)
                            {
                                // We enable this feature only for Pro version
                                return channel.NotificationCustomer.OrderInProgress.Enabled && mpkEdition == MpkEdition.Pro;
                            }

                            break;
                        case NotificationType.OrderCompleted:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCompleted != null)
                            {
                                // We enable this feature only for Pro version
                                return channel.NotificationCustomer.OrderCompleted.Enabled && mpkEdition == MpkEdition.Pro;
                            }

                            break;
                        case NotificationType.OrderCancelled:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCancelled != null)
                            {
                                // We enable this feature only for Pro version
                                return channel.NotificationCustomer.OrderCancelled.Enabled && mpkEdition == MpkEdition.Pro;
                            }

                            break;
                        // OrderPageStatus has no per-stage setting and counts as enabled on both
                        // the channel and the shop path.
                        case NotificationType.OrderPageStatus:
                            // Always enabled
                            return true;
                        default:
                            // A value outside the listed cases throws here, before the shop
                            // settings are looked at.
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Notifications settings from shop -------------------------------------------
            switch (notificationType)
            {
                // Each shop case returns only when the stage setting exists and is enabled, so any
                // value returned from this switch is true. Every other outcome breaks out to the
                // final false.
                case NotificationType.OrderCheckout:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCheckout != null && shop.NotificationCustomer.OrderCheckout.Enabled)
                    {
                        return shop.NotificationCustomer.OrderCheckout.Enabled;
                    }

                    break;
                case NotificationType.OrderPaymentFailed:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderPaymentFailed != null && shop.NotificationCustomer.OrderPaymentFailed.Enabled)
                    {
                        return shop.NotificationCustomer.OrderPaymentFailed.Enabled;
                    }

                    break;
                case NotificationType.OrderInProcess:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderInProgress != null && shop.NotificationCustomer.OrderInProgress.Enabled)
                    {
                        return shop.NotificationCustomer.OrderInProgress.Enabled;
                    }

                    break;
                case NotificationType.OrderCompleted:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCompleted != null && shop.NotificationCustomer.OrderCompleted.Enabled)
                    {
                        return shop.NotificationCustomer.OrderCompleted.Enabled;
                    }

                    break;
                case NotificationType.OrderCancelled:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCancelled != null && shop.NotificationCustomer.OrderCancelled.Enabled)
                    {
                        return shop.NotificationCustomer.OrderCancelled.Enabled;
                    }

                    break;
                case NotificationType.OrderPageStatus:
                    // Always enabled
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Reached when the channel gave no answer and the shop has no enabled setting for the
            // stage.
            return false;
        }

        /// <summary>
        /// Returns the prepared subject for the stage: null when none is configured, or an empty
        /// string for OrderPageStatus. Unlike NotificationIsEnabled, the channel path ignores
        /// Enabled and only needs a non-blank Subject. A blank or missing channel subject falls
        /// back to the shop, whose subject counts only when its stage is enabled and the subject is
        /// non-blank. Example: the channel's OrderCheckout subject is whitespace and the shop's
        /// OrderCheckout is enabled with a non-blank subject, so the shop subject is prepared and
        /// returned.
        /// </summary>
        public static string? GetSubject(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            // Subject from sales channels -------------------------------------------
            if (shop.Channels.Count > 0)
            {
                // The channel is chosen the same way as in NotificationIsEnabled, so the subject
                // and the enabled flag are looked up on the same channel.
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);

                // If the flag is off, or no channel matches, the channel's subjects are skipped
                // and only the shop switch below runs.
                if (channel != null && channel.UseCustomNotificationToCustomer == true)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCheckout != null && !string.IsNullOrWhiteSpace(channel.NotificationCustomer.OrderCheckout.Subject))
                            {
                                // The raw subject is passed with the shop and the order to
                                // MpkOrderEmailNotification.PrepareSubject, and that result is
                                // returned.
                                return MpkOrderEmailNotification.PrepareSubject(channel.NotificationCustomer.OrderCheckout.Subject, shop, order);
                            }

                            break;
                        case NotificationType.OrderPaymentFailed:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderPaymentFailed != null && !string.IsNullOrWhiteSpace(channel.NotificationCustomer.OrderPaymentFailed.Subject))
                            {
                                return MpkOrderEmailNotification.PrepareSubject(channel.NotificationCustomer.OrderPaymentFailed.Subject, shop, order);
                            }

                            break;
                        case NotificationType.OrderInProcess:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderInProgress != null && !string.IsNullOrWhiteSpace(channel.NotificationCustomer.OrderInProgress.Subject))
                            {
                                return MpkOrderEmailNotification.PrepareSubject(channel.NotificationCustomer.OrderInProgress.Subject, shop, order);
                            }

                            break;
                        case NotificationType.OrderCompleted:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCompleted != null && !string.IsNullOrWhiteSpace(channel.NotificationCustomer.OrderCompleted.Subject))
                            {
                                return MpkOrderEmailNotification.PrepareSubject(channel.NotificationCustomer.OrderCompleted.Subject, shop, order);
                            }

                            break;
                        case NotificationType.OrderCancelled:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCancelled != null && !string.IsNullOrWhiteSpace(channel.NotificationCustomer.OrderCancelled.Subject))
                            {
                                return MpkOrderEmailNotification.PrepareSubject(channel.NotificationCustomer.OrderCancelled.Subject, shop, order);
                            }

                            break;
                        // Page status gets an empty string, not null, on both paths, so callers
                        // can tell it apart from a stage with no subject.
                        case NotificationType.OrderPageStatus:
                            // Always enabled
                            return string.Empty;
                        default:
                            // An enum value outside the listed cases throws before the shop
                            // fallback is tried.
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }
            
            // Subject from shop -------------------------------------------
            switch (notificationType)
            {
                // A shop subject needs the stage enabled and the subject non-blank. A disabled
                // stage yields null even when a subject is stored.
                case NotificationType.OrderCheckout:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCheckout != null && shop.NotificationCustomer.OrderCheckout.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationCustomer.OrderCheckout.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationCustomer.OrderCheckout.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderPaymentFailed:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderPaymentFailed != null && shop.NotificationCustomer.OrderPaymentFailed.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationCustomer.OrderPaymentFailed.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationCustomer.OrderPaymentFailed.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderInProcess:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderInProgress != null && shop.NotificationCustomer.OrderInProgress.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationCustomer.OrderInProgress.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationCustomer.OrderInProgress.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderCompleted:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCompleted != null && shop.NotificationCustomer.OrderCompleted.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationCustomer.OrderCompleted.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationCustomer.OrderCompleted.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderCancelled:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCancelled != null && shop.NotificationCustomer.OrderCancelled.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationCustomer.OrderCancelled.Subject))
                    {
                        return MpkOrderEmailNotification.PrepareSubject(shop.NotificationCustomer.OrderCancelled.Subject, shop, order);
                    }

                    break;
                case NotificationType.OrderPageStatus:
                    // Always enabled
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // No usable subject on the matching channel or on the shop for this stage.
            return null;
        }

        /// <summary>
        /// Returns the prepared custom message for the stage, using the same channel-then-shop
        /// order as the other lookups. Any existing channel setting for the stage ends the lookup.
        /// Enabled is not checked there and the text is not checked for being blank, so the shop
        /// message is never used for that stage. Returns an empty string for OrderPageStatus and
        /// null when nothing applies.
        /// </summary>
        public static string? GetCustomMessage(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            // Custom message from sales channels -------------------------------------------
            if (shop.Channels.Count > 0)
            {
                // The channel is matched on SalesChannelId exactly as in NotificationIsEnabled and
                // GetSubject.
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);

                if (channel != null && channel.UseCustomNotificationToCustomer == true)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCheckout != null)
                            {
                                // Unlike GetSubject, a null or blank CustomMessage is still passed
                                // to MpkOrderEmailNotificationCustomer.PrepareCustomMessage, and
                                // what that call returns is the result.
                                return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(channel.NotificationCustomer.OrderCheckout.CustomMessage, shop, order);
                            }

                            break;
                        case NotificationType.OrderPaymentFailed:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderPaymentFailed != null)
                            {
                                return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(channel.NotificationCustomer.OrderPaymentFailed.CustomMessage, shop, order);
                            }

                            break;
                        case NotificationType.OrderInProcess:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderInProgress != null)
                            {
                                return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(channel.NotificationCustomer.OrderInProgress.CustomMessage, shop, order);
                            }

                            break;
                        case NotificationType.OrderCompleted:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCompleted != null)
                            {
                                return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(channel.NotificationCustomer.OrderCompleted.CustomMessage, shop, order);
                            }

                            break;
                        case NotificationType.OrderCancelled:
                            // If enabled and created - for channel
                            if (channel.NotificationCustomer != null && channel.NotificationCustomer != null &&
                                channel.NotificationCustomer.OrderCancelled != null)
                            {
                                return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(channel.NotificationCustomer.OrderCancelled.CustomMessage, shop, order);
                            }

                            break;
                        // Page status returns an empty string here too, the same as in GetSubject.
                        case NotificationType.OrderPageStatus:
                            // Always enabled
                            return string.Empty;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Custom message from shop -------------------------------------------
            switch (notificationType)
            {
                // The shop message is used only for an enabled stage. Its text is not checked for
                // blank, so null or empty text goes to PrepareCustomMessage as it is.
                case NotificationType.OrderCheckout:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCheckout != null && shop.NotificationCustomer.OrderCheckout.Enabled)
                    {
                        return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(shop.NotificationCustomer.OrderCheckout.CustomMessage, shop, order);
                    }

                    break;
                case NotificationType.OrderPaymentFailed:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderPaymentFailed != null && shop.NotificationCustomer.OrderPaymentFailed.Enabled)
                    {
                        return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(shop.NotificationCustomer.OrderPaymentFailed.CustomMessage, shop, order);
                    }

                    break;
                case NotificationType.OrderInProcess:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderInProgress != null && shop.NotificationCustomer.OrderInProgress.Enabled)
                    {
                        return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(shop.NotificationCustomer.OrderInProgress.CustomMessage, shop, order);
                    }

                    break;
                case NotificationType.OrderCompleted:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCompleted != null && shop.NotificationCustomer.OrderCompleted.Enabled)
                    {
                        return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(shop.NotificationCustomer.OrderCompleted.CustomMessage, shop, order);
                    }

                    break;
                case NotificationType.OrderCancelled:
                    // If enabled and created
                    if (shop.NotificationCustomer != null && shop.NotificationCustomer.OrderCancelled != null && shop.NotificationCustomer.OrderCancelled.Enabled)
                    {
                        return MpkOrderEmailNotificationCustomer.PrepareCustomMessage(shop.NotificationCustomer.OrderCancelled.CustomMessage, shop, order);
                    }

                    break;
                case NotificationType.OrderPageStatus:
                    // Always enabled
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // Neither a channel setting nor an enabled shop setting exists for the stage.
            return null;
        }

        /// <summary>
        /// Stages that the three lookups accept. Every switch lists all six members, so the default
        /// throw is reached only by an undefined numeric value cast to this enum.
        /// </summary>
        public enum NotificationType
        {
            OrderCheckout,
            OrderPaymentFailed,
            /// <summary>
            /// Every lookup maps this member to the OrderInProgress setting.
            /// </summary>
            OrderInProcess,
            OrderCompleted,
            OrderCancelled,
            /// <summary>
            /// This stage has no setting: it is always enabled and gets an empty subject and
            /// message.
            /// </summary>
            OrderPageStatus
        }
    }
}

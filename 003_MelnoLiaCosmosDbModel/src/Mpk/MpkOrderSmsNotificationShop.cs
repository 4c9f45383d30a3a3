using System;
using System.Linq;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    /// <summary>
    /// Text-message settings for the shop itself and the phone number they go to. They are resolved
    /// from a matching channel first, then from the shop.
    /// </summary>
    public class MpkOrderSmsNotificationShop
    {
        public MpkOrderSmsNotification OrderCheckout { get; set; } = new();
        public MpkOrderSmsNotification OrderPaymentSuccess { get; set; } = new();
        public MpkOrderSmsNotification OrderDownloaded { get; set; } = new();

        public string Phone { get; set; }

        /// <summary>
        /// Returns whether a shop text message is sent for the stage. The channel takes over when
        /// UseCustomNotificationSmsToShop is true. OrderDownloaded needs the Pro edition on both
        /// paths.
        /// </summary>
        public static bool NotificationIsEnabled(MpkShop shop, MpkOrder order, NotificationType notificationType, MpkEdition mpkEdition)
        {
            // Notifications settings from sales channels -------------------------------------------
            if (shop.Channels.Count > 0)
            {
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);

                if (channel != null && channel.UseCustomNotificationSmsToShop == true)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // If enabled and created - for channel
                            if (channel.NotificationSmsShop != null && channel.NotificationSmsShop != null &&
                                channel.NotificationSmsShop.OrderCheckout != null)
                            {
                                // A channel value of false is final and does not fall back to the
                                // shop.
                                return channel.NotificationSmsShop.OrderCheckout.Enabled;
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            // If enabled and created - for channel
                            if (channel.NotificationSmsShop != null && channel.NotificationSmsShop != null &&
                                channel.NotificationSmsShop.OrderPaymentSuccess != null)
                            {
                                return channel.NotificationSmsShop.OrderPaymentSuccess.Enabled;
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            // If enabled and created - for channel
                            if (channel.NotificationSmsShop != null && channel.NotificationSmsShop != null &&
                                channel.NotificationSmsShop.OrderDownloaded != null)
                            {
                                // We enable this feature only for Pro version
                                return channel.NotificationSmsShop.OrderDownloaded.Enabled && mpkEdition == MpkEdition.Pro;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }

            // Notifications settings from shop -------------------------------------------
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    // If enabled and created
                    if (shop.NotificationSmsShop != null && shop.NotificationSmsShop.OrderCheckout != null && shop.NotificationSmsShop.OrderCheckout.Enabled)
                    {
                        return shop.NotificationSmsShop.OrderCheckout.Enabled;
                    }

                    break;
                case NotificationType.OrderPaymentSuccess:
                    // If enabled and created
                    if (shop.NotificationSmsShop != null && shop.NotificationSmsShop.OrderPaymentSuccess != null && shop.NotificationSmsShop.OrderPaymentSuccess.Enabled)
                    {
                        return shop.NotificationSmsShop.OrderPaymentSuccess.Enabled;
                    }

                    break;
                case NotificationType.OrderDownloaded:
                    // If enabled and created
                    if (shop.NotificationSmsShop != null && shop.NotificationSmsShop.OrderDownloaded != null && shop.NotificationSmsShop.OrderDownloaded.Enabled)
                    {
                        // We enable this feature only for Pro version
                        return shop.NotificationSmsShop.OrderDownloaded.Enabled && mpkEdition == MpkEdition.Pro;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            return false;
        }

        public enum NotificationType
        {
            OrderCheckout,
            OrderPaymentSuccess,
            OrderDownloaded
        }

        /// <summary>
        /// Builds the text for a stage. The channel switch here depends on
        /// UseCustomNotificationSmsToShop, the same flag that NotificationIsEnabled uses,
        /// so the enabled flag and the text come from the same source. A blank channel
        /// message falls back to the shop, and the shop path requires Enabled. Returns null when
        /// nothing applies.
        /// </summary>
        public static string GetMessage(MpkShop shop, MpkOrder order, NotificationType notificationType)
        {
            // Message from sales channels -------------------------------------------
            if (shop.Channels.Count > 0)
            {
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);

                if (channel != null && channel.UseCustomNotificationSmsToShop == true)
                {
                    switch (notificationType)
                    {
                        case NotificationType.OrderCheckout:
                            // If enabled and created - for channel
                            if (channel.NotificationSmsShop != null && channel.NotificationSmsShop != null &&
                                channel.NotificationSmsShop.OrderCheckout != null && 
                                !string.IsNullOrWhiteSpace(channel.NotificationSmsShop.OrderCheckout.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(channel.NotificationSmsShop.OrderCheckout.Message, shop, order);
                            }

                            break;
                        case NotificationType.OrderPaymentSuccess:
                            // If enabled and created - for channel
                            if (channel.NotificationSmsShop != null && channel.NotificationSmsShop != null &&
                                channel.NotificationSmsShop.OrderPaymentSuccess != null && !string.IsNullOrWhiteSpace(channel.NotificationSmsShop.OrderPaymentSuccess.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(channel.NotificationSmsShop.OrderPaymentSuccess.Message, shop, order);
                            }

                            break;
                        case NotificationType.OrderDownloaded:
                            // If enabled and created - for channel
                            if (channel.NotificationSmsShop != null && channel.NotificationSmsShop != null &&
                                channel.NotificationSmsShop.OrderDownloaded != null && !string.IsNullOrWhiteSpace(channel.NotificationSmsShop.OrderDownloaded.Message))
                            {
                                return MpkOrderSmsNotification.PrepareMessage(channel.NotificationSmsShop.OrderDownloaded.Message, shop, order);
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                    }
                }
            }
            
            // Message from shop -------------------------------------------
            switch (notificationType)
            {
                case NotificationType.OrderCheckout:
                    // If enabled and created
                    if (shop.NotificationSmsShop != null && shop.NotificationSmsShop.OrderCheckout != null && shop.NotificationSmsShop.OrderCheckout.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsShop.OrderCheckout.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsShop.OrderCheckout.Message, shop, order);
                    }

                    break;
                case NotificationType.OrderPaymentSuccess:
                    // If enabled and created
                    if (shop.NotificationSmsShop != null && shop.NotificationSmsShop.OrderPaymentSuccess != null && shop.NotificationSmsShop.OrderPaymentSuccess.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsShop.OrderPaymentSuccess.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsShop.OrderPaymentSuccess.Message, shop, order);
                    }

                    break;
                case NotificationType.OrderDownloaded:
                    // If enabled and created
                    if (shop.NotificationSmsShop != null && shop.NotificationSmsShop.OrderDownloaded != null && shop.NotificationSmsShop.OrderDownloaded.Enabled &&
                        !string.IsNullOrWhiteSpace(shop.NotificationSmsShop.OrderDownloaded.Message))
                    {
                        return MpkOrderSmsNotification.PrepareMessage(shop.NotificationSmsShop.OrderDownloaded.Message, shop, order);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            return null;
        }

        /// <summary>
        /// Uses the same UseCustomNotificationSmsToShop flag as GetMessage, so the text and the
        /// number come from the same source: a channel without its own NotificationSmsShop falls
        /// back to the shop, as in GetMessage. The shop's NotificationSmsShop must be non-null on
        /// its path, because it is dereferenced without a check.
        /// </summary>
        public static string GetPhone(MpkShop shop, MpkOrder order)
        {
            // Step 1 - check if sales channel is created and enabled for notification
            if (shop.Channels.Count > 0)
            {
                var channel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);

                if (channel != null && channel.UseCustomNotificationSmsToShop == true && channel.NotificationSmsShop != null)
                {
                    // The channel phone is returned even when null or empty. There is no fallback
                    // to the shop number.
                    return channel.NotificationSmsShop.Phone;
                }
            }

            // Step 2 - use shop notificaition 
            return shop.NotificationSmsShop.Phone;
        }
    }
}

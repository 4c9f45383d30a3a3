/*
 * Default English texts for the emails sent to the shop about an order: a new order, an accepted
 * payment, and a successful or failed download. Each event has its own subject, title, plain
 * header and plain message, mostly with one {0} composite slot. The labels after them lay out
 * order, payment, buyer and delivery details. Most members are properties; Discount is a public
 * field.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsServer;

public class OrderNotificationToShop
{
    // Email

    public string SubjectDefaultNewOrder { get; set; } = "You have received a new order {0}";
    /// <summary>
    /// Subject and title for an accepted payment hold the same text but are separate members, so
    /// each can be translated on its own.
    /// </summary>
    public string SubjectDefaultPaymentAccepted { get; set; } = "Payment for the {0} order has been accepted.";
    public string SubjectDefaultOrderDownloadInfo { get; set; } = "The {0} order has been downloaded.";

    public string TitleNewOrder { get; set; } = "You've received a new order!";
    public string TitlePaymentAccepted { get; set; } = "Payment for the {0} order has been accepted.";
    public string TitleOrderDownloadedSuccess { get; set; } = "The {0} order has been downloaded.";
    public string TitleOrderDownloadedFailed { get; set; } = "The {0} order download failed!";

    /// <summary>
    /// Unlike the other plain headers, this one takes an argument after a literal '#':
    /// string.Format(PlainHeaderNewOrder, 345) gives "New customer's order #345".
    /// </summary>
    public string PlainHeaderNewOrder { get; set; } = "New customer's order #{0}";
    public string PlainHeaderPaymentAccepted { get; set; } = "Order payment accepted.";
    public string PlainHeaderOrderDownloadSuccess { get; set; } = "Order has been downloaded.";
    public string PlainHeaderOrderDownloadFailed { get; set; } = "Order download failed.";

    public string PlainMessageNewOrder { get; set; } = "You have received a new {0} order. The order details are shown below.";
    public string PlainMessagePaymentAccepted { get; set; } = "Payment for the {0} order has been confirmed. The order details are shown below.";
    /// <summary>
    /// The download messages open with their slot, so with "A-17" the success text reads "A-17
    /// order has been downloaded. The order details are shown below."
    /// </summary>
    public string PlainMessageOrderDownloadSuccess { get; set; } = "{0} order has been downloaded. The order details are shown below.";
    public string PlainMessageOrderDownloadFailed { get; set; } = "{0} order download failed. The order details are shown below.";

    public string NoHtmlSupport { get; set; } = "This email was sent as HTML-only. If you see this message it means that your email client do not support HTML content. ";
    public string HiUser { get; set; } = "Hi, {0}!";


    public string OrderShort { get; set; } = "Order No.";
    public string PrintsCount { get; set; } = "pc";
    public string PagesCount { get; set; } = "pc";
    public string NonPhotoCount { get; set; } = "pc";
    public string Summary { get; set; } = "Summary";
    public string PaymentMethod { get; set; } = "Payment method:";
    public string PaymentTicketUId { get; set; } = "Payment Ticket ID:";
    public string PaymentStatus { get; set; } = "Payment status:";
    public string Status { get; set; } = "Status:";
    public string OrderNumber { get; set; } = "Order number";
    public string TotalValue { get; set; } = "Total value:";
    /// <summary>
    /// Here Date is labelled as a payment date, while OrderNotificationToCustomer uses a plain
    /// "Date:" under the same member name.
    /// </summary>
    public string Date { get; set; } = "Payment date:";
    public string SalesChannel { get; set; } = "Location:";
    public string Payment { get; set; } = "Payment:";
    public string Products { get; set; } = "Products:";
    public string Files { get; set; } = "Files:";
    public string Buyer { get; set; } = "Buyer:";
    public string Phone { get; set; } = "Phone:";
    public string Email { get; set; } = "Email:";
    public string OrderStatus { get; set; } = "Order status:";
    public string Delivery { get; set; } = "Delivery method:";
    public string Seller { get; set; } = "Seller";
    public string VatId { get; set; } = "VAT ID:";
    public string Invoice { get; set; } = "Invoice for order";
    public string PickupAddress { get; set; } = "Pickup address:";
    public string ShippingAddress { get; set; } = "Shipping address:";
    /// <summary>
    /// A public field, not a property, so property-only reflection passes it by.
    /// </summary>
    public string Discount = "Discount code:";
    public string Comments { get; set; } = "Comment:";
}

/*
 * Default English texts for the notification emails sent to a customer about an order, kept as one
 * flat class of string members. Subjects, plain headers and plain messages come in parallel sets
 * for new, in-process and completed orders, with further lines for failed payment, cancellation,
 * payment details, wire transfer and the footer. Indexed slots such as {0} and {1} are composite
 * format placeholders, whereas FooterInfo uses the named token {SolutionName} and the bracket
 * tokens [br] and [Year]. Most members are properties with setters; OrderCompleted and the
 * WireTransfer texts are public fields.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsServer;

//Notification to customer
public class OrderNotificationToCustomer
{
    // Email

    public string SubjectDefaultNewOrder { get; set; } = "Thank you for your order!";
    public string SubjectDefaultOrderCompleted { get; set; } = "Order completed";

    public string PlainHeaderNewOrder { get; set; } = "New order!";
    public string PlainHeaderOrderInProcess { get; set; } = "Order in process.";
    public string PlainHeaderOrderCompleted { get; set; } = "Order completed.";

    /// <summary>
    /// All three plain messages take one argument, so string.Format(PlainMessageNewOrder, "A-17")
    /// gives "We have received your new A-17 order. The order details are shown below."
    /// </summary>
    public string PlainMessageNewOrder { get; set; } = "We have received your new {0} order. The order details are shown below.";
    public string PlainMessageOrderInProcess { get; set; } = "Your {0} order is in process. The order details are shown below.";
    public string PlainMessageOrderCompleted { get; set; } = "Your {0} order has been prepared. The order details are shown below.";

    /// <summary>
    /// Ends in a trailing space, as TerminalCanUse does after its colon, so text appended directly
    /// stays separated from it.
    /// </summary>
    public string NoHtmlSupport { get; set; } = "This email was sent as HTML-only. If you see this message it means that your email client do not support HTML content. ";
    public string HiUser { get; set; } = "Hi, {0}!";
    public string OrderStatusPanel { get; set; } = "Order status panel";
    public string OrderStatusPanelInfo { get; set; } = "You can always check its current status at:";
    public string NewOrder { get; set; } = "Thank you for your {0} order!";
    public string NewOrderInfo { get; set; } = "We have received your order successfully. We will inform you about its processing status.";
    public string PaymentFailed { get; set; } = "Your payment for the {0} order failed!";
    public string PaymentFailedInfo { get; set; } = "We've not received you payment and the order is not being processed. Please use link bellow to back to your order and repeat the payment or change your payment method.";

    public string OrderInProcess { get; set; } = "Your {0} order is in process now!";
    public string OrderInProcessInfo { get; set; } = "We are pleased to inform you that we are processing your order right now. We will do our best to complete it as soon as possible.";

    /// <summary>
    /// A public field among properties, with no slot; the two completion texts after it split the
    /// completed case into pickup at the shop and forwarding for shipment.
    /// </summary>
    public string OrderCompleted = "Your order has been completed!";
    public string OrderCompletedAndReadyToPickUpInfo { get; set; } = "We have good news for you! Your order has been completed and is ready for pickup at our shop.";
    public string OrderCompletedAndPrepareToSendUpInfo { get; set; } = "We have good news for you! Your order has been completed and forwarded for shipment.";
    public string OrderCancelled { get; set; } = "Your order has been canceled!";
    public string OrderCancelledInfo { get; set; } = "Unfortunately, your order has been canceled. Please contact the shop for more details.";
    /// <summary>
    /// Two slots: string.Format(OrderPageStatus, "A-17", "Paid") gives "Your A-17 order status is
    /// Paid", and passing only one argument throws FormatException.
    /// </summary>
    public string OrderPageStatus { get; set; } = "Your {0} order status is {1}";
    /// <summary>
    /// The only member in this class carrying the LngIgnore attribute.
    /// </summary>
    [LngIgnore]
    public string OrderPageStatusInfo { get; set; } = "Check the status";
    public string OrderShort { get; set; } = "Order No.:";
    public string OrderStatusLink { get; set; } = "See more details";
    /// <summary>
    /// PrintsCount and PagesCount share the default "pc" but stay separate members, so a language
    /// can word them differently.
    /// </summary>
    public string PrintsCount { get; set; } = "pc";
    public string PagesCount { get; set; } = "pc";
    public string Summary { get; set; } = "Summary";
    public string PaymentDetails { get; set; } = "Your payment details";
    public string PaymentMethod { get; set; } = "Payment method";
    public string PaymentStatus { get; set; } = "Payment status";
    public string PaymentId { get; set; } = "Payment ID";
    public string PaymentTicketUId { get; set; } = "Payment Ticket ID";
    public string ContactData { get; set; } = "Contact data";
    public string Buyer { get; set; } = "Buyer";
    public string Seller { get; set; } = "Seller";
    public string Delivery { get; set; } = "Delivery";
    /// <summary>
    /// Passing this text to string.Format throws FormatException, because {SolutionName} is not an
    /// indexed slot; it and the bracket tokens [br] and [Year] have to be replaced by name.
    /// </summary>
    public string FooterInfo { get; set; } = "The sender of this message is Sample Imaging Co., with its headquarters in Poland, 00-000 Sampletown, 1 Example Street. It was sent in accordance with the terms of your {SolutionName} membership, from an address which does not accept incoming mail and is used for sending notifications only.[br]© [Year] Sample Imaging Co. All rights reserved.";
    public string TotalValue { get; set; } = "Total value:";
    public string Date { get; set; } = "Date:";

    public string Button_Retry { get; set; } = "Retry payment";
    public string Button_ChangeMethod { get; set; } = "Change payment method";

    public string TopInfo { get; set; } = "Order number:";
    public string StatusOrder { get; set; } = "Order state:";
    public string StatusPayment { get; set; } = "Payment:";
    public string Comments { get; set; } = "Comment";
    public string TerminalInstruction { get; set; } = "Talrenia instruction";
    public string TerminalCanUse { get; set; } = "You can process some of your photos yourself using the terminal: ";

    /// <summary>
    /// The wire-transfer texts from here to the end of the class are public fields, so code that
    /// reads only properties does not see them.
    /// </summary>
    public string WireTransferTitle = "Our Bank details";
    public string WireTransferDescription = "Make your payment directly into our bank account. Please use your Order number as the payment reference. Your order won’t be processed until the funds have cleared in our account.";

    public string WireTransferDataTitle = "Payment reference:";


    public string WireTransferDataBankName = "Bank name:";
    public string WireTransferCompany = "Beneficiary name:";
    public string WireTransferBankAccount = "Account No.:";
    public string WireTransferInternationalCode = "BIC/SWIFT:";

    /// <summary>
    /// string.Format(WireTransferDataTitleValue, 12, 345) gives "Shop number: 12; Order number:
    /// 345".
    /// </summary>
    public string WireTransferDataTitleValue = "Shop number: {0}; Order number: {1}";

}

/*
 * Field labels for an order receipt covering order, buyer, seller and delivery details, plus the
 * header and lead-in message of the receipt email.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class OrderReceipt
{
    public string OrderNumber { get; set; } = "Order number:";
    public string TotalValue { get; set; } = "Total value:";
    public string SalesChannel { get; set; } = "Location:";
    public string Payment { get; set; } = "Payment:";
    public string Products { get; set; } = "Products:";
    public string Files { get; set; } = "Files:";
    public string Buyer { get; set; } = "Buyer:";
    public string Seller { get; set; } = "Seller:";
    public string Phone { get; set; } = "Phone:";
    public string Email { get; set; } = "email:";
    /// <summary>
    /// Unlike the labels around them, these two have no colon, since each is a full statement for
    /// one of the two consent states rather than a label for a value.
    /// </summary>
    public string ConsentToCommercialYes { get; set; } = "Consent to commercial";
    public string ConsentToCommercialNo { get; set; } = "No consent to commercial";
    public string VatId { get; set; } = "VAT ID:";
    public string DeliveryMethod { get; set; } = "Delivery method:";
    public string Comments {  get; set; } = "Comment:";
    public string PickupAddress { get; set; } = "Pickup address:";
    public string ShippingAddress { get; set; } = "Shipping address:";
    /// <summary>
    /// EmailHeader and EmailMessage are complete sentences without slots, so they need no
    /// formatting.
    /// </summary>
    public string EmailHeader { get; set; } = "Thank you for your order!";
    public string EmailMessage { get; set; } = "Your order has been received and is now being processed. Your order details are shown below for your reference:";
    public string InvoiceRequest { get; set; } = "Invoice for order";
}

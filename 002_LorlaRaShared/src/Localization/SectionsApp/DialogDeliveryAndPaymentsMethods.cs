/*
 * English default captions for a dialog's location, online payment and delivery sections, and the
 * texts shown when the payment or delivery list is empty.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

public class DialogDeliveryAndPaymentsMethods
{
    public string SectionLocalization { get; set; } = "Location";
    public string SectionOnlinePayments { get; set; } = "Online Payment Methods";
    public string SectionDelivery { get; set; } = "Delivery methods";

    public string PaymentsEmpty { get; set; } = "No online payments available";
    public string DeliveryEmpty { get; set; } = "No delivery methods available";
}

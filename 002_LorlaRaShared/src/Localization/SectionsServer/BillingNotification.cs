/*
 * Labels for the billing number and payment lines of a billing notification.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class BillingNotification
{
    public string TopInfo { get; set; } = "Billing number:";
    public string StatusPayment { get; set; } = "Payment:";
}

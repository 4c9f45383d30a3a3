/*
 * Composite-format phrases that describe a delivery method's order-value range or free threshold.
 * For example, {0}=50 and {1}=200 give "for orders from 50 to 200".
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

public class PresenterDeliveryMethod
{
    public string DeliveryDesc_OrderFrom { get; set; } = "for orders from {0}";
    public string DeliveryDesc_OrderTo { get; set; } = "for orders up to {0}";
    public string DeliveryDesc_OrderBetween { get; set; } = "for orders from {0} to {1}";
    public string DeliveryDesc_FreeFrom { get; set; } = "Free of charge for orders from {0}";

}

/*
 * Holds the texts of the order status page; Title takes two slots, {0} before "order" and {1}
 * before "shop".
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class StatusPage
{
   public string Title { get; set; } = "Your {0} order in {1} shop";
   public string StatusOrder { get; set; } = "Order state:";
   public string StatusPayment { get; set; } = "Payment status:";
   public string Button_Retry { get; set; } = "Retry";
   public string Button_ChangeMethod { get; set; } = "Change payment method";
   public string Button_NewOrder { get; set; } = "Continue shopping";
}

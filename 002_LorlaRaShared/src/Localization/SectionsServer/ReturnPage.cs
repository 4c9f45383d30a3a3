/*
 * Holds the texts of the page shown after returning from a payment: a success group, a failure
 * group and labels used by both.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class ReturnPage
{
   public string Success_Title { get; set; } = "Thank you for your payment";
   public string Success_Message { get; set; } = "We are waiting for the payment confirmation from your payment provider and preparing to process your order.";
   /// <summary>
   /// Ends with ": " so that a link or status text can follow on the same line.
   /// </summary>
   public string Success_CurrentStatus { get; set; } = "You can check a current order state and its details at any time here: ";

   public string Error_Title { get; set; } = "Payment failed";
   /// <summary>
   /// {0} takes the state that the operator returned.
   /// </summary>
   public string Error_ProviderStatus { get; set; } = "Your payment was not successful and the operator returned the {0} state.";
   public string Error_RetryOrChangeMethod { get; set; } = "Please try again or change your payment method.";

   public string OrderNumber { get; set; } = "YOUR ORDER:";
   public string Button_Retry { get; set; } = "Retry";
   public string Button_ChangeMethod { get; set; } = "Change payment method";
   public string Button_Status { get; set; } = "Order state panel";
   public string Button_NewOrder { get; set; } = "New order";
}

/*
 * Holds the payment flow texts: the return page and status page sections, plus one error entry for
 * each failure case, most of them as a Title, Message and return-button triple.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class PaySectionServer
{
   public ReturnPage PageReturn { get; set; } = new();
   public StatusPage PageStatus { get; set; } = new();

   /// <summary>
   /// Mixes a numbered slot with the {SolutionName} token, so the token has to be replaced before
   /// {0} is formatted, because composite formatting rejects non-numeric items.
   /// </summary>
   public string Default_OrderItemName { get; set; } = "Order #{0}: {SolutionName}";

   public string Error_PaymentProviderDisabled_Title { get; set; } = "Payment provider disabled";
   public string Error_PaymentProviderDisabled_Message { get; set; } = "The payment provider is currently disabled.";
   public string Error_PaymentProviderDisabled_Title_ButtonReturn { get; set; } = "Go back to checkout page";

   public string Error_MissingPaymentProviderParameters_Title { get; set; } = "Payment provider data error";
   public string Error_MissingPaymentProviderParameters_Message { get; set; } = "Payment provider details not set.";
   public string Error_MissingPaymentProviderParameters_ButtonReturn { get; set; } = "Go back to checkout page";

   /// <summary>
   /// These three are single messages with no title or button. In each, {0} opens the sentence, and
   /// the unexpected-value and currency texts also take a {1}.
   /// </summary>
   public string Error_PaymentProviderCountryNotSupported { get; set; } = "{0} is not available in your country.";
   public string Error_UnexpectedResultFromPaymentProvider { get; set; } = "{0} returned an unexpected value: {1}. Please contact us.";
   public string Error_PaymentProviderCurrencyNotSupported { get; set; } = "{0} does not support your currency ({1}).";

   public string Error_UnexpectedError_Title { get; set; } = "Error";
   public string Error_UnexpectedError_Message { get; set; } = "We encountered an unexpected problem on the server. Please wait a few minutes and try again.";
   public string Error_UnexpectedError_ButtonReturn { get; set; } = "Go back to checkout page";

   public string Error_BillingUnexpectedError_Title { get; set; } = "Error";
   public string Error_BillingUnexpectedError_Message { get; set; } = "We encountered an unexpected problem on the server. Please wait a few minutes and try again.";
   /// <summary>
   /// The button text of the billing variant differs from the checkout-page return used by the
   /// other entries.
   /// </summary>
   public string Error_BillingUnexpectedError_ButtonReturn { get; set; } = "Re-Paid";

   /// <summary>
   /// The ticket and the target not-found entries have identical texts.
   /// </summary>
   public string Error_PaymentTicketNotFound_Title { get; set; } = "Not found";
   public string Error_PaymentTicketNotFound_Message { get; set; } = "Payment target not found";
   public string Error_PaymentTicketNotFound_ButtonReturn { get; set; } = "Go back to checkout page";

   public string Error_PaymentTargetNotFound_Title { get; set; } = "Not found";
   public string Error_PaymentTargetNotFound_Message { get; set; } = "Payment target not found";
   public string Error_PaymentTargetNotFound_ButtonReturn { get; set; } = "Go back to checkout page";

   public string Error_PaymentStatusExpired_Title { get; set; } = "Expired";
   /// <summary>
   /// Starts with \r\n, so the shown message opens with a line break.
   /// </summary>
   public string Error_PaymentStatusExpired_Message { get; set; } = "\r\nThis payment has expired";
   public string Error_PaymentStatusExpired_ButtonReturn { get; set; } = "Go back to checkout page";
}

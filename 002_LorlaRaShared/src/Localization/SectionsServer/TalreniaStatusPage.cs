/*
 * Holds the texts of an order-ready page for picking up prints at a station, laid out as a start
 * block followed by three steps.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class TalreniaStatusPage
{
   public string Title = "Talrenia";
   public string StartTitle = "Hooray!";
   public string StartCaption = "Your order is ready to print";
   public string StartOrderNumber = "Your order number";
   /// <summary>
   /// Starts with a space and ends with '*', which ties it to StartOrderInfoDesc.
   /// </summary>
   public string StartOrderInfo = " Get it done within 48 hours (2 days)*";
   public string StartOrderInfoDesc = "*after this time, we will be forced to delete your files for data protection reasons.";
   public string StartCurrentStatus { get; set; } = "You can check a current order state and its details at any time here: ";

   public string Step1Text = "Go to the shop of your choice and find the free Talrenia Station.\r\nTap the display to get started.";
   public string Step2Text = "Enter your phone number and order code.";
   /// <summary>
   /// By its own wording, this is the alternative to Step2Text for an order whose files have
   /// already been deleted; it contains \r\n breaks.
   /// </summary>
   public string Step2NoFileText = "Oops!\r\nYour order has unfortunately already expired, and the files have been deleted in accordance with the terms and conditions.";
   public string Step3Text = "Wait for the printout and pick up your order!";
   public string Button_OrderStatus = "Order status";
   public string Button_Next = "Next";
}

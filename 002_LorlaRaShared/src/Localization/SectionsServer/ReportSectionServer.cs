/*
 * Groups the texts for emails, receipts and order pages into one section, with each sub-object
 * created with its defaults.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsServer;

public class ReportSectionServer
{
   /// <summary>
   /// ProgramName is the only member here marked LngIgnore, and its value is only the
   /// {SolutionName} token.
   /// </summary>
   [LngIgnore]
   public string ProgramName { get; set; } = "{SolutionName}";

   public PasswordResetEmail EmailPasswordReset { get; set; } = new();
   public OrderProductPresenter PresenterOrderProduct { get; set; } = new();
   public OrderNotificationToShop OrderNotificationToShop { get; set; } = new();
   public OrderNotificationToCustomer  OrderNotificationToCustomer { get; set; } = new();
   public OrderReceipt ReceiptOrder { get; set; } = new();
   public NotificationTemporaryPtAccount TemporaryPtAccountNotification { get; set; } = new();
   public NotificationCreateMpkShop NotificationCreateMpkShop { get; set; } = new();
   public NotificationCommon NotificationCommon { get; set; } = new();
   public BillingNotification BillingNotification { get; set; } = new();
   public TalreniaStatusPage PageTalreniaStatus { get; set; } = new();
}

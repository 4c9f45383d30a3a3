/*
 * Holds the texts of the email that asks a new account holder to verify their address.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class NotificationTemporaryPtAccount
{
   public string Subject { get; set; } = "Email Verification Request";
   public string Title { get; set; } = "We have received your request to register and create a Northwind Imaging account";
   /// <summary>
   /// As the sentence reads, {0} takes the verification link and {1} the email address; HelpText
   /// takes its own separate {0}.
   /// </summary>
   public string WelcomeText { get; set; } = "Please click this unique, one time use link: {0} to verify that {1} is your correct email address. This link will expire in 24hours or when clicked.";
   public string HelpText { get; set; } = "Need help? Contact us: {0}";
   public string Thanks { get; set; } = "Thank you";
   public string Team { get; set; } = "Northwind Imaging Team";
}

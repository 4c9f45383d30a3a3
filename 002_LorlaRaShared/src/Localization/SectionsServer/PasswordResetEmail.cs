/*
 * Holds the texts of the password-reset email. The SectionText1_x and SectionText2_x numbers group
 * the lines into two blocks, and {SolutionName} appears in several of them.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class PasswordResetEmail
{
   public string Title { get; set; } = "Password Reset";
   public string SectionHeading { get; set; } = "We have received a request to reset your account password.";
   public string SectionText1_1 { get; set; } = "Dear Customer,";
   public string SectionText1_2 { get; set; } = "We have received a request to reset your {SolutionName} account password.";
   public string SectionText2_1 { get; set; } = "If you didn't initiate the request, you don't need to take any further action.";
   public string SectionText2_2 { get; set; } = "Do you have any questions?";
   public string SectionText2_3 { get; set; } = "Need help? Contact our {SolutionName} Support Team: support@northwind-imaging.example";
   public string SectionText2_4 { get; set; } = "Let's stay in touch,";
   public string SectionText2_5 { get; set; } = "{SolutionName} Support Team";
   public string ResetButton { get; set; } = "Reset your password";
   /// <summary>
   /// This is the only text here with a numbered slot; {0} comes first, ahead of the fixed " -
   /// Password Reset" suffix.
   /// </summary>
   public string Subject { get; set; } = "{0} - Password Reset";
}

/*
 * Holds the texts of a chosen shop's card page: buttons to change the shop or start, and a notice
 * that uses {SolutionName}.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class ShopVCardPage
{
   public string ChangeShop { get; set; } = "Change shop";
   public string Start { get; set; } = "Start shopping";
   public string TapToContinue { get; set; } = "Tap to continue";
   public string WelcomeInfo { get; set; } = "Your chosen shop is using the new version of the {SolutionName} system. Orders are currently placed via the website.";
}

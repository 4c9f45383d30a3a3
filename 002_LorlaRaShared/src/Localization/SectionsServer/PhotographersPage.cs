/*
 * Holds the hero texts of the page for photo shops: a two-part headline, a short description, a
 * trial note and the set-up button.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class PhotographersPage
{
   public string SectionMainLine2 { get; set; } = "Your Photo Kiosk";
   public string SectionMainLine3 { get; set; } = "ON EVERY CLIENT'S DEVICE";
   public string SectionMainSmall { get; set; } = "Provide a full-featured kiosk on every customer's device, allowing them to order photo products directly on-site at your lab or from anywhere in the world.";
   public string SectionMainTryIt { get; set; } = "Try it out for free and check yourself how it works!";
   public string SectionMainButton { get; set; } = "Set up shop";
}

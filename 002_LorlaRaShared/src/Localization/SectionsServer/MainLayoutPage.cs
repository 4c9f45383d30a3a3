/*
 * Holds the texts of the main website layout: the header links, the footer links and the cookie
 * banner.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class MainLayoutPage
{
   public string HeaderLinkShops { get; set; } = "Shops";
   public string HeaderLinkDemoStore { get; set; } = "Demo Shop";
   public string HeaderLinkPhotographers { get; set; } = "For photo shops";
   public string FooterContactUs { get; set; } = "Contact us";
   public string FooterPrivacyPolicy { get; set; } = "Privacy Policy";
   public string FooterTermsAndConditions { get; set; } = "Terms & Conditions";
   /// <summary>
   /// Unlike the properties above, this is a public field; the [Link]…[/Link] pair marks the part
   /// of the text meant to be the cookie-policy link.
   /// </summary>
   public string ConsentsCookie = "We use cookies to ensure that we give you the best experience on our website. If you continue to use this site we assume that you are happy with it and you accept our [Link]Cookie Policy[/Link].";
   public string CookieConsentsButton = "OK";
}

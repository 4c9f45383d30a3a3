/*
 * Holds the texts that offer the mobile app or the browser; GetApp contains a \r\n break and a
 * {MobileAppName} token.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class MobileShopPresenterPage
{
    public string GetApp           = "Get dedicated\r\n{MobileAppName} app";
    public string TextOr           = "OR";
    public string ContinueWww      = "Continue in browser";
}

/*
 * Texts for the login error page, held in one nested section created with new() so it is non-null
 * on a fresh instance.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class SocialSectionServer
{
    public SocialErrorPage PageSocialError { get; set; } =  new();

    public class SocialErrorPage
    {
        public string Title { get; set; } = "Login error";
        public string Details { get; set; } = "Something went wrong while logging in, please try again later or contact us.";
        public string Button_Return { get; set; } = "Return to My Photo Kiosk";
    }
}

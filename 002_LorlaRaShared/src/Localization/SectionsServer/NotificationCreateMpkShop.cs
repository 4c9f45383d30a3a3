/*
 * Holds the texts of the email sent when a shop account is set up, in two variants chosen by the
 * NewShop and ConvertedShop name suffixes. Numbered slots such as {0} are composite-format items.
 * Named tokens such as {SolutionName} and {DownloaderApp} are not valid format items, so they must
 * be replaced before any string.Format call on the same text, or that call throws FormatException.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class NotificationCreateMpkShop
{
   /// <summary>
   /// In both subject variants {0} follows a '#', so both take the same argument.
   /// </summary>
   public string SubjectNewShop { get; set; } = "Your shop #{0} has been created";
   public string SubjectConvertedShop { get; set; } = "Your shop #{0} has been imported to the V3 platform";
   public string TitleNewShop { get; set; } = "Welcome to {SolutionName}!";
   public string TitleConvertedShop { get; set; } = "Your shop has been imported to the V3 platform";
   /// <summary>
   /// The \r\n inside the text is a literal line break that is kept in the body.
   /// </summary>
   public string WelcomeTextNewShop { get; set; } = "Thank you for your interest in the {SolutionName} platform.\r\nWe're pleased to inform you that your shop has just been created. We made a pre-configuration of sample products too.";
   public string WelcomeTextConvertedShop { get; set; } = "We're pleased to inform you that your current {SolutionName} V2 configuration has just been imported to the new V3 platform successfully.";
   public string ShopInfo { get; set; } = "Your Shop Summary:";
   public string ShopNumber { get; set; } = "Shop Number:";
   public string LinkAppText { get; set; } = "Shop address:";
   public string QRCodeInfo { get; set; } = "Shop’s QR Code and poster can be found in a Dashboard of an Admin panel.";
   public string LinkAdminPortalText { get; set; } = "Admin panel:";
   /// <summary>
   /// Login and Password end with a space so that a value can be appended directly, and the
   /// PasswordHint texts below say where the password comes from instead of showing it.
   /// </summary>
   public string Login { get; set; } = "Your login: ";
   public string Password { get; set; } = "Your password: ";
   public string PasswordHintNewShop { get; set; } = "Set up by you during registration";
   public string PasswordHintConvertedShop { get; set; } = "Your current V2 password";
   public string WebDownloaderInfo { get; set; } = "{DownloaderApp} software for Windows to download orders placed by customers:";

   /// <summary>
   /// SubscriptionInfo1 ends with a space, so joining it directly to SubscriptionInfo2 keeps the
   /// words apart.
   /// </summary>
   public string SubscriptionInfoTitle { get; set; } = "Free Trial";
   public string SubscriptionInfo1 { get; set; } = "Your shop is in a Trial Subscription and before you share it with your customers, please follow steps described below. ";
   public string SubscriptionInfo2 { get; set; } = "The Trial Subscription will allow you to familiarize yourself with the {SolutionName} platform and your shop completely free of charge. Please note the shop with the Trial Subscription isn’t listed on our public Search Shop List and is available via the shop address only. All orders placed will be marked with a Trial watermark on each photo.";

   /// <summary>
   /// The steps run from 1 to 9 plus an end line. Step 8 has a new-shop form and a converted-shop
   /// form, and only one of them fits a given email. ConfigStep1 and ConfigStep5 each take one {0}.
   /// </summary>
   public string ConfigStepTitle { get; set; } = "Steps to start";
   public string ConfigStep1 { get; set; } = "Sign in to the Admin panel at: {0}";
   public string ConfigStep2 { get; set; } = "Go through all settings and personalize your shop. ";
   /// <summary>
   /// The curly quotes are ordinary characters and do not act as format braces.
   /// </summary>
   public string ConfigStep3 { get; set; } = "In the header of the Admin panel you can always find “My Shop”, “Preview” and “Publish” buttons. \r\nAll your changes made in the settings can be checked by clicking the “Preview” button – it opens your shop in a preview mode where even not published yet changes are visible.";
   public string ConfigStep4 { get; set; } = "If all changes made by you are correct and you’re ready to show them to customers, press the “Publish” button.";
   public string ConfigStep5 { get; set; } = "Now you can test your shop from customers side. Go to {0} and check how it looks and works. Place a test order acting like a customer.";
   public string ConfigStep6 { get; set; } = "All orders placed are visible in the “Orders” list in the Admin panel and “In process” orders are ready to be downloaded.";
   public string ConfigStep7 { get; set; } = "Download and install our {DownloaderApp} software, which is responsible for processing orders and downloading them to the destination files and folders.";
   public string ConfigStep8NewShop { get; set; } = "If you are ready to start using your shop and making it available to your customers, go to the 'Subscription' menu in the Admin panel and buy a Subscription by selecting one of the available Plans.";
   public string ConfigStep8ConvertShop { get; set; } = "If you are ready to start using the V3 solution and making it available to your customers, go to the 'Subscription' menu in the Admin panel and press the ‘Transfer V2 Subscription’ button (available soon). Please note this operation is irreversible and closes your {SolutionName} V2 permanently. From now on, your only shop is V3.";
   public string ConfigStep9 { get; set; } = "To avoid interruptions in access to your shop, please select a plan for Auto renewal too.";
   public string ConfigStepEnd { get; set; } = "Share your experiences with us - we'll be grateful for any of your suggestions and opinions.";
}

/*
 * Holds the default English texts shared across the app as settable string properties, each with
 * an initial value so a new instance can be used before any text is assigned. Several values
 * contain placeholders that must be filled before display: named tokens in braces such as
 * {SolutionName} and {Name}, a numbered {0}, and paired [TC]…[/TC] and [PP]…[/PP] spans. Two
 * properties carry the LngIgnore attribute from MelnoLia.CosmosDb.Model.Lng.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsApp;

public class CommonSectionApp
{
    /// <summary>
    /// A .NET custom date/time pattern: a four-digit year, then a two-digit month and a two-digit
    /// day joined by literal dots, then hours on a 24-hour clock and minutes. When formatted, the
    /// ':' is replaced by the culture's time separator.
    /// </summary>
    [LngIgnore]
    public string DateFormat { get; set; } = "yyyy.MM.dd HH:mm";

    /// <summary>
    /// The whole value is the {SolutionName} token, so the text shown depends entirely on what
    /// replaces it.
    /// </summary>
    [LngIgnore]
    public string MobilePhotoKiosk_Platform { get; set; } = "{SolutionName}";

    public string ShopLocationInternet { get; set; } = "Online shop";

    public string MobilePhotoKiosk_Title_1 { get; set; } = "{SolutionName}";
    public string MobilePhotoKiosk_Title_2 { get; set; } = "One account for all shops on the {SolutionName} platform.";

    public string DialogTitleTermsAndConditions { get; set; } = "Terms & Conditions";

    public string ConsentSelectAll { get; set; } = "Select all";
    /// <summary>
    /// Translations must keep both tags of each [TC]…[/TC] and [PP]…[/PP] pair, because the tags
    /// mark off the words for each document. The leading asterisk is part of the text.
    /// </summary>
    public string TermsAndConditionsAndPrivacyPolicy { get; set; } = "*I hereby declare that I have read the [TC]Terms & Conditions[/TC] and [PP]Privacy Policy[/PP] of the {Name} and accept their content.";
    public string SystemTermsAndConditions { get; set; } = "I hereby declare that I have read the [TC]Terms & Conditions[/TC] of the {SolutionName} platform and I accept them.";
    public string DialogTitlePrivacyPolicy { get; set; } = "Privacy Policy";
    public string SystemPrivacyPolicy { get; set; } = "I hereby declare that I have read the [PP]Privacy Policy[/PP] of the {SolutionName} platform and I accept it.";
    /// <summary>
    /// {Name} is a named token, not a composite-format item. Passing this text straight to
    /// string.Format throws FormatException, because format items must start with a number, so the
    /// token has to be replaced by name.
    /// </summary>
    public string ConsentSystemNewsletter { get; set; } = "I agree to receive by email and/or telephone commercial information from {Name} platform.";
    public string ConsentShopNewsletter { get; set; } = "I agree to receive by email and/or telephone commercial information from {Name}.";

    public string Validation_ConsentsRequired { get; set; } = "Consent is required";

    public string Cancel { get; set; } = "Cancel";
    public string Delete { get; set; } = "Delete";

    public string Presentation_FunctionBlockedTitle { get; set; } = "Locked";
    public string Presentation_FunctionBlockedDescription { get; set; } = "This feature has been disabled.";


    public string ModalUserAddress_ErrorUpdate_Title { get; set; } = "Error during update";
    public string ModalUserAddress_ErrorUpdate_ConcurrencyCheck { get; set; } = "In the meantime, the account has been updated from another source.";
    public string ModalUserAddress_ErrorUpdate_UnexpectedException { get; set; } = "An unexpected exception has occurred, please try again later.";
    public string ModalUserAddress_ErrorUpdate_ExistsEmail { get; set; } = "This email address is currently in use. Please try another address or contact us.";


    public string UserMenu_MyAccount { get; set; } = "My account";
    public string UserMenu_Account { get; set; } = "Profile";
    public string UserMenu_Addresses { get; set; } = "Addresses";
    public string UserMenu_Preferences { get; set; } = "Preferences";
    public string UserMenu_Orders { get; set; } = "Order history";
    public string UserMenu_SignIn { get; set; } = "Sign in";
    public string UserMenu_SignOut { get; set; } = "Log out";
    public string UserMenu_Basket { get; set; } = "Basket";
    public string UserMenu_ShareOrder { get; set; } = "Share basket";

    /// <summary>
    /// {0} is a composite-format item: string.Format(text, "9.99") gives "Lowest price in the last
    /// 30 days: 9.99". The 30 is fixed wording, not a parameter.
    /// </summary>
    public string MinimalPriceFrom30Days { get; set; } = "Lowest price in the last 30 days: {0}";
}

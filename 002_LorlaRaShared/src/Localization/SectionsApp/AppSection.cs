/*
 * Holds the default English UI text for the client app as a tree of objects. AppSection exposes
 * four section objects, each a nested class whose members start out with their English text. Every
 * section property is created with new() at construction, so a fresh AppSection can be read down
 * to any string without null checks, though the setters let a caller replace a section or a
 * string, null included. Most texts are get/set properties, but the first four members of
 * PageMainLayout are plain public fields. Some strings carry a {0} slot or inline <br/> markup
 * that the consumer has to fill or render.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsApp;

public class AppSection
{
    /// <summary>
    /// Property names differ from their type names (Base holds a PageBase, Validations holds a
    /// Validation), so a lookup by type name and a lookup by property name do not match.
    /// </summary>
    public PageBase Base { get; set; } = new();
    public Validation Validations { get; set; } = new();
    public Notification Notifications { get; set; } = new();
    public PageMainLayout MainLayoutPage { get; set; } = new();

    /// <summary>
    /// Member name prefixes group the texts: Modal_TmpProduct for resuming unfinished photo
    /// uploads, ModalShareOrder and ModalSharedOrder for the two basket-sharing dialogs,
    /// Notification_ for their success and error messages, Modal_MpkConsentReAccept for consent
    /// renewal, and Modal_UserDeleted for a removed account.
    /// </summary>
    public class PageMainLayout
    {
        /// <summary>
        /// These four texts are public fields rather than properties, so code that enumerates only
        /// properties through reflection does not see them, while the texts below it does.
        /// </summary>
        public string Modal_TmpProductTitle = "We can rescue your photos!";
        public string Modal_TmpProductInfo = "Your last session contains unfinished photo uploads. Would you like to continue working with them?";
        public string Modal_TmpProduct_ButtonContinue = "Restore session";

        public string Modal_TmpProduct_ButtonRemove = "Skip it";

        public string Button_DisableShareOrder { get; set; } = "Disable basket sharing";

        public string ModalShareOrder_Title { get; set; } = "Share basket";
        public string ModalShareOrder_Desc { get; set; } = "Share your basket with your friends! If you share it, a person with a direct link will be able to add products to your basket. However, only you, as the basket owner, will be able to finalize the purchase.";
        public string ModalShareOrder_Button_Cancel { get; set; } = "Cancel";
        public string ModalShareOrder_Button_Share { get; set; } = "Do it!";

        /// <summary>
        /// Same title as ModalShareOrder_Title but a separate member set: the earlier description
        /// asks before sharing, while this one describes an already shared basket and goes with the
        /// copy-to-clipboard button.
        /// </summary>
        public string ModalSharedOrder_Title { get; set; } = "Share basket";
        public string ModalSharedOrder_Desc { get; set; } = "Anyone with a shared link to your basket can add products to it. However, only you, as the basket owner, will be able to finalize the purchase.";
        public string ModalSharedOrder_Button_Clipboard { get; set; } = "Copy to clipboard";

        public string Notification_ShareOrderErrorTitle { get; set; } = "Sharing basket error";
        public string Notification_ShareOrderErrorDesc { get; set; } = "An unexpected 'Share basket' error occurred. Please try again later.";

        public string Notification_DisableShareOrderErrorTitle { get; set; } = "Disable basket sharing error";
        public string Notification_DisableShareOrderErrorDesc { get; set; } = "An unexpected 'Disable basket sharing' error occurred. Please try again later.";

        public string Notification_SharedOrderClipboardTitle { get; set; } = "Copied";
        public string Notification_SharedOrderClipboardDesc { get; set; } = "Your basket sharing link has been copied to the clipboard.";

        /// <summary>
        /// Three title and message pairs cover the three cases the texts name: both documents
        /// changed, only the terms, or only the privacy policy. The messages embed an HTML
        /// &lt;br/&gt; tag, so shown as plain text the tag appears literally.
        /// </summary>
        public string Modal_MpkConsentReAccept_Both_Title { get; set; } = "Accept Terms & Conditions and Privacy Policy";
        public string Modal_MpkConsentReAccept_Both_Message { get; set; } = "Since your last login, the Terms & Conditions and Privacy Policy of our application have changed.<br/>Accept them to continue, or go to your profile to perform other operations.";
        public string Modal_MpkConsentReAccept_TermsAndCoditions_Title { get; set; } = "Accept Terms & Conditions";
        public string Modal_MpkConsentReAccept_TermsAndCoditions_Message { get; set; } = "Since your last login, the Terms & Conditions of our application have changed.<br/>Accept to continue, or go to your profile to perform other operations.";
        public string Modal_MpkConsentReAccept_PrivacyPolicy_Title { get; set; } = "Accept Privacy Policy";
        public string Modal_MpkConsentReAccept_PrivacyPolicy_Message { get; set; } = "Since your last login, the Privacy Policy of our application has changed.<br/>Accept it to continue, or go to your profile to perform other operations.";
        
        
        /// <summary>
        /// One Save and one My account text serve all three re-accept cases instead of one set per
        /// case.
        /// </summary>
        public string Modal_MpkConsentReAcceptingButtonSave { get; set; } = "Save";
        public string Modal_MpkConsentReAcceptingButtonAccountPage { get; set; } = "My account";

        public string Modall_UnexpectedError_Message { get; set; } = "Sorry, something went wrong. Please try again later or contact us.";
        public string Modall_UnexpectedError_UserConsentsUpdate { get; set; } = "Sorry, an error occurred while changing your consents. Please try again later.";
        public string Modal_UnexpectedError_Title { get; set; } = "Unexpected error";
        public string Button_ModalErrorOk { get; set; } = "OK";

        public string Modal_UserDeleted_Title { get; set; } = "User deleted";
        public string Modal_UserDeleted_Desc { get; set; } = "We could not find the data of this account in our system. A logout occurs.";
        public string Modal_UserDeleted_ButOk { get; set; } = "OK";
    }

    public class Validation
    {
        public string RequiredProductText { get; set; } = "Text is required.";
        public string RequiredProductItem { get; set; } = "Photo is required.";
        public string RequiredFields { get; set; } = "This field is required.";
        public string IncorrectEmail { get; set; } = "Email address is incorrect.";
        /// <summary>
        /// Composite format string with one slot, so string.Format(MinCharacters, 8) gives "Minimum
        /// 8 characters required."; formatting it with no argument throws FormatException.
        /// </summary>
        public string MinCharacters { get; set; } = "Minimum {0} characters required.";
        public string OneUpperLetter { get; set; } = "At least one capital letter required.";
        public string DifferentPassword { get; set; } = "The re-entered password does not match your password.";
        public string DifferentEmail { get; set; } = "The re-entered email does not match your email.";
        public string ThatSameEmail { get; set; } = "The email address is same as the current one";

        public string ThatSameNick { get; set; } = "The nickname entered is same as the current one";
    }

    public class Notification
    {
        public string UnexpectedExceptionTitle { get; set; } = "Unexpected error";
        public string UnexpectedExceptionDetails { get; set; } = "An unexpected error occurred. Please try again or contact your administrator.";
    }


    public class PageBase
    {
        public string Exception_UserNotInitialized { get; set; } = "User not initialized.";
        public string Exceprion_SalesChannelNotFound{ get; set; } = "Shop location not found.";
    }

}

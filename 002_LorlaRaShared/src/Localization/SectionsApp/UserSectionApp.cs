/*
 * Groups the default English texts for the user sign-in, registration, password, account, order
 * history, address and consent screens. The outer class exposes one instance of each nested text
 * class, and each is created by its property initializer, so a new UserSectionApp is fully
 * populated before anything else runs. Every text is a settable property with a default, so a
 * serializer or other code can overwrite single values and leave the rest alone. Texts use three
 * kinds of marker: composite-format slots such as {0}, named tokens such as {SolutionName}, and
 * paired tags such as [TC]...[/TC]. Each kind has to be replaced in its own way.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;
public class UserSectionApp
{
    /// <summary>
    /// Assigning a whole section replaces all of its texts at once, while setting one text inside a
    /// section changes only that value.
    /// </summary>
    public SectionUserSignInLogin UserSignInLoginSection { get; set; } = new();

    public SectionUserSignInCustomer UserSignInCustomerSection { get; set; } = new();

    public PageUserSignIn UserSignInPage { get; set; } = new();

    public PageUserRegister UserRegisterPage { get; set; } = new();

    public DialogChangePassword ChangePasswordDialog { get; set; } = new();

    public DialogForgottenPassword ForgottenPasswordDialog { get; set; } = new();

    public PageUserAccount UserAccountPage { get; set; } = new();

    public ModalUserAccount UserAccountModal { get; set; } = new();

    public ModalUserOrders UserOrdersModal { get; set; } = new();

    public ModalUserAddresses UserAddressesModal { get; set; } = new();

    public ModalUserConsents UserConsentsModal { get; set; } = new();

    public PresenterAddress AddressPresenter { get; set; } = new();

    /// <summary>
    /// Field labels such as FirstName, Phone and City are defined separately here, in
    /// ModalUserAddresses and in PageUserAccount. Changing one copy does not change the others.
    /// </summary>
    public PresenterAddressForm AddressFormPresenter { get; set; } = new();

    public class PresenterAddressForm
    {
        /// <summary>
        /// There are separate titles for adding and editing an address, so the caller picks one by
        /// mode.
        /// </summary>
        public string Modal_AddressAdd_Title { get; set; } = "Add new address";

        public string Modal_AddressEdit_Title { get; set; } = "Edit address";

        public string Button_Add { get; set; } = "Add";

        /// <summary>
        /// Button_Add and Button_Modal_AddAddress have the same default but are independent
        /// properties, so each must be translated.
        /// </summary>
        public string Button_Modal_UpdateAddress { get; set; } = "Update address";

        public string Button_Modal_AddAddress { get; set; } = "Add";

        public string FirstName { get; set; } = "First name";

        public string LastName { get; set; } = "Last name";

        public string Phone { get; set; } = "Phone";

        public string CompanyName { get; set; } = "Company name";

        public string AddressType { get; set; } = "Type";

        public string Address { get; set; } = "Address";

        public string PostCode { get; set; } = "Post code";

        public string City { get; set; } = "City";

        public string Country { get; set; } = "Country";
    }

    public class PresenterAddress
    {
        public string Button_Edit { get; set; } = "Edit";

        public string Button_Delete { get; set; } = "Delete";

        /// <summary>
        /// Each short-info text has one {0} slot: string.Format(ShortInfoVat, "123") gives "VAT ID:
        /// 123".
        /// </summary>
        public string ShortInfoVat { get; set; } = "VAT ID: {0}";

        public string ShortInfoPhone { get; set; } = "Phone: {0}";

        public string ShortInfoEmail { get; set; } = "Email: {0}";
    }

    public class ModalUserConsents
    {
        public string Title { get; set; } = "Preferences";

        /// <summary>
        /// {SolutionName} is a named token, not a composite-format index. Passing this text to
        /// string.Format would throw FormatException, so the token has to be replaced by name, for
        /// example with string.Replace.
        /// </summary>
        public string SectionConsentsSystem { get; set; } = "{SolutionName} platform";

        public string SectionNewsletterShops { get; set; } = "Newsletter from shops";

        public string ShopNewslettersSelectAll { get; set; } = "Select all";

        public string ShopNewslettersUnselectAll { get; set; } = "Unselect all";

        public string TermsAndConditions { get; set; } = "Terms & Conditions";

        public string PrivacyPolicy { get; set; } = "Privacy Policy";

        public string Newsletter { get; set; } = "Newsletter";

        /// <summary>
        /// Explains that the system consents cannot be withdrawn on their own, only by deleting the
        /// account.
        /// </summary>
        public string ConsentSystemInfo { get; set; } = "If you have changed your mind and would like to withdraw your consent, you must delete your account, as we are unable to maintain your account without the above consents.";

        /// <summary>
        /// The three update-error texts that follow have the same defaults as the ones in
        /// ModalUserAccount, but they are independent properties and can differ once overwritten.
        /// </summary>
        public string Modal_ErrorUpdate_Title { get; set; } = "Error during update";

        public string Modal_ErrorUpdate_ConcurrencyCheck { get; set; } = "In the meantime, the account has been updated from another source.";

        public string Modal_ErrorUpdate_UnexpectedException { get; set; } = "An unexpected exception has occurred, please try again later.";

        public string Modal_ErrorUpdate_ExistsEmail { get; set; } = "This email address is currently in use. Please try another address or contact us.";
    }

    public class ModalUserAddresses
    {
        public string Title { get; set; } = "My addresses & biling data";

        public string Button_Add { get; set; } = "Add new";

        public string AddressName { get; set; } = "Address name";

        public string FirstName { get; set; } = "First name";

        public string LastName { get; set; } = "Last name";

        public string Phone { get; set; } = "Phone";

        public string BuyAsPrivate { get; set; } = "Private Person";

        public string BuyAsCompany { get; set; } = "Company";

        public string Invoice { get; set; } = "I need an invoice";

        public string CompanyName { get; set; } = "Company name";

        public string CompanyVatId { get; set; } = "VAT ID";

        public string AddressType { get; set; } = "Type";

        public string Address { get; set; } = "Address";

        public string PostCode { get; set; } = "Post code";

        public string City { get; set; } = "City";

        public string Country { get; set; } = "Country";

        /// <summary>
        /// These two placeholders mark optional and required inputs in the address form.
        /// </summary>
        public string PlaceholderOptional { get; set; } = "Optional";

        public string PlaceholderRequired { get; set; } = "Required";
    }

    public class ModalUserOrders
    {
        public string Title { get; set; } = "Orders history";

        public string NoOrdersInfo { get; set; } = "No orders";

        public string OrderNumber { get; set; } = "Order no.";

        public string OrderDate { get; set; } = "Order date";

        public string PaymentValue { get; set; } = "Payment value";

        public string OrderStatus { get; set; } = "Order state";

        public string PaymentStatus { get; set; } = "Payment status";

        /// <summary>
        /// This label is for fetching further pages of the order history list.
        /// </summary>
        public string Button_LoadMore { get; set; } = "Load more";

        public string ModalOrderDetailsTitle { get; set; } = "Order details";

        /// <summary>
        /// The restore-error notification uses a title, a description and an OK button, and each of
        /// the three is set separately.
        /// </summary>
        public string Notification_RestoreOrderOkButton { get; set; } = "OK";

        public string Notification_RestoreOrderTitle { get; set; } = "Restore error";

        public string Notification_RestoreOrderDesc { get; set; } = "An unexpected exception has occurred, please try again later.";
    }

    public class ModalUserAccount
    {
        public string Title { get; set; } = "Profile";

        public string SectionData { get; set; } = "My personal data";

        public string SectionLinkedAccounts { get; set; } = "Linked accounts";

        public string SectionDeleteAccount { get; set; } = "Delete account";

        public string Modal_UserDelete_Title { get; set; } = "Delete account";

        public string Modal_UserPhoneEdit_Title { get; set; } = "Edit phone";

        public string Modal_UserNickEdit_Title { get; set; } = "Edit name/nickname";

        public string Modal_UserEmailEdit_Title { get; set; } = "Edit email";

        /// <summary>
        /// Holds the {SolutionName} token, so it needs a name-based replacement like the consents
        /// section title.
        /// </summary>
        public string CaptionDeleteAccountBold { get; set; } = "Make sure you definitely want to delete yor {SolutionName} account. It is not possible to recover an account once deleted.";

        public string CaptionDeleteAccountGray { get; set; } = "If you want to keep your account but do not want to receive messages from us, uncheck your consent in the Preferences section.";

        public string CaptionNick { get; set; } = "Nickname";

        public string CaptionPhone { get; set; } = "Phone";

        public string CaptionCurrentEmail { get; set; } = "Current email";

        public string CaptionEmail { get; set; } = "Email";

        public string CaptionNewEmail { get; set; } = "New email";

        public string CaptionNewEmailConfirm { get; set; } = "Confirm your new email";

        public string CaptionPassword { get; set; } = "Password";

        public string CaptionAddress { get; set; } = "Address";

        public string CaptionPasswordLastChangeDate { get; set; } = "Last password change:";

        public string CaptionUserPasswordWarningInfo { get; set; } = "You have been using the same password for a long time. For security reasons, we recommend changing it to a new one.";

        /// <summary>
        /// Button_Change and Button_Set are separate labels, so an existing value and a missing one
        /// can get different wording.
        /// </summary>
        public string Button_Change { get; set; } = "Change";

        public string Button_Set { get; set; } = "Set";

        public string Button_Cancel { get; set; } = "Cancel";

        public string Button_ConfirmDelete { get; set; } = "Delete";

        public string Button_UpdateNick { get; set; } = "Update nickname";

        public string Button_UpdatePhone { get; set; } = "Update phone";

        public string Button_UpdateEmail { get; set; } = "Update email";

        public string Button_ModalErrorOk { get; set; } = "OK";

        public string Button_ModalDeleteUserSuccessOk { get; set; } = "OK";

        public string Modal_ErrorUpdate_Title { get; set; } = "Error during update";

        public string Modal_ErrorUpdate_ConcurrencyCheck { get; set; } = "In the meantime, the account has been updated from another source.";

        public string Modal_ErrorUpdate_UnexpectedException { get; set; } = "An unexpected exception has occurred, please try again later.";

        public string Modal_ErrorUpdate_ExistsEmail { get; set; } = "This email address is currently in use. Please try another address or contact us.";

        /// <summary>
        /// ExistsPhone appears only in ModalUserAccount; the consents modal has no phone-conflict
        /// text.
        /// </summary>
        public string Modal_ErrorUpdate_ExistsPhone { get; set; } = "This phone is currently in use. Please try another phone or contact us.";

        public string Modal_UserDeleteSusccess_Title { get; set; } = "Account deleted";

        public string Modal_UserDeleteSusccess_Message { get; set; } = "Your account has been deleted.";

        public string Modal_UserPasswordEdit_Title { get; set; } = "Edit password";

        public string Modal_UserPasswordSet_Title { get; set; } = "Set password";

        public string Button_AccountDelete { get; set; } = "Delete account";

        /// <summary>
        /// The provider names pair with SocialConnected and SocialNotConnected to show each
        /// linked-account state, and Button_SocialUnlink is the action for a connected provider.
        /// </summary>
        public string SocialGoogle { get; set; } = "Google";

        public string SocialFacebook { get; set; } = "Facebook";

        public string SocialApple { get; set; } = "Apple";

        public string SocialNotConnected { get; set; } = "Not connected";

        public string SocialConnected { get; set; } = "Connected";

        public string Button_SocialUnlink { get; set; } = "Disconnect";

        /// <summary>
        /// This confirmation question is separate from CaptionDeleteAccountBold and from
        /// Modal_UserDelete_Title.
        /// </summary>
        public string DeleteQuestion { get; set; } = "Are you sure you want to delete your account?";
    }

    public class PageUserAccount
    {
        public string Title { get; set; } = "Account";

        public string SectionUserData { get; set; } = "Your data";

        public string SectionAddress = "Address";

        public string SectionConsents { get; set; } = "Consents";

        public string CaptionAddress { get; set; } = "Address";

        public string CaptionCity { get; set; } = "City";

        public string CaptionConsents { get; set; } = "Managing system and shop consents";

        /// <summary>
        /// The new-password and confirmation captions here duplicate the DialogChangePassword
        /// titles but can be translated on their own.
        /// </summary>
        public string CaptionNewPassword { get; set; } = "New password";

        public string CaptionNewPasswordConfirm { get; set; } = "Confirm password";

        public string Button_ChangePassword { get; set; } = "Change password";

        public string Button_SetPassword { get; set; } = "Set password";

        public string Modal_ErrorUpdate_UnexpectedException { get; set; } = "An unexpected exception has occurred, please try again later.";
    }

    public class PageUserRegister
    {
        public string Title { get; set; } = "Register";

        public string SectionAccount { get; set; } = "Account";

        public string SectionAddress { get; set; } = "Billing data";

        public string AddressType { get; set; } = "Type:";

        public string PhonePlaceholder { get; set; } = "Enter your phone number (optional)";

        public string EmailPlaceholder { get; set; } = "Enter your email address";

        public string PasswordPlaceholder { get; set; } = "Enter your password";

        public string Button_Register { get; set; } = "Register";

        public string PasswordConfirmPlaceholder { get; set; } = "Confirm your password";

        /// <summary>
        /// [TC]...[/TC] and [PP]...[/PP] mark the spans for Terms &amp; Conditions and Privacy
        /// Policy, and the text also holds {SolutionName}. The tags and the token stay in the raw
        /// text until they are replaced by name, and string.Format must not be called on it.
        /// </summary>
        public string TermsAndConditionsAndPrivacyPolicy { get; set; } = "By registering, I agree to the [TC]Terms & Conditions[/TC] and [PP]Privacy Policy[/PP] of the {SolutionName} platform.";

        public string NewsletterConsent { get; set; } = "I agree to receive commercial information from {0}.";

        public string Notification_UserRegisterErrorTitle { get; set; } = "Register error";

        public string Notification_UserRegisterErrorMessage { get; set; } = "Sorry, something went wrong. Please try again later or contact us.";

        public string Notification_UserRegisterExistsTitle { get; set; } = "Exists";

        /// <summary>
        /// The slot sits inside quotes: string.Format(text, "user1") gives "User with the: 'user1'
        /// email or phone already exists."
        /// </summary>
        public string Notification_UserRegisterExistsMessage { get; set; } = "User with the: '{0}' email or phone already exists.";

        public string Modal_ButtonOk { get; set; } = "OK";
    }

    public class SectionUserSignInLogin
    {
        public string SectionLogin { get; set; } = "Signing in";

        public string Button_SignIn { get; set; } = "Sign in";

        /// <summary>
        /// Uses the same tag pairs and token as PageUserRegister's consent text but with different
        /// wording, so the same replacement steps apply.
        /// </summary>
        public string TermsAndConditionsAndPrivacyPolicy { get; set; } = "By continuing with one of the providers indicated above, I agree to the [TC]Terms & Conditions[/TC] and [PP]Privacy Policy[/PP] of the {SolutionName} platform.";

        public string LoginPlaceholder { get; set; } = "Enter your email address or phone number";

        public string PasswordPlaceholder { get; set; } = "Enter your password";

        public string RememberMe { get; set; } = "Remember me";

        public string ForgotPassword { get; set; } = "Forgot password?";

        public string SeparatorText { get; set; } = "OR";

        /// <summary>
        /// The three failure notifications are separate properties, even though the last two share
        /// the same default wording.
        /// </summary>
        public string Notification_UserNotFound { get; set; } = "The login and/or password is incorrect or the user does not exist.";

        public string Notification_UnexpectedFailedLogin { get; set; } = "Sorry, something went wrong. Please try again later or contact us.";

        public string Notification_SocialNoRedirectLink { get; set; } = "Sorry, something went wrong. Please try again later or contact us.";

        /// <summary>
        /// These forgot-password texts belong to the sign-in section and are independent of
        /// DialogForgottenPassword's own success and error texts.
        /// </summary>
        public string ForgotPassword_ButtonOk { get; set; } = "OK";

        public string ForgotPassword_SuccessTitle { get; set; } = "Forgot password - Success";

        public string ForgotPassword_SuccessMessage { get; set; } = "A password reset token has just been sent to your email address.";

        public string ForgotPassword_ErrorTitle { get; set; } = "Forgot password - Error";

        public string ForgotPassword_ErrorMessage { get; set; } = "Sorry, something went wrong. Please try again later or contact us.";
    }

    public class SectionUserSignInCustomer
    {
        public string SectionNewCustomer { get; set; } = "New customer";

        public string NewCustomerInfo { get; set; } = "By registering you gain:";

        /// <summary>
        /// The three lines form one list under NewCustomerInfo and are kept as numbered properties,
        /// so reordering means swapping values.
        /// </summary>
        public string NewCustomerLine1 { get; set; } = "Access to order status";

        public string NewCustomerLine2 { get; set; } = "Default delivery addresses";

        public string NewCustomerLine3 { get; set; } = "and much more";

        public string Button_Register { get; set; } = "Register";
    }

    public class PageUserSignIn
    {
        public string Title { get; set; } = "Sign in";

        /// <summary>
        /// Each confirmation here is a text plus its own button label, so every pair is translated
        /// as two values.
        /// </summary>
        public string Confirm_SuccessPasswordChangeButton { get; set; } = "OK";

        public string Confirm_SuccessPasswordChangeText { get; set; } = "Your password has been changed";

        public string Confirm_ErrorPasswordChangeButton { get; set; } = "OK";

        public string Confirm_ErrorPasswordChangeText { get; set; } = "Sorry, an error occurred while changing your password. Please try again later.";

        public string Confirm_ErrorAuthorizationButton { get; set; } = "OK";

        /// <summary>
        /// Only a button-labelled authorization confirmation and this reset-token text exist; the
        /// reset-token message has no matching button property of its own.
        /// </summary>
        public string Confirm_ErrorResetTokenText { get; set; } = "Reset token not found or expired. You are redirected to the homepage.";

        /// <summary>
        /// The merge prompt offers two choices: the confirm label merges the baskets and the cancel
        /// label abandons the old one.
        /// </summary>
        public string Confirm_MergeOrderText { get; set; } = "You already have an order started in this shop. Do you want to combine it with your current order or abandon your previous basket?";

        public string Confirm_MergeOrderButtonConfirm { get; set; } = "Merge";

        public string Confirm_MergeOrderButtonCancel { get; set; } = "Abandon your old basket.";

        /// <summary>
        /// Merging and assigning an order have separate error texts and buttons, so each failure
        /// shows its own message.
        /// </summary>
        public string Confirm_ErrorMergeOrderText { get; set; } = "An unexpected error occurred while combining orders.";

        public string Confirm_ErrorMergeOrderButtonConfirm { get; set; } = "OK";

        public string Confirm_ErrorRewriteOrderText { get; set; } = "An unexpected error occurred while assigning the order to your account.";

        public string Confirm_ErrorRewriteOrderButtonConfirm { get; set; } = "OK";
    }

    public class DialogChangePassword
    {
        public string Title { get; set; } = "Change password";

        public string Button_Change { get; set; } = "Change";

        public string Button_Cancel { get; set; } = "Cancel";

        /// <summary>
        /// One notification covers a wrong current password and the other covers a new password and
        /// confirmation that differ; the two checks are reported separately.
        /// </summary>
        public string Notification_DifferentCurrentPasswordDetails { get; set; } = "Your entered current password do not match.";

        public string Notification_DifferentNewPasswordDetails { get; set; } = "New password and New password confirmation fields do not match.";

        /// <summary>
        /// Every password field has a title and a description, which are set in pairs.
        /// </summary>
        public string CurrentPasswordTitle { get; set; } = "Current password";

        public string CurrentPasswordDescription { get; set; } = "Enter your current password.";

        public string NewPasswordTitle { get; set; } = "Password";

        public string NewPasswordTitleDescription { get; set; } = "Enter a new password.";

        public string NewPasswordConfirmTitle { get; set; } = "Confirm password";

        public string NewPasswordConfirmDescription { get; set; } = "Re-enter the new password.";
    }

    public class DialogForgottenPassword
    {
        public string Title { get; set; } = "Password reminder";

        public string EmailPlaceholder { get; set; } = "Your email";

        /// <summary>
        /// Describes the reset flow to the user before the email is requested.
        /// </summary>
        public string InfoText { get; set; } = "Forgot your password? Don't worry. We will send you an email with a link which allows you to reset your password.";

        public string Button_ResetPassword { get; set; } = "Reset password";

        public string Button_Cancel { get; set; } = "Cancel";

        /// <summary>
        /// The success notification has a title and details, while the two Validation texts below
        /// report user lookup and email generation failures.
        /// </summary>
        public string Notification_SendResetEmailTitle { get; set; } = "Success";

        public string Notification_SendResetEmailDetails { get; set; } = "A reset password link has just been sent to your email.";

        public string Validation_UserNotFoundDetail { get; set; } = "User not found";

        /// <summary>
        /// The same meaning as ValidationsRepository.UnexpectedException but separate wording, so
        /// the two are changed independently.
        /// </summary>
        public string Validation_ResetPasswordMailGenerateError { get; set; } = "Sorry, an error occurred while generating your password reset email. Please try again or contact your administrator.";
    }
}

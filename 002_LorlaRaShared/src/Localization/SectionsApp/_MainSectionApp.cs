/*
 * Defines the default English texts for the ordering flow. MainSectionApp exposes one instance per
 * screen, panel or dialog, created at construction so none starts null. The screen classes are
 * plain holders of strings. A few values carry numbered {0}/{1} slots for string.Format, named
 * tokens such as {MobileAppName} that must be replaced by name, or non-breaking spaces that keep
 * words together. Two checkout notification strings carry the LngIgnore attribute from
 * MelnoLia.CosmosDb.Model.Lng.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsApp;

public class MainSectionApp
{
    /// <summary>
    /// Some properties share their type's name (PageOrderSuccess, PageCheckout), while others
    /// reverse it (BasketPage is of type PageBasket). Any access by name must use the property
    /// name, not the type name.
    /// </summary>
    public PageOrderSuccess PageOrderSuccess { get; set; } = new PageOrderSuccess();
    public PageCheckout PageCheckout { get; set; } = new PageCheckout();
    public PageBasket BasketPage { get; set; } = new PageBasket();
    public PageHome PageHome { get; set; } = new PageHome();
    public PresenterDeliveryMethod DeliveryMethodPresenter { get; set; } = new PresenterDeliveryMethod();
    public DialogDeliveryAndPaymentsMethods DeliveryAndPaymentsMethodsDialog { get; set; } = new DialogDeliveryAndPaymentsMethods();
    public PageAddressData AddressDataPage { get; set; } = new PageAddressData();
    public PageDeliveryAndPayment DeliveryAndPaymentPage { get; set; } = new PageDeliveryAndPayment();

    public PageUserAccountChoice UserAccountChoicePage { get; set; } = new PageUserAccountChoice();

    public CompanyDataPresenter PresenterCompanyData { get; set; } = new CompanyDataPresenter();

    /// <summary>
    /// This is a shared OK caption at this level. PageCheckout keeps its own
    /// Modal_ErrorCheckoutOrderButtonOk with the same text, and the two change independently.
    /// </summary>
    public string ButtonOk { get; set; } = "OK";
}

/// <summary>
/// Texts for the confirmation screen after an order is placed, plus a second set of labels for
/// paying by bank wire transfer.
/// </summary>
public class PageOrderSuccess
{
    public string Success_Title { get; set; } = "Thank you for your order";
    public string Success_Message { get; set; } = "Your order has been placed and we will process it soon.";
    /// <summary>
    /// This is the wire-transfer variant of Success_Message: it tells the customer the order is
    /// processed only after their payment arrives.
    /// </summary>
    public string Success_MessageWireTransfer { get; set; } = "Your order has been placed and we will process it after receiving your payment.";
    /// <summary>
    /// The trailing space after the colon is part of the value, so whatever follows is not joined
    /// directly to the colon.
    /// </summary>
    public string Success_CurrentStatus { get; set; } = "You can always check its current status at: ";
    public string OrderNumber { get; set; } = "Your order number:";
    public string OrderStatusPanel { get; set; } = "Order status panel";
    public string Button_NewOrder { get; set; } = "Continue shopping";

    /// <summary>
    /// From here on the members are public fields, not properties. Reflection over properties alone
    /// (Type.GetProperties) skips them, and they have no get/set accessors like the texts above.
    /// </summary>
    public string WireTransferTitle = "Our Bank details";
    public string WireTransferDescription = "Make your payment directly into our bank account. Please use your Order number as the payment reference. Your order won’t be processed until the funds have cleared in our account.";
    public string WireTransferDataTitle = "Payment reference:";
    /// <summary>
    /// This text has two numbered slots: string.Format(text, "12", "345") gives "Shop number: 12;
    /// Order number: 345". A translation may reorder {0} and {1}, but {0} always receives the first
    /// argument, the shop number.
    /// </summary>
    public string WireTransferDataTitleValue = "Shop number: {0}; Order number: {1}";
    /// <summary>
    /// These are labels only, each ending in a colon; the bank details themselves are not held in
    /// this class.
    /// </summary>
    public string WireTransferDataBankName = "Bank name:";
    public string WireTransferCompany = "Beneficiary name:";
    public string WireTransferBankAccount = "Account No.:";
    public string WireTransferInternationalCode = "BIC/SWIFT:";
}

/// <summary>
/// Captions for a company's details. Every caption except Title ends in a colon.
/// </summary>
public class CompanyDataPresenter
{
    public string Title { get; set; } = "Company Data";
    public string VatId { get; set; } = "VAT ID:";
    public string Phone { get; set; } = "Phone:";
    public string Email { get; set; } = "email:";
}

public class PresenterOrderProgress
{
}

/// <summary>
/// Texts for the choice between signing in or registering and continuing without an account.
/// </summary>
public class PageUserAccountChoice
{
    public string Title { get; set; } = "Sign in or register";
    public string Button_Back { get; set; } = "Back";
    public string Button_ContinueWithoutAccount { get; set; } = "Continue without registration";
}

/// <summary>
/// Texts for the screen where delivery and payment methods are chosen. Its three forward buttons
/// (Button_Checkout, Button_Address and Button_LoginOrRegister) name the possible next steps.
/// </summary>
public class PageDeliveryAndPayment
{
    public string Title { get; set; } = "Delivery & Payment";
    public string DeliveryMethod { get; set; } = "Delivery method";
    public string PaymentMethod { get; set; } = "Payment method";
    public string Summary { get; set; } = "Summary";

    public string Button_Back { get; set; } = "Back";
    public string Button_Checkout { get; set; } = "Proceed to checkout";
    public string Button_Address { get; set; } = "Proceed to address";

    public string Button_LoginOrRegister { get; set; } = "Continue";
}

public class PageHome
{
    /// <summary>
    /// The location count goes in as {0}: string.Format(text, 3) gives "The shop have 3 locations".
    /// </summary>
    public string MultiLocation { get; set; } = "The shop have {0} locations";

    public string PickUp { get; set; } = "In-Store Pickup";
    public string ParcelPoint { get; set; } = "Pick up in parcel point";
    public string Shipping { get; set; } = "Shipping";
    public string OnlinePayment { get; set; } = "Online payments";

    public string ButtonOtherShops { get; set; } = "See our other shops";
    public string ButtonStartShopping { get; set; } = "Start shopping";
    public string ButtonContinueShopping { get; set; } = "Continue shopping";

    public string OurTerminalsSection { get; set; } = "Print at one of our locations";
    public string OurStoresSection { get; set; } = "Order from one of the following locations";

    public string LoadingDataInfo { get; set; } = "Please wait. We are refreshing your shop offer...";

    public string AppInfoQrCode { get; set; } = "QR Code";
    public string AppInfoShopNumber { get; set; } = "Shop number";
    /// <summary>
    /// {MobileAppName} is a named token, not a composite-format item. Given straight to
    /// string.Format it throws FormatException, so it must be replaced by name.
    /// </summary>
    public string AppInfoText { get; set; } = "Get the {MobileAppName} app for the best user experience";
}

/// <summary>
/// Texts for the address entry screen. DeliveryAddressAsTheContact labels the option to reuse the
/// billing data as the delivery address.
/// </summary>
public class PageAddressData
{
    public string Title { get; set; } = "Address";
    public string SectionContact { get; set; } = "Billing data";
    public string SectionDelivery { get; set; } = "Delivery address";

    public string DeliveryAddressAsTheContact { get; set; } = "Same as billing data";

    public string CaptionBuyAs { get; set; } = "Buy as";

    public string CaptionAddressType { get; set; } = "Type";
    public string CaptionEmail { get; set; } = "Email";
    /// <summary>
    /// PageCheckout has properties with the same names, but its PlaceholderOptional text differs,
    /// so the two classes cannot share values.
    /// </summary>
    public string PlaceholderOptional { get; set; } = "Optional";
    public string PlaceholderRequired { get; set; } = "Required";
    public string CaptionAddress { get; set; } = "Address";

    public string CaptionCity { get; set; } = "City";

    public string ModalError_UpdateUserConcurrencyTitle { get; set; } = "Modification error";
    public string ModalError_UpdateUserConcurrencyMessage { get; set; } = "The item has been modified in the meantime. Refresh the window to see its current state.";
    public string ModalError_UpdateUserUnexpectedTitle { get; set; } = "Unexpected error";
    public string ModalError_UpdateUserUnexpectedMessage { get; set; } = "An unexpected error occurred. Please try again or contact your administrator.";

    public string Button_Back { get; set; } = "Back";
    /// <summary>
    /// Its text, "Summary", is the same as PageCheckout.Title.
    /// </summary>
    public string Button_GoToCheckout { get; set; } = "Summary";
}

/// <summary>
/// This is the largest set of texts in the flow, grouped in regions: consents, parcel-point
/// selection, modals, notifications, buttons, address pickers, validators, checkout errors and demo
/// mode.
/// </summary>
public class PageCheckout
{
    public string Title { get; set; } = "Summary";

    public string SectionContact { get; set; } = "Contact";

    public string Button_ChangeAddressContact { get; set; } = "(change)";
    public string Button_ChangeAddressDelivery { get; set; } = "(change)";

    public string CaptionBuyAs { get; set; } = "Buy as";
    public string CaptionEmail { get; set; } = "Email";

    public string CaptionInvoice { get; set; } = "I need an invoice";

    /// <summary>
    /// Unlike PageAddressData.PlaceholderOptional ("Optional"), this placeholder invites a comment,
    /// in line with the comment section captions below.
    /// </summary>
    public string PlaceholderOptional { get; set; } = "Add your comment here...";
    public string PlaceholderRequired { get; set; } = "Required";
    public string CaptionAddress { get; set; } = "Address";
    public string CaptionCity { get; set; } = "City";

    public string SectionSummary { get; set; } = "Summary";
    public string SectionComment { get; set; } = "Comment";

    /// <summary>
    /// The 1024-character limit appears here only as wording. If a limit on the comment field
    /// changes, this caption has to be edited to match.
    /// </summary>
    public string CommentInfo { get; set; } = "Order comment (optional, max. 1024 characters)";

    public string SelectedDeliveryMethod { get; set; } = "Delivery method:";
    public string SelectedPaymentMethod { get; set; } = "Payment method:";

    public string DeliveryTime { get; set; } = "Estimated lead time";
    /// <summary>
    /// Each lead-time unit has its own format with a {0} slot: string.Format(ReadyTimeHourValue, 2)
    /// gives "2 h", and ReadyTimeDayValue with 3 gives "3 days".
    /// </summary>
    public string ReadyTimeHourValue { get; set; } = "{0} h";
    public string ReadyTimeMinuteValue { get; set; } = "{0} min";
    public string ReadyTimeDayValue { get; set; } = "{0} days";

    public string DeliveryIsThisSameAddress { get; set; } = "The delivery address is same as the contact address.";



    public string ProductValue { get; set; } = "Products value";
    public string TotalIncludeVAT { get; set; } = "Total incl. VAT";
    public string VatValue { get; set; } = "VAT value";

    public string SectionDelivery { get; set; } = "Delivery";

    #region Consents

    public string SectionConsentsShop { get; set; } = "Shop Consents";
    /// <summary>
    /// CaptionConsent_1 ends with "by the" and CaptionConsent_2 starts with "shop.", so the two
    /// form one sentence around a text placed between them. Translations have to keep the split
    /// workable.
    /// </summary>
    public string CaptionConsent_1 { get; set; } = "Your order will be forwarded for processing and will be handled by the";
    public string CaptionConsent_2 { get; set; } = "shop.";
    #endregion

    #region GeoWidgetInPostDialog

    public string Button_SelectParcelPoint { get; set; } = "Select point";
    public string Button_ChangeParcelPoint { get; set; } = "Change point";

    /// <summary>
    /// This title names a single parcel provider. ParcelPointDialogTitle takes the provider as {0}
    /// instead: string.Format(text, "InPost") gives "Parcel point: InPost".
    /// </summary>
    public string GeoWidgetInPostDialogTitle { get; set; } = "Parcel point: InPost";


    public string ParcelPointDialogTitle { get; set; } = "Parcel point: {0}";



    #endregion

    #region Strings Modals

    public string Modal_CouponNotAvailableTitle { get; set; } = "Coupon";
    public string Modal_CouponNotAvailableDetails { get; set; } = "This coupon code was not found or expired. Please change the coupon in the basket.";

    public string Modal_ErrorNewOrderTitle { get; set; } = "New order";
    public string Modal_ErrorNewOrderDetails { get; set; } = "An unexpected error occurred.  Please try again or contact your administrator.";

    #endregion


    #region StringNotificationMessages
    public string Notification_GeoWidgetInPostResultFailedTitle { get; set; } = "Point not found";
    public string Notification_GeoWidgetInPostResultFailedDetail { get; set; } = "Sorry, we couldn't find the point details.";

    public string Notification_GeoWidgetInPostUnexpectedErrorTitle { get; set; } = "Unexpected error";
    public string Notification_GeoWidgetInPostUnexpectedErrorDetail { get; set; } = "An unexpected error occurred. Please try again or contact your administrator.";


    public string Validation_ParcelPointNotSelect { get; set; } = "No delivery point selected";


    public string Notification_ErrorCheckoutOrderTitle { get; set; } = "Order error";
    /// <summary>
    /// This text has two slots: {0} is in quotes and {1} follows the colon. string.Format(text,
    /// "A1", "Failed") gives "The state of your 'A1' order is: Failed".
    /// </summary>
    public string Notification_ErrorCheckoutOrderDesc { get; set; } = "The state of your '{0}' order is: {1}";
    public string Notification_ErrorCheckoutOrderUnexpectedDesc { get; set; } = "An unexpected error occurred. Please try again or contact your shop.";


    public string Notification_ErrorCheckoutConcurrencyCheck { get; set; } = "The item has been modified in the meantime. Refresh the window to see its current state.";


    public string Notification_MakeOrderNotAllowedTitle { get; set; } = "Action unavailable";
    public string Notification_MakeOrderNotAllowedDesc { get; set; } = "It is not possible to place an order in this shop.";


    public string Notification_ErrorParcelPointSelectTitle { get; set; } = "Something went wrong with the parcel point selection.";
    public string Notification_ErrorParcelPointSelectDesc { get; set; } = "No delivery point selected.";

    /// <summary>
    /// The LngIgnore attribute on this pair of validation texts sets them apart from the other
    /// notification texts in this region.
    /// </summary>
    [LngIgnore]
    public string Notification_ValidationErrorTitle { get; set; } = "Validation";
    [LngIgnore]
    public string Notification_ValidationErrorDesc { get; set; } = "There are validation errors in the marked fields.";

    #endregion


    public string ButtonOrder { get; set; } = "Order";

    public string Discount { get; set; } = "Discount";

    #region Buttons

    public string Button_Back { get; set; } = "Back";
    public string Button_NewOrder { get; set; } = "New order";

    #endregion

    #region ModalAddress

    public string ModalTitle_SelectContactAddress { get; set; } = "Select contact address";
    public string ModalTitle_SelectDeliveryAddress { get; set; } = "Select delivery address";

    #endregion

    #region Validator

    public string Validator_AddressCountryNotSupported { get; set; } = "This shop does not deliver to this country.";

    public string Validator_AddressNotCompleted { get; set; } = "This address is incomplete";

    #endregion

    #region Modal_ErrorCheckoutOrder

    public string Modal_ErrorCheckoutOrderTitle { get; set; } = "Order error";
    public string Modal_ErrorCheckoutOrderMessage { get; set; } = "An unexpected error occurred. Please try again or contact your administrator.";
    public string Modal_ErrorCheckoutOrderButtonOk { get; set; } = "OK";

    #endregion

    #region Demo order mode

    /// <summary>
    /// Demo order mode title
    /// </summary>
    public string DemoOrderTitle { get; set; } = "Demo order";

    /// <summary>
    /// Demo order mode message
    /// </summary>
    public string DemoOrderMessage { get; set; } = "Thank you for your tests of our Demo shop. Your data will be deleted automatically. To place a real order please choose a shop from\u00A0our\u00A0shop\u00A0list.";

    #endregion
}

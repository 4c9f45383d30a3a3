/*
 * English default texts for the basket screen: totals and VAT lines, delivery and payment
 * selection, coupon rejection reasons, availability warnings, the clear-basket confirmation and
 * the delivery-unavailable modal. All members but one are settable string properties;
 * NoAvailableDelivery is a public field. Placeholders come in two forms: numbered {0} slots for
 * string.Format, and named tokens such as {MinVal}, {MaxVal}, {Value} and {value} that must be
 * replaced by name.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

public class PageBasket
{
    public string Title { get; set; } = "Basket";
    public string YourBasketTitle { get; set; } = "Your basket";
    public string Coupon { get; set; } = "Coupon";
    public string Summary { get; set; } = "Summary";
    
    public string DeliveryMethod{ get; set; } = "Delivery method";
    public string SectionPaymentOnline { get; set; } = "Online";
    public string PaymentMethod { get; set; } = "Payment method";
    public string PaymentMethodsUndefined { get; set; } = "Undefined";
    public string ProductValue { get; set; } = "Products value";
    public string TotalIncludeVAT { get; set; } = "Total incl. VAT";
    public string VatValue { get; set; } = "VAT value";
    /// <summary>
    /// With {0} set to "12.00", string.Format yields "Add products for 12.00 to your basket to get
    /// this delivery method for free."
    /// </summary>
    public string AddProductInfo { get; set; } = "Add products for {0} to your basket to get this delivery method for free.";
    /// <summary>
    /// {MinVal} and {Value} are named tokens, so string.Format would throw FormatException on this
    /// text. Each must be replaced by name. For example, MinVal 50 and Value 8 give "Minimal
    /// required order value is 50 (add products for 8)."
    /// </summary>
    public string ActivateDeliveryMethodMinValue { get; set; } = "Minimal required order value is {MinVal} (add products for {Value}).";
    /// <summary>
    /// {MaxVal} likewise needs replacement by name, not positional formatting.
    /// </summary>
    public string ActivateDeliveryMethodMaxValue { get; set; } = "Maximum allowed order value of {MaxVal}.";

    public string Button_AddProduct { get; set; } = "Continue shopping";
    public string Button_Checkout { get; set; } = "Checkout";
    public string MinimalOrder { get; set; } = "Minimum value";
    /// <summary>
    /// The slot sits inside the parentheses: formatting with 20 gives "Base payment (20)".
    /// </summary>
    public string BasePayment { get; set; } = "Base payment ({0})";
    
    public string Discount { get; set; } = "Discount";
    public string DeliveryDiscountInfo { get; set; } = "Free shipping";
    public string ForOnePice { get; set; } = "per piece";
    
    public string CouponForSelectedProduct { get; set; } = "on selected products";
    public string CouponForAllSelectedProduct { get; set; } = "on all products";
    

    
    public string NoCouponOnlyForRegisteredAndMobileUser { get; set; } = 
        "Sorry, the coupon can be used only by registered users or via mobile application.";
    public string NoCouponOnlyForRegisteredUser { get; set; } =
        "Sorry, the coupon is only for registered users.";
    public string NoCouponOnlyOneTime { get; set; } =
        "Sorry, the coupon has already been used.";
    public string NoCouponOnlyFirstOrder { get; set; } =
        "Sorry, the coupon is only valid for your first order in our shop.";
    /// <summary>
    /// This token is lowercase {value}, unlike {Value} in ActivateDeliveryMethodMinValue. A
    /// case-sensitive replacement has to use this exact spelling.
    /// </summary>
    public string NoMinimumValueForCoupon { get; set; } =
        "Sorry, the coupon is valid for orders over {value}";
    public string CouponExpiredInfo { get; set; } =
        "Sorry, the coupon has already expired";
    public string NoProductForCouponInfo { get; set; } = 
        "Sorry, there is no product in the basket to which the coupon can be applied.";
    public string NoCouponInfo { get; set; } = "Sorry, such a coupon does not exist";
    public string NoLongerAvailableProductInfo { get; set; } = "The basket contains products that are no longer available in the offer.";
    public string NoLongerAvailableProductByChannelInfo { get; set; } = "The basket contains products that are no longer available in the offer of the selected location.";
    public string NoLongerAvailableProductByPlatformInfo { get; set; } = "The basket contains products that are no longer available in the offer on this platform.";
    public string NoLongerAvailableOptionInfo { get; set; } = "The basket contains products with options that are no longer available.";
    /// <summary>
    /// Formatting with 30 gives "Your order value will be increased to 30 to achieve a minimum
    /// order value."
    /// </summary>
    public string BaseChargeValueInfo { get; set; } = "Your order value will be increased to {0} to achieve a minimum order value.";
    public string DeliveryNotSelected { get; set; } = "The delivery method is not selected";
    /// <summary>
    /// Unlike every other member here, this is a public field, not an auto-property. Code that
    /// finds texts through properties alone, such as Type.GetProperties, will not see it.
    /// </summary>
    public string NoAvailableDelivery = "No available delivery methods";
    public string ProductsNotSelected { get; set; } = "The order has no products";
    
    public string Button_ClearAll { get; set; } = "Clear all";
    public string ClearBasketModalTitle { get; set; } = "Clear your basket?";
    public string ClearBasketModalDesc { get; set; } = "All items in the basket will be permanently deleted.";
    public string Button_Cancel { get; set; } = "Cancel";
    public string Button_ClearBasket { get; set; } = "Yes, clear";
    
    public string Button_Confirm { get; set; } = "OK";
    public string NoOnlineProvidersModalTitle { get; set; } = "No possibility of purchase";
    public string NoOnlineProvidersModalDesc { get; set; } = "The shop does not offer online payment options. Please contact the shop.";

    public string Button_Apply { get; set; } = "Apply";
    public string Button_Change { get; set; } = "Change";
    
    public string Unavailable { get; set; } = "Unavailable";
    
    public string ModalDeliveryUnavailableTitle { get; set; } = "Delivery method not available";
    public string ModalDeliveryUnavailableDesc { get; set; } = "Sorry, but this delivery method cannot be selected:";
    public string UnavailableDue_NotMatchAtAll { get; set; } = "This delivery method is not available for any of the products you have in your basket.";
    /// <summary>
    /// Uses the same named {MinVal} token as ActivateDeliveryMethodMinValue, and the next line uses
    /// {MaxVal}, so the same by-name replacement applies to both.
    /// </summary>
    public string UnavailableDue_MinOrderValue { get; set; } = "The minimum order value for this delivery method is {MinVal}";
    public string UnavailableDue_MaxOrderValue { get; set; } = "With this delivery method we can send only orders with a value of up to {MaxVal}";
    /// <summary>
    /// The [b] and [/b] markers are literal text that string.Format leaves untouched; only {0} is
    /// filled. For example, "Poster" gives "[b]Poster[/b] - this product cannot be sent", and
    /// turning the markers into bold is left to whatever displays the string.
    /// </summary>
    public string UnavailableDue_ProductSize { get; set; } = "[b]{0}[/b] - this product cannot be sent";
    /// <summary>
    /// Same [b]{0}[/b] layout as the line above. A translation must keep the markers paired around
    /// {0}.
    /// </summary>
    public string UnavailableDue_ProductQuantity { get; set; } = "[b]{0}[/b] - this product cannot be sent in such quantity";
    public string UnavailableDue_CategoryQuantity { get; set; } = "[b]{0}[/b] - products from this category cannot be sent in such quantity";
}

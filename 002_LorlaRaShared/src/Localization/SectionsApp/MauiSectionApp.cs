/*
 * Groups English default texts for the MAUI client into nested section classes: sales channel
 * search, welcome and permission prompts, photo gallery, shop selection and shared popup buttons.
 * MauiSectionApp creates one instance of each section in its property initialisers, so a nested
 * string can be read straight after construction without any setup. Every text is a public
 * settable property, so a whole section or a single string can be swapped at run time. Two
 * placeholder styles occur: numbered {0} and {1} slots for string.Format, and the named
 * {MobileAppName} token, which has to be substituted separately.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

/// <summary>
/// In most cases, we use a browser client.
/// This client allows a user to start the shop without any installation; we link directly to a web shop version.
/// However, we cannot use the device camera in browsers. Thanks to this MAUI client, we can take advantage of the camera.
/// </summary>
public class MauiSectionApp
{
    /// <summary>
    /// Section objects are created eagerly here. Assigning null through one of these setters
    /// removes the default, and a later read of a string in that section would throw
    /// NullReferenceException.
    /// </summary>
    public PageSalesChannelSearch SalesChannelSearchPage { get; set; } = new PageSalesChannelSearch();
    public PageWelcome WelcomePage { get; set; } = new PageWelcome();
    public PagePhotos PhotosPage { get; set; } = new PagePhotos();
    
    public ButtonsCommon Buttons { get; set; } = new ButtonsCommon();
    
    public PageSelect SelectPage { get; set; } = new PageSelect();
    
    /// <summary>
    /// Captions for the screen where the user chooses how to find a shop: by number, QR code,
    /// nearest shops, product search or the demo shop.
    /// </summary>
    public class PageSelect
    {
        public string HaveShopNumber { get; set; } = "I already have my shop number";
        public string OtherOptions { get; set; } = "Other options";
        public string ScanQrCode { get; set; } = "Scan QR Code";
        public string ShowNearestShops { get; set; } = "Find the nearest shops";
        public string FindProduct { get; set; } = "Find a product";
        public string CheckDemoShop { get; set; } = "Check the DEMO shop";
        public string SelectShop { get; set; } = "Select shop";
        public string SelectBrand { get; set; } = "Select brand";
    }
    
    /// <summary>
    /// Used in popup dialogs
    /// </summary>
    public class ButtonsCommon
    {
        /// <summary>
        /// These popup captions are separate from PageBasket's own Button_Cancel and Button_Apply,
        /// so changing a text here leaves those unchanged.
        /// </summary>
        public string Cancel { get; set; } = "Cancel";
        public string Apply { get; set; } = "Apply";
        public string Ok { get; set; } = "OK";
    
        public string Search { get; set; } = "Search"; 
        
        public string Settings { get; set; } = "Settings";
        public string Refresh { get; set; } = "Refresh";
        public string Retry { get; set; } = "Retry";
        public string InstallButton { get; set; } = "Install";
        public string Accept { get; set; } = "Accept";
    }

    public class PagePhotos
    {
        public string ButtonUnselectAll { get; set; } = "Unselect all";
        public string ButtonSelectAll { get; set; } = "Select all";
        /// <summary>
        /// One positional slot: string.Format(ButtonLoad, 12) gives "Load (12)". A translation must
        /// keep {0}, or the number disappears from the button.
        /// </summary>
        public string ButtonLoad { get; set; } = "Load ({0})";
        public string GalleryTitle { get; set; } = "Photo Gallery";
        public string NoPhotosInGallery { get; set; } = "There are no photos in the phone's gallery or some problems with access to photos have occurred";

        public string LeftPhotos { get; set; } = "Left"; 
            
        /// <summary>
        /// Two positional slots filled in order: string.Format(ButtonLoadOf, 3, 10) gives "Left (3
        /// of 10)". A translation may reorder {0} and {1} but must keep both indices.
        /// </summary>
        public string ButtonLoadOf { get; set; } = "Left ({0} of {1})"; 
    }

    public class PageWelcome
    {
        public string WelcomeText { get; set; } = "Order prints and create unique gifts for yourself and your loved ones. Choose from a number of photo shops from all over the country.";
        public string TapToStart { get; set; } = "Tap to start";

        public string MetteredConnectionWarning { get; set; } =
            "We've detected that you're using mobile data. Make sure your tariff plan includes transfer of data to avoid additional charges.";
        public string NoInternetConnectionWarning { get; set; } = "Please be advised. We noticed that you don't have access to the Internet. It is necessary to continue";
        
        public string LocationRequestTitle { get; set; } = "Access to Location";
        /// <summary>
        /// {MobileAppName} is a named token, not a composite-format index. Passing this text
        /// unchanged to string.Format throws FormatException, so the token must be replaced by
        /// name, and a translation has to keep its exact spelling.
        /// </summary>
        public string LocationRequestMessage { get; set; } = "{MobileAppName} requires access to your location in order to suggest a shop nearest to you.";
        
        public string CameraAccessTitle { get; set; } = "Access to the Camera";
        /// <summary>
        /// Uses the same {MobileAppName} token as LocationRequestMessage, with the same by-name
        /// replacement.
        /// </summary>
        public string CameraAccessMessage { get; set; } = "{MobileAppName} needs access to your camera to use it as a QR code scanner";
        
        public string PhotosAccessTitle { get; set; } = "Access to Photos";
        public string PhotosAccessMessage { get; set; } = "{MobileAppName} needs access to your photos to choose product(s) for order";
        public string AccessDeniedTitle { get; set; } = "Access denied";
        public string PhotosAccessDeniedMessage { get; set; } = "Access to the Photos is denied. Without this access you cannot order any product from the shops.";
        public string StorageAccessDeniedMessage { get; set; } = "Access to the Storage is denied. Without this access you cannot order any product from the shops.";
        
        public string StorageAccessTitle { get; set; } = "Access to the Storage";
        public string StorageAccessMessage { get; set; } = "{MobileAppName} needs access to your storage to choose product(s) for order";
        /// <summary>
        /// This message and the storage and photos messages above all carry {MobileAppName}.
        /// </summary>
        public string PhotosAndroidAccessMessage { get; set; } = "{MobileAppName} requires access to your photos. Grant it manually in the system settings.";

        
        // update
        public string ObligatoryUpdateMessage { get; set; } = "A new version of {MobileAppName} is available. To run the {MobileAppName} you must download and install it first.";
        /// <summary>
        /// ObligatoryUpdateMessage above contains {MobileAppName} twice. Replacing only the first
        /// occurrence would leave the second one as literal text.
        /// </summary>
        public string OptionalUpdateMessage { get; set; } = "A new version of {MobileAppName} is available. Do you want to download and install it now?";
        public string UpdateTitle { get; set; } = "Update Available";
        public string OpenShopErrorTitle { get; set; } = "Something went wrong...";
        public string OpenShopErrorMessage { get; set; } = "Something went wrong with opening the Shop. Please install the update manually.";

        // general
        public string GeneralMessageTitle { get; set; } = "Information";
        
        public string ConnectionFailureTitle { get; set; } = "Connection Failure";
        public string ConnectionFailureMessage { get; set; } = "A network error occurred. Please try to use different Internet provider or try again later.";

        public string SslErrorTitle { get; set; } = "SSL Handshake Error";
        public string SslErrorMessage { get; set; } = "An SSL handshake error occurred. Please try again later.";
    }
    
    public class PageSalesChannelSearch
    {
        /// <summary>
        /// Search page captions. ScanQRCode here and SelectPage.ScanQrCode are distinct properties
        /// with the same default, so each one has to be translated on its own.
        /// </summary>
        public string LookingFor { get; set; } = "Enter shop number, shop name or address";
        public string FilterBy { get; set; } = "Filter...";
        public string LoadMore { get; set; } = "Load more";
        public string Country { get; set; } = "Country";
        public string ProductCategory { get; set; } = "Product category";
        public string DeliveryMethods { get; set; } = "Delivery method";
        public string Other { get; set; } = "Other";
        public string ScanQRCode { get; set; } = "Scan QR Code";
        public string SortBy { get; set; } = "Sort by:";
    }
    
}

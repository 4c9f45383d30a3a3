/*
 * English default texts for the shop flow, grouped into nested section classes: photo source
 * picker, product list, product details, the two product editors and the shared tile and preview
 * component. ShopSectionApp creates one instance of each section on construction, so nested
 * strings can be read straight away. The prints editor and the multi-product editor both derive
 * from the abstract PagesProductEditorBase, which supplies their shared buttons, notifications,
 * upload progress and validation texts, and each subclass adds its own strings. Most texts are
 * settable properties, but several in PageEditorPrintsProduct are public fields. Placeholders are
 * numbered {0} and {1} slots, plus a named {SolutionName} token in the photo source presenter.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

public class ShopSectionApp
{
    /// <summary>
    /// The abstract PagesProductEditorBase cannot be created on its own. Here its texts are reached
    /// through EditorPrintsProductPage and EditorMultiProductPage.
    /// </summary>
    public PageProductDetails ProductDetailsPage { get; set; } = new PageProductDetails();
    public PageProducts ProductsPage { get; set; } = new PageProducts();
    public PageEditorPrintsProduct EditorPrintsProductPage { get; set; } = new PageEditorPrintsProduct();
    public PageEditorMultiProduct EditorMultiProductPage { get; set; } = new PageEditorMultiProduct();

    public PresenterUsePhoto UsePhotoPresenter { get; set; } = new PresenterUsePhoto();
    
    public ComponentEditorTileAndPreview EditorTileAndPreviewComponents { get; set; } = new ComponentEditorTileAndPreview();
    
    
    /// <summary>
    /// Captions for choosing where photos come from. The defaults of Button_FileBrowse and
    /// Button_FileAppBrowse are quoted word for word in
    /// PagesProductEditorBase.ErrorFileAccessDetails, and nothing links the two, so renaming a
    /// button means editing that message by hand.
    /// </summary>
    public class PresenterUsePhoto
    {
        public string Title { get; set; } = "Use photos from";
        public string Button_FileBrowse { get; set; } = "My device";
        public string Button_FileBrowseDesc { get; set; } = "Built-in photo selector provided by the app.";
        
        public string Button_FileAppBrowse { get; set; } = "System Photo Picker";
        public string Button_FileAppBrowseDesc { get; set; } = "A photo selector dependent on a phone manufacturer.";

        public string Button_AddPhotos { get; set; } = "My order";
        public string Button_AddPhotosDesc { get; set; } = "Photos that have already been used in the current order.";
        
        public string Button_Cancel { get; set; } = "Cancel";
        
        /// <summary>
        /// {SolutionName} is a named token. Passing this text unchanged to string.Format throws
        /// FormatException, so the token has to be replaced by name.
        /// </summary>
        public string Login_Line1 { get; set; } = "Your photos will be uploaded to the {SolutionName} server.";
        public string Login_Line2 { get; set; } = "Have an account?";
        public string Login_LogIn { get; set; } = "Sign in";
        
        public string Consent_1 { get; set; } = "By sending photos, I accept the";
        public string Consent_2 { get; set; } = "Privacy Policy";
        public string Consent_3 { get; set; } = "and";
        public string Consent_4 { get; set; } = "Terms & Conditions";
        /// <summary>
        /// This last piece also carries the {SolutionName} token and needs the same by-name
        /// replacement.
        /// </summary>
        public string Consent_5 { get; set; } = "of {SolutionName} as they stand.";
    }
    
    /// <summary>
    /// Step 1 of new order creation
    /// </summary>
    public class PageProducts
    {
        public string Title { get; set; } = "Products";
    }
    
    /// <summary>
    /// Step 2 of new order creation
    /// </summary>
    public class PageProductDetails
    {
        public string SectionCustomize { get; set; } = "Options";
        public string SectionPrices { get; set; } = "Prices";
        public string SectionVariants { get; set; } = "Variants";
        public string SectionPricesBottomInfo { get; set; } = "All prices excl. shipping cost and incl. VAT.";

        public string TabHeaderProductsQuantity { get; set; } = "QUANTITY";
        public string TabHeaderProductsPrice { get; set; } = "YOUR PRICE";
        
        public string PricePerPiece { get; set; } = "pc";
        
        public string PricePieces { get; set; } = "pcs";
        
        /// <summary>
        /// Formatting with 100 gives "100 or more".
        /// </summary>
        public string PriceMore { get; set; } = "{0} or more";
        
        
        public string Button_ChoosePhotos { get; set; } = "Choose photos";
        public string Button_AddToBasket { get; set; } = "Add to basket";
        
        public string Exception_CreateOrder { get; set; } = "Sorry, something went wrong while creating the order.";

        
        public string Notification_ShopRefreshErrorTitle { get; set; } = "Shop update failed";
        public string Notification_ShopRefreshErrorDetails { get; set; } = "Sorry, we were unable to read the details of this shop. Please try again later.";
        public string Notification_OrderRefreshErrorTitle { get; set; } = "Order update failed";
        public string Notification_OrderRefreshErrorDetails { get; set; } = "Sorry, we were unable to read the details of this order. Please try again later.";

    }
    
    /// <summary>
    /// Step 3 of new order creation
    /// </summary>
    public abstract class PagesProductEditorBase 
    {
        /// <summary>
        /// Defaults declared in this abstract base are inherited by both editor pages, so changing
        /// a default here changes it for PageEditorPrintsProduct and PageEditorMultiProduct alike.
        /// </summary>
        public string Button_AddMorePhotos { get; set; } = "Add photos";
        public string Button_AddToBasket { get; set; } = "Add to basket";
        public string Button_UpdateBasket { get; set; } = "Apply changes";
        
        public string Notification_ShopConfigRefreshErrorTitle { get; set; } = "Shop configuration";
        public string Notification_ShopConfigRefreshErrorDetails { get; set; } = "An error occurred while updating the shop configuration. Please try again later.";
        public string Notification_OrderUpdateErrorTitle { get; set; } = "Order update";
        public string Notification_OrderUpdateErrorDetails { get; set; } = "Please try again, something went wrong while updating the order.";
        
        public string Notification_ProductNotFoundTitle { get; set; } = "Product not found";
        public string Notification_ProductNotFoundDetails { get; set; } = "We can't find this product in the shop. Please try again.";
        
        public string Notification_AddToBasketUnexpectedErrorTitle { get; set; } = "Error";
        public string Notification_AddToBasketUnexpectedDetails { get; set; } = "Sorry, something went wrong. Please try again later or contact us.";

        public string Notification_FileLimitTitle { get; set; } = "File limit";
        /// <summary>
        /// The slot receives the limit value. For example, 50 gives "You are trying to upload too
        /// many files. The file limit is: 50."
        /// </summary>
        public string Notification_FileLimitDetails { get; set; } = "You are trying to upload too many files. The file limit is: {0}.";
        
        public string Notification_FileUploadTitle { get; set; } = "File upload";
        public string Notification_FileUploadDetails { get; set; } = "An unexpected error occurred while uploading the file.";
        
        public string ModalError_UpdateUserConcurrencyTitle { get; set; } = "Modification error";
        public string ModalError_UpdateUserConcurrencyMessage { get; set; } = "The item has been modified in the meantime. Refresh the window to see its current state.";
        
        /// <summary>
        /// Progress texts with two slots filled in order: string.Format(BottomState_Uploading, 3,
        /// 10) gives "Uploading 3 of 10 files". BottomState_Thumbnails works the same way.
        /// </summary>
        public string BottomState_Thumbnails { get; set; } = "Preparing {0} of {1} files";
        public string BottomState_Uploading { get; set; } = "Uploading {0} of {1} files";
        public string BottomState_Prepare { get; set; } = "Preparing";
        /// <summary>
        /// BottomState_Stopped and BottomState_Cancelled share the same default text but are
        /// separate properties, so translating one leaves the other in English. Formatting either
        /// with 4 gives "Upload stopped. 4 photos left."
        /// </summary>
        public string BottomState_Stopped { get; set; } = "Upload stopped. {0} photos left.";
        public string BottomState_Failed { get; set; } = "Upload failed. {0} photos.";
        public string BottomState_Cancelled { get; set; } = "Upload stopped. {0} photos left.";
        
        /// <summary>
        /// Button_Continue defaults to "Retry", the same as Button_Retry. The two remain
        /// independent properties.
        /// </summary>
        public string Button_Continue { get; set; } = "Retry";
        public string Button_Cancel { get; set; } = "Cancel";
        public string Button_Retry { get; set; } = "Retry";
        public string Button_Stop { get; set; } = "Stop";
        
        
        /// <summary>
        /// Errors with images verifications
        /// </summary>
        public string Validation_Title { get; set; } = "Complete the required items!";
        public string Validation_Message { get; set; } = "Review all photos and pay attention to the orange warnings.";
        public string Validation_CropperTitle { get; set; } = "A photo cropping error occurred";
        /// <summary>
        /// Formatting with 2 and 8 gives "2 of 8 photos lost information about the selected
        /// crop...". The quoted 'Verify' matches
        /// ComponentEditorTileAndPreview.ValidationCropperError only by default text.
        /// </summary>
        public string Validation_CropperMessage { get; set; } = "{0} of {1} photos lost information about the selected crop and the default crop was restored. We have marked them with a 'Verify' flag. Review the photos, correct the crop if necessary and try to add the photos to your basket again.";
        public string Validation_CropperOkButton { get; set; } = "OK";

        public string ErrorFileAccessTitle { get; set; } = "Photo loading error.";
        /// <summary>
        /// Quotes the default captions "My device" and "System Photo Picker" from
        /// PresenterUsePhoto. They must be kept in step with those properties by hand.
        /// </summary>
        public string ErrorFileAccessDetails { get; set; } = "If the built-in photo selector (My device) has been used, please try to change it to the system selector (System Photo Picker) and load photos one more time.";
        
    }
    
    /// <summary>
    /// Adds prints-specific texts on top of the inherited editor strings: group edit and delete
    /// actions, limit warnings, centre upload states, the file table and the delete-all
    /// confirmation.
    /// </summary>
    public class PageEditorPrintsProduct : PagesProductEditorBase
    {
        public string Button_SkipFailed { get; set; } = "Skip failed files";
        public string Button_SkipCancelled { get; set; } = "Skip cancelled files";
        
        /// <summary>
        /// From here on, several members are public fields rather than auto-properties. Anything
        /// that discovers texts through properties alone, such as Type.GetProperties, will not see
        /// them.
        /// </summary>
        public string ModalManageAllTitle = "All photos";
        /// <summary>
        /// The slot sits in the parentheses: 4 gives "Selected photos (4)".
        /// </summary>
        public string ModalManageSelectedTitle = "Selected photos ({0})";
        
        public string Button_All { get; set; } = "Edit all";
        public string Button_EditSelected { get; set; } = "Group edit";
        public string Button_Delete { get; set; } = "Delete";
        public string Button_DeleteAll { get; set; } = "Delete all";
        public string Button_Duplicate { get; set; } = "Duplicate";
        
        public string SelectedItems { get; set; } = "Selected";
        
        public string ModalTransformationText = "Select photo(s) to enable image transformations";
        public string ModalTransformationButtonOk = "OK";

        public string BottomState_ExceedLimit { get; set; } = "Limit exceeded by:";
        public string BottomState_OverLimitLine1 { get; set; } = "Number of allowed prints has been exceeded.";
        public string BottomState_OverLimitLine2 { get; set; } = "Remove some files or decrease number of print copies.";
        
        /// <summary>
        /// PrintsCount here and ItemsCount in PageEditorMultiProduct share the same "Value: {0}"
        /// default but are separate members. Formatting with 12 gives "Value: 12".
        /// </summary>
        public string PrintsCount { get; set; } = "Value: {0}";
        /// <summary>
        /// NextPriceTier is declared in both editor subclasses rather than in the base, so each
        /// copy is edited separately. Formatting with 3 gives "Add 3 more photos to lower the
        /// price".
        /// </summary>
        public string NextPriceTier { get; set; } = "Add {0} more photos to lower the price";
        public string PhotoPackLeftItems = "Left";
        
        
        public string CenterText_Uploading = "Uploading..."; 
        public string CenterText_Cancelled = "Oh no! Abort loading photos?"; 
        public string CenterText_Failed = "Oops! Something went wrong"; 
        
        /// <summary>
        /// A field with one slot: string.Format(CenterState_Photos, 7) gives "7 photos".
        /// </summary>
        public string CenterState_Photos = "{0} photos";
        public string CenterState_UploadInfos { get; set; } = "Successfully uploaded";
        public string CenterState_ButtonMoreDetails { get; set; } = "more details";
        /// <summary>
        /// Formatting with 2 gives "Failed: 2".
        /// </summary>
        public string CenterState_ShortFailed { get; set; } = "Failed: {0}";

        public string CenterState_Fail { get; set; } = "Upload failed or files corrupted";
        public string CenterState_Canceled { get; set; } = "Cancelled files";


        
        public string TableFileName = "File";
        public string TableFileState = "State";
        
        /// <summary>
        /// The delete-all confirmation is held in fields. ModalDeleteAllQuestion_Cancel and the
        /// inherited Button_Cancel are separate members with the same default.
        /// </summary>
        public string ModalDeleteAllQuestion_Title = "Just Confirming!";
        public string ModalDeleteAllQuestion_Text = "Are you sure you want to delete all uploaded photos? These files will be permanently removed.";
        public string ModalDeleteAllQuestion_Confirm = "Delete";
        public string ModalDeleteAllQuestion_Cancel = "Cancel";
    }
    
    /// <summary>
    /// Inherits every PagesProductEditorBase text and adds the incomplete-product warning, its own
    /// add button and its own value and price-tier counters.
    /// </summary>
    public class PageEditorMultiProduct : PagesProductEditorBase
    {
        public string Button_Add { get; set; } = "Add photos";

        public string Notification_RequiredElementsWarningTitle { get; set; } = "Incomplete product";
        public string Notification_RequiredElementsWarningDetails { get; set; } = "Please complete all required product items.";
        
        public string ItemsCount { get; set; } = "Value: {0}";
        public string NextPriceTier { get; set; } = "Add {0} more photos to lower the price";
    }
    
    /// <summary>
    /// Texts for the per-photo tile and full preview editor: processing tooltips, image info, crop,
    /// border, text and filter options, group-edit captions and tile action tooltips.
    /// </summary>
    public class ComponentEditorTileAndPreview
    {
        public string Title_Preview { get; set; } = "Preview";
        
        public string Button_ImageChoose { get; set; } = "Choose photo";
        
        public string Button_CropRotate { get; set; } = "Rotate crop";

        public string Button_FullFrame { get; set; } = "Full frame";
        public string Button_Border { get; set; } = "Border";
        public string Button_Apply { get; set; } = "Save changes";

        public string YourTextTextBox { get; set; } = "Your text";
        public string YourTextDesc { get; set; } = "Your text:";
        
        
        /// <summary>
        /// If you want to change file processing tooltips:
        /// </summary>
        public string Tooltip_State_UploadPrepare { get; set; } = "Preparing to upload";
        /// <summary>
        /// The Tooltip_State_* strings name the stages a file passes through, from preparing and
        /// thumbnail loading to cloud upload and processing, plus the error, cancelled and too-big
        /// outcomes.
        /// </summary>
        public string Tooltip_State_UploadThumbnail { get; set; } = "Thumbnail loading";
        public string Tooltip_State_SuccessUploadThumbnail { get; set; } = "Waiting to be uploaded to the cloud";
        public string Tooltip_State_UploadServer { get; set; } = "Uploading to the cloud";
        public string Tooltip_State_Processing { get; set; } = "Processing on the cloud";
        public string Tooltip_State_OnServer { get; set; } = "On server";
        public string Tooltip_State_Error { get; set; } = "Error";
        public string Tooltip_State_Cancelled { get; set; } = "Canceled";
        public string Tooltip_State_FileToBig { get; set; } = "The file is too big.";
        
        /// <summary>
        /// When n-photos are selected
        /// </summary>
        public string Quantity { get; set; } = "Quantity";
        /// <summary>
        /// ManageAll_* captions cover editing several selected photos at once. ManageAll_CropRotate
        /// and Button_CropRotate, for instance, are separate members with the same default text.
        /// </summary>
        public string ManageAll_CropRotate { get; set; } = "Rotate crop";
        public string ManageAll_FullFrame { get; set; } = "Full frame";
        public string ManageAll_Border { get; set; } = "Border";
        public string ManageAll_Quantity { get; set; } = "Quantity";
        /// <summary>
        /// "many" is a plain word with no slot. Passing it through string.Format leaves it
        /// unchanged.
        /// </summary>
        public string ManageAll_QuantityMany { get; set; } = "many";
        
        
        /// <summary>
        /// If you want to change upload tooltips
        /// </summary>
        public string Notification_FileExceedsLimit { get; set; } = "File exceeds {0} limit";
        public string Notification_UploadFailed { get; set; } = "Upload failed";
        public string Notification_ProcessingFailed { get; set; } = "File processing failed";
        
        /// <summary>
        /// Each tooltip takes one value with the unit written right after the slot: Width with 4000
        /// gives "Width: 4000px", and Size with 2.5 gives "Size: 2.5mb".
        /// </summary>
        public string TooltipImageInfo_Width { get; set; } = "Width: {0}px";
        public string TooltipImageInfo_Height { get; set; } = "Height: {0}px";
        public string TooltipImageInfo_Size { get; set; } = "Size: {0}mb";

        public string InfoUploading { get; set; } = "The preview you see may show lower quality because the full photo is still being loaded.";

        public string EditOption_Info { get; set; } = "Image";
        public string EditOption_Crop { get; set; } = "Crop";
        public string EditOption_Border { get; set; } = "Border";
        public string EditOption_Text { get; set; } = "Text";
        public string EditOption_Effect { get; set; } = "Filters";
        
        public string TitleManage { get; set; } = "Manage";
        
        public string ImageInfo { get; set; } = "Info";
        public string FileName { get; set; } = "File name:";
        public string Resolution { get; set; } = "Resolution:";
        public string CaptureDate { get; set; } = "Capture date:";
        public string Copies { get; set; } = "QUANTITY";

        public string ChoosePhoto { get; set; } = "Choose photo";
        public string ChangePhoto { get; set; } = "Change photo";
        

        public string Transform { get; set; } = "Transformations";
        public string ButtonRotateRightImage { get; set; } = "Rotate right";
        public string ButtonRotateLeftImage { get; set; } = "Rotate left";
        public string ButtonFlip { get; set; } = "Flip";
        public string ButtonFileInfo { get; set; } = "File info";
        
        
        public string ButtonPreviously { get; set; } = "Previous";
        public string ButtonNext { get; set; } = "Next";

        public string Preview { get; set; } = "Preview";
        public string CurrentlyUploading { get; set; } = "One of the files is currently being loaded";
        


        /// <summary>
        /// NoCropping and CroppingOriginal both default to "Original" but are distinct members, so
        /// each has to be translated separately.
        /// </summary>
        public string NoCropping { get; set; } = "Original";
        public string TitleCropOrientation { get; set; } = "Crop orientation";
        public string Cropping { get; set; } = "Cropping";
        public string CroppingAuto { get; set; } = "Auto-Crop";
        /// <summary>
        /// CroppingAutoSystem and CroppingAutoLaboratory hold parenthesised phrases, and their
        /// defaults include the brackets themselves.
        /// </summary>
        public string CroppingAutoSystem { get; set; } = "(center cropping)";
        public string CroppingAutoLaboratory { get; set; } = "(laboratory cropping)";
        public string CroppingOriginal { get; set; } = "Original";
        public string CroppingCustom { get; set; } = "My crop";
        public string CroppingFullFrame { get; set; } = "Full frame";

        /// <summary>
        /// ButtonRotateCrop repeats the "Rotate crop" default of Button_CropRotate and
        /// ManageAll_CropRotate as a separate member.
        /// </summary>
        public string ButtonRotateCrop { get; set; } = "Rotate crop";
        public string ButtonRotateLandscapeCrop { get; set; } = "Landscape";
        public string ButtonRotatePortraitCrop { get; set; } = "Portrait";
        public string ButtonRotateSquareCrop { get; set; } = "Square";
        
        public string Border { get; set; } = "Border";
        public string BorderNone { get; set; } = "Without border";
        public string BorderWith { get; set; } = "With border";
        
        public string Text { get; set; } = "Text";
        public string ProductOptional { get; set; } = "(optional)";
        
        
        
        public string Effect { get; set; } = "Filter";
        public string EffectNone { get; set; } = "None";
        public string EffectBlackAndWhite { get; set; } = "Black & White";
        public string EffectSepia { get; set; } = "Sepia";
        
        public string TooltipCancel { get; set; } = "Cancel";
        public string TooltipDelete { get; set; } = "Delete";
        public string TooltipDuplicate { get; set; } = "Duplicate";
        public string TooltipFullPresenter { get; set; } = "Edit";
        public string TooltipAddImage { get; set; } = "Add photo";
        public string TooltipSetText { get; set; } = "Text";
        
        public string ButtonDeleteAll { get; set; } = "Delete all";
        public string ButtonDelete { get; set; } = "Delete";
        public string ButtonCancel { get; set; } = "Cancel";

        /// <summary>
        /// This is the "Verify" flag quoted inside
        /// PagesProductEditorBase.Validation_CropperMessage. Nothing binds the two, so a
        /// translation of one needs a matching change to the other.
        /// </summary>
        public string ValidationCropperError { get; set; } = "Verify";
    }
}

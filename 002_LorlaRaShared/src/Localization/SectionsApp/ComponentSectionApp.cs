/*
 * Groups the default English texts for reusable UI components. The outer class exposes one
 * instance of each nested text class through a property, created at construction so none starts
 * out null. The nested classes hold plain labels for product tiles, icon captions, an availability
 * filter, a picture-selection dialog and a sales-channel menu.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

public class ComponentSectionApp
{
    /// <summary>
    /// Property names differ from their type names (TileComponent is of type Tile, TailContainer is
    /// of type ContainerTail), so any access by name must use the property name.
    /// </summary>
    public Tile TileComponent { get; set; } = new Tile();
    public ContainerTail TailContainer { get; set; } = new ContainerTail();

    public FilterAvailability AvailabilityFilter { get; set; } = new FilterAvailability();
    public DialogMyFiles MyFilesDialog { get; set; } = new DialogMyFiles();

    public SalesChannelMenu MenuSalesChannel { get; set; } = new SalesChannelMenu();

    /// <summary>
    /// This is a public field rather than a property, unlike its neighbours, so reflection over
    /// properties alone (Type.GetProperties) does not find it. string.Format(text, "5") gives "From
    /// 5", whereas Tile.PriceFrom holds only the word with no value slot.
    /// </summary>
    public string PriceFrom = "From {0}";

    public class Tile
    {
        public string PriceFrom { get; set; } = "From";

        public string Promo { get; set; } = "Promo";
        public string Xmas { get; set; } = "Xmas";
        public string New { get; set; } = "New";
        /// <summary>
        /// The property is named Eastern but its text reads "Easter"; code that refers to it must
        /// use the name as it stands.
        /// </summary>
        public string Eastern { get; set; } = "Easter";
        public string Vday { get; set; } = "Valentine's day";
        public string Hot { get; set; } = "Hot";
        public string Bestseller { get; set; } = "Bestseller";
    }

    public class ContainerTail
    {
        public string IconText_Enter { get; set; } = "Open";
        public string IconText_Edit { get; set; } = "Edit";
        public string IconText_Download { get; set; } = "Download";
        /// <summary>
        /// This is separate from CommonSectionApp.Delete even though both read "Delete", so
        /// changing one leaves the other unchanged.
        /// </summary>
        public string IconText_Delete { get; set; } = "Delete";
        public string IconText_Replace { get; set; } = "Replace";

        public string IconText_Add { get; set; } = "Add";

        public string IconText_Back { get; set; } = "Back";
        public string IconText_Menu { get; set; } = "More";
        public string IconText_Lock { get; set; } = "Locked";
    }

    public class FilterAvailability
    {
        public string AvailabilityDisabled { get; set; } = "Disabled";
        public string AvailabilityEnabled { get; set; } = "Enabled";
    }

    public class DialogMyFiles
    {
        public string Title { get; set; } = "Select pictures";
        public string Button_Cancel { get; set; } = "Cancel";
        public string Button_Select { get; set; } = "Select";
        public string Button_UnselectAll { get; set; } = "Unselect all";
        public string Button_SelectAll { get; set; } = "Select all";
    }

    public class SalesChannelMenu
    {
        /// <summary>
        /// TextCart reads "Basket", the same as CommonSectionApp.UserMenu_Basket, but the two
        /// values are independent.
        /// </summary>
        public string TextCart { get; set; } = "Basket";
        public string TextSignIn { get; set; } = "Sign in";
        public string TextAccount { get; set; } = "Account";
        public string TextCompanyData { get; set; } = "Company data";
        public string TextTermsConditions { get; set; } = "Terms & Conditions";
        public string TextPrivacyPolicy { get; set; } = "Privacy Policy";
        public string TextDeliveryAndPayment { get; set; } = "Delivery & Payment options";
        public string TextChangeShop { get; set; } = "Change shop";
        public string LinkWebsite { get; set; } = "Website";
    }
}

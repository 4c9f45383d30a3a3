/*
 * Collects the default English texts for full-page error and status screens, one nested class per
 * screen. Each screen is exposed as a property created at construction, so none starts null. Every
 * page class has a Title, a Message and at least one button caption, and all except PageNoInternet
 * add a Description. Several descriptions contain {SolutionName} tokens, and the shop-not-found
 * message has a numbered {0} slot.
 */
namespace LorlaRa.Shared.Localization.SectionsApp;

public class ErrorSectionApp
{
    /// <summary>
    /// Property names reverse the type names (ErrorPage is of type PageError), which matters for
    /// any access by name.
    /// </summary>
    public PageError ErrorPage { get; set; } = new PageError();
    public PageNoInternet NoInternetPage { get; set; } = new PageNoInternet();
    public PageNotFound NotFoundPage { get; set; } = new PageNotFound();
    public PageShopNotFound ShopNotFoundPage { get; set; } = new PageShopNotFound();
    public PageShopUnderConstruction ShopUnderConstructionPage { get; set; } = new PageShopUnderConstruction();
    public PageShopClosed ShopClosedPage { get; set; } = new PageShopClosed();
    public PageAppNewVersion AppNewVersionPage { get; set; } = new PageAppNewVersion();

    public class PageError
    {
        public string Title { get; set; } = "Error on page";
        public string Message { get; set; } = "Something went wrong. Please check the message below.";
        /// <summary>
        /// The description offers clearing the basket as a recovery step, matching the ClearBasket
        /// caption in this class. Its {SolutionName} token must be replaced by name, not through
        /// string.Format.
        /// </summary>
        public string Description { get; set; } = "Due to an unexpected service error this page has stopped working. Please go back to the {SolutionName} home page and try again. If the error occurs again and there are some products in your basket, try to clear the basket.";
        /// <summary>
        /// The text itself is marked "(dev)", which sets it apart from the customer-facing captions
        /// in this class.
        /// </summary>
        public string AdvanceInfo { get; set; } = "Detailed description (dev)";
        public string Button_GoBack { get; set; } = "Back";
        public string ClearBasket { get; set; } = "Clear basket";
    }

    public class PageNoInternet
    {
        public string Title { get; set; } = "OOPS! No internet connection";
        public string Message { get; set; } = "Please be advised. We noticed that you don't have access to the Internet. It is necessary to continue";
        public string Button_GoToHome { get; set; } = "RETURN HOME";
    }

    public class PageNotFound
    {
        public string Title { get; set; } = "Oops! Page not found";
        public string Message { get; set; } = "The URL may be misspelled or the page you're looking for is no longer available.";
        public string Description { get; set; } = "Please go back to the {SolutionName} home page.";
        /// <summary>
        /// Button_GoToShop and Button_GoToHome have the same text but stay separate, so each can be
        /// translated on its own.
        /// </summary>
        public string Button_GoToShop { get; set; } = "RETURN HOME";
        public string Button_GoToHome { get; set; } = "RETURN HOME";
    }

    public class PageShopNotFound
    {
        public string Title { get; set; } = "OOPS! Shop not found";
        /// <summary>
        /// {0} sits inside literal single quotes: string.Format(text, "abc") gives a message
        /// containing "the 'abc' shop". A translation may move {0} but must keep it, or the value
        /// is dropped.
        /// </summary>
        public string Message { get; set; } = "Sorry, the '{0}' shop you're looking for doesn't exists.";
        /// <summary>
        /// This matches the Description on the under-construction and shop-closed pages word for
        /// word, but each page keeps its own copy, so editing one leaves the others unchanged.
        /// </summary>
        public string Description { get; set; } = "Check the list of shops on the {SolutionName} platform on the home page.";
        public string Button_GoToHome { get; set; } = "RETURN HOME";
    }

    public class PageShopUnderConstruction
    {
        public string Title { get; set; } = "Shop under construction";
        public string Message { get; set; } = "Maintenance work is underway at this shop. Please try again later.";
        public string Description { get; set; } = "Check the list of shops on the {SolutionName} platform on the home page.";
        public string Button_GoToHome { get; set; } = "RETURN HOME";
    }

    public class PageShopClosed
    {
        public string Title { get; set; } = "This shop is currently closed";
        public string Message { get; set; } = "The shop you are looking for has been closed and is no longer available for ordering.";
        public string Description { get; set; } = "Check the list of shops on the {SolutionName} platform on the home page.";
        public string Button_GoToHome { get; set; } = "RETURN HOME";
    }

    public class PageAppNewVersion
    {
        /// <summary>
        /// This page offers a single action, Button_Refresh, which matches the reload asked for in
        /// Message and Description.
        /// </summary>
        public string Title { get; set; } = "A new version is available.";
        public string Message { get; set; } = "Please refresh the page.";
        public string Description { get; set; } = "A page reload is required for the application to function properly.";
        public string Button_Refresh { get; set; } = "Refresh";
    }
}

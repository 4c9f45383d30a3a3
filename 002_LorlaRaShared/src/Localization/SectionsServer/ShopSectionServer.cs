/*
 * Texts for shop search. ShopSectionServer holds two sections, both created with new() so neither
 * is null on a fresh instance. One gives the feature names shown for each search result, the other
 * the sort, filter and load-more controls of the search page.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class ShopSectionServer
{
    public PresenterShopSearchItem ShopSearchItemPresenter { get; set; } = new();
    public PageSearchShop ShopSearchPage { get; set; } = new();

    public class PresenterShopSearchItem
    {
        public string PickUp { get; set; } = "In-Store Pickup";
        public string ParcelPoint { get; set; } = "Pick up in parcel point";
        public string Shipping { get; set; } = "Shipping";
        public string OnlinePayment { get; set; } = "Online payments";
    }

    public class PageSearchShop
    {
        public string SortBy { get; set; } = "Sort by:";
        public string SortBySelect { get; set; } = "--Select--";
        public string LoadMore { get; set; } = "Load more";
        public string Country { get; set; } = "Country";
        public string ProductCategory { get; set; } = "Product category";
        public string DeliveryMethods { get; set; } = "Delivery method";
        public string Other { get; set; } = "Other";
    }
}

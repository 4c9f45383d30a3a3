/*
 * Groups the public website's page sections and the geolocation alert texts under one object, with
 * each page created with its defaults.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class HomeSectionServer
{
   public MainLayoutPage MainLayout { get; set; } = new();
   public CustomerPage PageCustomer { get; set; } = new();
   public ShopVCardPage PageShopVCard { get; set; } = new();
   public ShopSearchPage PageShopSearch { get; set; } = new();
   public PhotographersPage PagePhotographers { get; set; } = new();
   public MobileShopPresenterPage PageMobileShopPresenter { get; set; } = new();

   /// <summary>
   /// The general and the unexpected geolocation errors have the same text but are separate
   /// strings, so changing one does not change the other.
   /// </summary>
   public string Alert_GeoLocalizationError { get; set; } = "Unable to retrieve your location";
   public string Alert_GeoLocalizationUnexpectedError { get; set; } = "Unable to retrieve your location";
   public string Alert_GeoLocalizationNotSupported { get; set; } = "Geolocation is not supported by your browser";
}

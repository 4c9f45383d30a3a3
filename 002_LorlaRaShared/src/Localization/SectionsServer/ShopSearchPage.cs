/*
 * Holds the prompt of the shop search box and the label of its button.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class ShopSearchPage
{
   public string LookingFor { get; set; } = "Enter shop number, shop name or address";
   public string ButtonSearch { get; set; } = "Search";
}

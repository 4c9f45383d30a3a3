using MelnoLia.CosmosDb.Model.Lng;
using LorlaRa.Shared.Interfaces;

namespace LorlaRa.Shared.Localization.SectionsServer;

public class EnumSectionServer
{
   /// <summary>
   /// The sort options shown on the shop search page. The property name hides the enum type, so the
   /// enum is qualified through Interfaces.
   /// </summary>
   public LngEnum<ShopSearchSortBy> ShopSearchSortBy { get; set; } = new(
      new (Interfaces.ShopSearchSortBy.SortBySelect, "Select"),
      new (Interfaces.ShopSearchSortBy.Name, "Name"),
      new (Interfaces.ShopSearchSortBy.Nearest, "Distance"));

   /// <summary>
   /// This is a field, not a property, unlike its neighbour. Serializers that read only properties
   /// will skip it.
   /// </summary>
   public LngEnum<ShopOtherFilterType> ShopOtherFilterType =  new(
      new (Interfaces.ShopOtherFilterType.PremiumMember, "Shop with PRO service"),
      new (Interfaces.ShopOtherFilterType.OnlinePayment, "Online payment"));
}

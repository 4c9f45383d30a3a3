/*
 * Maps shop-search enum values to display texts through LngEnum, which pairs each value with its
 * label.
 */
using MelnoLia.CosmosDb.Model.Lng;
using LorlaRa.Shared.Interfaces;

namespace LorlaRa.Shared.Localization.SectionsServer;

public class EnumSectionServer
{
   /// <summary>
   /// Nearest is shown as "Distance", so a label does not have to match its enum name.
   /// </summary>
   public LngEnum<ShopSearchSortBy> ShopSearchSortBy { get; set; } = new(
      (Interfaces.ShopSearchSortBy.SortBySelect, "Select"),
      (Interfaces.ShopSearchSortBy.Name, "Name"),
      (Interfaces.ShopSearchSortBy.Nearest, "Distance"));

   public LngEnum<ShopOtherFilterType> ShopOtherFilterType =  new(
      (Interfaces.ShopOtherFilterType.PremiumMember, "Shop with PRO service"),
      (Interfaces.ShopOtherFilterType.OnlinePayment, "Online payment"));
}

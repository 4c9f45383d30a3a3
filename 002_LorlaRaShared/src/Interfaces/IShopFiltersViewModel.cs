/*
 * Enums that set the shop search sort order and extra shop filter types.
 */
namespace LorlaRa.Shared.Interfaces;
public enum ShopSearchSortBy { 
    [Obsolete("17.02.2024 - nie obowiązuje w nowym oknie wyszukiwania w technologi Blazor")]
    SortBySelect,
    Nearest,
    Name,
    ProductDate,
}

public enum ShopOtherFilterType
{
    PremiumMember,
    OnlinePayment
}

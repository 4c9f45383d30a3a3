/*
 * Maps enum members to default English display text through LngEnum<T>, each table built from
 * (member, text) tuples passed to a target-typed constructor. One table covers checkout failure
 * states from CheckoutOrderResponse, and the other covers the options for sorting a shop search.
 */
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsApp;

public class EnumSectionApp
{
    /// <summary>
    /// Five ResponseStates members get texts here. Only ErrorShopNotExists contains the
    /// {SolutionName} token, which must be replaced by name before display.
    /// </summary>
    public LngEnum<CheckoutOrderResponse.ResponseStates> OrderCheckoutResponseStates { get; set; } = new(
        (CheckoutOrderResponse.ResponseStates.ErrorSubscriptionNotExists, "The shop's Subscription does not exist. Please contact the shop to clarify the error."),
        (CheckoutOrderResponse.ResponseStates.ErrorDealerNotExists, "A dealer assigned to this shop does not exist. Please contact the shop to explain the error."),
        (CheckoutOrderResponse.ResponseStates.ErrorSubscriptionExpired, "The shop's Subscription has expired. Please contact the shop to clarify the error."),
        (CheckoutOrderResponse.ResponseStates.ErrorShopNotExists, "The shop does not exist. Contact the {SolutionName} administrator to clarify the error."),
        (CheckoutOrderResponse.ResponseStates.ErrorPtPaymentTicketCreate, "An error occurred while creating the payment request. Please try again in a moment.")
        );

    public LngEnum<ShopSearchSortBy> ShopSearchSortByDisplay { get; set; } = new(
        (ShopSearchSortBy.SortBySelect, "Select"),
        (ShopSearchSortBy.Name, "By name"),
        (ShopSearchSortBy.Nearest, "By distance")
        );
}

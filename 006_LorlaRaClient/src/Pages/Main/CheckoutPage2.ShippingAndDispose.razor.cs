/*
 * Checks whether the customer's address data has every field the chosen delivery method needs, and
 * handles the checkout page's disposal. The check first resolves the selected delivery, then picks
 * the required fields by address type and delivery kind. Async disposal saves the session order
 * only if it changed since the page loaded.
 */
using System.Net.Mail;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;

namespace LorlaRa.Client.Pages.Main
{
    public partial class CheckoutPage2 : OrderProcessBasePage
    {
        #region Shipping
        
        public bool IsVerifiedAddressForDelivery(CustomerData customerData)
        {
            // The delivery is matched by Uid in the shop's list, so this is null when the order's
            // uid is missing or unknown.
            var selectedDelivery = SessionService.Shop.DeliveryMethods.FirstOrDefault(x => x.Uid == SessionService.Order.DeliveryMethodUid);

            // With no match, the order's own DeliveryMethod picks a local delivery object. For any
            // other method, selectedDelivery stays null and falls to the full-address branch.
            if (selectedDelivery == null) {
                if(SessionService.Order.DeliveryMethod == DeliveryMethod.InstantPrinting)
                    selectedDelivery = FakeInstantPrintingDelivery;
                if(SessionService.Order.DeliveryMethod == DeliveryMethod.ElectronicDelivery)
                    selectedDelivery = FakeElectronicDelivery;
            } 
            
                

            if (customerData.AddressType == AddressType.Private) {
                if (selectedDelivery?.DeliveryMethod == DeliveryMethod.InstantPrinting || selectedDelivery?.DeliveryMethod == DeliveryMethod.ElectronicDelivery) {
                    // Instant printing and electronic delivery ask for the in-store pickup fields
                    // plus phone and email, but no postal address.
                    return IsVerifiedAddressForInStorePickup(customerData) &&
                           !string.IsNullOrEmpty(customerData.Phone) &&
                           !string.IsNullOrEmpty(customerData.Email);
                } else if (selectedDelivery?.DeliveryMethod == DeliveryMethod.InStorePickup) {
                    return IsVerifiedAddressForInStorePickup(customerData);
                } else if (selectedDelivery?.DeliveryMethod == DeliveryMethod.ParcelPoint) {
                    return IsVerifiedAddressForParcelPoint(customerData);
                } else {
                    // This branch also catches a null selection, so an unresolved delivery always
                    // demands the full postal address.
                    return IsVerifiedAddressForInStorePickup(customerData) &&
                           !string.IsNullOrEmpty(customerData.Address) &&
                           !string.IsNullOrEmpty(customerData.PostCode) &&
                           !string.IsNullOrEmpty(customerData.City) &&
                           !string.IsNullOrEmpty(customerData.CountryIsoCode);
                }
            } else {
                // For non-private addresses VatId is always required. The postal branch below also
                // requires CompanyName.
                if (selectedDelivery?.DeliveryMethod == DeliveryMethod.InstantPrinting || selectedDelivery?.DeliveryMethod == DeliveryMethod.ElectronicDelivery) {
                    return IsVerifiedAddressForInStorePickup(customerData) &&
                           !string.IsNullOrEmpty(customerData.Phone) &&
                           !string.IsNullOrEmpty(customerData.Email) &&
                           !string.IsNullOrEmpty(customerData.VatId);
                } else {
                    return IsVerifiedAddressForInStorePickup(customerData) && 
                           !string.IsNullOrEmpty(customerData.Address) &&
                           !string.IsNullOrEmpty(customerData.PostCode) &&
                           !string.IsNullOrEmpty(customerData.City) &&
                           !string.IsNullOrEmpty(customerData.CountryIsoCode) &&
                           !string.IsNullOrEmpty(customerData.CompanyName) &&
                           !string.IsNullOrEmpty(customerData.VatId);
                }
            }
        }

        #endregion

        #region Overrides
        
        public override void Dispose()
        {
            // IsDisposed is set before base.Dispose runs.
            IsDisposed = true;
            base.Dispose();
            
            // The modal form callbacks are cleared only while the main layout reference exists.
            if (SessionService.ReferenceMainLayout != null) {
                OnModalUserAddressFormSuccess = EventCallback<CustomerData>.Empty;
                OnModalUserAddressFormError = EventCallback<CustomerData>.Empty;
            }
        }

        public override async ValueTask DisposeAsync()
        {
            IsDisposed = true;
            // Saving is skipped if the page never finished initializing or order refresh is
            // locked.
            if (IsInitialized && !LockOrderRefresh) {
                var afterJson = JsonConvert.SerializeObject(SessionService.Order);
                // Change detection compares JSON snapshots. An order that serializes the same as
                // SourceMpkOrder triggers no update.
                if (SourceMpkOrder != afterJson && SessionService.Order != null) {
                    await SessionService.OrderUpdate(false, "DisposeAsync");
                    // FormModel is refreshed only after the awaited update, so the form reflects
                    // the updated order.
                    FormModel.RefreshOrder(SessionService.Order);
                }
            }
            
            // Base disposal runs last, after any pending order update has finished.
            await base.DisposeAsync();
        }

        #endregion
    }
}

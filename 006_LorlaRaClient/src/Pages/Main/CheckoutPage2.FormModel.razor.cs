/*
 * Holds the checkout page's form state and its error redirects. CheckoutPageFormModel is built
 * from an order, a user and the session. In normal checkout it copies the user's default contact
 * and delivery addresses and sets the newsletter consent flags from the user's system and per-shop
 * acceptance dates. In re-checkout it rebuilds the addresses from the order and hides both
 * newsletter consents. RefreshUser and RefreshOrder swap in newer user or order objects after
 * construction, and the three redirect methods send the shopper back to the basket, each with its
 * own tag.
 */
using Azure;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using DorroLor.Communication;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Services;
using LorlaRa.Shared;
using LorlaRa.Shared.Communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model;
using MelnoLia.Extensions;
using Radzen;
using LorlaRa.Client.Shared;
using Microsoft.Maui.Controls;

namespace LorlaRa.Client.Pages.Main
{
    public partial class CheckoutPage2 : OrderProcessBasePage, IDisposable, IAsyncDisposable
    {
        #region Properties
        private string FakeBinding { get; set; } = "FakeBinding";
        private string ModalErrorOkButton { get; set; } = "Ok";
        #endregion

        public CheckoutPage2()
        {
        }

        private bool invalidFirstValidation = true; // Flag to show validation errors for the first time

        // Time of the estimated order readiness for pickup
        private TimeSpan OrderReadyTime = TimeSpan.Zero;

        public class CheckoutPageFormModel
        {
            /// <summary>
            /// The branch on OrderMode decides where addresses come from: the user's saved defaults
            /// for a new checkout, or the order itself for ReCheckout.
            /// </summary>
            public CheckoutPageFormModel(MpkOrder order, MpkAppUser user, SessionService sessionService)
            {
                Order = order;
                User = user;

                SessionService = sessionService;

                //set default (contact) user address
                if (sessionService.OrderMode != OrderMode.ReCheckout)
                {
                    CustomerData? customerData;
                    // The JSON serialize and deserialize round-trip gives the form its own
                    // CustomerData instance, so edits in the form do not change the address object
                    // held in the user's address list.
                    customerData = User.GetDefaultContactAddress();
                    if (customerData != null)
                        CustomerDataContact = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(customerData))!;

                    //set default delivery address
                    CustomerData? deliveryData = User.GetDefaultDeliveryAddress();
                    if (deliveryData != null)
                        CustomerDataDelivery = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(deliveryData))!;

                    // Delivery falls back to a copy of the contact address when the saved delivery
                    // default is missing or has an empty Address. For example, a user whose only
                    // address is the contact one gets the same data in both sections.
                    if (!(CustomerDataDelivery != null && !string.IsNullOrEmpty(CustomerDataDelivery.Address)))
                    {
                        //set default delivery address as default contact address
                        if (customerData != null)
                            CustomerDataDelivery = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(customerData))!;
                    }

                    // For registered users, the contact email is overwritten with the account
                    // email, whatever the saved address held.
                    if (!User.IsNotRegisteredUser)
                    {
                        if (CustomerDataContact != null)
                        {
                            CustomerDataContact.Email = User.Email;
                        }

                        MpkAppUserShopData shopData;
                        // The shop newsletter box starts checked only when this shop has an
                        // acceptance date that is neither null nor DateTimeOffset.MinValue.
                        // MinValue is treated the same as never accepted.
                        if (User.ShopsData.TryGetValue(sessionService.Shop.ShopNumber, out shopData!))
                        {
                            if (shopData.NewsletterAcceptationDate != null && shopData.NewsletterAcceptationDate != DateTimeOffset.MinValue)
                                ConsentShopNewsletter = true;
                            else
                                ConsentShopNewsletter = false;
                        }
                    }

                    // A system newsletter acceptance date other than MinValue hides that consent,
                    // so an already subscribed user is not asked again.
                    if (User.ConsentSystem.NewsletterAcceptationDate != null)
                    {
                        //jeżeli jest newsletter włączony to nie pokazuj tej zgody
                        if (User.ConsentSystem.NewsletterAcceptationDate != DateTimeOffset.MinValue)
                            DisplayConsentSystemNewsletter = false;
                    }

                    // TryGetValue leaves ShopData null when the user has no entry for the current
                    // shop number, which is why the next check is needed. In ReCheckout mode this
                    // field is never set and stays null.
                    User.ShopsData.TryGetValue(sessionService.Shop.ShopNumber, out ShopData!);

                    if (ShopData != null)
                    {
                        //jeżeli jest newsletter włączony to nie pokazuj tej zgody
                        if (ShopData.NewsletterAcceptationDate != null)
                        {
                            if (ShopData.NewsletterAcceptationDate != DateTimeOffset.MinValue)
                            {
                                DisplayConsentShopNewsletter = false;
                            }
                        }
                    }
                }
                else
                {
                    // ReCheckout hides both newsletter consents, and the address data is taken
                    // from the order as it was saved.
                    DisplayConsentSystemNewsletter = false;
                    DisplayConsentShopNewsletter = false;


                    if (order.Customer != null)
                        CustomerDataContact = new CustomerData(order.Customer);

                    // For in-store pickup and instant printing without a delivery address, the
                    // delivery section mirrors the customer data. For any other method, it keeps
                    // the empty CustomerData from its initializer.
                    if (order.DeliveryAddress != null)
                        CustomerDataDelivery = new CustomerData(order.DeliveryAddress);
                    else if (order.DeliveryAddress == null && (order.DeliveryMethod == DeliveryMethod.InStorePickup || order.DeliveryMethod == DeliveryMethod.InstantPrinting))
                        CustomerDataDelivery = new CustomerData(order.Customer);
                }
            }

            #region Public fields & properties
            public MpkOrder Order { get; set; }
            public MpkAppUser User { get; set; }

            public string AddressContactFakeBinding { get; set; } = null!;
            public bool DeliveryIsThisSameAsContact { get; set; }

            public string AddressDeliveryFakeBinding { get; set; } = null!;

            public CustomerData CustomerDataContact { get; set; } = new CustomerData();
            public CustomerData CustomerDataDelivery { get; set; } = new CustomerData();

            public string? Comments { get; set; }

            LorlaRa.Client.Services.SessionService SessionService { get; set; } = null!;
            public bool ConsentsShop { get; set; } = false;
            public bool ConsentShopNewsletter { get; set; } = false;
            public bool ConsentSystemNewsletter { get; set; } = false;
            public MpkAppUserShopData? ShopData;

            /// <summary>
            /// Both flags start true, and only the constructor turns them off, for already accepted
            /// newsletters or for ReCheckout.
            /// </summary>
            public bool DisplayConsentShopNewsletter { get; set; } = true;
            public bool DisplayConsentSystemNewsletter { get; set; } = true;
            #endregion
            #region Public methods
            /// <summary>
            /// Replaces the user and, only when the user has at least one address, reloads both
            /// form addresses from the defaults. With zero addresses, the current form data is
            /// kept. Unlike the constructor, there is no fallback here from contact to delivery.
            /// </summary>
            public void RefreshUser(MpkAppUser user)
            {
                User = user;
                if (user.Addresses.Count > 0)
                {
                    //set default (contact) user address
                    CustomerData? customerData = user.GetDefaultContactAddress();
                    if (customerData != null)
                        CustomerDataContact = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(customerData))!;

                    //set default delivery address
                    customerData = user.GetDefaultDeliveryAddress();
                    if (customerData != null)
                        CustomerDataDelivery = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(customerData))!;

                    //delivery 
                    if (!user.Addresses.Any(x => x.UId == user.AddressDeliveryDefaultUid))     // pick first address
                    {
                        user.AddressDeliveryDefaultUid = user.GetDefaultDeliveryAddress()?.UId ?? null;
                    }

                    //contact
                    if (!user.Addresses.Any(x => x.UId == user.AddressContactDefaultUid))     // pick first address
                    {
                        user.AddressContactDefaultUid = user.GetDefaultContactAddress()?.UId ?? null;
                    }
                }

            }
            /// <summary>
            /// Order must already be set, as the constructor ensures, because its coupon is read
            /// before the swap and reattached to the incoming order.
            /// </summary>
            public void RefreshOrder(MpkOrder order)
            {
                //temporary fix for not saved coupon data
                var coupon = Order.Coupon;
                Order = order;
                Order.Coupon = coupon;
            }
            /// <summary>
            /// Only consents that are currently displayed get ticked. A hidden newsletter consent
            /// keeps whatever value the constructor gave it.
            /// </summary>
            public void ModalMpkConsentOnSelectAll()
            {
                ConsentsShop = true;
                if (DisplayConsentShopNewsletter)
                    ConsentShopNewsletter = true;
                if (DisplayConsentSystemNewsletter)
                    ConsentSystemNewsletter = true;
            }

            #endregion

        }

        /// <summary>
        /// Each of the three redirect helpers passes its own tag string, plus the same two true
        /// flags, to RedirectToBasket. This keeps the concurrency, checkout and unexpected error
        /// paths apart.
        /// </summary>
        private async Task RedirectToBasketAfterConcurrencyError()
        {
            await RedirectToBasket("CheckoutPage2.MarkOrderAndUpdateUser_2", true, true);
        }

        private async Task RedirectToBasketAfterCheckoutError()
        {
            await RedirectToBasket("CheckoutPage2.MarkOrderAndUpdateUser_3", true, true);
        }

        private async Task RedirectToBasketAfterUnexpectedError()
        {
            await RedirectToBasket("CheckoutPage2.MarkOrderAndUpdateUser_4", true, true);
        }
    }
}

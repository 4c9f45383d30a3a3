/*
 * Places the checkout order held in FormModel and then updates the signed-in user's stored data,
 * all inside one async void handler that the page fires without awaiting. First it prepares the
 * order locally: it re-checks an active coupon, prunes unused files, copies customer and delivery
 * data, builds download locations, and stamps currency, seller and statuses. An ETag comparison
 * with the session's order guards against concurrent edits before OrderApiService submits the
 * order. After a successful response it records shop statistics, addresses and newsletter consent
 * for registered users, or removes a temporary user. It then clears the session order and either
 * opens the payment provider or goes straight to the success page, while each early return and
 * catch block sets IsBusy back to false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using DorroLor.Communication;
using LorlaRa.Client.Services;
using System.Runtime.ExceptionServices;
using LorlaRa.Client.Shared;
using LorlaRa.Shared.Communication;
using Radzen;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model;
using static MelnoLia.CosmosDb.Model.Mpk.Availability;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using static MelnoLia.CosmosDb.Model.Mpk.MpkCoupon;

using ZXing.Net.Maui.Controls;

namespace LorlaRa.Client.Pages.Main
{

    public partial class CheckoutPage2 : OrderProcessBasePage, IDisposable, IAsyncDisposable
    {
        /// <summary>
        /// Because the method is async void, no caller can await it or observe exceptions that
        /// escape it, so all error handling lives in the try/catch here. The finally block runs
        /// after both success and handled errors to restore the layout's top bar.
        /// </summary>
        private async void MakeOrderAndUpdateUser()
        {
            try
            {
                // Set before the first await so the page stays busy through the coupon, product,
                // ETag and checkout calls; each early return below clears it again before showing
                // its modal.
                IsBusy = true;

                // In ReCheckout the coupon check and file pruning are both skipped, so an order
                // checked out again keeps its file list as it is.
                if (SessionService.OrderMode != OrderMode.ReCheckout)
                {
                    if (FormModel.Order.Coupon != null && FormModel.Order.Coupon.CouponState == MpkCoupon.States.Active)
                    {
                        // Only a coupon in the Active state is re-checked, against the
                        // subscription edition; a false answer stops checkout before anything is
                        // sent to the order API.
                        var response = await CouponApiService.IsCouponAvailableAsync(FormModel.Order.Coupon, SessionService.Subscription.Edition);
                        if (!response)
                        {
                            IsBusy = false;
                            await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Modal_CouponNotAvailableTitle, Lng.MainApp.PageCheckout.Modal_CouponNotAvailableDetails);
                            // The re-render goes through InvokeAsync because this code resumes
                            // after awaits and may not be on the component's dispatcher.
                            await InvokeAsync(StateHasChanged);
                            return;
                        }
                    }

                    // An entry in Files survives only if some file request from GetAllFiles
                    // carries its UId as ResourceUId; the list is walked by index and edited in
                    // place.
                    var fileRequestList = FormModel.Order.GetAllFiles();
                    for (int i = 0; i < FormModel.Order.Files.Count; i++)
                    {
                        var helperFile = FormModel.Order.Files[i];
                        if (fileRequestList.FirstOrDefault(f => f.ResourceUId.Equals(helperFile.UId)) == null)
                        {
                            FormModel.Order.Files.Remove(helperFile);
                            // Stepping back after a removal keeps the next entry from being
                            // skipped. Example: Files [A, B, C] with B unreferenced: at i = 1 B is
                            // removed, i drops to 0, the loop's i++ returns it to 1, which now
                            // holds C.
                            i--;
                        }
                    }
                }

                // Some fixes
                if (string.IsNullOrEmpty(FormModel.CustomerDataContact.Address))
                {
                    //in our app address in checkoutform is always required. Checking in control: ValidateDeliveryData
                    //but sometimes if we want save newsletter may show empty Country so we clear country field if we have not address.
                    FormModel.CustomerDataContact.CountryIsoCode = string.Empty;
                    FormModel.CustomerDataContact.Country = string.Empty;
                }

                // Still some cases
                if (string.IsNullOrEmpty(FormModel.CustomerDataContact.Email))
                {
                    //Some temp user havent email because i.e. they use mpk terminal to create order with newsletter consent (bug ppth-3789)
                    if (!SessionService.User.IsNotRegisteredUser)
                    {
                        // A registered user with a blank contact email gets the account email
                        // copied in. For an unregistered user whose delivery requires an email,
                        // only a warning is logged, and the order continues with the blank email.
                        FormModel.CustomerDataContact.Email = SessionService.User.Email;
                    }
                    else if (CurrentDelivery?.OrderAccessibilityEmail == DeliveryOrderAccessibility.Required)
                    {
                        SessionService.SendLogWarn($"MakeOrderAndUpdateUser -> Customer some data is null or empty. Data log: {FormModel?.CustomerDataContact?.GetStringLog() ?? "null"}", null, "MakeOrderAndUpdateUser");
                    }
                }

                // Customer is built from the contact data after the country and email adjustments
                // above, so the order carries those adjusted values.
                FormModel.Order.Customer = new CustomerData(FormModel.CustomerDataContact);

                // Delivery data is handled only for Shipping and RegionalDelivery; other delivery
                // methods leave DeliveryAddress untouched.
                if (FormModel.Order.DeliveryMethod == DeliveryMethod.Shipping || FormModel.Order.DeliveryMethod == DeliveryMethod.RegionalDelivery)
                {
                    if (FormModel.DeliveryIsThisSameAsContact)
                    {
                        // With the same-as-contact flag set, the delivery record is rebuilt from
                        // the contact record, and the UId comparison below then decides whether a
                        // separate DeliveryAddress is written.
                        FormModel.CustomerDataDelivery = new CustomerData(FormModel.CustomerDataContact);
                    }
                    // DeliveryAddress is set only when contact and delivery carry different UIds;
                    // with equal UIds the order keeps only Customer.
                    if (FormModel.CustomerDataContact.UId != FormModel.CustomerDataDelivery.UId)
                    {
                        FormModel.Order.DeliveryAddress = new CustomerData(FormModel.CustomerDataDelivery);
                    }
                }

                // Each product adds at most one entry per pair of location id and terminal flag,
                // so products sharing a location and delivery type collapse into a single entry.
                List<DownloadLocation> downloadLocations = new();

                foreach (var orderProduct in FormModel.Order.Products)
                {
                    // Products the session cannot resolve are skipped entirely: they add no
                    // location, and their prints and page files keep their current BorderSizeMm.
                    var product = await SessionService.GetMpkProduct(orderProduct.ProductId, orderProduct.ProductVersion);
                    if (product != null)
                    {
                        bool isForTerminal = product.DeliveryType == ProductDelivery.Terminal;

                        // A product's own download location is used only on Enterprise
                        // subscriptions and only when the product has one; otherwise the order's
                        // sales channel id stands in. Example: on Enterprise, a terminal product
                        // with location X and a non-terminal product without one give two entries,
                        // X for terminal and the sales channel for non-terminal.
                        if (product.DownloadLocationUid != null && SessionService.Subscription.Edition == MelnoLia.CosmosDb.Model.MelnoLia.MpkEdition.Enterprise)
                        {
                            if (!downloadLocations.Any(l => l.LocationUId == product.DownloadLocationUid && l.DedicatedForTerminal == isForTerminal))
                            {
                                downloadLocations.Add(new DownloadLocation()
                                {
                                    LocationUId = product.DownloadLocationUid.Value,
                                    LocationName = product.DownloadLocationName,
                                    DownloadStatus = DownloadStatus.NotDownloaded,
                                    DownloadCount = 0,
                                    DedicatedForTerminal = isForTerminal,
                                });
                            }
                        }
                        else if (!downloadLocations.Any(l => l.LocationUId == FormModel.Order.SalesChannel.SalesChannelId && l.DedicatedForTerminal == isForTerminal))
                        {
                            // This reads the order's SalesChannel as it stands before it is
                            // rebuilt from the session further down, and takes the name from the
                            // session's sales channel.
                            downloadLocations.Add(new DownloadLocation()
                            {
                                LocationUId = FormModel.Order.SalesChannel.SalesChannelId,
                                LocationName = SessionService?.SalesChannel?.ShortInternalName,
                                DownloadStatus = DownloadStatus.NotDownloaded,
                                DownloadCount = 0,
                                DedicatedForTerminal = isForTerminal,
                            });
                        }

                        // Border width follows the resolved product. A WithBorder item takes the
                        // product's BorderSizeMm and any other border value gets 0, both for
                        // prints and for files on pages.
                        foreach (var print in orderProduct.Prints)
                        {
                            if (print.Border == Border.WithBorder) print.BorderSizeMm = product.BorderSizeMm;
                            else print.BorderSizeMm = 0;
                        }
                        foreach (var page in orderProduct.Pages)
                        {
                            foreach (var file in page.Files)
                            {
                                if (file.Border == Border.WithBorder) file.BorderSizeMm = product.BorderSizeMm;
                                else file.BorderSizeMm = 0;
                            }
                        }
                    }
                }

                // When no product resolved, one sales-channel entry is added so the order is never
                // sent with an empty location list; its DedicatedForTerminal keeps the type's
                // default.
                if(downloadLocations.Count == 0)
                {
                    downloadLocations.Add(new DownloadLocation()
                    {
                        LocationUId = FormModel.Order.SalesChannel.SalesChannelId,
                        LocationName = SessionService?.SalesChannel?.ShortInternalName,
                        DownloadStatus = DownloadStatus.NotDownloaded,
                        DownloadCount = 0,
                    });
                }

                FormModel.Order.DownloadLocations = downloadLocations;

                FormModel.Order.DisableNewOrderButtonAfterPaymentSuccess = true;
                // Currency, VAT rate, storage lifetime and processing mode are copied from the
                // session's current shop at checkout time, and the seller is rebuilt from the
                // session's sales channel and shop.
                FormModel.Order.CurrencyCode = SessionService.Shop.CurrencyCode;
                FormModel.Order.CurrencySymbol = SessionService.Shop.CurrencySymbol;
                FormModel.Order.VatRate = SessionService.Shop.VatRate;
                FormModel.Order.SalesChannel = new Seller(SessionService.SalesChannel, SessionService.Shop);
                FormModel.Order.Comments = FormModel.Comments;


                FormModel.Order.OrderStorageLifetimeInDays = SessionService.Shop.OrderStorageLifetimeInDays;
                FormModel.Order.EnterProcessingStatus = SessionService.Shop.EnterProcessingStatus;

                // Payment always starts as Pending here; only the zero-total online case below
                // turns it into Paid.
                FormModel.Order.PaymentStatus = PaymentStatus.Pending;
                // An online order starts as PendingPayment while waiting for payment. A non-online
                // order becomes Processing when the shop enters orders as Completed, and Submitted
                // otherwise.
                FormModel.Order.OrderStatus = (FormModel.Order.PaymentMethod == PaymentMethod.Online) ?
                    OrderStatus.PendingPayment :
                    (SessionService.Shop.EnterProcessingStatus == EnterProcessingStatus.AutoToProcessing) ? OrderStatus.Processing : OrderStatus.Placed;

                //zero PLN
                if (FormModel.Order.TotalValue == 0 && FormModel.Order.PaymentMethod == PaymentMethod.Online)
                {
                    // An online order with TotalValue 0 needs no payment, so it is marked Paid and
                    // gets the status a non-online order would get: Processing under
                    // AutoToProcessing, Placed otherwise. Being Paid also keeps it out of the
                    // payment-provider redirect at the end. The check reads TotalValue before
                    // UpdateStatsAndTotals runs.
                    FormModel.Order.PaymentStatus = PaymentStatus.Paid;
                    FormModel.Order.OrderStatus = (SessionService.Shop.EnterProcessingStatus == EnterProcessingStatus.AutoToProcessing) ? OrderStatus.Processing : OrderStatus.Placed;
                }

                // Totals and stats are recomputed after every field above is set, so the order
                // passed to the checkout API reflects them.
                FormModel.Order.UpdateStatsAndTotals();

                bool isReCheckout = SessionService.OrderMode == OrderMode.ReCheckout;

                //CONCURRENCY CHECK
                var eTag = await SessionService.GetOrderETag();
                // An empty ETag from the session skips the check. A different non-empty ETag means
                // the order changed elsewhere, so the user sees an error, the order is reloaded
                // into the session by shop number and uid, and the form is refreshed from it
                // instead of submitting stale data.
                if (!string.IsNullOrEmpty(eTag) && FormModel.Order.ETag != eTag)
                {
                    IsBusy = false;
                    await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Modal_ErrorCheckoutOrderTitle, Lng.MainApp.PageCheckout.Notification_ErrorCheckoutConcurrencyCheck);
                    //INITIALIZE ORDER EVERY
                    var initSuccess = await SessionService.OrderEveryExistsInitialize(FormModel.Order.ShopNumber, FormModel.Order.Uid);
                    //INITIALIZE FORM MODEL
                    FormModel.RefreshOrder(SessionService.Order);
                    await InvokeAsync(StateHasChanged);
                    return;
                }

                // The checkout language is the user's selected language, with the shop's language
                // code as the fallback when none is selected.
                var checkoutOrderResponse = await OrderApiService.CheckoutOrderAsync(FormModel.Order,
                                                                                Lng.SelectedLng ?? SessionService.Shop.LanguageCode,
                                                                                isReCheckout);//CHECKOUT ORDER API CALL
                // Cleared as soon as the call returns and before the response is inspected, so
                // both the error branch and the success path below run without the busy state.
                IsBusy = false;

                #region cheousout order response

                // A null response and a non-Success state both stop here. A null response gets the
                // generic message; any other state shows its localized text, looked up by state in
                // OrderCheckoutResponseStates and adapted to the brand.
                if (checkoutOrderResponse == null || checkoutOrderResponse.ResponseState != CheckoutOrderResponse.ResponseStates.Success)
                {
                    if (checkoutOrderResponse == null)
                    {
                        await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Modal_ErrorCheckoutOrderTitle, Lng.MainApp.PageCheckout.Modal_ErrorCheckoutOrderMessage);
                    }
                    else
                    {
                        await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Modal_ErrorCheckoutOrderTitle, Lng.EnumsApp.OrderCheckoutResponseStates[checkoutOrderResponse.ResponseState].ToSolutionText(SessionService.Brand));
                    }
                    await InvokeAsync(StateHasChanged);
                    return;
                }

                // From here on the form holds the server's order, so later reads such as
                // PaymentProviderStringType, PaymentStatus and Uid use the response's values.
                FormModel.RefreshOrder(checkoutOrderResponse.Order);//Field: OrderNumber, PaymentProviderStringType, OnlinePayQueryString, Payment status/state 

                #endregion

                IsRefreshing = true;//WORKAROUND DynamicInputIntField.razor form doesnt refresh values after initialize

                StateHasChanged();

                #region CHANGE USER DATA
                // Registered users outside ReCheckout get their stored data updated, and temporary
                // users go to the branch further down. A registered user in ReCheckout matches
                // neither branch, so their data stays unchanged.
                if (!SessionService.User.IsTempUser && SessionService.OrderMode != OrderMode.ReCheckout)
                {
                    //SHOPS
                    if (SessionService.User.ShopsData != null)
                    {
                        // Shop data is keyed by shop number. When no entry exists, a new record is
                        // created and added to the dictionary before it is filled, so the same
                        // instance is both stored locally and sent to the API.
                        SessionService.User.ShopsData.TryGetValue(SessionService.Shop.ShopNumber, out var backupShopData);

                        try
                        {
                            if (backupShopData == null)
                            {
                                backupShopData = new MpkAppUserShopData();
                                SessionService.User.ShopsData.TryAdd(SessionService.Shop.ShopNumber, backupShopData);
                            }

                            backupShopData.LastUsedDeliveryMethodUId = FormModel.Order.DeliveryMethodUid;
                            backupShopData.LastUsedPaymentProviderType = FormModel.Order.PaymentProviderStringType;
                            backupShopData.CurrentOrderUid = null;
                            backupShopData.ShopName = SessionService.Shop.ShopName;
                            // Counters accumulate across orders in this shop. Example:
                            // CounterOrders 2 and CounterOrderCosts 50 with an order of 20 become
                            // 3 and 70. DateFirstOrder is set only while the counter is still 0,
                            // that is, on the first order.
                            backupShopData.CounterOrderCosts = backupShopData.CounterOrderCosts + FormModel.Order.TotalValue;
                            if (backupShopData.CounterOrders == 0)
                            {
                                backupShopData.DateFirstOrder = DateTimeOffset.Now;
                            }
                            backupShopData.CounterOrders = backupShopData.CounterOrders + 1;
                            backupShopData.DateLastOrder = DateTimeOffset.Now;
                            // The shop newsletter date is overwritten on every order: it becomes
                            // now when the consent box is checked and null when it is not.
                            backupShopData.NewsletterAcceptationDate = (FormModel.ConsentShopNewsletter) ? DateTimeOffset.Now : null;

                            //COUPON STUFF
                            if (checkoutOrderResponse.CouponApplied == true && !string.IsNullOrEmpty(FormModel.Order.DiscountCouponCode))
                            {
                                // Coupon usage is recorded only when the server reports the coupon
                                // as applied and the order carries a code. The per-code record is
                                // created on first use, then its counter and UTC last-used date
                                // are updated.
                                var couponData = backupShopData.GetCouponData(FormModel.Order.DiscountCouponCode);
                                if (couponData == null)
                                {
                                    couponData = new MpkAppUserShopCouponData()
                                    {
                                        Code = FormModel.Order.DiscountCouponCode,
                                    };
                                    backupShopData.Coupons.Add(couponData);
                                }
                                couponData.Counter = couponData.Counter + 1;
                                couponData.LastUsedDate = DateTimeOffset.UtcNow;

                                if (FormModel.Order.Coupon != null)
                                {
                                    // When the coupon object is present, a Sticky coupon becomes
                                    // the shop's sticky code and any other type clears it; without
                                    // the object the sticky value keeps what it had.
                                    couponData.LastType = FormModel.Order.Coupon.CouponType;

                                    //UPDATE: COUPON STICKY
                                    if (FormModel.Order.Coupon.CouponType == CouponTypes.Sticky)
                                    {
                                        backupShopData.CouponSticky = FormModel.Order.DiscountCouponCode;
                                    }
                                    else
                                    {
                                        backupShopData.CouponSticky = string.Empty;
                                    }
                                }
                            }

                            try
                            {
                                // A non-empty sticky code is re-checked against subscription,
                                // sales channel and platform, and an unavailable coupon is
                                // cleared. A null coupon or any exception leaves the sticky value
                                // unchanged.
                                if (!string.IsNullOrEmpty(backupShopData.CouponSticky))
                                {
                                    var mpkCoupon = await CouponApiService.GetCouponAsync(backupShopData.ShopNumber, backupShopData.CouponSticky, SessionService.Subscription.Edition);
                                    if (mpkCoupon != null && !mpkCoupon.IsAvailable(SessionService.Subscription, FormModel.Order.SalesChannel.SalesChannelId, AppEnvironment.GetPtPlatform()))
                                    {
                                        backupShopData.CouponSticky = string.Empty;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                //do nothing if coupon is't valid
                            }

                            // The whole shop record goes to the API, and the returned user is
                            // handed to UserChange. A false result only logs an error, and any
                            // exception in this block is logged too, so checkout carries on to the
                            // redirect.
                            var updateUserShopData = await UserApiService.UpdateUserShopData(SessionService.User.DocumentLink,
                                                                                             SessionService.Shop.ShopNumber,
                                                                                             backupShopData,
                                                                                             SessionService.User.Uid,
                                                                                             SessionService.User.Brand);
                            if (await SessionService.UserChange(updateUserShopData) == false)//cache and notify change also
                            {
                                await SessionService.SendLogError("CheckoutPage.MakeOrder.UpdateUserShopData return null. \r\n Backup shop data: " + backupShopData.GetStringLog(), null, "MakeOrderAndUpdateUser");
                            }
                        }
                        catch (Exception ex)
                        {
                            await SessionService.SendLogError("CheckoutPage.MakeOrder.UpdateUserShopData return unexpected exception. \r\n Backup shop data: " + backupShopData.GetStringLog(), ex, "MakeOrderAndUpdateUser");
                        }

                    }

                    //ADDRESSES STUFF
                    if (SessionService.User.Addresses.Count == 0 || SessionService.User.AddressContactDefaultUid == null || SessionService.User.AddressContactDefaultUid == Guid.Empty)
                    {
                        try
                        {
                            // Addresses are saved only when the user has none or has no default
                            // contact. The contact record is always sent as the default contact.
                            // The delivery uid is the delivery record's UId when both share a UId
                            // and the delivery has an address, the contact's UId when the UIds
                            // differ, and null when they match but the address is empty.
                            List<CustomerData> customerDataAddresses = new();
                            Guid? customerDataDeliveryUid = null;
                            //always add as cutomer default address
                            customerDataAddresses.Add(FormModel.CustomerDataContact);

                            if (FormModel.CustomerDataContact.UId == FormModel.CustomerDataDelivery.UId && !string.IsNullOrEmpty(FormModel.CustomerDataDelivery.Address))
                            {
                                customerDataAddresses.Add(FormModel.CustomerDataDelivery);
                                customerDataDeliveryUid = FormModel.CustomerDataDelivery.UId;
                            }
                            else if (FormModel.CustomerDataContact.UId != FormModel.CustomerDataDelivery.UId)
                            {
                                //for now we will not add courier address to contacts
                                customerDataDeliveryUid = FormModel.CustomerDataContact.UId;
                            }

                            var updateUserShopData = await UserApiService.AddUserAddress(SessionService.User.DocumentLink,
                                                                                             customerDataAddresses,
                                                                                             SessionService.User.Uid,
                                                                                             SessionService.User.Brand,
                                                                                             FormModel.CustomerDataContact.UId,
                                                                                             customerDataDeliveryUid);
                            // A null result from AddUserAddress skips UserChange without logging;
                            // only a false from UserChange is logged.
                            if (updateUserShopData != null && await SessionService.UserChange(updateUserShopData) == false)//cache and notify change also
                            {
                                await SessionService.SendLogError("CheckoutPage.MakeOrder.AddUserAddress return null. \r\n Backup address data: " + FormModel.CustomerDataContact.GetStringLog(), null, "MakeOrderAndUpdateUser");
                            }
                        }
                        catch (Exception ex)
                        {
                            await SessionService.SendLogError("CheckoutPage.MakeOrder.AddUserAddress return unexpected exception. \r\n Backup addres data: " + FormModel.CustomerDataContact.GetStringLog(), ex, "MakeOrderAndUpdateUser");
                        }
                    }

                    //NEWSLETTERS            
                    if (SessionService.User.ConsentSystem != null && (SessionService.User.ConsentSystem.NewsletterAcceptationDate == null || SessionService.User.ConsentSystem.NewsletterAcceptationDate == DateTimeOffset.MinValue) && FormModel.ConsentSystemNewsletter == true)
                    {
                        try
                        {
                            // System newsletter consent is stored only once, when the consent box
                            // is checked and no earlier date exists, with null and
                            // DateTimeOffset.MinValue both counting as none. The date is set on
                            // the session user before the API call, so it stays set locally even
                            // if the call fails.
                            SessionService.User.ConsentSystem.NewsletterAcceptationDate = DateTimeOffset.Now;
                            var updateUserShopData = await UserApiService.UpdateUserConsentSystem(SessionService.User.DocumentLink, SessionService.User.ConsentSystem, SessionService.User.Uid, SessionService.User.Brand);
                            if (await SessionService.UserChange(updateUserShopData) == false)//cache and notify change also
                            {
                                await SessionService.SendLogError("CheckoutPage.MakeOrder.ChangeShopNewsletterConsent return null. \r\n Backup address data: " + FormModel.CustomerDataContact.GetStringLog(), null, "MakeOrderAndUpdateUser");
                            }
                        }
                        catch (Exception ex)
                        {
                            await SessionService.SendLogError("CheckoutPage.MakeOrder.ChangeShopNewsletterConsent return unexpected exception. \r\n Backup addres data: " + FormModel.CustomerDataContact.GetStringLog(), ex, "MakeOrderAndUpdateUser");
                        }

                    }

                    //UPDATE FORM MODEL ADDRESSES AND NEWSLETTERS
                    FormModel.RefreshUser(SessionService.User);
                }
                else if (SessionService.User.IsTempUser)
                {
                    //provider deleted with order and some other data (shops?)
                    try
                    {
                        // The temporary user is removed on the server for every temp user, but the
                        // session copy is cleared only outside ReCheckout.
                        UserApiService.DeleteUserTemp(SessionService.User.Uid, SessionService.User.Brand);
                    }
                    catch (Exception ex)
                    {
                        await SessionService.SendLogError("CheckoutPage.MakeOrder.Remove temp user return unexpected exception.", ex, "MakeOrderAndUpdateUser");
                    }

                    //clear temp user object
                    if (SessionService.OrderMode != OrderMode.ReCheckout)
                    {
                        await SessionService.UserClear();
                    }
                }

                #endregion

                //REDIRECT TO PSP (stripe, przelewy24)
                if (FormModel.Order.PaymentMethod == PaymentMethod.Online 
                    && MelnoLia.CosmosDb.Model.Mpk.PaymentProviderType.NoServices.ToString().Equals(FormModel.Order.PaymentProviderStringType, StringComparison.InvariantCultureIgnoreCase) == false
                    && FormModel.Order.PaymentStatus != PaymentStatus.Paid)
                {                    
                    // The provider is opened only for an online order whose provider type is not
                    // NoServices (compared case-insensitively with the enum's name) and that is
                    // not already Paid. The URL is built from OnlinePayUrl alone when the response
                    // has no query string, and from both values otherwise.
                    Uri? paymentUrl = null;
                    if (string.IsNullOrEmpty(checkoutOrderResponse.OnlinePayQueryString))
                        paymentUrl = GetPaymentUrl(FormModel.Order, checkoutOrderResponse.OnlinePayUrl);
                    else
                        paymentUrl = GetPaymentUrl(FormModel.Order, checkoutOrderResponse.OnlinePayQueryString, checkoutOrderResponse.OnlinePayUrl);

                    // Launcher hands the URL to the system, so payment continues outside the app
                    // while the app moves on to its success page.
                    await Launcher.OpenAsync(paymentUrl);

                    // The uid is captured before OrderClear clears the session order, so the
                    // success page still receives it.
                    var orderUid = SessionService.Order.Uid;
                    await SessionService.OrderClear();//order send, clear session order
                    await RedirectToOrderSuccessPage(orderUid, "CheckoutPage2.MarkOrderAndUpdateUser_5");
                }
                else
                {
                    var orderUid = FormModel.Order.Uid;

                    await SessionService.OrderClear();//order send, clear session order
                    await RedirectToOrderSuccessPage(orderUid, "CheckoutPage2.MarkOrderAndUpdateUser_1");
                }
            }
            catch (MpkRestException mpkRestException)
            {
                // A REST error with code CheckoutConcurrencyDetectedOfMetadata sends the user back
                // to the basket through the modal's action so the view can be refreshed. Any other
                // code shows the order number and status, with its own basket redirect.
                IsBusy = false;
                SessionService.SendLogError($"CheckoutPage - > error. Code: {mpkRestException.Code}, ErrorCode: {mpkRestException.Code}. Shop: {FormModel.Order.ShopNumber}, OrderUId: {FormModel.Order.Uid}", mpkRestException, "MakeOrderAndUpdateUser");

                if (mpkRestException.Code == ErrorCode.CheckoutConcurrencyDetectedOfMetadata)
                {
                    //no part of concurrency pprocess failed so user must refresh view in app
                    await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_ErrorCheckoutOrderTitle, Lng.MainApp.PageCheckout.Notification_ErrorCheckoutConcurrencyCheck, customAction: EventCallback.Factory.Create(this, RedirectToBasketAfterConcurrencyError));
                }
                else await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_ErrorCheckoutOrderTitle, string.Format(Lng.MainApp.PageCheckout.Notification_ErrorCheckoutOrderDesc, FormModel.Order.OrderNumber, FormModel.Order.OrderStatus), customAction: EventCallback.Factory.Create(this, RedirectToBasketAfterCheckoutError));
            }
            catch (Exception ex)
            {
                // IsMakeOrderUnexpectedException is set only on this path, marking that checkout
                // ended with an error other than an MpkRestException.
                IsBusy = false;
                IsMakeOrderUnexpectedException = true;
                SessionService.SendLogError($"CheckoutPage - > error.", ex, "MakeOrderAndUpdateUser");
                await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_ErrorCheckoutOrderTitle, string.Format(Lng.MainApp.PageCheckout.Notification_ErrorCheckoutOrderDesc, FormModel.Order.OrderNumber, FormModel.Order.OrderStatus), customAction: EventCallback.Factory.Create(this, RedirectToBasketAfterUnexpectedError));
            }
            finally
            {
                // When a redirect is under way and the layout's top bar is hidden, the bar is
                // shown again and the layout refreshed; this runs after success and after handled
                // errors alike.
                if (IsRedirecting && SessionService.ReferenceMainLayout != null && SessionService.ReferenceMainLayout.DisplayTop == false)
                {
                    SessionService.ReferenceMainLayout.DisplayTop = true;
                    await SessionService.ReferenceMainLayout.RefreshAsync();
                }
            }
        }
    }
}

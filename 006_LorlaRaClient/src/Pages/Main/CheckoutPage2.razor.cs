/*
 * Drives the checkout summary page: it shows the order form, runs the order-placement checks on
 * submit, and opens the address, error, demo and parcel-point dialogs. Which dialog is open is
 * held in CurrentModal, and each one has its own route suffix. Showing a dialog pushes a history
 * entry with that suffix, so closing it steps back through NavigationService. Address and
 * parcel-point changes write to SessionService and then refresh FormModel from it, and the form is
 * re-validated through templateForm's EditContext. Flags such as IsBackAction, IsRedirecting and
 * IsDisposed make the submit handlers do nothing once the page is being left.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.ViewModels.Main;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen.Blazor;
using LorlaRa.Client.Interfaces;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Maui.Controls;
using Microsoft.JSInterop;
using DorroLor.Communication;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Shared;
using LorlaRa.Shared.Communication;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using Radzen;

// ReSharper disable InconsistentNaming
// ReSharper disable NotAccessedField.Local

namespace LorlaRa.Client.Pages.Main;

[Route("/{ConfigParameter}/checkout/summary")]
[Route("/{ConfigParameter}/checkout/summary/address")]
[Route("/{ConfigParameter}/checkout/summary/address/address-change")]
[Route("/{ConfigParameter}/checkout/summary/address-change")]
[Route("/{ConfigParameter}/checkout/summary/error")]
[Route("/{ConfigParameter}/checkout/summary/demo")]
[Route("/{ConfigParameter}/checkout/summary/inpost-geowidget")]
[Route("/{ConfigParameter}/checkout/summary/pp")]
[Route("/{ConfigParameter}/checkout/summary/tc")]
public partial class CheckoutPage2 : OrderProcessBasePage, IDisposable, IAsyncDisposable
{
    [Inject] CouponApiService CouponApiService { get; set; }
    [Inject] OrderApiService OrderApiService { get; set; }
    [Inject] ProductApiService ProductApiService { get; set; }
    [Inject] UserApiService UserApiService { get; set; }
    
    /// <summary>
    /// Reference to the rendered form whose EditContext is re-validated after addresses or parcel
    /// points change; it can be null before render, which is why several handlers check it first.
    /// </summary>
    private RadzenTemplateForm<CheckoutPageFormModel> templateForm;

    /// <summary>
    /// Set while a chosen geowidget point is being applied, and cleared in the finally block there
    /// and in both catch blocks of OnCheckoutValid.
    /// </summary>
    bool IsBusy { get; set; }

    /// <summary>
    /// Serialized order snapshot that BackToBasket compares with the current session order as JSON
    /// to decide whether the order must be saved before leaving.
    /// </summary>
    string SourceMpkOrder { get; set; }
    
    /// <summary>
    /// Set by BackToBasket; once true, the make-order button is disabled and both submit handlers
    /// return without doing anything.
    /// </summary>
    bool IsBackAction { get; set; }
    
    bool IsDisposed { get; set; }
    public bool IsMakeOrderUnexpectedException { get; set; }

    enum AddressMode { Contact, Delivery }

    /// <summary>
    /// Tells GetDefaultAddress, OnAddressSelect and the temp-user edit callback whether they work
    /// on the contact or the delivery default address.
    /// </summary>
    AddressMode ModalAddressCurrentMode { get; set; }

    protected enum ModalViews { None, AddressContactSelect, DeliverySelect, AddressChange, Error, Demo, InPostGeowidget }

    protected ModalViews CurrentModal { get; set; }

    /// <summary>
    /// Maps a dialog to the route suffix matching the Route attributes above. Both select dialogs
    /// share "/address", which the address-form close methods rely on to find their way back.
    /// Values outside the enum throw ArgumentOutOfRangeException.
    /// </summary>
    protected string GetPostfix(ModalViews mv)
    {
        return mv switch
        {
            ModalViews.None => "",
            ModalViews.AddressContactSelect => "/address",
            ModalViews.DeliverySelect => "/address",
            ModalViews.AddressChange => "/address-change",
            ModalViews.Error => "/error",
            ModalViews.Demo => "/demo",
            ModalViews.InPostGeowidget => "/inpost-geowidget",
            _ => throw new ArgumentOutOfRangeException(nameof(mv), mv, null)
        };
    }

    string ModalErrorTitle { get; set; }

    string ModalErrorMessage { get; set; }
    
    /// <summary>
    /// Optional action run by OnModalErrorMessageHide before the error dialog's text is cleared.
    /// </summary>
    EventCallback? ModalErrorCustomAction { get; set; }

    private CheckoutPageFormModel FormModel { get; set; }
    
    Client.Pages.Users.Components.ConsentComponent? consentComponent { get; set; }

    protected override Task PtOnAfterRenderAsync(bool firstRender)
    {
        return base.PtOnAfterRenderAsync(firstRender);
    }
    /// <summary>
    /// Returns true only when the value holds at least one non-whitespace character; null, "" and "
    /// " all give false. The value is cast to string, so a non-string argument throws
    /// InvalidCastException.
    /// </summary>
    public bool CheckFieldValidationIsEmpty(object val)
    {
        if (String.IsNullOrEmpty((string)val))
            return false;
        if (StringValidationExtension.AllIsWhitespace((string)val))
            return false;
        return true;
    }
    


    /// <summary>
    /// The button is disabled while leaving, redirecting, disposed, or when owner access is denied;
    /// every other case enables it, and the subscription's permission to order is enforced at
    /// submit time in OnCheckoutValid.
    /// </summary>
    bool IsButtonMakeOrderDisabled
    {
        get
        {
            if (IsBackAction || IsRedirecting || IsDisposed)
                return true;
            if (!SessionService.AllowOwnerAccess())
                return true;
            if (SessionService.Shop != null && SessionService.Subscription != null)
            {
                bool status = SessionService.Subscription!.CanPlaceOrder;
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// The dialog state is rendered before the "/error" history entry is pushed, so a native back
    /// gesture closes the dialog. A null or empty okButton keeps the current label, which is reset
    /// to "Ok" on hide.
    /// </summary>
    async Task OnModalErrorMessageShow(string title, string message, string okButton = null, EventCallback? customAction = null)
    {
        CurrentModal = ModalViews.Error;
        ModalErrorTitle = title;
        ModalErrorMessage = message;
        if (!String.IsNullOrEmpty((okButton)))
            ModalErrorOkButton = okButton;
        ModalErrorCustomAction = customAction;
        await InvokeAsync(StateHasChanged);
        await NavigationService.PushState("CheckoutPage2.OnModalErrorMessageShow", GetPostfix(CurrentModal));

    }
    
    /// <summary>
    /// The custom action runs first, while the title and message are still set. NativeBack then
    /// pops the "/error" entry pushed on show, and the dialog fields are reset for the next use.
    /// </summary>
    async Task OnModalErrorMessageHide()
    {
        if (ModalErrorCustomAction != null)
            await ModalErrorCustomAction!.Value.InvokeAsync();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("CheckoutPage2.OnModalErrorMessageHide");
        ModalErrorTitle = string.Empty;
        ModalErrorMessage = string.Empty;
        ModalErrorOkButton = "Ok";
        await InvokeAsync(StateHasChanged);
    }
    
    async Task OnModalDemoMessageShow()
    {
        CurrentModal = ModalViews.Demo;
        await NavigationService.PushState("CheckoutPage2.OnModalDemoMessageShow", GetPostfix(CurrentModal));
    }
    
    /// <summary>
    /// Ends the demo session. It clears the local order, clears the current order id in the user's
    /// data for this shop on the server, then clears shop, sales channel, editor data and user, and
    /// redirects to shop selection. Server failures are swallowed so logout still completes, and
    /// the server update is skipped when ShopsData has no entry for the shop.
    /// </summary>
    async Task OnModalDemoMessageHide()
    {
        IsInitialized = false;
        CurrentModal = ModalViews.None;
        await SessionService.OrderClear(); 
        SessionService.User.ShopsData.TryGetValue(SessionService.Shop.ShopNumber, out MpkAppUserShopData mpkAppUserShopData);
        try
        {
            if (mpkAppUserShopData != null)
            {
                mpkAppUserShopData.CurrentOrderUid = null;
                await UserApiService.UpdateUserShopData(SessionService.User.DocumentLink, SessionService.Shop.ShopNumber, mpkAppUserShopData,SessionService.User.Uid,SessionService.User.Brand);
            }
        }
        catch (Exception)
        {
            // ignored
        }
       
        await SessionService.ShopClear();
        await SessionService.SalesChannelClear();
        await SessionService.ClearEditorData();
        await SessionService.UserClear();
        // Setting IsRedirecting before the redirect keeps the make-order button disabled and stops
        // submit handlers during navigation.
        IsRedirecting = true;
        await RedirectToMauiShopSelectPage("CheckoutPage2.OnModalDemoMessageHide_1", true);
        
        
    }

    /// <summary>
    /// Handles a valid form submit. The order proceeds only if shop consent is given, a
    /// parcel-point delivery has a point id, the subscription allows ordering and the user data
    /// check passes. A demo subscription gets the demo dialog, any other blocked subscription gets
    /// the not-allowed error, and a missing point gets the parcel-point error.
    /// </summary>
    async Task OnCheckoutValid(CheckoutPageFormModel args)
    {
        try
        {
            if (!IsBackAction && !IsRedirecting && ! IsDisposed)
            {
                // A false shop consent returns silently, with no dialog.
                if(FormModel.ConsentsShop == false)  
                    return;
                // Passes for any non-parcel-point delivery, or for a parcel point with a PointID.
                // For example, a ParcelPoint delivery with DeliveryParcelPoint null or PointID ""
                // falls through to the parcel-point error below.
                if (FormModel.Order?.DeliveryMethod != DeliveryMethod.ParcelPoint || !String.IsNullOrEmpty(FormModel.Order?.DeliveryParcelPoint?.PointID))
                {
                    if (SessionService.Subscription!.CanPlaceOrder)
                    {
                        // The session's user data check can stop submission here without showing a
                        // dialog from this page.
                        if (!await SessionService.IsSuccessCheckUserData())
                        {
                            return;
                        }
                        MakeOrderAndUpdateUser();
                    }
                    else
                    {
                        if (SessionService.Subscription!.Kind == PtSubscriptionKind.Demo)
                        {
                            await OnModalDemoMessageShow();
                        }
                        else
                        {
                            await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_MakeOrderNotAllowedTitle, Lng.MainApp.PageCheckout.Notification_MakeOrderNotAllowedDesc, null, null);
                        }
                        StateHasChanged();
                    }
                    return;
                }

                await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_ErrorParcelPointSelectTitle,
                    Lng.MainApp.PageCheckout.Notification_ErrorParcelPointSelectDesc, null, null);
                StateHasChanged();
                return;
            }
        }
        catch (MpkRestException exRest)
        {
           
            // A concurrency conflict gets its own message; every other REST error shows the
            // generic new-order failure.
            if (exRest.Code == ErrorCode.ConcurrencyCheck)
            {
                await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_ErrorCheckoutOrderTitle,
                    Lng.MainApp.PageCheckout.Notification_ErrorCheckoutConcurrencyCheck, null, null);
            }
            else
            {
                await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Modal_ErrorNewOrderTitle,
                    Lng.MainApp.PageCheckout.Modal_ErrorNewOrderDetails, null, null);
            }

            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            // Unexpected errors are logged through the session before the generic failure dialog
            // is shown.
            SessionService?.SendLogError("CheckoutPage.OnCheckoutValid", ex, "OnCheckoutValid");
            await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Modal_ErrorNewOrderTitle,
                Lng.MainApp.PageCheckout.Modal_ErrorNewOrderDetails, null, null);
            
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }
    }
    
    /// <summary>
    /// On the first invalid submit, while invalidFirstValidation is set, it validates, renders,
    /// waits 10 ms, notifies and validates again so the messages appear, then clears the flag.
    /// Every invalid submit then scrolls to the first element with the "rz-messages-error" class
    /// through JavaScript.
    /// </summary>
    async Task OnCheckoutInvalid(FormInvalidSubmitEventArgs args)
    {
        if (IsBackAction || IsRedirecting)
            return;
        if (invalidFirstValidation && templateForm != null && templateForm.EditContext != null)
        {
            templateForm?.EditContext.Validate();
            await InvokeAsync(StateHasChanged);
            await Task.Delay(10);
            templateForm?.EditContext.NotifyValidationStateChanged();
            await InvokeAsync(StateHasChanged);
            templateForm?.EditContext.Validate();
            await InvokeAsync(StateHasChanged);
            invalidFirstValidation = false;
        }
        await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ScrollToFirstElementClass", "rz-messages-error");
    }

    public bool LockOrderRefresh { get; set; }

    /// <summary>
    /// If the serialized session order differs from SourceMpkOrder, the order is saved and the form
    /// refreshed before leaving. IsBackAction is set before navigation so late submit events are
    /// ignored.
    /// </summary>
    async void BackToBasket()
    {
        string jsonOrder = JsonConvert.SerializeObject(SessionService.Order);
        if (SourceMpkOrder != jsonOrder)
        {
            await SessionService.OrderUpdate(false, "BackToBasket");
            FormModel.RefreshOrder(SessionService.Order);
        }
        IsBackAction = true;
        await NavigationService.BackNavigateTo($"/Basket", "CheckoutPage2.BackToBasket_1");

    }
    
    /// <summary>
    /// Saves the order first, because the picker URL is built from the shop number, current
    /// delivery and order Uid. It then opens a MAUI modal page over the app's main page. A
    /// successful pick reloads the order from the session by Uid, refreshes the form and
    /// re-validates it; a cancelled pick only re-renders.
    /// </summary>
    async Task ModalInPostGeoWidgetShow()
    {
        await SessionService.OrderUpdate(false, "ModalInPostGeoWidgetShow");

        FormModel.RefreshOrder(SessionService.Order);
        
        ParcelPointPage parcelPointPage = new ParcelPointPage(new ParcelPointViewModel(GetParcelPointUrl(SessionService.Shop.ShopNumber, CurrentDelivery, SessionService.Order.Uid), String.Format(Lng.MainApp.PageCheckout.ParcelPointDialogTitle, CurrentDelivery.ParcelPointOperator), SessionService ));

        parcelPointPage.OnSelectFinish += async (success) =>
        {
            if (success)
            {
                await SessionService.OrderExistsInitialize(SessionService.Shop.ShopNumber, SessionService.Order.Uid);
                FormModel.RefreshOrder(SessionService.Order);
                if (templateForm?.EditContext != null)
                    templateForm.EditContext.Validate();
                await InvokeAsync(StateHasChanged);
                
            }
            else
            {
                StateHasChanged();
            }
        };
        
        await Application.Current.MainPage.Navigation.PushModalAsync(parcelPointPage);
    }
    
    /// <summary>
    /// Closes the geowidget dialog; a null point means nothing was picked. A picked point becomes a
    /// ParcelPoint on FormModel.Order, with latitude and longitude converted to decimal. The
    /// finally block re-validates the form and clears IsBusy even when building the point throws.
    /// </summary>
    public async Task ModalInPostGeoWidgetClose(InPostGeoWidgetPoint? point)
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("CheckoutPage2.ModalInPostGeoWidgetClose", 1);
        StateHasChanged();
        if (point != null)
        {
            try
            {
                IsBusy = true;
                await InvokeAsync(StateHasChanged);
                ParcelPoint parcelPoint = new ParcelPoint
                {
                    Operator = "InPost",
                    PointID = point.Name,
                    Location = new GpsLocation((decimal)point.InPostGeoWidgetLocation.Latitude, (decimal)point.InPostGeoWidgetLocation.Longitude),
                    AddressLine1 = point.InPostGeoWidgetAddress.Line1,
                    AddressLine2 = point.InPostGeoWidgetAddress.Line2,
                    Description = point.LocationDescription
                };
                // Ids that do not start with "POP-" are named "Paczkomat " plus the id. "POP-" ids
                // take the description with the id in brackets, e.g. description "Kiosk" and id
                // "POP-12" give "Kiosk (POP-12)", and the description is then cleared so it is not
                // shown twice.
                if (!parcelPoint.PointID.StartsWith("POP-"))
                {
                    parcelPoint.Name = $"Paczkomat {parcelPoint.PointID}";
                }
                else
                {
                    parcelPoint.Name = $"{parcelPoint.Description} ({parcelPoint.PointID})";
                    parcelPoint.Description = null;
                } 
                FormModel.Order.DeliveryParcelPoint = parcelPoint;
            }
            catch (Exception ex)
            {
                await OnModalErrorMessageShow(Lng.MainApp.PageCheckout.Notification_GeoWidgetInPostUnexpectedErrorTitle,
                    Lng.MainApp.PageCheckout.Notification_GeoWidgetInPostUnexpectedErrorDetail, null, null);
                StateHasChanged();
               
                Logger.ErrorConsole(ex, "OpenInPostGeoWidgetDialog()");
            }
            finally
            {
                if (templateForm?.EditContext != null)
                    templateForm.EditContext.Validate();
                IsBusy = false;
                await InvokeAsync(StateHasChanged);
            }
            
        }
    }

    /// <summary>
    /// Returns the user's default contact or delivery address, depending on
    /// ModalAddressCurrentMode.
    /// </summary>
    CustomerData GetDefaultAddress()
    {
        return ModalAddressCurrentMode == AddressMode.Contact ? SessionService.User.GetDefaultContactAddress() : SessionService.User.GetDefaultDeliveryAddress();
    }
    #region ModalAddressForm variables

    /// <summary>
    /// Parameters for the address form dialog, set by ModalUserFormAddressShow and partly cleared
    /// again on success or error close.
    /// </summary>
    public bool ModalAddressManagePageScrollBar { get; private set; }

    private bool ModalAddressUpdateSessionUser { get; set; }

    public List<string> ModalAddressFormAvailableCountries { get; private set; }
    Client.Pages.Users.Components.AddressFormModal.FormMode ModalAddressMode { get; set; }
    CustomerData ModalCustomerDataItem { get; set; }

    public EventCallback<CustomerData> OnModalUserAddressFormSuccess { get; set; }
    public EventCallback<CustomerData> OnModalUserAddressFormError { get; set; }
    
    
    #endregion ModalAddressForm variables
    /// <summary>
    /// Stores the dialog parameters, switches to the address-change dialog and pushes the
    /// "/address-change" history entry. updateSessionUser tells the form whether to write the
    /// address to the session user.
    /// </summary>
    public async Task ModalUserFormAddressShow(Client.Pages.Users.Components.AddressFormModal.FormMode mode, CustomerData customerData, bool updateSessionUser, bool managePageScrollBar = true, List<string>? modalAddressFormAvailableCountries = null)
    {
        ModalAddressUpdateSessionUser = updateSessionUser;
        ModalAddressMode = mode;
        ModalCustomerDataItem = customerData;
        ModalAddressManagePageScrollBar = managePageScrollBar;
        ModalAddressFormAvailableCountries = modalAddressFormAvailableCountries;
        CurrentModal = ModalViews.AddressChange;
        await NavigationService.PushState("CheckoutPage2.ModalUserFormAddressShow_2", GetPostfix(CurrentModal));


        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// The back target is computed by GetUrlBefore from the "/address" suffix shared by the select
    /// dialogs, so one back step also leaves the select dialog when it was open.
    /// </summary>
    public async Task ModalUserFormAddressClose()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.BackNavigateTo(NavigationService.GetUrlBefore(GetPostfix(ModalViews.AddressContactSelect)), "CheckoutPage2.ModalUserFormAddressClose");
    }
    
    /// <summary>
    /// Navigates back, clears the edited item and the country list, then passes the saved data to
    /// whichever success callback the opener set.
    /// </summary>
    public async Task ModalUserFormAddressSuccessClose(CustomerData customerData)
    {
        CurrentModal = ModalViews.None;
        await NavigationService.BackNavigateTo(NavigationService.GetUrlBefore(GetPostfix(ModalViews.AddressContactSelect)), "CheckoutPage2.ModalUserFormAddressSuccessClose");
        ModalCustomerDataItem = null;
        ModalAddressFormAvailableCountries = null;
        if (OnModalUserAddressFormSuccess.HasDelegate) 
            OnModalUserAddressFormSuccess.InvokeAsync(customerData);
    }
    
    /// <summary>
    /// Mirrors the success close, but hands the data to the error callback instead.
    /// </summary>
    public async Task ModalUserFormAddressErrorClose(CustomerData customerData)
    {
        CurrentModal = ModalViews.None;
        await NavigationService.BackNavigateTo(NavigationService.GetUrlBefore(GetPostfix(ModalViews.AddressContactSelect)), "CheckoutPage2.ModalUserFormAddressSuccessClose");
        ModalCustomerDataItem = null;
        ModalAddressFormAvailableCountries = null;
        if (OnModalUserAddressFormError.HasDelegate) 
            OnModalUserAddressFormError.InvokeAsync(customerData);
    }
    
    /// <summary>
    /// Temporary users, users without addresses, and registered users without an email are sent to
    /// the address-data order step instead of a dialog.
    /// </summary>
    async Task OnChangeAddress(AddressMode addressMode) 
    {
        if (SessionService.User.IsTempUser || SessionService.User.Addresses.Count == 0 || (!SessionService.User.IsNotRegisteredUser && String.IsNullOrEmpty(SessionService.User.Email)))
        {
            await RedirectToOrderStepAddressData("CheckoutPage2.OnChangeAddress_1");
        }
        else
        {
            await OnAddressModalChangeShow(addressMode);
        }
    }
    
    /// <summary>
    /// Temporary users edit a JSON deep copy of their default address. On success, the callback
    /// replaces the session address with the same UId and makes the new data the contact or
    /// delivery default. Other users with at least one address get the select dialog; users without
    /// addresses get the add form.
    /// </summary>
    private async Task OnAddressModalChangeShow(AddressMode addressMode)
    {
        ModalAddressCurrentMode = addressMode;
        if (SessionService.User.IsTempUser)
        {
            CustomerData customerData = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(GetDefaultAddress()));
            ModalUserFormAddressShow(Client.Pages.Users.Components.AddressFormModal.FormMode.Edit, customerData, false, false, SessionService.SalesChannel.CountriesIsoCodes);
            OnModalUserAddressFormSuccess = EventCallback.Factory.Create<CustomerData>(this, (data) =>
            {
                SessionService.User.Addresses.Remove(SessionService.User.Addresses.FirstOrDefault(x => x.UId == customerData.UId));
                SessionService.User.Addresses.Add(data);
                if (ModalAddressCurrentMode == AddressMode.Contact)
                {
                    SessionService.User.AddressContactDefaultUid = data.UId; 
                    FormModel.CustomerDataContact = data;
                }
                else if (ModalAddressCurrentMode == AddressMode.Delivery)
                {
                    SessionService.User.AddressDeliveryDefaultUid = data.UId; 
                    FormModel.CustomerDataDelivery = data;
                }
                StateHasChanged();
            });
            OnModalUserAddressFormError = EventCallback.Factory.Create<CustomerData>(this, (data) =>
            {
                FormModel.RefreshUser(SessionService.User);   
                StateHasChanged();
            });
        }
        else if (FormModel.User.Addresses.Count >= 1)
        {
            CurrentModal = ModalViews.AddressContactSelect;
            await NavigationService.PushState("CheckoutPage2.OnAddressModalChangeShow", GetPostfix(CurrentModal));
        }
        else
        {
            await OnContactAddressModalAddShow();
        }
    }

    /// <summary>
    /// Asks the session to make the chosen address the default of the current mode, and copies the
    /// new default into the form only when that succeeds. Validation, closing and NativeBack run in
    /// every case.
    /// </summary>
    private async Task OnAddressSelect(CustomerData customerData)
    {
        if (ModalAddressCurrentMode == AddressMode.Contact)
        {
            if (await SessionService.UserAddressDefaultSelect(customerData, ChangeUserDefaultAddressRequest.AddressType.Contact))
            {
                FormModel.CustomerDataContact = SessionService.User.GetDefaultContactAddress();
            }
        }
        else if (ModalAddressCurrentMode == AddressMode.Delivery)
        {
            if (await SessionService.UserAddressDefaultSelect(customerData, ChangeUserDefaultAddressRequest.AddressType.Delivery))
            {
                FormModel.CustomerDataDelivery = SessionService.User.GetDefaultDeliveryAddress();
            }
        }
        templateForm.EditContext.Validate();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("CheckoutPage2.OnAddressSelect"); 
        StateHasChanged();
    }
    
    async Task OnContactAddressSelectModalHide()
    {
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("CheckoutPage2.OnContactAddressSelectModalHide");
        await InvokeAsync(OnStateHasChanged);
    }
    
    /// <summary>
    /// Opens the form with an empty CustomerData and session update enabled. Both callbacks reload
    /// the form's user from the session, since the form has already written its result there.
    /// </summary>
    private async Task OnContactAddressModalAddShow()
    {
        ModalUserFormAddressShow(Client.Pages.Users.Components.AddressFormModal.FormMode.Add, new CustomerData(), true, true, SessionService.SalesChannel.CountriesIsoCodes);
        OnModalUserAddressFormSuccess = EventCallback.Factory.Create<CustomerData>(this, (data) =>
        {
            FormModel.RefreshUser(SessionService.User);   
            StateHasChanged();
        });
        OnModalUserAddressFormError = EventCallback.Factory.Create<CustomerData>(this, (data) =>
        {
            FormModel.RefreshUser(SessionService.User);   
            StateHasChanged();
        });
        await InvokeAsync(StateHasChanged);
    }
    
    /// <summary>
    /// Edits a JSON deep copy so that changes in the form do not touch the session's address object
    /// until the form saves.
    /// </summary>
    private async Task OnContactAddressModalEditShow(CustomerData customer)
    {
        ModalUserFormAddressShow(Client.Pages.Users.Components.AddressFormModal.FormMode.Edit, JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(customer)), true, true, SessionService.SalesChannel.CountriesIsoCodes);
        OnModalUserAddressFormSuccess = EventCallback.Factory.Create<CustomerData>(this, (data) =>
        {
            FormModel.RefreshUser(SessionService.User);   
            StateHasChanged();
        });
        OnModalUserAddressFormError = EventCallback.Factory.Create<CustomerData>(this, (data) =>
        {
            FormModel.RefreshUser(SessionService.User);   
            StateHasChanged();
        });
    }
    
    /// <summary>
    /// The form is refreshed only after a successful delete, but validation runs either way, since
    /// a removed default can invalidate the form.
    /// </summary>
    private async Task OnUserAddressDelete(CustomerData customer)
    {
        if (await SessionService.UserAddressDelete(customer))
        {
            FormModel.RefreshUser(SessionService.User);
        }
        templateForm.EditContext.Validate();
        StateHasChanged();
    }
    
    /// <summary>
    /// True when the address's country matches one of the sales channel's country codes, ignoring
    /// case; e.g. "pl" matches "PL".
    /// </summary>
    private bool IsAddressEnabled(CustomerData customerData)
    {
        return (SessionService.SalesChannel.CountriesIsoCodes.Any(x =>
            x.ToLower() == customerData.CountryIsoCode.ToLower()));
    }
    
    /// <summary>
    /// Cached in OrderReadyTime as the longest ReadyTimeMinutes among the order's products; e.g.
    /// products of 15, 40 and 25 minutes give 40 minutes. With no products the result is zero,
    /// which leaves the cache unset, so the next call computes it again.
    /// </summary>
    async Task<TimeSpan> GetProductDeliveryTime()
    {
        if (OrderReadyTime == TimeSpan.Zero)
        {
            List<int> minutes = new List<int>();
            foreach (var orderProduct in SessionService.Order.Products)
            {
                MpkProduct mpkProduct = await  SessionService.GetMpkProduct(orderProduct.ProductId, orderProduct.ProductVersion, false);
                
                minutes.Add((int)mpkProduct.ReadyTimeMinutes);
            }
            int highestMinutes =
                minutes.OrderByDescending(x => x).FirstOrDefault();
            OrderReadyTime = new TimeSpan(0, highestMinutes, 0);
        }

        return OrderReadyTime;
       
    }

    /// <summary>
    /// In-store pickup needs only a non-empty first and last name.
    /// </summary>
    public  bool IsVerifiedAddressForInStorePickup(CustomerData customerData)
    {
        return  (!String.IsNullOrEmpty(customerData.FirstName) && !String.IsNullOrEmpty(customerData.LastName));
    }
    
    /// <summary>
    /// A parcel point needs the pickup fields plus a non-empty phone and email.
    /// </summary>
    public bool IsVerifiedAddressForParcelPoint(CustomerData customerData)
    {
        return IsVerifiedAddressForInStorePickup(customerData) && (!String.IsNullOrEmpty(customerData.Phone) && !String.IsNullOrEmpty(customerData.Email));
    }
}

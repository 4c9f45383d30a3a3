/*
 * Runs the checkout address step. When parameters are set it checks the session user, resolves the
 * current delivery method and builds the form model from the user's default addresses. A
 * registered user who already has addresses in standard order mode is sent straight past the page.
 * A valid submit writes the contact and delivery addresses: on a temporary user it edits the
 * address list in memory, and for other users it goes through the user API, corrects the returned
 * defaults and replaces the session user. Afterwards it tries to fill a missing account email from
 * one of the addresses. State is shared through SessionService and the progress step list held on
 * OrderProcessBasePage.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using Radzen;
using Radzen.Blazor;
using DorroLor.Communication;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Pages.Users.Components;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Services;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Pages.Main;

[Route("/{ConfigParameter}/checkout/address")]
[Route("/checkout/address")]
public partial class AddressDataPage : OrderProcessBasePage
{
    /// <summary>
    /// EmailChange uses this form to re-run validation after it rewrites the email, so it must be
    /// assigned before that handler fires.
    /// </summary>
    private RadzenTemplateForm<AddressDataPageFormModel>? templateForm;

    [Inject] private UserApiService UserApiService { get; set; } = default!;

    /// <summary>
    /// True only while OnFormValid is running; the finally block resets it.
    /// </summary>
    private bool IsBusy { get; set; } = false;
    private AddressDataPageFormModel? FormModel { get; set; }

    /// <summary>
    /// Set when a user API call fails with ErrorCode.UserConcurrency; other failures set the
    /// unexpected-error flag below instead.
    /// </summary>
    private bool IsErrorModalUpdateUserConcurrencyActive { get; set; }
    private bool IsErrorModalUpdateUserUnexpectedActive { get; set; }

    /// <summary>
    /// Each guard that redirects returns at once, so that no form model is built for a page that is
    /// being left.
    /// </summary>
    protected override async Task PtOnParametersSetAsync()
    {
        await base.PtOnParametersSetAsync();

        // The base call may already have started a redirect.
        if (IsRedirecting)
        {
            return;
        }

        if (SessionService.User == null)
        {
            await RedirectToHomePage("AddressDataPage.PtOnParametersSetAsync_1");
            return;
        }

        // Shop is assumed to be set. The delivery method is matched by the order's
        // DeliveryMethodUid.
        CurrentDelivery = SessionService.Shop!.DeliveryMethods.FirstOrDefault(x => x.Uid == SessionService.Order.DeliveryMethodUid);

        if (CurrentDelivery == null)
        {
            if (SessionService.Order.DeliveryMethod == DeliveryMethod.InstantPrinting)
            {
                CurrentDelivery = FakeInstantPrintingDelivery;
            }

            if (SessionService.Order.DeliveryMethod == DeliveryMethod.ElectronicDelivery)
            {
                CurrentDelivery = FakeElectronicDelivery;
            }
        }

        FormModel = new AddressDataPageFormModel(SessionService.User!, SessionService);
        IsInitialized = true;

        // The progress steps are built only when the shared list is empty, so a list built by an
        // earlier page is reused.
        if (OrderProcessBasePage.OrderProgressSteps.Count == 0)
        {
            OrderProcessBasePage.OrderProgressSteps.Clear();
            OrderProcessBasePage.OrderProgressSteps.AddRange(OrderProcessBasePage.OrderProgressStep.Create(SessionService, Lng));

            // The delivery-and-payment step is kept only when the app runs under MAUI on a mobile
            // device. In every other case it is removed.
            if (!AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == false)
            {
                OrderProcessBasePage.OrderProgressStep.RemoveStep(OrderProcessBasePage.OrderProgressSteps, typeof(DeliveryAndPaymentPage));
            }

            // If the rebuilt steps no longer include this page, the page uninitializes itself and
            // moves on to the next step.
            if (OrderProcessBasePage.OrderProgressSteps.All(x => x.PageType != typeof(AddressDataPage)))
            {
                this.IsRedirecting = true;
                this.IsInitialized = false;

                OrderProcessBasePage.OrderProgressStep.RemoveStep(OrderProcessBasePage.OrderProgressSteps, typeof(AddressDataPage));
                await OnGoNext(null, null, false, "PtOnParametersSetAsync");
            }
        }

        // A registered user who already has addresses in standard mode does not fill in this form.
        // Items are loaded if none are held yet. Any unavailable option or position sends the user
        // back to the basket; otherwise the steps are rebuilt and checkout moves forward.
        if (SessionService.User?.IsNotRegisteredUser == false
            && SessionService.User?.Addresses.Count > 0
            && SessionService.OrderMode == OrderMode.Standard)
        {
            if (Items.Count == 0)
            {
                Items.Clear();
                await OnRefreshItems();
            }

            if (Items.Any(x => x.OptionUnavailable) ||
                Items.Any(x => x.PositionUnavailable))
            {
                await RedirectToBasket("AddressDataPage.PtOnParametersSetAsync", false, false);
            }
            else
            {
                OrderProcessBasePage.OrderProgressSteps.Clear();
                OrderProcessBasePage.OrderProgressSteps.AddRange(OrderProcessBasePage.OrderProgressStep.Create(SessionService, Lng));

                this.IsRedirecting = true;
                await OnGoNext("AddressDataPage.PtOnParametersSetAsync", null, false, "PtOnParametersSetAsync");
            }
        }
    }

    void EmailChange()
    {
        if (FormModel!.CustomerDataContact.Email.Contains(" "))
        {
            FormModel.CustomerDataContact.Email = FormModel.CustomerDataContact.Email.RemoveWhitespace();

            this.StateHasChanged();
            this.templateForm!.EditContext.Validate();
        }
    }

    /// <summary>
    /// Temporary users are handled by editing SessionService.User.Addresses locally with no API
    /// call. All other users are saved through UserApiService and the returned user replaces the
    /// session user. The finally block runs on every path, including after a successful OnGoNext.
    /// </summary>
    private async Task OnFormValid(AddressDataPageFormModel args)
    {
        try
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);

            if (SessionService.User!.IsTempUser)
            {
                // First address for this user: the contact becomes the default contact. The
                // delivery address is added and made the default only when it differs from the
                // contact.
                if (SessionService.User.Addresses.Count == 0)
                {
                    SessionService.User.Addresses.Add(FormModel!.CustomerDataContact);
                    SessionService.User.AddressContactDefaultUid = FormModel.CustomerDataContact.UId;

                    if (!FormModel.DeliveryAddressAsTheSameContact)
                    {
                        SessionService.User.Addresses.Add(FormModel.CustomerDataDelivery);
                        SessionService.User.AddressDeliveryDefaultUid = FormModel.CustomerDataDelivery.UId;
                    }
                }
                else
                {
                    // The old default contact entry is replaced by the form's copy. The default
                    // uid changes only when the form's address has a different UId.
                    var userContactAddress = SessionService.User.GetDefaultContactAddress();
                    if (userContactAddress != null)
                    {
                        SessionService.User.Addresses.Remove(userContactAddress);
                        SessionService.User.Addresses.Add(FormModel!.CustomerDataContact);

                        if (userContactAddress.UId != FormModel.CustomerDataContact.UId)
                        {
                            SessionService.User.AddressContactDefaultUid = FormModel.CustomerDataContact.UId;
                        }
                    }
                    else
                    {
                        SessionService.User.Addresses.Add(FormModel!.CustomerDataContact);
                        SessionService.User.AddressContactDefaultUid = FormModel.CustomerDataContact.UId;
                    }

                    var oldDefaultDeliveryAddress = SessionService.User.GetDefaultDeliveryAddress();
                    if (oldDefaultDeliveryAddress != null)
                    {
                        // The old default delivery address is removed unless it is the old contact
                        // address, which was already removed above.
                        if (oldDefaultDeliveryAddress.UId != userContactAddress?.UId)
                        {
                            SessionService.User.Addresses.Remove(oldDefaultDeliveryAddress);
                        }

                        if (FormModel.DeliveryAddressAsTheSameContact)
                        {
                            SessionService.User.AddressDeliveryDefaultUid = FormModel.CustomerDataContact.UId;
                        }
                        else
                        {
                            // A separate delivery address always gets a fresh UId and no email, so
                            // it is stored as a new entry and never collides with the contact's
                            // UId.
                            FormModel.CustomerDataDelivery.UId = Guid.NewGuid();
                            FormModel.CustomerDataDelivery.Email = string.Empty;
                            SessionService.User.Addresses.Add(FormModel.CustomerDataDelivery);
                            SessionService.User.AddressDeliveryDefaultUid = FormModel.CustomerDataDelivery.UId;
                        }
                    }
                    else
                    {
                        if (!FormModel.DeliveryAddressAsTheSameContact)
                        {
                            SessionService.User.Addresses.Add(FormModel.CustomerDataDelivery);
                            SessionService.User.AddressDeliveryDefaultUid = FormModel.CustomerDataDelivery.UId;
                        }
                        else
                        {
                            // With no previous delivery default and delivery equal to contact, the
                            // delivery default is cleared.
                            SessionService.User.AddressDeliveryDefaultUid = null;
                        }
                    }
                }
                await OnGoNext("AddressDataPage.OnFormValid_1");
            }
            else
            {
                List<CustomerData> CustomerAddresses = new();
                Guid? deliveryAddressUid = null;
                MpkAppUser? resultUser = null;

                // When delivery equals contact, an address whose UId is already stored is updated
                // in place. Otherwise it is added with the contact UId as both defaults.
                if (FormModel!.DeliveryAddressAsTheSameContact)
                {
                    deliveryAddressUid = FormModel.CustomerDataContact.UId;

                    if (SessionService.User.Addresses.Any(x => x.UId == FormModel.CustomerDataContact.UId))
                    {
                        resultUser = await UserApiService.UpdateUserAddress(
                            SessionService.User.DocumentLink!,
                            FormModel.CustomerDataContact,
                            SessionService.User.Uid,
                            SessionService.User.Brand!);
                    }
                    else
                    {
                        CustomerAddresses.Add(FormModel.CustomerDataContact);
                        resultUser = await UserApiService.AddUserAddress(
                            SessionService.User.DocumentLink!,
                            CustomerAddresses,
                            SessionService.User.Uid,
                            SessionService.User.Brand!,
                            FormModel.CustomerDataContact.UId,
                            deliveryAddressUid);
                    }
                }
                else
                {
                    CustomerAddresses.Add(FormModel.CustomerDataContact);

                    // A delivery form with an empty Address counts as unused. The contact then
                    // serves as the delivery address and only the contact is sent.
                    if (!string.IsNullOrEmpty(FormModel.CustomerDataDelivery.Address))
                    {
                        deliveryAddressUid = FormModel.CustomerDataDelivery.UId;
                        CustomerAddresses.Add(FormModel.CustomerDataDelivery);
                    }
                    else
                    {
                        deliveryAddressUid = FormModel.CustomerDataContact.UId;
                    }

                    resultUser = await UserApiService.AddUserAddress(
                        SessionService.User.DocumentLink!,
                        CustomerAddresses,
                        SessionService.User.Uid,
                        SessionService.User.Brand!,
                        FormModel.CustomerDataContact.UId,
                        deliveryAddressUid);
                }

                // The API may leave the defaults elsewhere, so each default is corrected with a
                // separate call. Each call passes the address chosen for that default.
                if (resultUser != null && resultUser.AddressContactDefaultUid != FormModel!.CustomerDataContact.UId)
                {
                    resultUser = await UserApiService.ChangeUserDefaultAddress(
                        SessionService.User.DocumentLink!,
                        FormModel.CustomerDataContact,
                        ChangeUserDefaultAddressRequest.AddressType.Contact,
                        SessionService.User.Uid,
                        SessionService.User.Brand!);
                }

                if (resultUser != null && resultUser.AddressDeliveryDefaultUid != deliveryAddressUid)
                {
                    resultUser = await UserApiService.ChangeUserDefaultAddress(
                        SessionService.User.DocumentLink!,
                        deliveryAddressUid == FormModel!.CustomerDataContact.UId ? FormModel.CustomerDataContact : FormModel.CustomerDataDelivery,
                        ChangeUserDefaultAddressRequest.AddressType.Delivery,
                        SessionService.User.Uid,
                        SessionService.User.Brand!);
                }

                if (resultUser != null)
                {
                    // Copies the saved addresses back into the form, so its UIds and defaults
                    // match the server's.
                    FormModel.RefreshUser(resultUser);
                }

                // resultUser may still be null here. If UserChange reports failure, the page stays
                // put and shows the unexpected-error modal.
                var result = await SessionService.UserChange(resultUser);
                if (!result)
                {
                    IsErrorModalUpdateUserUnexpectedActive = true;
                    return;
                }

                await OnGoNext("AddressDataPage.OnFormValid_2");
            }
        }
        catch (MpkRestException ex) when (ex.Code == ErrorCode.UserConcurrency)
        {
            IsErrorModalUpdateUserConcurrencyActive = true;
        }
        catch (MpkRestException)
        {
            IsErrorModalUpdateUserUnexpectedActive = true;
            await SessionService.UserClear();
        }
        catch (Exception)
        {
            IsErrorModalUpdateUserUnexpectedActive = true;
        }
        finally
        {
            IsBusy = false;
            // The refresh is queued but not awaited, so the email fix below does not wait for
            // rendering.
            InvokeAsync(StateHasChanged);

            try
            {
                // Covers the case where the user was cleared by the catch above. The redirect is
                // issued through the session's reference page.
                if (SessionService.User == null)
                {
                    await SessionService.ReferenceBasePage!.RedirectToHomePage("AddressDataPage.OnFormValid_1");
                }

                // A registered account with no email takes the first non-empty email found among
                // its addresses and saves it through the API.
                if (SessionService.User != null &&
                    !SessionService.User.IsNotRegisteredUser &&
                    string.IsNullOrEmpty(SessionService.User.Email))
                {
                    if (SessionService.User.Addresses.Any(x => !string.IsNullOrEmpty(x.Email)))
                    {
                        var address = SessionService.User.Addresses.FirstOrDefault(x => !string.IsNullOrEmpty(x.Email));
                        var contactEmail = address?.Email;

                        if (!string.IsNullOrEmpty(contactEmail))
                        {
                            var resultUser = await UserApiService.UpdateUserEmail(
                                SessionService.User.DocumentLink!,
                                contactEmail,
                                SessionService.User.Uid,
                                SessionService.User.Brand!);

                            var result = await SessionService.UserChange(resultUser);
                            // If the returned user cannot be applied, the user is fetched again
                            // and the session is re-initialized from that copy.
                            if (!result)
                            {
                                var refreshedUser = await UserApiService.GetUser(
                                    SessionService.User.Uid,
                                    SessionService.User.Brand!,
                                    SessionService.User.DocumentLink);

                                if (refreshedUser != null)
                                {
                                    await SessionService.UserInitialize(refreshedUser);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    private async Task OnFormInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// The address form is optional only for in-store pickup without an invoice. Every other
    /// combination makes it required; the constructor of the form model applies the same rule.
    /// </summary>
    private async Task OnInvoiceChange(bool value)
    {
        if (SessionService.Order != null)
        {
            SessionService.Order.Invoice = value;

            if (SessionService.Order?.DeliveryMethod == DeliveryMethod.InStorePickup && !SessionService.Order.Invoice)
            {
                FormModel!.IsAddressDataMustSet = false;
            }
            else
            {
                FormModel!.IsAddressDataMustSet = true;
            }

            await InvokeAsync(StateHasChanged);
            await Task.Delay(5);
        }
    }

    /// <summary>
    /// Passes only when the value contains a non-whitespace character; null, empty and blank
    /// strings fail.
    /// </summary>
    private bool RequireValidator(string val)
    {
        return !string.IsNullOrWhiteSpace(val);
    }

    /// <summary>
    /// Holds editable copies of the user's default contact and delivery addresses, separate from
    /// the user's own address objects until submit.
    /// </summary>
    public class AddressDataPageFormModel
    {
        public MpkAppUser User { get; set; } = default!;
        private SessionService SessionService { get; set; } = default!;

        public bool DeliveryAddressAsTheSameContact { get; set; } = true;
        public CustomerData CustomerDataContact { get; set; } = new CustomerData();
        public CustomerData CustomerDataDelivery { get; set; } = new CustomerData();

        public bool IsAddressDataMustSet { get; set; } = true;

        /// <summary>
        /// RefreshUser does not read SessionService, so it can run before that property is
        /// assigned.
        /// </summary>
        public AddressDataPageFormModel(MpkAppUser user, SessionService sessionService)
        {
            RefreshUser(user);
            SessionService = sessionService;
            if (sessionService.Order?.DeliveryMethod == DeliveryMethod.InStorePickup && !sessionService.Order.Invoice)
            {
                IsAddressDataMustSet = false;
            }
            else
            {
                IsAddressDataMustSet = true;
            }
        }

        /// <summary>
        /// Replaces the form data with the given user's addresses. It also repairs default UIds on
        /// that user that point at addresses it no longer holds, so it changes the passed object.
        /// </summary>
        public void RefreshUser(MpkAppUser user)
        {
            User = user;

            if (user.Addresses.Count > 0)
            {
                var contactAddress = user.GetDefaultContactAddress();
                if (contactAddress != null)
                {
                    // The serialize-and-deserialize round trip gives a new CustomerData, so
                    // editing the form does not change the stored address.
                    CustomerDataContact = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(contactAddress));
                }

                var deliveryAddress = user.GetDefaultDeliveryAddress();
                if (deliveryAddress != null)
                {
                    CustomerDataDelivery = JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(deliveryAddress));
                }

                if (!user.Addresses.Any(x => x.UId == user.AddressDeliveryDefaultUid))
                {
                    user.AddressDeliveryDefaultUid = user.GetDefaultDeliveryAddress()?.UId;
                }

                if (!user.Addresses.Any(x => x.UId == user.AddressContactDefaultUid))
                {
                    user.AddressContactDefaultUid = user.GetDefaultContactAddress()?.UId;
                }

                var contactId = CustomerDataContact?.UId;
                var deliveryId = CustomerDataDelivery?.UId;
                // Both UIds null gives true, only one null gives false, and two set UIds give true
                // only when they are equal. For example, contact A and delivery A yield true,
                // while A and B yield false.
                DeliveryAddressAsTheSameContact = contactId.HasValue == deliveryId.HasValue ?
                    contactId.HasValue ? contactId.Value == deliveryId.Value : true : false;
            }

            // An empty address email is filled from the account email, so the field starts
            // populated.
            if (CustomerDataContact != null && string.IsNullOrEmpty(CustomerDataContact.Email))
            {
                CustomerDataContact.Email = user.Email;
            }

            if (CustomerDataDelivery != null && string.IsNullOrEmpty(CustomerDataDelivery.Email))
            {
                CustomerDataDelivery.Email = user.Email;
            }
        }
    }
}

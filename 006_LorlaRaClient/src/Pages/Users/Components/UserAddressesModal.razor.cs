/*
 * Lists the signed-in user's addresses and opens an address form modal to add or edit one, or
 * deletes one. The list is rebuilt from SessionService.User.Addresses by a JSON round trip, so it
 * holds separate copies of the session objects. ModalUserFormAddressShow stores the form's mode,
 * item and options, marks the form active and pushes an "/address-edit" history entry. The success
 * and error close methods go back natively, clear that state and fire the matching callback. The
 * add and edit handlers set both callbacks to reload the list before opening the form, and Dispose
 * resets them to empty.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Services;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.BlazorComponents.Helpers;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Users.Components
{
    public partial class UserAddressesModal : ComponentBase, IDisposable
    {
        /// <summary>
        /// Rendered copy of the session user's addresses, cleared and refilled by
        /// RefreshUserAddresses.
        /// </summary>
        private List<CustomerData>? FieldAddresses { get; set; } = new();

        [Inject] public SessionService? SessionService { get; set; }

        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;

        /// <summary>
        /// Address-type dropdown items built from the localized enum texts in LngCommon.
        /// </summary>
        public List<DropDownEnumItem<AddressType>> AddressTypes { get; set; } = new List<DropDownEnumItem<AddressType>>();

        private bool IsBusy { get; set; } = false;

        protected override void OnInitialized()
        {
            // Fills the list only while it is empty, so running initialization again does not add
            // the items twice.
            if (AddressTypes.Count == 0)
            {
                AddressTypes.AddRange((List<DropDownEnumItem<AddressType>>)DropDownEnumItem<AddressType>.GenerateFromLngEnum(LngCommon!.Enums.AddressTypes!));
            }

            RefreshUserAddresses();

            base.OnInitialized();
        }

        /// <summary>
        /// Closes the form without going back in history. It clears the form state and sends a null
        /// item to the error callback, if one is set.
        /// </summary>
        public void ResetModalView()
        {
            ModalAddressIsActive = false;
            ModalCustomerDataItem = null;
            ModalAddressFormAvailableCountries = null;
            if (OnModalUserAddressFormError.HasDelegate)
            {
                OnModalUserAddressFormError.InvokeAsync((CustomerData?)null);
            }
            StateHasChanged();
        }

        private void RefreshUserAddresses()
        {
            try
            {
                // Clears first so that, when the user has no addresses, the list ends up empty and
                // not stale.
                FieldAddresses!.Clear();

                if (SessionService!.User!.Addresses.Count > 0)
                {
                    // Serializing and deserializing builds new CustomerData objects, so changes to
                    // this list do not reach the session user's addresses.
                    FieldAddresses.AddRange((List<CustomerData>?)JsonConvert.DeserializeObject<List<CustomerData>?>(JsonConvert.SerializeObject(SessionService.User.Addresses)));
                }
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.RefreshUserAddresses -> throw an unexpected exception.", e, nameof(RefreshUserAddresses));

                // The error is logged, then rethrown to the caller.
                throw;
            }
        }

        public bool ModalAddressIsActive { get; private set; } = false;
        public bool ModalAddressManagePageScrollBar { get; private set; } = false;
        private bool ModalAddressUpdateSessionUser { get; set; } = false;
        public List<string>? ModalAddressFormAvailableCountries { get; private set; }
        private AddressFormModal.FormMode ModalAddressMode { get; set; } = AddressFormModal.FormMode.None;
        private CustomerData? ModalCustomerDataItem { get; set; } = null;

        public EventCallback<CustomerData> OnModalUserAddressFormSuccess { get; set; }
        public EventCallback<CustomerData> OnModalUserAddressFormError { get; set; }

        /// <summary>
        /// State is assigned before the history push and the re-render, so the form reads the new
        /// mode and item when it appears. For example, calling with Add, a new CustomerData, true
        /// and false opens an empty form with managePageScrollBar set to false.
        /// </summary>
        public async Task ModalUserFormAddressShow(AddressFormModal.FormMode mode, CustomerData customerData, bool updateSessionUser, bool managePageScrollBar = true, List<string>? modalAddressFormAvailableCountries = null)
        {
            try
            {
                ModalAddressUpdateSessionUser = updateSessionUser;
                ModalAddressMode = mode;
                ModalCustomerDataItem = customerData;
                ModalAddressManagePageScrollBar = managePageScrollBar;
                ModalAddressFormAvailableCountries = modalAddressFormAvailableCountries;
                ModalAddressIsActive = true;

                // Pushes an "/address-edit" entry so a native back step from the form can return
                // to the list, which the close methods do.
                await SessionService!.ReferenceBasePage.NavigationService.PushState("UserAddressModal.ModalUserFormAddressShow_1", "/address-edit");

                await InvokeAsync(StateHasChanged);
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.ModalUserFormAddressShow -> throw an unexpected exception.", e, nameof(ModalUserFormAddressShow));

                throw;
            }
        }

        /// <summary>
        /// Marks the form inactive before the native back step, then drops the item and country
        /// list, and only then tells the callback about the saved data.
        /// </summary>
        public async Task ModalUserFormAddressSuccessClose(CustomerData customerData)
        {
            try
            {
                ModalAddressIsActive = false;

                await SessionService!.ReferenceBasePage.NativeBack("UserAddressModal.ModalUserFormAddressSuccessClose_1");

                ModalCustomerDataItem = null;
                ModalAddressFormAvailableCountries = null;

                if (OnModalUserAddressFormSuccess.HasDelegate)
                {
                    OnModalUserAddressFormSuccess.InvokeAsync(customerData);
                }
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.ModalUserFormAddressShow -> throw an unexpected exception.", e, nameof(ModalUserFormAddressSuccessClose));

                throw;
            }
        }

        /// <summary>
        /// Same order as the success close, but it reports to the error callback.
        /// </summary>
        public async Task ModalUserFormAddressErrorClose(CustomerData customerData)
        {
            try
            {
                ModalAddressIsActive = false;

                await SessionService!.ReferenceBasePage.NativeBack("UserAddressModal.ModalUserFormAddressErrorClose_1");

                ModalCustomerDataItem = null;
                ModalAddressFormAvailableCountries = null;

                if (OnModalUserAddressFormError.HasDelegate)
                {
                    OnModalUserAddressFormError.InvokeAsync(customerData);
                }
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.ModalUserFormAddressErrorClose -> throw an unexpected exception.", e, nameof(ModalUserFormAddressErrorClose));

                throw;
            }
        }

        private async Task OnUserAddressAddModalShow()
        {
            try
            {
                // The main layout is the callback's receiver. Both callbacks reload the list from
                // the session and re-render, because after either outcome the session addresses
                // are the source to show.
                OnModalUserAddressFormSuccess = EventCallback.Factory.Create<CustomerData>(SessionService!.ReferenceMainLayout!, (CustomerData data) =>
                {
                    RefreshUserAddresses();
                    StateHasChanged();
                });

                OnModalUserAddressFormError = EventCallback.Factory.Create<CustomerData>(SessionService!.ReferenceMainLayout!, (CustomerData data) =>
                {
                    RefreshUserAddresses();
                    StateHasChanged();
                });

                // Opens an empty CustomerData in Add mode with updateSessionUser true and
                // managePageScrollBar false.
                await ModalUserFormAddressShow(AddressFormModal.FormMode.Add, new CustomerData(), true, false);
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.OnUserAddressAddModalShow -> throw an unexpected exception.", e, nameof(OnUserAddressAddModalShow));

                throw;
            }
        }

        private async Task OnUserAddressEditModalShow(CustomerData customer)
        {
            try
            {
                OnModalUserAddressFormSuccess = EventCallback.Factory.Create<CustomerData>(SessionService!.ReferenceMainLayout!, (CustomerData data) =>
                {
                    RefreshUserAddresses();
                    StateHasChanged();
                });

                OnModalUserAddressFormError = EventCallback.Factory.Create<CustomerData>(SessionService!.ReferenceMainLayout!, (CustomerData data) =>
                {
                    RefreshUserAddresses();
                    StateHasChanged();
                });

                // Passes a JSON clone, so edits made in the form do not change the listed item
                // unless the reload after closing brings them in.
                await ModalUserFormAddressShow(AddressFormModal.FormMode.Edit, JsonConvert.DeserializeObject<CustomerData>(JsonConvert.SerializeObject(customer))!, true, false);
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.OnUserAddressEditModalShow -> throw an unexpected exception.", e, nameof(OnUserAddressEditModalShow));

                throw;
            }
        }

        private async Task OnUserAddressDelete(CustomerData customer)
        {
            try
            {
                // Deletes through the session service, then rebuilds the list from the session's
                // addresses.
                await SessionService!.UserAddressDelete(customer);

                RefreshUserAddresses();
            }
            catch (Exception e)
            {
                SessionService!.SendLogError("UserAddressesModal.OnUserAddressDelete -> throw an unexpected exception.", e, nameof(OnUserAddressDelete));

                throw;
            }
        }

        /// <summary>
        /// Replaces both callbacks with empty ones so they no longer hold the lambdas that
        /// reference this component. This happens only while the main layout reference is set.
        /// </summary>
        public void Dispose()
        {
            if (SessionService!.ReferenceMainLayout != null)
            {
                OnModalUserAddressFormSuccess = EventCallback<CustomerData>.Empty;
                OnModalUserAddressFormError = EventCallback<CustomerData>.Empty;
            }
        }
    }
}

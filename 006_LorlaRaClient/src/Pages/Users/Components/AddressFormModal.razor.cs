/*
 * Shows a centred modal holding a Radzen template form for adding or editing a customer address,
 * with the render tree built by hand instead of from markup. When the modal is active,
 * OnParametersSetAsync rebuilds the country list, optionally filtered by allowed ISO codes, and
 * selects the item's current country. A valid submit goes to OnUserAddressValid, which either
 * saves through SessionService according to FormAddressMode and reports success or error, or, when
 * ChangeSessionUser is false, only hands the data to OnSuccessChange. IsActive and
 * ModalAddressDataItem are shared by the parent, the modal's callbacks and the inner address form,
 * and closing clears both.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Users.Components;

public class AddressFormModal : ComponentBase
{
    [Parameter] public bool ManagePageScrollBar { get; set; } = true;

    [Parameter] public bool ChangeSessionUser { get; set; } = true;

    /// <summary>
    /// Pairs of country ISO code and display name. The dictionary is cleared and refilled on every
    /// parameter set while the modal is active, so it never keeps entries from an earlier list.
    /// </summary>
    private Dictionary<string, string> ModalAddressItemRegionAvailable = new();

    [Inject] public SessionService SessionService { get; set; } = null!;

    private Services.LngService Lng => SessionService.Lng;
    private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon => SessionService.LngCommon;


    /// <summary>
    /// Nullable backing field, so the getter can tell "nothing selected" apart from a real pair and
    /// return an empty pair in that case.
    /// </summary>
    private KeyValuePair<string, string>? modalAddressItemRegionSelected;

    /// <summary>
    /// Setting a region also writes its key and value into CountryIsoCode and Country of the edited
    /// item. Choosing a country therefore changes the bound data directly. With no item, only the
    /// selection is stored.
    /// </summary>
    private KeyValuePair<string, string> ModalAddressItemRegionSelected
    {
        get =>
            modalAddressItemRegionSelected ??
            new KeyValuePair<string, string>("", "");
        set
        {
            modalAddressItemRegionSelected = value;
            if (ModalAddressDataItem != null)
            {
                ModalAddressDataItem.CountryIsoCode = value.Key;
                ModalAddressDataItem.Country = value.Value;
            }
        }
    }

    private bool isActive;

    [Parameter]
    public bool IsActive
    {
        get => isActive;
        // The setter raises IsActiveChanged only when the value really changes. A parent with
        // two-way binding that pushes the same value back therefore gets no repeated notification.
        set
        {
            if (isActive != value)
            {
                isActive = value;

                if (IsActiveChanged.HasDelegate)
                {
                    IsActiveChanged.InvokeAsync(isActive);
                }
            }
        }
    }

    [Parameter] public string? UrlPostfix { get; set; }

    [Parameter] public EventCallback<bool> IsActiveChanged { get; set; }

    [Parameter] public FormMode FormAddressMode { get; set; }

    [Parameter] public EventCallback<CustomerData> OnSuccessChange { get; set; }

    [Parameter] public EventCallback<CustomerData> OnErrorChange { get; set; }

    [Parameter] public EventCallback OnClose { get; set; }

    [Parameter] public CustomerData? ModalAddressDataItem { get; set; }

    //para cuando solo se quiere mostrar en el formulario 
    [Parameter] public List<string>? AvailableCountryIsoCodes { get; set; } = null;


    /// <summary>
    /// Built lazily by GetRadioAttributes on first use. Until then it is null in spite of the
    /// non-null declaration, and the null check there depends on that.
    /// </summary>
    private Dictionary<string, object> AddressRatioPrivateAttributes { get; set; } = null!;

    private Dictionary<string, object> AddressRatioCompanyAttributes { get; set; } = null!;

    private bool IsBusy { get; set; }

    /// <summary>
    /// Runs only while the modal is active. It expects ModalAddressDataItem to be set then, because
    /// its CountryIsoCode is read to select the current country. Any exception is logged through
    /// SessionService and rethrown to the renderer.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        try
        {
            if (IsActive)
            {
                //cargar el combo
                ModalAddressItemRegionAvailable.Clear();

                foreach (var keyValuePair in SessionService.LngCountries.CountriesAsDictionary)
                {
                    // A null list means no filter, so every country is kept. Otherwise keys are
                    // compared after ToLower: with codes ["es"], a country keyed "ES" is kept.
                    if (AvailableCountryIsoCodes == null)
                    {
                        ModalAddressItemRegionAvailable.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                    else if (AvailableCountryIsoCodes.Any(x => x.ToLower() == keyValuePair.Key.ToLower()))
                    {
                        ModalAddressItemRegionAvailable.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                ModalAddressItemRegionSelected =
                    SessionService.LngCountries.GetDisplayValue(ModalAddressDataItem.CountryIsoCode);
            }

            return base.OnParametersSetAsync();
        }
        catch (Exception e)
        {
            SessionService.SendLogError(
                "AddressFormModal.OnParametersSetAsync -> throw an unexpected exception.",
                e,
                nameof(OnParametersSetAsync));
            throw;
        }
    }

    /// <summary>
    /// Stores the chosen type on the item, then re-renders so that GetRadioAttributes recomputes
    /// which radio carries "checked".
    /// </summary>
    private async Task OnRadioCheck(AddressType addressType)
    {
        ModalAddressDataItem.AddressType = addressType;

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Returns the same dictionary for a type on every call and toggles only the presence of
    /// "checked", an HTML boolean attribute that counts as set even with an empty value. If the
    /// item is Company, the Company dictionary gains "checked" and the Private one loses it. The id
    /// joins the enum's numeric value and its name. Errors are logged and rethrown.
    /// </summary>
    private Dictionary<string, object> GetRadioAttributes(AddressType addressType)
    {
        try
        {
            if (addressType == AddressType.Private)
            {
                if (AddressRatioPrivateAttributes == null)
                {
                    AddressRatioPrivateAttributes = new Dictionary<string, object>();
                    AddressRatioPrivateAttributes.Add("type", "radio");
                    AddressRatioPrivateAttributes.Add("class", "form-check-input");
                    AddressRatioPrivateAttributes.Add("id", $"radio_{(int) addressType}_{addressType}");
                    AddressRatioPrivateAttributes.Add("name", $"radio_{addressType}");
                }

                if (ModalAddressDataItem.AddressType == AddressType.Private)
                {
                    if (!AddressRatioPrivateAttributes.ContainsKey("checked"))
                    {
                        AddressRatioPrivateAttributes.Add("checked", "");
                    }
                }
                else
                {
                    if (AddressRatioPrivateAttributes.ContainsKey("checked"))
                    {
                        AddressRatioPrivateAttributes.Remove("checked");
                    }
                }

                return AddressRatioPrivateAttributes;
            }
            else
            {
                if (AddressRatioCompanyAttributes == null)
                {
                    AddressRatioCompanyAttributes = new Dictionary<string, object>();
                    AddressRatioCompanyAttributes.Add("type", "radio");
                    AddressRatioCompanyAttributes.Add("class", "form-check-input");
                    AddressRatioCompanyAttributes.Add("id", $"radio_{(int) addressType}_{addressType}");
                    AddressRatioCompanyAttributes.Add("name", $"radio_{addressType}");
                }

                if (ModalAddressDataItem.AddressType == AddressType.Company)
                {
                    if (!AddressRatioCompanyAttributes.ContainsKey("checked"))
                    {
                        AddressRatioCompanyAttributes.Add("checked", "");
                    }
                }
                else
                {
                    if (AddressRatioCompanyAttributes.ContainsKey("checked"))
                    {
                        AddressRatioCompanyAttributes.Remove("checked");
                    }
                }

                return AddressRatioCompanyAttributes;
            }
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AddressFormModal.GetRadioAttributes -> throw an unexpected exception.", e,
                nameof(GetRadioAttributes));
            throw;
        }
    }


    /// <summary>
    /// Notifies the parent first, then closes locally. The parent's handler still runs while
    /// IsActive is true and the item is still set.
    /// </summary>
    private async Task OnCloseClick()
    {
        if (OnClose.HasDelegate)
        {
            await OnClose.InvokeAsync();
        }

        await OnUserAddressModalClose();
    }

    /// <summary>
    /// Assigning false goes through the IsActive setter, so a bound parent is told through
    /// IsActiveChanged. Nulling the item drops the edited data before the re-render.
    /// </summary>
    private async Task OnUserAddressModalClose()
    {
        IsActive = false;
        ModalAddressDataItem = null;

        await InvokeAsync(StateHasChanged);
    }


    /// <summary>
    /// Add calls UserAddressAdd and Edit calls UserAddressEdit. A false result, an MpkRestException
    /// or any other exception, including the ArgumentOutOfRangeException thrown for None, ends in
    /// OnErrorChange. The finally block closes the modal after every save attempt, successful or
    /// not. When ChangeSessionUser is false, nothing is saved and the modal stays open, so closing
    /// is left to the parent. The outer catch logs and rethrows failures from the callbacks or from
    /// the close.
    /// </summary>
    private async Task OnUserAddressValid(CustomerData args)
    {
        try
        {
            if (ChangeSessionUser)
            {
                try
                {
                    switch (FormAddressMode)
                    {
                        case FormMode.Add:
                            if (await SessionService.UserAddressAdd(args))
                            {
                                await OnSuccessChange.InvokeAsync(args);
                            }
                            else
                            {
                                await OnErrorChange.InvokeAsync(args);
                            }

                            break;
                        case FormMode.Edit:
                            if (await SessionService.UserAddressEdit(args))
                            {
                                await OnSuccessChange.InvokeAsync(args);
                            }
                            else
                            {
                                await OnErrorChange.InvokeAsync(args);
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (DorroLor.Communication.MpkRestException)
                {
                    await OnErrorChange.InvokeAsync(args);
                }
                catch (Exception e)
                {
                    await OnErrorChange.InvokeAsync(args);
                }
                finally
                {
                    await OnUserAddressModalClose();
                    StateHasChanged();
                }
            }
            else
            {
                await OnSuccessChange.InvokeAsync(args);
            }
        }
        catch (Exception e)
        {
            SessionService.SendLogError("AddressFormModal.OnUserAddressValid -> throw an unexpected exception.", e,
                nameof(OnUserAddressValid));
            throw;
        }
    }

    /// <summary>
    /// Does nothing, so an invalid submit leaves the modal open and the data as it was.
    /// </summary>
    private async Task OnUserAddressInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// The title follows the form mode. None, or any other value, yields an empty title.
    /// </summary>
    private string GetModalTitle()
    {
        switch (FormAddressMode)
        {
            case FormMode.Edit:
                return Lng.UserApp.AddressFormPresenter.Modal_AddressEdit_Title;
            case FormMode.Add:
                return Lng.UserApp.AddressFormPresenter.Modal_AddressAdd_Title;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The submit button label is chosen the same way as the title, and is empty outside Add and
    /// Edit.
    /// </summary>
    private string GetModalButtonActionText()
    {
        switch (FormAddressMode)
        {
            case FormMode.Edit:
                return Lng.UserApp.AddressFormPresenter.Button_Modal_UpdateAddress;
            case FormMode.Add:
                return Lng.UserApp.AddressFormPresenter.Button_Modal_AddAddress;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The sequence numbers are fixed literals that continue through the nested fragments, from 0
    /// to 34. This lets the renderer's diff match frames between renders, so a new element needs
    /// its own unused constant. The modal reports IsActive changes back through the IsActive
    /// setter. The form and the inner AddressFormComponent both receive ModalAddressDataItem, and
    /// the inner form can replace it through AddressDataChanged.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ptl-addres-form-modal");

        builder.OpenComponent<MpkModal>(2);
        builder.AddComponentParameter(3, "ManagePageScrollBar", ManagePageScrollBar);
        builder.AddComponentParameter(4, "Type", MpkModal.ModalType.Center);
        builder.AddComponentParameter(5, "Title", GetModalTitle());
        builder.AddComponentParameter(6, "OnClose", EventCallback.Factory.Create(this, new Func<Task>(OnCloseClick)));
        builder.AddComponentParameter(7, "EnableClickOverModal", false);
        builder.AddComponentParameter(8, "ClassContent", "ptl-modal-address-add");
        builder.AddComponentParameter(9, "IsActive", IsActive);
        builder.AddComponentParameter(10, "IsActiveChanged",
            EventCallback.Factory.Create<bool>(this, value => IsActive = value));
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment) (modalBuilder =>
        {
            modalBuilder.OpenComponent<RadzenTemplateForm<CustomerData>>(12);
            modalBuilder.AddComponentParameter(13, "Data", ModalAddressDataItem);
            modalBuilder.AddComponentParameter(14, "Submit",
                EventCallback.Factory.Create<CustomerData>(this, new Func<CustomerData, Task>(OnUserAddressValid)));
            modalBuilder.AddComponentParameter(15, "InvalidSubmit",
                EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this,
                    new Func<FormInvalidSubmitEventArgs, Task>(OnUserAddressInvalid)));
            modalBuilder.AddComponentParameter(16, "Style", "width: 100%; flex: 1;");
            // The EditContext argument is not used here. Only the address fields and the submit
            // button are rendered inside the form.
            modalBuilder.AddComponentParameter(17, "ChildContent", (RenderFragment<EditContext>) (context => formBuilder =>
            {
                formBuilder.OpenComponent<AddressFormComponent>(18);
                formBuilder.AddComponentParameter(19, "AvailableCountryIsoCodes", AvailableCountryIsoCodes);
                formBuilder.AddComponentParameter(20, "AddressData", ModalAddressDataItem);
                formBuilder.AddComponentParameter(21, "AddressDataChanged",
                    EventCallback.Factory.Create<CustomerData>(this, value => ModalAddressDataItem = value));
                formBuilder.CloseComponent();

                formBuilder.OpenElement(22, "div");
                formBuilder.AddAttribute(23, "class", "container");
                formBuilder.OpenElement(24, "div");
                formBuilder.AddAttribute(25, "class", "row ptl-row-item");
                formBuilder.OpenElement(26, "div");
                formBuilder.AddAttribute(27, "class", "col-12");
                formBuilder.OpenElement(28, "div");
                formBuilder.AddAttribute(29, "class", "d-flex flex-row align-items-center justify-content-end");

                // Because its HTML type is submit, this button triggers the form's Submit or
                // InvalidSubmit, depending on validation. There is no click handler of its own.
                formBuilder.OpenComponent<MpkButton>(30);
                formBuilder.AddComponentParameter(31, "Class", "");
                formBuilder.AddComponentParameter(32, "ButtonType", (MpkButtonType?) MpkButtonType.Primary);
                formBuilder.AddComponentParameter(33, "HtmlButtonType", (HtmlButtonType?) HtmlButtonType.Submit);
                formBuilder.AddComponentParameter(34, "Text", GetModalButtonActionText());
                formBuilder.CloseComponent();

                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            }));
            modalBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Only Edit and Add have a title, a button text and a save call. None gives empty texts, and a
    /// submit in that mode with ChangeSessionUser set ends in OnErrorChange.
    /// </summary>
    public enum FormMode
    {
        Edit = 0,
        Add = 1,
        None = 2,
    }
}

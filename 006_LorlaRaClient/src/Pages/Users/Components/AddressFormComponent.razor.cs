/*
 * Edits a CustomerData address supplied by the parent through two-way binding, and reports changes
 * back through AddressDataChanged, OnChange and InvoiceChanged. On each parameter update,
 * OnParametersSet decides whether invoicing is allowed from the order rules, and
 * OnParametersSetAsync rebuilds the list of offered countries and, for an address without a
 * country, fills in a default. The selected-country property keeps CountryIsoCode and Country on
 * AddressData in step with the chosen pair. GetRadioAttributes and OnRadioCheck drive the
 * private/company radio inputs from AddressData.AddressType. Once any countries are loaded,
 * AddressData must be non-null, because several members dereference it with the null-forgiving
 * operator.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Users.Components;

public partial class AddressFormComponent
{
    private CustomerData? addressData;
    private bool invoice;

    [Parameter]
    public bool ClassBootstrapContainer { get; set; } = true;

    [Parameter]
    public CustomerData? AddressData
    {
        get => addressData;
        set
        {
            // Assigning an equal value returns here, so neither AddressDataChanged nor OnChange
            // fires for it; a different value raises AddressDataChanged first, then OnChange.
            if (EqualityComparer<CustomerData>.Default.Equals(value, addressData)) return;
            addressData = value;
            if (AddressDataChanged.HasDelegate) AddressDataChanged.InvokeAsync(addressData);
            if (OnChange.HasDelegate) OnChange.InvokeAsync(addressData);
        }
    }

    /// <summary>
    /// Maps ISO code to country display name for the countries offered; it is cleared and refilled
    /// on every parameter update.
    /// </summary>
    private Dictionary<string, string> ModalAddressItemRegionAvailable = new Dictionary<string, string>();

    [Parameter]
    public EventCallback<CustomerData> AddressDataChanged { get; set; }

    [Parameter]
    public bool Invoice
    {
        get => invoice;
        set
        {
            // Same guard as AddressData: InvoiceChanged is raised only when the value actually
            // flips.
            if (EqualityComparer<bool>.Default.Equals(value, invoice)) return;
            invoice = value;
            if (InvoiceChanged.HasDelegate) InvoiceChanged.InvokeAsync(invoice);
        }
    }

    [Parameter]
    public EventCallback<bool> InvoiceChanged { get; set; }

    [Parameter]
    public EventCallback<CustomerData> OnChange { get; set; }

    /// <summary>
    /// Null offers every loaded country; otherwise only codes listed here, compared
    /// case-insensitively.
    /// </summary>
    [Parameter] public List<string>? AvailableCountryIsoCodes { get; set; }
    [Parameter] public string? ClassColLeft { get; set; }
    [Parameter] public string? ClassColRight { get; set; }
    [Parameter] public bool IsRequiredPhone { get; set; }
    [Parameter] public bool ValidateAddressIsAvailable { get; set; }
    [Parameter] public bool IsInvoiceSectionVisible { get; set; }
    [Parameter] public bool IsPhoneSectionVisible { get; set; } = true;
    [Parameter] public bool IsAddressSectionVisible { get; set; } = true;
    /// <summary>
    /// Computed in OnParametersSet and updated only while IsInvoiceSectionVisible is true;
    /// otherwise it keeps its previous value, false at start.
    /// </summary>
    private bool IsInvoiceEnabled { get; set; }
    [Parameter] public string? TextAddressType { get; set; }
    [Parameter] public bool Disabled { get; set; }

    [Inject]
    public SessionService SessionService { get; set; } = null!;

    private LngService Lng => SessionService.Lng;
    private LngCommonService LngCommon => SessionService.LngCommon;
    private LngCountryService LngCountries => SessionService.LngCountries;

    /// <summary>
    /// Null means nothing selected; the property getter then returns an empty key and value.
    /// </summary>
    private KeyValuePair<string, string>? modalAddressItemRegionSelected;
    private KeyValuePair<string, string> ModalAddressItemRegionSelected
    {
        get
        {
            if (modalAddressItemRegionSelected.HasValue) return modalAddressItemRegionSelected.Value;
            return new KeyValuePair<string, string>("", "");
        }

        set
        {
            modalAddressItemRegionSelected = value;
            // With no AddressData only the selection field changes; otherwise key and value are
            // copied to CountryIsoCode and Country.
            if (AddressData != null)
            {
                AddressData.CountryIsoCode = value.Key;
                AddressData.Country = value.Value;
            }
        }
    }

    /// <summary>
    /// One per instance, so radio ids and names from two forms on one page do not collide.
    /// </summary>
    private Guid ComponentId { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Cached per address type by GetRadioAttributes and mutated in place on each later call.
    /// </summary>
    Dictionary<string, object>? AddressRatioPrivateAttributes { get; set; }
    Dictionary<string, object>? AddressRatioCompanyAttributes { get; set; }

    protected override void OnInitialized()
    {
        // Defaults fill only empty values, and only when the component is first initialized.
        if (string.IsNullOrEmpty(ClassColLeft)) ClassColLeft = "col-12 col-md-5";
        if (string.IsNullOrEmpty(ClassColRight)) ClassColRight = "col-12 col-md-7";
        if (string.IsNullOrEmpty(TextAddressType)) TextAddressType = Lng.UserApp.UserAddressesModal.AddressType;

        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        #region OnParametersSet for Invoice Enabled

        // Any exception in this block is swallowed, leaving IsInvoiceEnabled unchanged.
        try
        {
            if (IsInvoiceSectionVisible)
            {
                OrderRules? orderRulesToValidate = null;
                // The sales channel's rules win only when it opts into custom rules and actually
                // has them; otherwise the shop's rules apply.
                if (SessionService.SalesChannel != null && SessionService.SalesChannel.UseCustomOrderRules && SessionService.SalesChannel.OrderRules != null)
                {
                    orderRulesToValidate = SessionService.SalesChannel.OrderRules;
                }
                else
                {
                    orderRulesToValidate = SessionService.Shop?.OrderRules;
                }

                // With no rules from either source, invoicing is disabled.
                IsInvoiceEnabled = orderRulesToValidate?.AllowInvoice ?? false;
            }
        }
        catch (Exception) { }

        #endregion
    }

    protected override Task OnParametersSetAsync()
    {
        #region OnParametersSetAsync Setup Available Countries and Selected Country

        try
        {
            // Rebuilt from scratch so a changed AvailableCountryIsoCodes or language takes effect.
            ModalAddressItemRegionAvailable.Clear();
            // With no countries loaded, the dictionary stays empty and AddressData's country is
            // left untouched.
            if (LngCountries.Countries.Values.Count >= 1)
            {
                foreach (var item in LngCountries.CountriesAsDictionary)
                {
                    if (AvailableCountryIsoCodes == null)
                    {
                        ModalAddressItemRegionAvailable.Add(item.Key, item.Value);
                    }
                    else
                    {
                        // For example, an entry "de" in AvailableCountryIsoCodes matches the key
                        // "DE".
                        if (AvailableCountryIsoCodes.Any(x => x.ToLower() == item.Key.ToLower()))
                        {
                            ModalAddressItemRegionAvailable.Add(item.Key, item.Value);
                        }
                    }
                }

                // A default is chosen only when the address has no country yet; an existing one is
                // kept as is.
                if (string.IsNullOrEmpty(AddressData!.CountryIsoCode))
                {
                    KeyValuePair<string, string>? defaultKeyValueCountry = null;
                    // Sources are tried in order: the user's default contact address, then the
                    // order's customer, then the shop's company; each later source is consulted
                    // only while no earlier one produced a value.
                    if (SessionService.User != null)
                    {
                        var userAddress = SessionService.User.GetDefaultContactAddress();
                        SessionService.TryGetCountryByIsoCode(out var tmpValue, userAddress?.CountryIsoCode);
                        defaultKeyValueCountry = tmpValue;
                    }

                    if (SessionService.Order != null && SessionService.Order.Customer != null)
                    {
                        if (defaultKeyValueCountry == null)
                        {
                            SessionService.TryGetCountryByIsoCode(out var tmpValue, SessionService.Order.Customer.CountryIsoCode);
                            defaultKeyValueCountry = tmpValue;
                        }
                    }

                    if (SessionService.Shop != null && SessionService.Shop.Company != null)
                    {
                        if (defaultKeyValueCountry == null)
                        {
                            SessionService.TryGetCountryByIsoCode(out var tmpValue, SessionService.Shop.Company.CountryIsoCode);
                            defaultKeyValueCountry = tmpValue;
                        }

                        if (defaultKeyValueCountry == null)
                        {
                            SessionService.TryGetCountryByIsoCode(out var tmpValue, SessionService.Shop.Company.CountryIsoCode);
                            defaultKeyValueCountry = tmpValue;
                        }
                    }

                    // A found default is written to both CountryIsoCode and Country.
                    if (defaultKeyValueCountry != null)
                    {
                        AddressData.CountryIsoCode = defaultKeyValueCountry.Value.Key;
                        AddressData.Country = defaultKeyValueCountry.Value.Value;
                    }

                    if (!string.IsNullOrEmpty(AddressData.CountryIsoCode))
                    {
                        // A country that is not offered is cleared, so the form shows no selection
                        // instead of an unavailable one; for example, a default "DE" with only
                        // "AT" offered leaves both fields empty.
                        if (!ModalAddressItemRegionAvailable.ContainsKey(AddressData.CountryIsoCode))
                        {
                            AddressData.CountryIsoCode = "";
                            AddressData.Country = "";
                        }
                    }
                }

                // Runs even when the address already had a country; assigning through the setter
                // writes the returned pair's key and value back into AddressData.
                ModalAddressItemRegionSelected = SessionService.LngCountries.GetDisplayValue(AddressData.CountryIsoCode);
            }

            return base.OnParametersSetAsync();
        }
        catch (Exception ex)
        {
            // Logged, then rethrown so the failure still reaches the renderer.
            SessionService.SendLogError("AddressFormComponent.OnParametersSetAsync -> throw an unexpected exception.", ex, nameof(OnParametersSetAsync));
            throw;
        }

        #endregion
    }

    /// <summary>
    /// Mutates the bound instance instead of reassigning AddressData, so the property setter and
    /// OnChange are bypassed; the parent is told through AddressDataChanged, and the re-render lets
    /// GetRadioAttributes recompute the checked attribute.
    /// </summary>
    private async Task OnRadioCheck(AddressType addressType)
    {
        AddressData!.AddressType = addressType;

        if (AddressDataChanged.HasDelegate) await AddressDataChanged.InvokeAsync(addressData);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Returns the same dictionary instance per type on every call, with "disabled" present exactly
    /// when Disabled is set and "checked" exactly when AddressData's type matches; for Private the
    /// id takes the form radio_{ComponentId}_{numeric type}_Private.
    /// </summary>
    private Dictionary<string, object> GetRadioAttributes(AddressType addressType)
    {
        try
        {
            // Only Private uses this dictionary; any other address type falls to the company
            // dictionary below.
            if (addressType == AddressType.Private)
            {
                if (AddressRatioPrivateAttributes == null)
                {
                    AddressRatioPrivateAttributes = new Dictionary<string, object>
                    {
                        { "type", "radio" },
                        { "class", "form-check-input" },
                        { "id", $"radio_{ComponentId}_{(int)addressType}_{addressType}" },
                        { "name", $"radio_{ComponentId}_{addressType}" }
                    };
                }

                if (Disabled)
                {
                    // Boolean HTML attributes need only be present, so an empty string is their
                    // value and removal turns them off.
                    if (!AddressRatioPrivateAttributes.ContainsKey("disabled")) AddressRatioPrivateAttributes.Add("disabled", "");
                }
                else
                {
                    if (AddressRatioPrivateAttributes.ContainsKey("disabled")) AddressRatioPrivateAttributes.Remove("disabled");
                }

                if (AddressData!.AddressType == AddressType.Private)
                {
                    if (!AddressRatioPrivateAttributes.ContainsKey("checked")) AddressRatioPrivateAttributes.Add("checked", "");
                }
                else
                {
                    if (AddressRatioPrivateAttributes.ContainsKey("checked")) AddressRatioPrivateAttributes.Remove("checked");
                }

                return AddressRatioPrivateAttributes;
            }
            else
            {
                if (AddressRatioCompanyAttributes == null)
                {
                    AddressRatioCompanyAttributes = new Dictionary<string, object>
                    {
                        { "type", "radio" },
                        { "class", "form-check-input" },
                        { "id", $"radio_{ComponentId}_{(int)addressType}_{addressType}" },
                        { "name", $"radio_{ComponentId}_{addressType}" }
                    };
                }

                if (Disabled)
                {
                    if (!AddressRatioCompanyAttributes.ContainsKey("disabled")) AddressRatioCompanyAttributes.Add("disabled", "");
                }
                else
                {
                    if (AddressRatioCompanyAttributes.ContainsKey("disabled")) AddressRatioCompanyAttributes.Remove("disabled");
                }

                // The company radio is checked only for AddressType.Company, so another
                // non-private type shows it unchecked.
                if (AddressData!.AddressType == AddressType.Company)
                {
                    if (!AddressRatioCompanyAttributes.ContainsKey("checked")) AddressRatioCompanyAttributes.Add("checked", "");
                }
                else
                {
                    if (AddressRatioCompanyAttributes.ContainsKey("checked")) AddressRatioCompanyAttributes.Remove("checked");
                }

                return AddressRatioCompanyAttributes;
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("AddressFormComponent.GetRadioAttributes -> throw an unexpected exception.", ex, nameof(GetRadioAttributes));
            throw;
        }
    }

    /// <summary>
    /// True only when both first and last name are non-empty; no other field is checked.
    /// </summary>
    public bool IsVerifiedAddressForInStorePickup(CustomerData customerData)
    {
        return
            !string.IsNullOrEmpty(customerData.FirstName) &&
            !string.IsNullOrEmpty(customerData.LastName);
    }

    private bool IsAddressEnabled(CustomerData customerData)
    {
        // Case-insensitive match of the address's ISO code against the sales channel's list;
        // requires SalesChannel, its code list and customerData.CountryIsoCode to be non-null.
        return SessionService.SalesChannel.CountriesIsoCodes.Any(x => x.ToLower() == customerData.CountryIsoCode.ToLower());
    }

    private async Task OnFormDataChange()
    {
        // Unlike the AddressData setter, this fires for edits to fields of the same instance,
        // where no reassignment happens.
        await OnChange.InvokeAsync(AddressData);
    }

    private bool RequireValidator(string val)
    {
        // A value of only whitespace counts as missing, so "  " fails and " a " passes.
        return !string.IsNullOrWhiteSpace(val);
    }
}

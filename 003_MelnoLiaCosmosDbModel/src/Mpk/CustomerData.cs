/*
 * Describes a customer's name, address, contact and company details for JSON storage, with the
 * address type written as its enum name. Phone and Email go through setters that normalize input,
 * and the copy constructor builds a new record from another one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class CustomerData
{
    public Guid UId { get; set; } = Guid.NewGuid();

    [JsonConverter(typeof(StringEnumConverter))]
    public AddressType AddressType { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    /// <summary>
    /// string.Join treats a null part as empty but still inserts the space, so FirstName "Ann" with
    /// a null LastName gives "Ann " with a trailing space.
    /// </summary>
    public string FullName => string.Join(" ", this.FirstName, this.LastName);

    public bool IsInternalTestUser { get; set; }

    public string Address { get; set; }

    public string PostCode { get; set; }

    public string City { get; set; }

    public string CountryIsoCode { get; set; }

    [Obsolete]
    public string Country { get; set; }

    [JsonIgnore]
    private string phone;

    public string Phone
    {
        get => phone;
        set
        {
            // Leading and trailing whitespace is trimmed, so " " becomes ""; null and empty values
            // are stored as given.
            phone = !string.IsNullOrEmpty(value) ? value.Trim() : value;
        }
    }

    [JsonIgnore]
    private string email;

    public string Email
    {
        get => email;
        set
        {
            email = !string.IsNullOrEmpty(value) ? value.Trim().ToLower() : value;
        }
    }

    [Obsolete("Used only in V2")]
    public bool EmailConsentToCommercial { get; set; }

    public string CompanyName { get; set; }

    public string VatId { get; set; }

    public CustomerData() { }

    /// <summary>
    /// A null customer yields null strings, IsInternalTestUser false and AddressType Private. UId
    /// is not copied, so the copy keeps its own new Guid, and EmailConsentToCommercial stays false.
    /// </summary>
    public CustomerData(CustomerData customer)
    {
        FirstName = customer?.FirstName;
        LastName = customer?.LastName;
        IsInternalTestUser = customer?.IsInternalTestUser ?? false;
        Address = customer?.Address;
        PostCode = customer?.PostCode;
        City = customer?.City;
        CountryIsoCode = customer?.CountryIsoCode;
        Country = customer?.Country;
        Phone = customer?.Phone;
        Email = customer?.Email;
        CompanyName = customer?.CompanyName;
        VatId = customer?.VatId;
        AddressType = customer?.AddressType ?? AddressType.Private;
    }
}

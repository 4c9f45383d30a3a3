/*
 * Registration form data: contact details, a password with confirmation, customer data created
 * empty, and two opt-in consents.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

public class FormNewUserModel
{
    public string PhoneNumber { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string PasswordConfirm { get; set; }
    public CustomerData CustomerData { get; set; } = new();
    public bool ConsentShop { get; set; }
    public bool ConsentSystemNewsletter { get; set; }

    /// <summary>
    /// Ticks both optional consents at once and never unticks them.
    /// </summary>
    public void ModalMpkConsentOnSelectAll()
    {
        ConsentShop = true;
        ConsentSystemNewsletter = true;
    }
}

/*
 * Form field holding the phone number entered when changing it.
 */
namespace LorlaRa.Client.Interfaces;

public class FormChangeUserPhoneModel
{
    public string Phone { get; set; }
}

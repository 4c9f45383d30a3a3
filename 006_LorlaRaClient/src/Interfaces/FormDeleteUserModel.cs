/*
 * Form field for the password entered to confirm account deletion.
 */
namespace LorlaRa.Client.Interfaces;

public class FormDeleteUserModel
{
    public string Password { get; set; }
}

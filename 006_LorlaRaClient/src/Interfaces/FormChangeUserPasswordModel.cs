/*
 * Form fields for a new password and its repeated confirmation.
 */
namespace LorlaRa.Client.Interfaces;

public class FormChangeUserPasswordModel
{
    public string Password { get; set; }
    public string PasswordConfirm { get; set; }
}

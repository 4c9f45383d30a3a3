/*
 * Login form fields: the email address and the password entered.
 */
namespace LorlaRa.Client.Interfaces;

public class LoginModel
{
    public string EmailAdres { get; set; }
    public string Password { get; set; }
}

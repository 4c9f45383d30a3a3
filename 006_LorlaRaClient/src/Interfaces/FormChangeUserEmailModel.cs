/*
 * Form fields for changing an account email, with a confirmation entry.
 */
namespace LorlaRa.Client.Interfaces;

public class FormChangeUserEmailModel
{
    public string CurrentEmail { get; set; }
    public string NewEmail { get; set; }
    public string NewEmailConfirm { get; set; }
}

/*
 * Contract for a plain alert and an awaitable confirmation returning bool.
 */
namespace LorlaRa.Client.Interfaces;

internal interface IMauiDialogService
{
    void DisplayAlert(string title, string message, string ok);

    Task<bool> DisplayConfirm(string title, string message,
        string accept, string cancel);
}

/*
 * Form field holding the nickname entered when changing it.
 */
namespace LorlaRa.Client.Interfaces;

public class FormChangeUserNickModel
{
    public string Nick { get; set; }
}

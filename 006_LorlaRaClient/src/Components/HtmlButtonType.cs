/*
 * Lists the three HTML button type values: button, submit, reset.
 */
namespace LorlaRa.Client.Components
{
    public enum HtmlButtonType
    {
        Button,
        Submit,
        Reset,
    }
}

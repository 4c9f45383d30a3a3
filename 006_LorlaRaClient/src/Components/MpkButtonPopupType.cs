/*
 * Three popup style variants: default, primary and secondary.
 */
namespace LorlaRa.Client.Components
{
    public enum MpkButtonPopupType
    {
        Default,
        Primary,
        Secondary
    }
}

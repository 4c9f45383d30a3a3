/*
 * Two-value left or right alignment choice for a button icon.
 */
namespace LorlaRa.Client.Components
{
    public enum MpkButtonIconAlign
    {
        Left,
        Right,
    }
}

/*
 * Two-value horizontal or vertical layout choice for a button.
 */
namespace LorlaRa.Client.Components
{
    public enum MpkButtonOrientation
    {
        Horizontally,
        Vertically,
    }
}

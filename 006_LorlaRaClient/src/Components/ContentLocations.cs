/*
 * Left/right content placement and horizontal/vertical content orientation choices.
 */
namespace LorlaRa.Client.Components
{
    public enum ContentLocation
    {
        Left,
        Right
    }

    public enum ContentOrientation
    {
        Horizontally,
        Vertically,
    }
}

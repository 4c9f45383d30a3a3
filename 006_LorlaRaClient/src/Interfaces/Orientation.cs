/*
 * Three shape values: horizontal, vertical or square.
 */
namespace LorlaRa.Client.Interfaces
{
    public enum Orientation
    {
        Horizontal,
        Vertical,
        Square
    }
}

/*
 * Holds a crop rectangle with a rotation, a ScaleX value that defaults to 1 and a set flag. It can
 * be copied from another instance or reset to zero size, and it counts as empty when either
 * dimension is zero.
 */
namespace MelnoLia.CosmosDb.Model.Mpk;

public class CropInfo
{
    public decimal Width { get; set; }
    public decimal Height { get; set; }
    public decimal X { get; set; }
    public decimal Y { get; set; }
    public int Rotate { get; set; }
    public int ScaleX { get; set; } = 1;
    public bool IsSet { get; set; }


    public CropInfo()
    {

    }

    public CropInfo(CropInfo value)
    {
        Set(value);
    }

    public void Set(CropInfo value)
    {
        // A null source leaves every current value unchanged.
        if (value == null)
        {
            return;
        }

        this.Width = value.Width;
        this.Height = value.Height;
        this.X = value.X;
        this.Y = value.Y;
        this.Rotate = value.Rotate;
        this.ScaleX = value.ScaleX;
        this.IsSet = value.IsSet;
    }

    /// <summary>
    /// Only the rectangle is zeroed; Rotate, ScaleX and IsSet keep their values, so IsEmpty then
    /// returns true while IsSet may stay true.
    /// </summary>
    public void SetAsEmptyCrop()
    {
        this.Width = 0;
        this.Height = 0;
        this.X = 0;
        this.Y = 0;
    }

    public bool IsEmpty()
        => this.Width == 0 || this.Height == 0;
}

// Stand-in for Mono.Android's Android.Graphics.Matrix over SkiaSharp's SKMatrix (rotation only).
using SkiaSharp;

namespace Android.Graphics;

public class Matrix
{
    internal SKMatrix Value { get; private set; } = SKMatrix.Identity;

    /// <summary>Rotates about the origin after the current transform, as Android's postRotate.</summary>
    public bool PostRotate(float degrees)
    {
        Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
        return true;
    }
}

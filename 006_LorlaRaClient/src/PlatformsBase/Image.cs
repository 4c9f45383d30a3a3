using System;
using Android.Graphics;

namespace LorlaRa.Client.PlatformsBase
{
    /// <summary>
    /// A decoded bitmap kept by the local cache; disposing it releases the bitmap.
    /// </summary>
    public class Image : IDisposable
    {
        public Image(Bitmap bitmap)
        {
            this.Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }

        public int Width => this.Bitmap?.Width ?? 0;

        public void Dispose()
        {
            this.Bitmap?.Dispose();
            this.Bitmap = null;
        }
    }
}

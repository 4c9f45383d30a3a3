/*
 * Loads and measures Android bitmaps from resources, files and the media store. DecodeBitmap is
 * the main path. It reads the EXIF rotation through GetImageRotation and tries a system thumbnail
 * when the request is small. Otherwise it decodes the file with decodeFileStream, which reads the
 * image bounds first and then decodes a downsampled copy sized by CalculateInSampleSize. An image
 * decoded from the file is then rotated upright. GetZoomSize and GetBitmapSize are standalone
 * helpers, and the only shared state is the two read-only thumbnail size limits.
 */
using Android.Graphics;
using Android.Content.Res;
using Android.Runtime;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Linq;
using Size = System.Drawing.Size;

namespace LorlaRa.Client.PlatformsBase
{
    class BitmapHelper
    {
        /// <summary>
        /// Requests no larger than this on both sides may use the micro thumbnail kind when no
        /// content URI path is taken.
        /// </summary>
        static readonly Size microThumbnailSize = new Size(96, 96);
        /// <summary>
        /// Requests no larger than this on both sides try a system thumbnail before decoding the
        /// file.
        /// </summary>
        static readonly Size miniThumbnailSize = new Size(512, 512);
        public static Size GetZoomSize(Size srcImageSize, Size dstMaxSize)
        {
            return GetZoomSize(srcImageSize.Width, srcImageSize.Height, dstMaxSize.Width, dstMaxSize.Height);
        }

        /// <summary>
        /// Fits the source into the destination box while keeping its aspect ratio, taking the
        /// smaller of the two scale factors. For 2000x1000 into 512x512 the factors are 0.256 and
        /// 0.512, so the result is 512x256. When the smaller factor is 0, as with a destination of
        /// 0x512, the larger one is used instead, giving 1024x512. The result is truncated toward
        /// zero.
        /// </summary>
        public static Size GetZoomSize(int srcWidth, int srcHeight, int dstWidth, int dstHeight)
        {
            double ws = (double) dstWidth / (double) srcWidth;
            double hs = (double) dstHeight / (double) srcHeight;
            double scale = Math.Min(ws, hs);
            if (scale == 0)
                scale = Math.Max(ws, hs);
            return new Size((int) (srcWidth * scale), (int) (srcHeight * scale));
        }

        public static Size GetBitmapSize(Resources res, int resourceID)
        {
            // InJustDecodeBounds makes the decoder fill OutWidth and OutHeight without allocating
            // pixels. The using block disposes whatever the decode call returns.
            using (var options = new BitmapFactory.Options {InJustDecodeBounds = true})
            {
                using (BitmapFactory.DecodeResource (res, resourceID, options)) {}
                return new Size(options.OutWidth, options.OutHeight);
            }
        }
        
        public static Size GetBitmapSize(string path)
        {
            using (var options = new BitmapFactory.Options {InJustDecodeBounds = true})
            {
                // A decode with InJustDecodeBounds set only reports the image size. The stream is
                // closed before the size is read back from the options.
                using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open,  System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    using (BitmapFactory.DecodeStream(fs, null, options)) {}
                }
                return new Size(options.OutWidth, options.OutHeight);
            }
        }

        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            // The result stays 1 unless the image exceeds the request in at least one dimension.
            if (height > reqHeight || width > reqWidth)
            {
                // The ratio comes from the dimension that differs more from its request, using
                // integer division. For 4000x3000 against 512x512 the width differs more, so the
                // ratio is 4000/512 = 7.
                var ratio = Math.Abs(options.OutHeight - reqHeight) >= Math.Abs(options.OutWidth - reqWidth) ? options.OutHeight / reqHeight : options.OutWidth / reqWidth;

                // Rounds the ratio down to a power of two, so a ratio of 7 gives log2 ≈ 2.8, which
                // floors to 2 and yields a sample size of 4.
                inSampleSize = (int) Math.Pow(2, Math.Floor(Math.Log(ratio) / Math.Log(2)));
            }
            return (int) inSampleSize;
        }

        public static Bitmap DecodeBitmap(string pathName, Android.Net.Uri uri, long id, int reqWidth, int reqHeight, int rotation)
        {
            Bitmap image = null;
            bool fetch_succeeded = false;

            try
            {
                // The rotation argument is always replaced by the value read from the file's EXIF
                // data.
                rotation = GetImageRotation(pathName);
                if (reqWidth <= miniThumbnailSize.Width && reqHeight <= miniThumbnailSize.Height)
                {
                    // On API level 29 and later a content URI lets the ContentResolver produce a
                    // thumbnail at the requested size. Older paths look the thumbnail up by
                    // media-store id.
                    if (uri != null && (int)Android.OS.Build.VERSION.SdkInt >= 29)
                    {
                        image = Platform.AppContext?.ContentResolver?.LoadThumbnail(uri, new Android.Util.Size(reqWidth, reqHeight), null);
                    }
                    else if (reqWidth <= microThumbnailSize.Width && reqHeight <= microThumbnailSize.Height)
                    {
                        image = Android.Provider.MediaStore.Images.Thumbnails.GetThumbnail(Platform.AppContext.ContentResolver, id, Android.Provider.ThumbnailKind.MicroKind, null);
                    }
                    else
                    {
                        image = Android.Provider.MediaStore.Images.Thumbnails.GetThumbnail(Platform.AppContext.ContentResolver, id, Android.Provider.ThumbnailKind.MiniKind, null);
                    }
                }

                // Marks that the image came from the system thumbnail route, so the EXIF rotation
                // step below is skipped for it.
                fetch_succeeded = image != null;
            }
            catch (Exception)
            {
            }

            if (image == null)
            {
                try
                {
                    // Reached when the request is larger than the thumbnail limit, when the
                    // thumbnail lookup returned null, or when it threw. A failed decode is tried
                    // once more, and if that also fails the method returns null.
                    image = decodeFileStream(pathName, reqWidth, reqHeight);
                }
                catch (Exception)
                {
                    try
                    {
                        image = decodeFileStream(pathName, reqWidth, reqHeight);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (!fetch_succeeded && image != null && rotation != 0)
            {
                var oldImage = image;
                var matrix = new Matrix();
                matrix.PostRotate(rotation);
                // Makes a rotated copy, and only then recycles the original, because the copy is
                // built from its pixels.
                image = Bitmap.CreateBitmap(image, 0, 0, image.Width, image.Height, matrix, false);
                oldImage.Recycle();
            }

            return image;
        }

        public static int GetImageRotation(String filePath)
        {
            try
            {
                using (var exif = new Android.Media.ExifInterface(filePath))
                {
                    var orientation = (Android.Media.Orientation) exif.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Android.Media.Orientation.Undefined);

                    switch (orientation)
                    {
                        case Android.Media.Orientation.Normal:
                        case Android.Media.Orientation.Undefined:

                        // Mirrored and transposed orientations are not handled and are treated as
                        // unrotated.
                        case Android.Media.Orientation.FlipHorizontal:
                        case Android.Media.Orientation.FlipVertical:
                        case Android.Media.Orientation.Transpose:
                        case Android.Media.Orientation.Transverse:
                            return 0;

                        case Android.Media.Orientation.Rotate180:
                            return 180;

                        case Android.Media.Orientation.Rotate90:
                            return 90;

                        case Android.Media.Orientation.Rotate270:
                            return 270;
                    }

                    // Any orientation value outside the listed cases is reported as 90 degrees.
                    return 90;
                }
            }
            catch (Exception)
            {
                // A file that cannot be opened or read as EXIF counts as unrotated.
                return 0;
            }
        }

        static Bitmap decodeFileStream(String path, int reqWidth, int reqHeight)
        {
            Bitmap image;
            using (var options = new BitmapFactory.Options {InJustDecodeBounds = true})
            {
                // The first pass only reads the bounds, so the stream has been consumed. The
                // second decode therefore opens the file again.
                using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    using (image = BitmapFactory.DecodeStream(fs, null, options)) {}
                }
                // The sample size is derived from the bounds read in the first pass. Clearing
                // InJustDecodeBounds afterwards makes the next decode return real pixels.
                options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
                options.InPurgeable = true;
                options.InInputShareable = true;
                options.InJustDecodeBounds = false;
                using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    image = BitmapFactory.DecodeStream(fs, null, options);
                }
            }
            return image;
        }
    }    
}

/*
 * Maps photos to files in the app's cache folder and writes scaled bitmaps there. PathToId builds
 * a cache id from a photo's folder name, file name and date. GetResFileName adds the image
 * extension, and GetCachePath and GetImage turn that name into a path or a loaded Image through
 * Storage. SaveToCachedAndDispose scales a bitmap to a target width, writes it as an image file
 * and, on request, an ImageInfo record of its size and creation time. GetCacheImageInfo reads that
 * record back so callers can tell whether a cached file is newer than the photo.
 */
using Android.Graphics;
using Android.Provider;
using System;
using System.Linq;
using System.IO;

namespace LorlaRa.Client.PlatformsBase
{
    public class LocalCache
    {
        public static string GetResFileName(string id, bool isPng)
        {
            return id + (isPng ? ".png" : ".jpg");
        }

        /// <summary>
        /// Only the last folder of the path is kept. For example, "/x/Camera/IMG_1.jpg" gives
        /// "Camera_IMG_1_" followed by the 14-digit yyyyMMddHHmmss date. A directory part with no
        /// "/" becomes empty, giving an id that starts with "_". Photos with the same folder name,
        /// file name and timestamp share one id.
        /// </summary>
        public static string PathToId(string sourcePath, DateTime date)
        {
            var plik = System.IO.Path.GetFileNameWithoutExtension(sourcePath);
            var folder = System.IO.Path.GetDirectoryName(sourcePath);
            if (folder.Contains("/"))
                folder = folder.Substring(folder.LastIndexOf("/", StringComparison.Ordinal) + 1);
            else
            {
                folder = string.Empty;
            }

            return $"{ folder }_{ plik }_{date.ToString("yyyyMMddHHmmss")}";
        }

        /// <summary>
        /// Returns null when the named file is not in the cache folder.
        /// </summary>
        public static Image GetImage(string resFileName)
        {
            var result = Storage.RestoreImage(resFileName);
            if (result != null)
                return new Image(result);
            return null;
        }

        public static Image GetImage(string id, bool isPng)
        {
            return GetImage(GetResFileName(id, isPng));
        }

        public static string GetCachePath(string id, bool isPng)
        {
            return Storage.GetFilePath(GetResFileName(id, isPng));
        }


        public class ImageInfo
        {
            public int Width { get; set; }
            public int Height { get; set; }
            public DateTime? CacheCreateDateTime { get; set; }
        }
        /// <summary>
        /// With no stored record, the result has size 0 and the current time, so comparing it with
        /// a photo's modified date treats it as newer. A stored record without a date is stamped
        /// with the current time and written back. Any failure is logged and yields size 0 with
        /// DateTime.MinValue, which Photo.SetCache rejects.
        /// </summary>
        public static ImageInfo GetCacheImageInfo(string id)
        {
           
            try
            {
                var result = Storage.Restore<ImageInfo>(id);
                var imageInfo = new ImageInfo { Width = result?.Width ?? 0, Height = result?.Height ?? 0, CacheCreateDateTime = result?.CacheCreateDateTime ?? DateTime.Now };
                if (result != null && result.CacheCreateDateTime == null)
                {
                    result.CacheCreateDateTime = DateTime.Now;
                    Storage.Preserve<ImageInfo>(result, id);
                }
                return imageInfo;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return new ImageInfo { Width = 0, Height = 0, CacheCreateDateTime = DateTime.MinValue };
            }



        }

        /// <summary>
        /// The source bitmap is disposed when it is scaled, and the written bitmap is always
        /// disposed, so the caller must not use the bitmap afterwards. Height keeps the aspect
        /// ratio and is truncated: 4000x3000 at width 400 has ratio 0.1 and becomes 400x300, while
        /// 1000x333 at width 300 gives 99.9, stored as 99. Returns the path of the written file.
        /// </summary>
        public static string SaveToCachedAndDispose(Android.Graphics.Bitmap bitmap, string id, bool isPng, int width, bool saveImageInfo)
        {
            Bitmap bitmapResult = bitmap;

            if (width != bitmap.Width)
            {
                var ratio = (double)width / (double)bitmap.Width;
                bitmapResult = Bitmap.CreateScaledBitmap(bitmap, width, (int)(ratio * bitmap.Height), false);
                bitmap.Dispose();
                bitmap = null;
            }
            
            Storage.PreserveImage(bitmapResult, GetResFileName(id, isPng));

            // Storage.Preserve stores the record under the same id in the root of the app's
            // external files folder, not in its cache subfolder.
            if (saveImageInfo)
                Storage.Preserve<ImageInfo>(new ImageInfo { Width = bitmapResult.Width, Height = bitmapResult.Height, CacheCreateDateTime = DateTime.Now }, id);
            bitmapResult.Dispose();
            bitmapResult = null;

            return GetCachePath(id, isPng);
        }

        /// <summary>
        /// A zero width returns the image unchanged and writes nothing. When scaling happens, the
        /// passed image is disposed and a new Image is returned; otherwise the same image is
        /// returned after being written.
        /// </summary>
        [Obsolete("nie używane na dzień 19.02.2024")]
        public static Image ConvertToCached(LorlaRa.Client.PlatformsBase.Image image, string id, bool isPng, int width)
        {

            if (image.Width == 0)
                return image;

            var namePath = GetResFileName(id, isPng);

            LorlaRa.Client.PlatformsBase.Image lImageResult = image;
            Bitmap bitmapResult = image.Bitmap;

            if (width != image.Bitmap.Width)
            {
                var ratio = (double)width / (double)image.Bitmap.Width;
                bitmapResult = Bitmap.CreateScaledBitmap(image.Bitmap, width, (int)(ratio * image.Bitmap.Height), false); 
                image.Dispose();
                lImageResult = new Image(bitmapResult);
            }

            Storage.PreserveImage(bitmapResult, namePath);
            
            return lImageResult;
        }

        /// <summary>
        /// Unlike the Image overload, the result is always wrapped in a new Image, and the passed
        /// bitmap is disposed only when it had to be scaled.
        /// </summary>
        [Obsolete("nie używane na dzień 19.02.2024")]
        public static Image ConvertToCached(Android.Graphics.Bitmap bitmap, string id, bool isPng, int width)
        {
            var namePath = GetResFileName(id, isPng);

            Bitmap bitmapResult = bitmap;

            if (width != bitmap.Width)
            {
                var ratio = (double)width / (double)bitmap.Width;
                bitmapResult = Bitmap.CreateScaledBitmap(bitmap, width, (int)(ratio * bitmap.Height), false);
                bitmap.Dispose();
                bitmap = null;
            }

            Storage.PreserveImage(bitmapResult, namePath);
            return new Image(bitmapResult);
        }


    }
}

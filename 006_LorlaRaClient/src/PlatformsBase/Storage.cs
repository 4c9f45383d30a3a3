/*
 * Persists app data under the folder returned by Android's GetExternalFilesDir. Objects are stored
 * as XML through XmlSerializer, in files named by GenerateName after their type and an optional
 * id. Text, raw bytes and bitmaps go to named files, the latter two always in the "cache"
 * subfolder, where GetFilePath, RestoreImage and RestoreAsImageSource also look. Writes delete any
 * existing file first and create missing folders. Most methods rethrow failures, while
 * RestoreText, RemoveText and RemoveAllStartWithName absorb them.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Maui.Controls;
using System.Xml.XPath;
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using File = System.IO.File;
using Android.Graphics;

namespace LorlaRa.Client.PlatformsBase
{
    public class Storage
    {

        public static void Preserve<T>(T obj)
        {
            Preserve<T>(obj, string.Empty);
        }

        /// <summary>
        /// The target file is replaced, not merged. With no id, one file serves every object of
        /// type T: Preserve(info) and Preserve(info, "") write the same file.
        /// </summary>
        public static void Preserve<T>(T obj, string id, string subDir = "")
        {
            var fileName = string.Empty;
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path;
                
                // As in PreserveText, a missing subdirectory is created here.
                if (subDir != "")
                    appUserPath = appUserPath + "/" + subDir;

                if (!Directory.Exists(appUserPath))
                    Directory.CreateDirectory(appUserPath);

                fileName = GenerateName<T>(id);
                filePath = System.IO.Path.Combine(appUserPath, fileName);

                if (System.IO.File.Exists(filePath))
                    System.IO.File.Delete(filePath);

                var serializer = new XmlSerializer(typeof(T));

                using (Stream fileStream = System.IO.File.Open(filePath, FileMode.Create, FileAccess.Write))
                {
                    using (var textWriter = new StreamWriter(fileStream))
                    {
                        serializer.Serialize(textWriter, obj);
                    }
                }
            }
            catch (Exception exp)
            {
                throw;
            }
        }



        /// <summary>
        /// Writes the bytes into the cache subfolder, replacing any file of that name.
        /// </summary>
        public static void PreserveBytes(byte[] data, string file)
        {
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/cache";
                if (!Directory.Exists(appUserPath))
                    Directory.CreateDirectory(appUserPath);

                filePath = System.IO.Path.Combine(appUserPath, file);
                if (System.IO.File.Exists(filePath))
                    System.IO.File.Delete(filePath);

                using (var dokletStream = new FileStream(filePath, FileMode.Create))
                    dokletStream.Write(data, 0, data.Length);

            }
            catch (Exception exp)
            {
                throw;
            }
        }


        /// <summary>
        /// An existing file is left untouched and the method returns quietly unless overwrite is
        /// true; text is written as UTF-8.
        /// </summary>
        public static void PreserveText(string txt, string subDir, string file, bool overwrite = false)
        {
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/" + subDir;

                if (!Directory.Exists(appUserPath))
                    Directory.CreateDirectory(appUserPath);

                filePath = System.IO.Path.Combine(appUserPath, file);

                if (System.IO.File.Exists(filePath))
                {
                    if (overwrite)
                        System.IO.File.Delete(filePath);
                    else
                        return;
                }

                System.IO.File.WriteAllText(filePath, txt, Encoding.UTF8);
            }
            catch (Exception exp)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the same folder path the other methods use, without creating it.
        /// </summary>
        public static string GetStoragePath(string subDir = "")
        {
            if (subDir != "")
                return Platform.AppContext.GetExternalFilesDir(null).Path + "/" + subDir;
            else
                return Platform.AppContext.GetExternalFilesDir(null).Path;
        }

        public static T Restore<T>()
        {
            return Restore<T>(string.Empty);
        }

        /// <summary>
        /// Returns default(T), which is null for classes, when the file does not exist. Malformed
        /// content makes Deserialize throw, and that exception reaches the caller. Unlike Preserve,
        /// this method never creates the folder.
        /// </summary>
        public static T Restore<T>(string id, string subDir = "")
        {
            var fileName = string.Empty;
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path;
                
                if (subDir != "")
                    appUserPath = appUserPath + "/" + subDir;

                fileName = GenerateName<T>(id);
                filePath = System.IO.Path.Combine(appUserPath, fileName);

                if (!System.IO.File.Exists(filePath))
                    return default(T);
#pragma warning disable SYSLIB0020 // Type or member is obsolete
                var serializer = new XmlSerializer(typeof(T));

                using (var fs = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (var textReader = new StreamReader(fs))
                    {
                        return (T)serializer.Deserialize(textReader);
                    }
                }
#pragma warning restore SYSLIB0020 // Type or member is obsolete
            }
            catch (Exception exp)
            {
                throw;
            }
        }


        /// <summary>
        /// A missing file and any read failure both return an empty string, so callers cannot tell
        /// them apart. The subfolder is created as a side effect.
        /// </summary>
        public static string RestoreText(string subDir, string file)
        {
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/" + subDir;

                if (!Directory.Exists(appUserPath))
                    Directory.CreateDirectory(appUserPath);

                filePath = System.IO.Path.Combine(appUserPath, file);

     

                if (!System.IO.File.Exists(filePath))
                    return string.Empty;

                return System.IO.File.ReadAllText(filePath, Encoding.UTF8);
            }
            catch (Exception exp)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Deletes the file if present and ignores failures; the subfolder is created even when
        /// there was nothing to delete.
        /// </summary>
        public static void RemoveText(string subDir, string file)
        {
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/" + subDir;

                if (!Directory.Exists(appUserPath))
                    Directory.CreateDirectory(appUserPath);

                filePath = System.IO.Path.Combine(appUserPath, file);



                if (System.IO.File.Exists(filePath))
                    System.IO.File.Delete(filePath);
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Removes every file of the subdirectory whose name starts with the prefix and ends with
        /// the extension, e.g. ("Editor", "EditorItem_", ".json").
        /// </summary>
        public static void RemoveAllStartWithName(string subDir, string fileNameStart, string extension)
        {
            // Matching is ordinal and case-sensitive, and a missing folder means nothing to do. An
            // error ends the loop silently, possibly after some files were already deleted.
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/" + subDir;

                if (!Directory.Exists(appUserPath))
                    return;

                foreach (var filePath in Directory.GetFiles(appUserPath))
                {
                    var fileName = System.IO.Path.GetFileName(filePath);
                    if (fileName.StartsWith(fileNameStart, StringComparison.Ordinal) && fileName.EndsWith(extension, StringComparison.Ordinal))
                        System.IO.File.Delete(filePath);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// An instance method, unlike the rest of the class. Returns null when the file is not in
        /// the cache subfolder, and otherwise an ImageSource that loads the file by path.
        /// </summary>
        public Microsoft.Maui.Controls.ImageSource RestoreAsImageSource(string fileName)
        {
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/cache";
                filePath = System.IO.Path.Combine(appUserPath, fileName);

                if (!System.IO.File.Exists(filePath))
                    return null;

                return ImageSource.FromFile(filePath);
            }
            catch (Exception exp)
            {
                throw;
            }
        }


        public static void ClearData<T>()
        {
            ClearData<T>(string.Empty);
        }

        /// <summary>
        /// Looks only in the root folder, so objects stored with a subDir are not removed here.
        /// </summary>
        public static void ClearData<T>(string id)
        {
            var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path;
            var fileName = GenerateName<T>(id);
            var filePath = System.IO.Path.Combine(appUserPath, fileName);
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);
        }
        
        /// <summary>
        /// Keeps the text after the last '.' of the type's name and adds the id and the .mpk
        /// extension. For the nested ImageInfo, whose name ends in
        /// "PlatformsBase.LocalCache+ImageInfo", id "x" gives "LocalCache+ImageInfo_x.mpk" and a
        /// blank id gives "LocalCache+ImageInfo.mpk".
        /// </summary>
        protected static string GenerateName<T>(string id)
        {
            var name = typeof(T).ToString();
            return name.Substring(name.LastIndexOf('.') + 1) + (string.IsNullOrWhiteSpace(id) ? "" : "_" + id) + ".mpk";
        }

        /// <summary>
        /// Returns null on any failure. ToArray is called after the writer has closed the memory
        /// stream, which MemoryStream allows, so the flushed XML is included.
        /// </summary>
        protected static byte[] SerializeObject<T>(T obj)
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                using (StreamWriter streamWriter = new StreamWriter(memoryStream, Encoding.UTF8))
                {
                    xmlSerializer.Serialize(streamWriter, obj);
                }
                return memoryStream.ToArray();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike SerializeObject, failures such as invalid XML propagate to the caller.
        /// </summary>
        protected static T DeserializeObject<T>(byte[] xml)
        {
            T data;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (StreamReader streamReader = new StreamReader(new MemoryStream(xml), Encoding.UTF8))
            {
                data = (T)xmlSerializer.Deserialize(streamReader);
            }

            return data;
        }


        /// <summary>
        /// Only builds the path in the cache subfolder; neither the file nor the folder has to
        /// exist.
        /// </summary>
        public static string GetFilePath(string fileName)
        {
            return System.IO.Path.Combine(Platform.AppContext.GetExternalFilesDir(null).Path + "/cache", fileName);
        }

        /// <summary>
        /// The extension, compared case-insensitively, picks the format: ".png" writes PNG with
        /// alpha enabled, and any other name writes JPEG at quality 100.
        /// </summary>
        public static void PreserveImage(Android.Graphics.Bitmap bitmap, string fileName)
        {
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/cache";
                if (!Directory.Exists(appUserPath))
                    Directory.CreateDirectory(appUserPath);

                var ext = System.IO.Path.GetExtension(fileName);
                bool png = !string.IsNullOrWhiteSpace(ext) && ext.ToLower() == ".png";

                filePath = System.IO.Path.Combine(appUserPath, fileName);
                
                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (FileStream dokledStream = new FileStream(filePath, FileMode.Create))
                {
                    if (png)
                        bitmap.HasAlpha = true;
                    bitmap.Compress(png ? Android.Graphics.Bitmap.CompressFormat.Png : Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, dokledStream);
                }

            }
            catch (Exception exp)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null when the file is missing; otherwise it decodes the file into an ARGB_8888
        /// bitmap.
        /// </summary>
        public static Android.Graphics.Bitmap RestoreImage(string fileName)
        {            
            var filePath = string.Empty;
            try
            {
                var appUserPath = Platform.AppContext.GetExternalFilesDir(null).Path + "/cache";
                filePath = System.IO.Path.Combine(appUserPath, fileName);
                var ext = System.IO.Path.GetExtension(filePath);
                bool png = ext == ".png";
                if (!System.IO.File.Exists(filePath))
                    return null;
                BitmapFactory.Options options = new BitmapFactory.Options
                                                {
                                                    InPreferredConfig = Bitmap.Config.Argb8888
                                                };
                return Android.Graphics.BitmapFactory.DecodeFile(filePath, options);
            }
            catch (Exception exp)
            {
                throw;
            }

        }


    }
}

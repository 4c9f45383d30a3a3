/*
 * Gives read-only, forward-to-the-inner-stream access to one photo's bytes, either its cached
 * thumbnail file or the full image. Initialize picks the source: it uses the Android content
 * resolver when a full image has a content URI and an application context exists, and a plain file
 * stream otherwise. Initialize must succeed before reading. Read, Seek, Length and Position then
 * delegate to that inner stream, and each Read on a seekable source raises OnReadingProgress.
 * Close, Dispose and DisposeAsync release the inner stream, after which the stream reports itself
 * unreadable and its position members throw.
 */
using Android.Content;
using Android.Net;
using System;
using Android.Provider;
using System.Threading.Tasks;
using static Android.Content.ContentResolver;

using Android.OS;
using Exception = System.Exception;
using String = System.String;

using Uri = Android.Net.Uri;
using System.IO;
using static LorlaRa.Client.PlatformsBase.ImageReadStream;

namespace LorlaRa.Client.PlatformsBase
{
    public class ImageReadStream : Stream, IDisposable
    {

      
        public ImageReadStream()
        {

        }



        public Photo Photo { get; private set; }
        public Gallery Gallery { get; private set; }


        private Stream stream;

        /// <summary>
        /// Returns false with no inner stream open when the file to read is missing or the resolver
        /// gives no stream; Photo and Gallery are stored even then. A repeated call first disposes
        /// the stream from the previous call, so one instance can be reused for several photos.
        /// </summary>
        public bool Initialize(Photo photo, Gallery gallery, bool takeThumbnail)
        {
            this.Photo = photo;
            this.Gallery = gallery;

            if (this.stream != null)
            {
                this.stream.Dispose();
                this.stream = null;
            }

            // The file check runs in both branches, so a full image opened through its content URI
            // still needs a file at Photo.Path. With takeThumbnail set, reading CachePath can run
            // Photo.SetCache on first access, which decodes and writes the thumbnail before the
            // check.
            if (!File.Exists(takeThumbnail ? this.Photo.CachePath : this.Photo.Path))
                return false;


            // The resolver is used only for the full image, and only when the photo has a URI and
            // an application context with a resolver exists; thumbnails always come from the local
            // cache file.
            if (takeThumbnail == false && photo.PhotoUri != null && Platform.AppContext != null && Platform.AppContext.ContentResolver != null)
            {
                stream = Platform.AppContext.ContentResolver.OpenInputStream(photo.PhotoUri);
                if (stream == null)
                    return false;
                // Seeking to the start is only done when the resolver stream supports seeking.
                if (stream.CanSeek)
                    stream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                // FileShare.Read lets other readers open the same file while this stream holds it.
                stream = new FileStream(takeThumbnail ? this.Photo.CachePath  : this.Photo.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
                stream.Seek(0, SeekOrigin.Begin);
            }



            return true;
        }

        public delegate void ReadingProgress(float preProgress, long position, long size, bool force);
        public event ReadingProgress OnReadingProgress;
        protected void ReportReadingProgress(float preProgress, long position, long size, bool force)
        {
            if (this.OnReadingProgress != null)
                this.OnReadingProgress(preProgress, position, size, force);
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }


        

        /// <summary>
        /// Bytes come straight from the inner stream, and a return of 0 means its end was reached.
        /// Offset and count are checked only for being negative; whether they fit the buffer is
        /// left to the inner stream.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {

            if (this.stream == null)
                throw new ArgumentNullException();
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));
            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "offset is negative");
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), count, "count is negative");
            if (this.Photo == null)
                throw new ObjectDisposedException("ImageReadStreamDroid", "Can not call methods on the stream after it is closed");

            var read = this.stream.Read(buffer, offset, count);

            // Progress is raised on every read of a seekable inner stream with preProgress 0 and
            // force false, so subscribers receive one call per buffer.
            if (this.stream.CanSeek)
                this.ReportReadingProgress(0.0f ,this.Position, this.Length, false);

            return read;
        }

        public override void Flush()
        {
            if (this.stream != null)
                this.stream.Flush();
        }





        /// <summary>
        /// The inner stream is moved, and the value returned is read back from Position rather than
        /// taken from the inner Seek call.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (this.stream == null)
                throw new ObjectDisposedException("ImageReadStreamDroid", "Can not call methods on the stream after it is closed");
            stream.Seek(offset, origin);
            return this.Position;
        }

        public override bool CanRead
        {
            get
            {
                if (this.stream == null)
                    return false;
                return this.stream.CanRead;
            }
        }

        public override bool CanSeek
        {
            get
            {
                if (this.stream == null)
                    return false;
                return this.stream.CanSeek;
            }
        }

        public override bool CanWrite { get { return false; } }


        public override long Length
        {
            get
            {
                if (this.stream == null)
                    throw new ObjectDisposedException("ImageReadStreamDroid", "Can not access the stream after it is closed");
                return this.stream.Length;
            }
        }
        public override long Position
        {
            get
            {
                if (this.stream == null)
                    throw new ObjectDisposedException("ImageReadStreamDroid", "Can not access the stream after it is closed");
                return this.stream.Position;
            }
            set
            {
                if (this.stream == null)
                    throw new ObjectDisposedException("ImageReadStreamDroid", "Can not access the stream after it is closed");
                this.stream.Position = value;
            }
        }






        #region IDisposable Support
        /// <summary>
        /// Disposal through a Stream reference also ends in Close, because Stream.Dispose calls the
        /// virtual Close. After that, CanRead and CanSeek report false, while Length, Position and
        /// Seek throw ObjectDisposedException.
        /// </summary>
        new public void Dispose()
        {
            this.Close();
        }
        public override void Close()
        {
            if (this.stream != null)
            {
                this.stream.Dispose();
                this.stream = null;
            }

            base.Close();
        }


        /// <summary>
        /// Disposal runs synchronously, and an exception from it is handed back as a faulted
        /// ValueTask instead of being thrown to the caller.
        /// </summary>
        public override System.Threading.Tasks.ValueTask DisposeAsync()
        {
            try
            {
                this.Dispose();

                base.DisposeAsync();

                return new System.Threading.Tasks.ValueTask();
            }
            catch (System.Exception exception)
            {
                return System.Threading.Tasks.ValueTask.FromException(exception);
            }
        }

        #endregion


    }
}

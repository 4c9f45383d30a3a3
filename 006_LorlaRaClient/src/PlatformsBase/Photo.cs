/*
 * Models one photo of an album: its file path, content URI, dates, rotation, selection state and
 * the cached files derived from it. LoadHeader only looks for an existing thumbnail that is newer
 * than the photo's modified date. The CachePath and CacheFullScreenPath getters create the
 * thumbnail and full-screen files on demand through BitmapHelper.DecodeBitmap and LocalCache,
 * using an id built from path and date. Volatile flags and the raised flags keep this work from
 * starting twice. Observable properties report changes through Set. Loaded photos are equal when
 * their paths match, and photos sort by Date.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Android.Graphics;
using Android.Net;
using LorlaRa.Client.Helpers;
using Newtonsoft.Json;
using File = Java.IO.File;
using sys = System;

namespace LorlaRa.Client.PlatformsBase
{
    public class Photo : ObservableObject, IEquatable<Photo>, IComparable<Photo>
    {
        #region Fields

        private bool isLoaded;
        private bool isFullScreenLoaded;
        /// <summary>
        /// loadHeaderRaised and cacheFillRaised make LoadHeaderIfNotLoaded and the CachePath getter
        /// start their work at most once per instance.
        /// </summary>
        protected bool loadHeaderRaised = false;
        protected bool cacheFillRaised = false;

        private bool fullScreenNeighborhood = false;
        private bool fullScreenMain = false;
        protected bool thumbnailDisposing = false;
        protected bool fullScreenlDisposing = false;

        private bool isImageSourceLoaded = false;
        private bool isThumbnailSourceLoaded = false;
        private bool isThumbnailSourceRequired = false;
        private bool isImageSourceRequired = false;
        private bool corrupted = false;
        private string cachePath = null;

        private bool isSelected = false;

        private int temporaryQuantity;

        private string cacheFullScreenPath;

        private string blobUrl;

        const int rotation90Degree = 90;
        const int rotation270Degree = 270;

        /// <summary>
        /// These flags mark cache work in progress. SetCache returns an empty path instead of
        /// starting a second decode while IsCurrentyLoadingThumbnail or IsCurrentySaveToCache is
        /// set.
        /// </summary>
        protected volatile bool IsCurrentyLoadingThumbnail = false;
        protected volatile bool IsCurrentySaveToCache = false;
        protected volatile bool IsCurrentySaveToFullImageCache = false;

        #endregion

        #region Lazy Loading

        /// <summary>
        /// loadHeaderRaised is set before LoadHeader runs, so a second call does not start it
        /// again, whether the first is still running or threw.
        /// </summary>
        public void LoadHeaderIfNotLoaded()
        {
            if (!IsLoaded && !loadHeaderRaised)
            {
                loadHeaderRaised = true;
                LoadHeader();
            }
        }


        /// <summary>
        /// Returns at once when the header is loaded or loading was never started. Otherwise it
        /// polls every 50 ms and stops early only when the photo is both loaded and marked
        /// corrupted; in every other case it waits until TickCount has advanced 5000 ms.
        /// </summary>
        public async System.Threading.Tasks.Task WaitForHeaderLoading()
        {
            if (IsLoaded || (!IsLoaded && !loadHeaderRaised))
                return;

            var beginTick = sys.Environment.TickCount;
            do
            {
                await System.Threading.Tasks.Task.Delay(50);
                if (IsLoaded && Corrupted)
                    break;
            } while (sys.Environment.TickCount - beginTick < 5000);
        }

        #endregion

        #region Properties

        protected bool ForceFullScreenLoad { get; set; }

        public DateTime Date { get; set; }
        public DateTime ModifiedDate { get; set; }

        public string Path { get; set; }

        public string Name { get; set; }

        public string OriginalName { get; set; }

        public long Size { get; set; }

        public Album Album { get; set; }

        public uint IndexInAlbum { get; set; }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            // SelectionChanged fires after the stored value and its change notification, and only
            // when the value actually differs from the old one.
            set
            {
                bool oldIsSelected = this.isSelected;
                this.Set(ref this.isSelected, value);

                if (oldIsSelected != value)
                {
                    this.SelectionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsRepresentativePhoto { get; set; }

        public bool FullScreenNeighborhood
        {
            get { return this.fullScreenNeighborhood; }
            // Setting true runs a synchronous full-screen decode and write through
            // SetFullScreenCache when no full-screen path is known yet; setting false changes only
            // the flag.
            set
            {
                this.fullScreenNeighborhood = value;
                if (value && string.IsNullOrEmpty(this.cacheFullScreenPath))
                {
                    this.CacheFullScreenPath = this.SetFullScreenCache();
                }
            }
        }

        public bool FullScreenMain
        {
            get { return this.fullScreenMain; }
            // Same rule as FullScreenNeighborhood: true creates the full-screen cache file when no
            // path is known yet.
            set
            {
                this.fullScreenMain = value;
                if (value && string.IsNullOrEmpty(this.cacheFullScreenPath))
                    this.CacheFullScreenPath = this.SetFullScreenCache();
            }
        }

        public string CachePath
        {
            // The first read with no path runs SetCache. Because cacheFillRaised is set first,
            // later reads never run it again, so an empty result (returned while another save is
            // running) stays empty until the setter assigns a path.
            get
            {
                if (string.IsNullOrEmpty(this.cachePath) && !cacheFillRaised)
                {
                    cacheFillRaised = true;
                    this.cachePath = this.SetCache();
                }

                return this.cachePath;
            }

            set
            {
                this.Set(ref this.cachePath, value);
            }
        }

        public string CacheFullScreenPath
        {
            // Unlike CachePath, every read that finds the path empty runs SetFullScreenCache
            // again.
            get
            {
                if (string.IsNullOrEmpty(this.cacheFullScreenPath))
                {
                    this.cacheFullScreenPath = this.SetFullScreenCache();
                }

                return this.cacheFullScreenPath;
            }

            set
            {
                this.Set(ref this.cacheFullScreenPath, value);
            }
        }
        


        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }

            set
            {
                this.Set(ref this.isLoaded, value);
            }
        }

        public bool Corrupted
        {
            get
            {
                return this.corrupted;
            }

            set
            {
                this.Set(ref this.corrupted, value);
            }
        }

        public int ErrorCnt { get; set; }

        protected bool IsCurrentlyFullScreenLoading { get; set; }
        protected bool IsWaitingForFullScreenImage { get; set; }


        public string BlobUrl
        {
            get { return this.blobUrl; }
            set { this.Set(ref this.blobUrl, value); }
        }

        public bool BlobCurrentLoad { get; set; }

        #endregion

        #region Methods

        #region SetCache


        /// <summary>
        /// The full-screen copy uses the thumbnail id plus "_full", is always a JPEG at
        /// Globals.RequestedImageScreenWidth and writes no ImageInfo record. An existing file is
        /// reused without comparing dates against ModifiedDate, unlike SetCache. Throws when the
        /// photo has no album.
        /// </summary>
        public string SetFullScreenCache()
        {
            if (this.Album == null)
                throw new sys.NullReferenceException("Album");

            this.IsCurrentySaveToFullImageCache = true;
            var localCacheId = LocalCache.PathToId(this.Path, this.Date) + "_full";
            var cachePath = LocalCache.GetCachePath(localCacheId, false);

            if (System.IO.File.Exists(cachePath))
                return cachePath;


            // DecodeBitmap receives the file path, content URI, media id and rotation along with
            // the requested screen size, and SaveToCachedAndDispose disposes the bitmap it is
            // given.
            using (var bitmapResult = BitmapHelper.DecodeBitmap(Path, PhotoUri, ID,
                                                Globals.RequestedImageScreenWidth,
                                                Globals.RequestedImageScreenHeight,
                                                Rotation))
            {
                cachePath = LocalCache.SaveToCachedAndDispose(bitmapResult, localCacheId, false, Globals.RequestedImageScreenWidth, false);
                this.IsCurrentySaveToFullImageCache = false;
                return cachePath;
            }

        }


        /// <summary>
        /// Produces the thumbnail file and returns its path, filling MinWidth and MinHeight from
        /// the stored size record. An empty string means a thumbnail load or cache save is already
        /// running on this photo.
        /// </summary>
        public string SetCache()
        {
            if (IsCurrentyLoadingThumbnail)
                return "";

			if (this.IsCurrentySaveToCache)
				return "";

			if (this.Album == null)
                throw new sys.NullReferenceException("Album");


            this.IsCurrentySaveToCache = true;
            var localCacheId = LocalCache.PathToId(this.Path, this.Date);

            var cachePath = LocalCache.GetCachePath(localCacheId, false);

            // An existing file is reused only when its record has a real creation time later than
            // ModifiedDate, so a photo edited after caching gets a new thumbnail.
            if (System.IO.File.Exists(cachePath))
            {
                var cachedImage = LocalCache.GetCacheImageInfo(localCacheId);
                if (cachedImage != null && cachedImage.CacheCreateDateTime != DateTime.MinValue && cachedImage.CacheCreateDateTime > this.ModifiedDate)
                {
                    this.MinWidth = cachedImage.Width;
                    this.MinHeight = cachedImage.Height;
                    return cachePath;
                }

            }

            // The decode asks for Globals.RequestedThumbnailWidth by RequestedThumbnailHeight with
            // the photo's rotation, and the saved file is then scaled to exactly the requested
            // width.
            Bitmap bitmap = BitmapHelper.DecodeBitmap(Path, PhotoUri, ID,
                                                Globals.RequestedThumbnailWidth,
                                                Globals.RequestedThumbnailHeight,
                                                Rotation);

            try
            {
                if (bitmap != null)
                {
                    cachePath = LocalCache.SaveToCachedAndDispose(bitmap, localCacheId, false, Globals.RequestedThumbnailWidth,
                        true);
                    // Size is read back from the record SaveToCachedAndDispose just wrote, so
                    // MinWidth and MinHeight match the scaled file.
                    var localCache = LocalCache.GetCacheImageInfo(localCacheId);
                    this.MinWidth = localCache.Width;
                    this.MinHeight = localCache.Height;

                }
                else
                {
                    // A null decode marks the photo corrupted, and the computed cache path is
                    // still returned although no file was written to it.
                    this.Corrupted = true;
                    System.Diagnostics.Debug.WriteLine($"*** SetCache corrupted {this.Path}");
                }
                this.IsCurrentySaveToCache = false;
                return cachePath;
            }
            finally
            {
                // Disposal here also covers a bitmap that was not yet disposed when saving threw.
                bitmap?.Dispose();
            }
            
        }


        #endregion



        #region LoadHeader
        /// <summary>
        /// Decodes nothing. A cached thumbnail is adopted, with its stored size, when its record's
        /// time is later than ModifiedDate. IsLoaded becomes true whether or not such a file was
        /// found. Throws when the photo has no album.
        /// </summary>
        public void LoadHeader()
        {
            if (this.Album == null)
                throw new System.NullReferenceException("Album");

            var localCacheId = LocalCache.PathToId(this.Path, this.Date);
            var cachePath = LocalCache.GetCachePath(localCacheId, false);
            if (System.IO.File.Exists(cachePath))
            {
                var cachedImage = LocalCache.GetCacheImageInfo(localCacheId);
                if (cachedImage.CacheCreateDateTime > this.ModifiedDate)
                {
                    this.MinWidth = cachedImage.Width;
                    this.MinHeight = cachedImage.Height;
                    this.CachePath = cachePath;
                } 


            }

            this.IsLoaded = true;


        }

        #endregion



        #region IEquatable<Photo> & IComparable<Photo> Members

        /// <summary>
        /// Unloaded photos are equal only to themselves.
        /// </summary>
        public bool Equals(Photo other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (!this.IsLoaded)
                return false;

            if (other == null)
                return false;

            if (!other.IsLoaded)
                return false;


            // Loaded photos compare by path using the default ordinal, case-sensitive string
            // comparison.
            return this.Path.Equals(other.Path);
        }

        /// <summary>
        /// Ordering uses the capture date only, so photos with equal Date compare as 0 whatever
        /// their paths; other must not be null.
        /// </summary>
        public int CompareTo(Photo other)
        {
            return this.Date.CompareTo(other.Date);
        }

        #endregion

        #endregion

        #region Events

        public event EventHandler SelectionChanged;

        #endregion

        #region Constructors

        public Photo()
        {
            this.IsLoaded = false;
        }

        /// <summary>
        /// IndexInAlbum takes the album's photo count at this moment, so album must not be null,
        /// and the value matches the photo's position only if it is appended next. IsLoaded stays
        /// false until LoadHeader runs.
        /// </summary>
        public Photo(long id, string name, string path, Album album, DateTime date, DateTime mDate, long size, int rotation, Android.Net.Uri photoUri)
        {
            this.IndexInAlbum = (uint)album.Photos.Count;
            this.Name = name;
            this.OriginalName = name;
            this.Path = path;
            this.Album = album;
            this.Date = date;
            this.ModifiedDate = mDate;
            this.Size = size;
            this.ID = id;
            this.Rotation = rotation;
            this.PhotoUri = photoUri;
        }
        #endregion

        //native image read width/heigth
        private void setImageSize()
        {
            // Dimensions come from the file at Path, not from the content URI. For a 90 or 270
            // degree rotation, width and height swap: a 4000x3000 file with rotation 90 reports
            // Width 3000 and Height 4000.
            var size = BitmapHelper.GetBitmapSize(Path);

            if(Rotation == rotation90Degree || Rotation == rotation270Degree)
            {
                Width = size.Height;
                Height = size.Width;
            }
            else
            {
                Width = size.Width;
                Height = size.Height;
            }

        }

        #region constructor

        private int? width;
        private int? height;

        /// <summary>
        /// Width and Height are filled on first read by setImageSize, which sets both at once; a
        /// value assigned through the setter is returned without reading the file.
        /// </summary>
        public int? Width
        {
            get
            {
                if (!this.width.HasValue)
                {
                    setImageSize();
                }
                return this.width;
            }

            set { this.width = value; }

        }

        public int? Height
        {
            get
            {
                if (!this.height.HasValue)
                {
                    setImageSize();
                }
                return this.height;
            }
            set { this.height = value; }


        }

        /// <summary>
        /// MinWidth and MinHeight hold the size of the cached thumbnail, as set by SetCache and
        /// LoadHeader.
        /// </summary>
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }

        public long ID { get; private set; }

        public int Rotation { get; private set; }

        public Android.Net.Uri PhotoUri { get; private set; }

        #endregion

        private static readonly object syncRoot = new object();
    }
}

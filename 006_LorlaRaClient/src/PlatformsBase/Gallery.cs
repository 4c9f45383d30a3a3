using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.Provider;
using Microsoft.Maui.ApplicationModel;

namespace LorlaRa.Client.PlatformsBase
{
    /// <summary>
    /// The device's photo gallery read from the media store: albums (buckets) with their cover
    /// photo and count, and the photos of one album on request. Enumeration runs off the calling
    /// thread and ends with the given callback.
    /// </summary>
    public class Gallery
    {
        static readonly string[] projection =
        {
            MediaStore.Images.Media.InterfaceConsts.Id,
            MediaStore.Images.Media.InterfaceConsts.Data,
            MediaStore.Images.Media.InterfaceConsts.DisplayName,
            MediaStore.Images.Media.InterfaceConsts.DateTaken,
            MediaStore.Images.Media.InterfaceConsts.DateModified,
            MediaStore.Images.Media.InterfaceConsts.Size,
            MediaStore.Images.Media.InterfaceConsts.Orientation,
            MediaStore.Images.Media.InterfaceConsts.BucketId,
            MediaStore.Images.Media.InterfaceConsts.BucketDisplayName,
        };

        // Newest photos first, so the first photo of a bucket is its cover.
        static readonly string sortOrder = MediaStore.Images.Media.InterfaceConsts.DateTaken + " DESC";

        public static bool IsInitialized { get; private set; }

        public static Gallery Instance { get; private set; }

        /// <summary>
        /// Starts a new, empty gallery; its albums are read by EnumerateAlbums.
        /// </summary>
        public static void Initialize()
        {
            Instance = new Gallery();
            IsInitialized = true;
        }

        public ObservableCollection<Album> Albums { get; } = new ObservableCollection<Album>();

        /// <summary>
        /// Adds an album for every bucket that holds photos, in the order of their newest photos,
        /// each with its cover photo and photo count. Photos that cannot be read (no access)
        /// leave the list as it is.
        /// </summary>
        public void EnumerateAlbums(Action finished)
        {
            Task.Run(() =>
            {
                try
                {
                    var albums = new Dictionary<string, Album>();
                    QueryPhotos(null, null, row =>
                    {
                        if (!albums.TryGetValue(row.BucketId, out var album))
                        {
                            album = new Album { BucketId = row.BucketId, Name = row.BucketName, IndexOnList = this.Albums.Count };
                            albums.Add(row.BucketId, album);
                            album.RepresentativePhoto = row.CreatePhoto(album);
                            album.RepresentativePhoto.IsRepresentativePhoto = true;
                            album.InitializeRepresentativePhoto();
                            this.Albums.Add(album);
                        }
                        album.PhotosInAlbum++;
                    });
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine($"*** Gallery.EnumerateAlbums {e}");
                }
                finally
                {
                    finished?.Invoke();
                }
            });
        }

        /// <summary>
        /// Fills the album with its photos, newest first; the cover photo keeps its place when it
        /// is still there, otherwise the newest photo becomes the cover.
        /// </summary>
        public void Enumerate(Album album, Action finished)
        {
            Task.Run(() =>
            {
                try
                {
                    album.Photos.Clear();
                    QueryPhotos(MediaStore.Images.Media.InterfaceConsts.BucketId + " = ?", new[] { album.BucketId }, row =>
                    {
                        if (album.RepresentativePhoto != null && album.RepresentativePhoto.ID == row.Id)
                            album.Photos.Add(album.RepresentativePhoto);
                        else
                            album.Photos.Add(row.CreatePhoto(album));
                    });
                    album.PhotosInAlbum = album.Photos.Count;
                    if (album.RepresentativePhoto == null || !album.Photos.Any(p => ReferenceEquals(p, album.RepresentativePhoto)))
                    {
                        if (album.RepresentativePhoto != null)
                            album.RepresentativePhoto.IsRepresentativePhoto = false;
                        album.RepresentativePhoto = album.Photos.FirstOrDefault();
                        if (album.RepresentativePhoto != null)
                            album.RepresentativePhoto.IsRepresentativePhoto = true;
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine($"*** Gallery.Enumerate {album?.Name} {e}");
                }
                finally
                {
                    finished?.Invoke();
                }
            });
        }

        /// <summary>
        /// Orders the albums by their cover photos, newest first.
        /// </summary>
        public void RefreshOrderOfAlbums()
        {
            var ordered = this.Albums.OrderByDescending(a => a.RepresentativePhoto?.Date ?? DateTime.MinValue).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                var index = this.Albums.IndexOf(ordered[i]);
                if (index != i)
                    this.Albums.Move(index, i);
            }
        }

        /// <summary>
        /// Reads the media store's images, newest first, optionally only those of one bucket.
        /// </summary>
        static void QueryPhotos(string selection, string[] selectionArgs, Action<PhotoRow> onRow)
        {
            var resolver = Platform.AppContext?.ContentResolver;
            if (resolver == null)
                return;

            using (ICursor cursor = resolver.Query(MediaStore.Images.Media.ExternalContentUri, projection, selection, selectionArgs, sortOrder))
            {
                if (cursor == null)
                    return;

                int idColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Id);
                int dataColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                int nameColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.DisplayName);
                int dateTakenColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.DateTaken);
                int dateModifiedColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.DateModified);
                int sizeColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Size);
                int orientationColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Orientation);
                int bucketIdColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.BucketId);
                int bucketNameColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.BucketDisplayName);

                while (cursor.MoveToNext())
                {
                    var id = cursor.GetLong(idColumn);
                    var dateModified = DateTimeOffset.FromUnixTimeSeconds(cursor.GetLong(dateModifiedColumn)).LocalDateTime;
                    var dateTaken = cursor.GetLong(dateTakenColumn);
                    onRow(new PhotoRow
                    {
                        Id = id,
                        Path = cursor.GetString(dataColumn),
                        Name = cursor.GetString(nameColumn),
                        // A photo without a taken date is dated by its last change.
                        Date = dateTaken > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(dateTaken).LocalDateTime : dateModified,
                        ModifiedDate = dateModified,
                        Size = cursor.GetLong(sizeColumn),
                        Rotation = cursor.GetInt(orientationColumn),
                        BucketId = cursor.GetString(bucketIdColumn),
                        BucketName = cursor.GetString(bucketNameColumn),
                        Uri = ContentUris.WithAppendedId(MediaStore.Images.Media.ExternalContentUri, id),
                    });
                }
            }
        }

        class PhotoRow
        {
            public long Id;
            public string Path;
            public string Name;
            public DateTime Date;
            public DateTime ModifiedDate;
            public long Size;
            public int Rotation;
            public string BucketId;
            public string BucketName;
            public Android.Net.Uri Uri;

            public Photo CreatePhoto(Album album)
            {
                return new Photo(Id, Name, Path, album, Date, ModifiedDate, Size, Rotation, Uri);
            }
        }
    }
}

using System.Collections.ObjectModel;
using System.Linq;

namespace LorlaRa.Client.PlatformsBase
{
    /// <summary>
    /// A folder (media store bucket) of the device's gallery: its name, photo count and cover
    /// photo from the album enumeration, and its photos once the album itself is enumerated.
    /// </summary>
    public class Album
    {
        /// <summary>
        /// Position given at enumeration; it stays with the album when the list is reordered.
        /// </summary>
        public int IndexOnList { get; set; }

        /// <summary>
        /// The media store bucket the album's photos are selected by.
        /// </summary>
        public string BucketId { get; set; }

        public string Name { get; set; }

        public int PhotosInAlbum { get; set; }

        /// <summary>
        /// The album's newest photo, shown as its cover.
        /// </summary>
        public Photo RepresentativePhoto { get; set; }

        public ObservableCollection<Photo> Photos { get; } = new ObservableCollection<Photo>();

        /// <summary>
        /// Puts the cover photo into the album's list when it is not there, so an album whose
        /// photos were cleared still shows it first.
        /// </summary>
        public void InitializeRepresentativePhoto()
        {
            if (this.RepresentativePhoto != null && !this.Photos.Any(p => ReferenceEquals(p, this.RepresentativePhoto)))
                this.Photos.Insert(0, this.RepresentativePhoto);
        }
    }
}

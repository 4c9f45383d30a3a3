/*
 * Picks the URL to display for a photo. It chooses between the photo's thumbnail URL and a storage
 * link built from storageUri and the best stored file for the requested size.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

public class PhotoPresenterImage
{
    /// <summary>
    /// True only for a non-null model whose FileThumbnailBlobUrl is non-empty.
    /// </summary>
    private static bool IsThumbnailEnabled(PhotoPresenterModel photoPresenterModel)
    {
        if (
            photoPresenterModel != null
            && !string.IsNullOrEmpty(photoPresenterModel.FileThumbnailBlobUrl)
        )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Prefers the thumbnail URL. Next, when CanDownload is set, it uses storageUri plus "/" plus
    /// GetBestStorageFile(resourceSize). A null model, or a model with neither option, gives an
    /// empty string.
    /// </summary>
    public static string GetLinkBlobPriority(
        PhotoPresenterModel photoPresenterModel,
        string storageUri,
        OrderResourceSize resourceSize,
        bool enablePlaceholders = false
    )
    {
        if (photoPresenterModel is not null)
        {
            if (IsThumbnailEnabled(photoPresenterModel))
            {
                return photoPresenterModel.FileThumbnailBlobUrl;
            }

            if (photoPresenterModel.CanDownload)
            {
                var blobPath = photoPresenterModel.GetBestStorageFile(resourceSize);
                var link = $"{storageUri}/{blobPath}";
                return link;
            }

            if (
                enablePlaceholders
                && !string.IsNullOrEmpty(photoPresenterModel.FileThumbnailBlobUrl)
            )
            {
                return photoPresenterModel.FileThumbnailBlobUrl;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same sources in the opposite order: the stored file wins whenever CanDownload is
    /// set, and the thumbnail is only a fallback.
    /// </summary>
    public static string GetLinkResourcePriority(
        PhotoPresenterModel photoPresenterModel,
        string storageUri,
        OrderResourceSize resourceSize
    )
    {
        if (photoPresenterModel is not null)
        {
            if (photoPresenterModel.CanDownload)
            {
                var blobPath = photoPresenterModel.GetBestStorageFile(resourceSize);
                var link = $"{storageUri}/{blobPath}";
                return link;
            }

            if (IsThumbnailEnabled(photoPresenterModel))
            {
                return photoPresenterModel.FileThumbnailBlobUrl;
            }
        }

        return string.Empty;
    }
}

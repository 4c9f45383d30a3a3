/*
 * Web downloader version query. Its reply keeps four obsolete WebDownloader-prefixed properties
 * next to the base fields FullUrl, UpdateUrl, Version and TranslationEtag.
 */
using System;

namespace DorroLor.Communication
{
    public class GetWebDownloaderInfoRequest : GetBaseInfoRequest
    {

    }

    public class GetWebDownloaderInfoResponse : GetBaseInfoResponse
    {
        /// <summary>
        /// These four are separate properties, and nothing here copies the base values into them. A
        /// sender must fill them in addition to the base fields.
        /// </summary>
        [Obsolete("2024.11.20 - Zachowane dla kompatybilności wstecznej")]
        public string WebDownloaderFullUrl { get; set; }

        [Obsolete("2024.11.20 - Zachowane dla kompatybilności wstecznej")]
        public string WebDownloaderUpdateUrl { get; set; }

        [Obsolete("2024.11.20 - Zachowane dla kompatybilności wstecznej")]
        public string WebDownloaderVersion { get; set; }

        [Obsolete("2024.11.20 - Zachowane dla kompatybilności wstecznej")]
        public string WebDownloaderTranslationEtag { get; set; }
    }
}

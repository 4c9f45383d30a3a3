/*
 * Defines the solution-level configuration documents: a base that carries a type name, a display
 * name and an enum code, plus subclasses for an account counter, global restrictions and app
 * distribution settings. Each subclass overrides Type with a default equal to its own class name.
 * Because the partition key is read from Type, every document of one subclass shares one
 * partition. MpkSolution groups update URLs, newsletter windows, per-platform mobile version
 * records and log settings, and two further subclasses reuse all of it under their own Type.
 * Mobile version records decide redirects by matching an app's Version against their redirect
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtSolution : CosmosDocument
    {
        /// <summary>
        /// Returns Type, so the partition follows the default set in each derived class; assigning
        /// a different Type to an instance moves it to another partition.
        /// </summary>
        public override string PartitionKey => Type;
        
        public virtual string Type { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Written to JSON as the enum member name rather than its number, so renaming a
        /// SolutionCodes member stops stored documents with the old name from being read.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SolutionCodes Code { get; set; }
    }
    

    public class AccountSolution : PtSolution
    {
        public override string Type { get; set; } = nameof(AccountSolution);
        public int Counter { get; set; }
    }

    public class GlobalConfigSolution : PtSolution
    {
        public class MpkRestrictionShopNumber
        {
            public string ShopNumber { get; set; }
            public string Reason { get; set; }
            /// <summary>
            /// Defaults to one day after construction in local time (DateTime.Now, not UTC); on
            /// deserialization a stored value replaces this default when the field is present.
            /// </summary>
            public DateTime ExpirationDate { get; set; } = DateTime.Now.AddDays(1);
            public DateTimeOffset ModificationDate { get; set; }
            public string ModificationByUser { get; set; }
        }

        public class VatInfo
        {
            public decimal Value { get; set; }
            public string Regex { get; set; }
            public DateTimeOffset ModificationDate { get; set; }
            public string ModificationByUser { get; set; }
        }


        public override string Type { get; set; } = nameof(GlobalConfigSolution);
        public List<MpkRestrictionShopNumber> RestrictionShopNumbers { get; set; } = new List<MpkRestrictionShopNumber>();
        /// <summary>
        /// Keyed by an ordinal, case-sensitive string; each entry pairs a decimal Value with a
        /// Regex string and the user and time of its last change.
        /// </summary>
        public Dictionary<string, VatInfo> RestrictionVat { get; set; } = new Dictionary<string, VatInfo>();
    }

    
    public class MpkSolution : PtSolution
    {
        public class MobileAppVersion
        {
            public enum ManufacturerShops
            {
                AppStore = 0,
                GooglePlay = 1,
                AppGallery = 2,
                MacStore = 3,
                WindowsStore = 4,
                Ignore = 5,
                Globe = 6,
            }

            public string CurrentVersion { get; set; }
            public bool IsObligatoryUpdate { get; set; }
            public bool IsRCVersion { get; set; }
            public List<AppRedirect> AppRedirects { get; set; } = new List<AppRedirect>();
            public bool TemporaryDisabled { get; set; }
            public string CustomMessage { get; set; }
            public string ManufacturerShopUrl { get; set; }
            [JsonConverter(typeof(StringEnumConverter))]
            public ManufacturerShops ManufacturerShop { get; set; }


            /// <summary>
            /// The four Version parts are excluded from JSON, so they are zero after loading and
            /// must be set in code by whatever reads them; CheckForRedirection does not use them.
            /// </summary>
            [JsonIgnore]
            public int VersionMajor { get; set; }
            [JsonIgnore]
            public int VersionMinor { get; set; }
            [JsonIgnore]
            public int VersionBuild { get; set; }
            [JsonIgnore]
            public int VersionRevision { get; set; }

            public AppRedirect CheckForRedirection(Version appVersion)
            {
                if (AppRedirects == null || AppRedirects.Count == 0)
                    return null;

                return AppRedirects.FirstOrDefault(a =>
                    a.VersionMajor == appVersion.Major &&
                    (!a.VersionMinor.HasValue || a.VersionMinor.Value == appVersion.Minor) &&
                    (!a.VersionRevision.HasValue || a.VersionRevision.Value == appVersion.Revision) &&
                    (!a.VersionBuild.HasValue || a.VersionBuild.Value == appVersion.Build)
                );
            }
        }

        public class AppRedirect
        {
            public int VersionMajor { get; set; }
            /// <summary>
            /// A null Minor, Build or Revision makes that part a wildcard in CheckForRedirection,
            /// while Major is always compared.
            /// </summary>
            public int? VersionMinor { get; set; }
            public int? VersionBuild { get; set; }
            public int? VersionRevision { get; set; }
            public string RedirectUrl { get; set; }
            public bool ReportAsBeta { get; set; }
        }

        public class NewsletterInfo
        {
            public System.Globalization.CultureInfo CultureInfo { get; set; }
            public string NewsletterUrl { get; set; }
            public DateTimeOffset PublishDate { get; set; }
        }

        public class LogSettings
        {
            [JsonConverter(typeof(StringEnumConverter))]
            public PtLogLevel MinimumLogLevel { get; set; } = PtLogLevel.Error;
            public string EnableTraceShopNumbers { get; set; }
        }

        public override string Type { get; set; } = nameof(MpkSolution);

        /// <summary>
        /// Initialized so it is not null on a freshly constructed instance; Newsletters,
        /// NewslettersBeta, the three version records and LogSetting have no initializer and start
        /// null.
        /// </summary>
        public SmsProviders SmsProviders { get; set; } = new SmsProviders();

        public string WebDownloaderFullUrl { get; set; }
        public string WebDownloaderUpdateUrl { get; set; }
        public string WebDownloaderVersion { get; set; }
        public string PrintingTerminalFullUrl { get; set; }
        public string PrintingTerminalUpdateUrl { get; set; }
        public string PrintingTerminalVersion { get; set; }

        public bool NewslettersEnabled { get; set; }
        public bool NewslettersStartDateEnabled { get; set; }
        public DateTimeOffset? NewslettersStartDate { get; set; }
        public bool NewslettersEndDateEnabled { get; set; }
        public DateTimeOffset? NewslettersEndDate { get; set; }
        public List<NewsletterInfo> Newsletters { get; set; }

        public string WebDownloaderBetaFullUrl { get; set; }
        public string WebDownloaderBetaUpdateUrl { get; set; }
        public string WebDownloaderBetaVersion { get; set; }
        public string PrintingTerminalBetaFullUrl { get; set; }
        public string PrintingTerminalBetaUpdateUrl { get; set; }
        public string PrintingTerminalBetaVersion { get; set; }

        public bool NewslettersBetaEnabled { get; set; }
        public bool NewslettersBetaStartDateEnabled { get; set; }
        public DateTimeOffset? NewslettersBetaStartDate { get; set; }
        public bool NewslettersBetaEndDateEnabled { get; set; }
        public DateTimeOffset? NewslettersBetaEndDate { get; set; }
        public List<NewsletterInfo> NewslettersBeta { get; set; }

        public MobileAppVersion AndroidVersion { get; set; }
        public MobileAppVersion IosVersion { get; set; }
        public MobileAppVersion HuaweiVersion { get; set; }
        public string InPostApiToken { get; set; }

        public LogSettings LogSetting { get; set; }
    }
    

    /// <summary>
    /// Inherits every MpkSolution setting and differs only in its Type default, which also gives it
    /// its own partition.
    /// </summary>
    public class LanralinSolution : MpkSolution
    {
        public override string Type { get; set; } = nameof(LanralinSolution);
    }



    /// <summary>
    /// Same as LanralinSolution: all MpkSolution settings under its own Type and partition.
    /// </summary>
    public class TalreniaSolution : MpkSolution
    {
        public override string Type { get; set; } = nameof(TalreniaSolution);
    }
}

/*
 * Resolves the admin, payment and app base addresses for a request from a brand and the caller's
 * host name. It keeps them in static Uri properties that start at built-in defaults and can be
 * replaced from configuration. Each area has three selector methods that walk the same decision
 * tree and return either the full Uri text, the scheme-plus-authority part, or the bare host. The
 * derived LeftPart and Host properties are recomputed from the Uri properties on every read, so
 * they follow any later assignment. Code that reads values before SetFromConfiguration runs gets
 * the defaults, and GetInfo dumps whatever values are current.
 */
using Microsoft.Extensions.Configuration;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Text;

namespace MelnoLia.Common
{
    /// <summary>
    /// All state lives in static properties, so any assignment made through a setter or
    /// SetFromConfiguration is seen by every caller in the process.
    /// </summary>
    public static class CommonAddresses
    {
        #region Admin

        #region MPK

        public static string UrlAdminMpkLeftPart => UrlAdminMpk.GetLeftPart(UriPartial.Authority);
        public static string HostAdminMpk => UrlAdminMpk.Host;
        /// <summary>
        /// Returned by the admin LeftPart and Host selectors whenever the caller's host contains
        /// HostAzure, whatever the brand.
        /// </summary>
        public static string UrlAdminMpkAzureLeftPart => UrlAdminMpkAzure.GetLeftPart(UriPartial.Authority);
        public static string HostAdminAzureMpk => UrlAdminMpkAzure.Host;
        /// <summary>
        /// Picked only for the default brand when the caller's host contains .com and none of the
        /// earlier markers.
        /// </summary>
        public static string UrlAdminMpk2LeftPart => UrlAdminMpk2.GetLeftPart(UriPartial.Authority);
        public static string HostAdminMpk2 => UrlAdminMpk2.Host;
        /// <summary>
        /// Wins over every other admin choice as soon as the caller's host contains -beta.
        /// </summary>
        public static string UrlAdminMpkBetaLeftPart => UrlAdminMpkBeta.GetLeftPart(UriPartial.Authority);
        public static string HostAdminMpkBeta => UrlAdminMpkBeta.Host;

        #endregion MPK

        #region Lanralin

        /// <summary>
        /// Reached only for MpkBrand.Lanralin when the caller's host is blank or matches none of
        /// the beta, Azure or localhost markers.
        /// </summary>
        public static string UrlAdminLanralinLeftPart => UrlAdminLanralin.GetLeftPart(UriPartial.Authority);
        public static string HostAdminLanralin => UrlAdminLanralin.Host;

        #endregion Lanralin

        #region Talrenia

        /// <summary>
        /// Reached only for MpkBrand.Talrenia under the same conditions as the Lanralin entries.
        /// </summary>
        public static string UrlAdminTalreniaLeftPart => UrlAdminTalrenia.GetLeftPart(UriPartial.Authority);
        public static string HostAdminTalrenia => UrlAdminTalrenia.Host;

        /// <summary>
        /// Returns the admin Uri's full ToString, which keeps any path and trailing slash, unlike
        /// GetAdminUrlLeftPart. Host markers take precedence over the brand: the caller's host is
        /// tested first, so the brand matters only when currentHost is blank or matches none of
        /// them.
        /// </summary>
        public static string GetAdminUrl(MpkBrand brand, string currentHost = null)
        {
            // A null, empty or whitespace host skips the marker checks and goes straight to the
            // brand switch.
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                // The beta test must come before the Azure test, because a host like
                // app-beta.azurewebsites.net contains both markers and should resolve to beta.
                // Contains here is ordinal and case-sensitive, so -BETA would not match.
                if (currentHost.Contains("-beta"))
                {
                    return UrlAdminMpkBeta.ToString();
                }

                // Any host containing the HostAzure text lands here, for every brand.
                if (currentHost.Contains(HostAzure))
                {
                    return UrlAdminMpkAzure.ToString();
                }

                // Local hosts map to the primary MPK admin address for every brand, including
                // Lanralin and Talrenia.
                if (currentHost.Contains(HostLocalhost))
                {
                    return UrlAdminMpk.ToString();
                }
            }

            // Enum values without their own case fall through to default and behave exactly like
            // MpkBrand.Default.
            switch (brand)
            {
                case MpkBrand.Lanralin: return UrlAdminLanralin.ToString();
                case MpkBrand.Talrenia: return UrlAdminTalrenia.ToString();
                case MpkBrand.Default:
                default:
                    {
                        // A blank host reaches this point only when the brand is Default or has no
                        // case of its own.
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return UrlAdminMpk.ToString();
                        }

                        // This is a plain substring test, so shop.com and also x.company.net
                        // select UrlAdminMpk2, while a host such as shop.net falls through to
                        // UrlAdminMpk.
                        if (currentHost.Contains(".com"))
                        {
                            return UrlAdminMpk2.ToString();
                        }

                        return UrlAdminMpk.ToString();
                    }
            }
        }

        /// <summary>
        /// Follows the same decision tree as GetAdminUrl but returns the scheme-and-authority form.
        /// A change to any branch has to be copied into GetAdminUrl and GetAdminHost, or the three
        /// will disagree for the same input.
        /// </summary>
        public static string GetAdminUrlLeftPart(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                // Beta is checked before Azure for the same reason as in GetAdminUrl.
                if (currentHost.Contains("-beta"))
                {
                    return UrlAdminMpkBetaLeftPart;
                }

                if (currentHost.Contains(HostAzure))
                {
                    return UrlAdminMpkAzureLeftPart;
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return UrlAdminMpkLeftPart;
                }
            }

            // Example: brand Lanralin with a null currentHost skips the marker block and returns
            // UrlAdminLanralinLeftPart.
            switch (brand)
            {
                case MpkBrand.Lanralin: return UrlAdminLanralinLeftPart;
                case MpkBrand.Talrenia: return UrlAdminTalreniaLeftPart;
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return UrlAdminMpkLeftPart;
                        }

                        // Example: brand Default with currentHost shop.com returns
                        // UrlAdminMpk2LeftPart, which has no trailing slash.
                        if (currentHost.Contains(".com"))
                        {
                            return UrlAdminMpk2LeftPart;
                        }

                        return UrlAdminMpkLeftPart;
                    }
            }
        }

        /// <summary>
        /// Returns only the host name, without scheme or port, by the same branches as GetAdminUrl.
        /// </summary>
        public static string GetAdminHost(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return HostAdminMpkBeta;
                }

                if (currentHost.Contains(HostAzure))
                {
                    // The Azure admin host comes from HostAdminAzureMpk, the Host counterpart of
                    // UrlAdminMpkAzure.
                    return HostAdminAzureMpk;
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return HostAdminMpk;
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return HostAdminLanralin;
                case MpkBrand.Talrenia: return HostAdminTalrenia;
                case MpkBrand.Default:
                default:
                    {
                        // With no host to inspect, the default brand gets the primary MPK admin
                        // host.
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return HostAdminMpk;
                        }

                        if (currentHost.Contains(".com"))
                        {
                            return HostAdminMpk2;
                        }

                        return HostAdminMpk;
                    }
            }
        }

        #endregion Talrenia

        #endregion Admin

        #region Pay

        #region MPK

        /// <summary>
        /// Every Pay selector returns this address for Azure and localhost hosts, and for the
        /// default brand without .com.
        /// </summary>
        public static string UrlPayMpkLeftPart => UrlPayMpk.GetLeftPart(UriPartial.Authority);
        public static string HostPayMpk => UrlPayMpk.Host;

        /// <summary>
        /// The default brand gets this address when the caller's host contains .com.
        /// </summary>
        public static string UrlPayMpk2LeftPart => UrlPayMpk2.GetLeftPart(UriPartial.Authority);
        public static string HostPayMpk2 => UrlPayMpk2.Host;

        public static string UrlPayMpk3LeftPart => UrlPayMpk3.GetLeftPart(UriPartial.Authority);
        public static string HostPayMpk3 => UrlPayMpk3.Host;

        /// <summary>
        /// Returned first whenever the caller's host contains -beta.
        /// </summary>
        public static string UrlPayMpkBetaLeftPart => UrlPayMpkBeta.GetLeftPart(UriPartial.Authority);
        public static string HostPayMpkBeta => UrlPayMpkBeta.Host;

        #endregion

        #region Lanralin

        /// <summary>
        /// Reached only for MpkBrand.Lanralin when no host marker matched.
        /// </summary>
        public static string UrlPayLanralinLeftPart => UrlPayLanralin.GetLeftPart(UriPartial.Authority);
        public static string HostPayLanralin => UrlPayLanralin.Host;

        #endregion Lanralin

        #region Talrenia

        /// <summary>
        /// Reached only for MpkBrand.Talrenia when no host marker matched.
        /// </summary>
        public static string UrlPayTalreniaLeftPart => UrlPayTalrenia.GetLeftPart(UriPartial.Authority);
        public static string HostPayTalrenia => UrlPayTalrenia.Host;

        /// <summary>
        /// Uses the same marker order as the admin selectors, but Pay has no Azure-specific
        /// address, so Azure and localhost hosts both resolve to UrlPayMpk.
        /// </summary>
        public static string GetPayUrl(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return UrlPayMpkBeta.ToString();
                }

                // Example: currentHost app.azurewebsites.net with brand Talrenia returns
                // UrlPayMpk, not UrlPayTalrenia, because markers are checked before the brand.
                if (currentHost.Contains(HostAzure))
                {
                    return UrlPayMpk.ToString();
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return UrlPayMpk.ToString();
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return UrlPayLanralin.ToString();
                case MpkBrand.Talrenia: return UrlPayTalrenia.ToString();
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return UrlPayMpk.ToString();
                        }

                        // For the default brand, a host containing .com anywhere switches to the
                        // second pay address.
                        if (currentHost.Contains(".com"))
                        {
                            return UrlPayMpk2.ToString();
                        }

                        return UrlPayMpk.ToString();
                    }
            }
        }

        /// <summary>
        /// Mirrors GetPayUrl branch for branch but returns the scheme-and-authority form, so any
        /// edit there belongs here and in GetPayHost as well.
        /// </summary>
        public static string GetPayUrlLeftPart(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return UrlPayMpkBetaLeftPart;
                }

                if (currentHost.Contains(HostAzure))
                {
                    // Like GetPayUrl, the Azure case shares the primary pay address with
                    // localhost.
                    return UrlPayMpkLeftPart;
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return UrlPayMpkLeftPart;
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return UrlPayLanralinLeftPart;
                case MpkBrand.Talrenia: return UrlPayTalreniaLeftPart;
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return UrlPayMpkLeftPart;
                        }

                        if (currentHost.Contains(".com"))
                        {
                            return UrlPayMpk2LeftPart;
                        }

                        return UrlPayMpkLeftPart;
                    }
            }
        }

        /// <summary>
        /// Host-name variant of GetPayUrl, following the same branches.
        /// </summary>
        public static string GetPayHost(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return HostPayMpkBeta;
                }

                if (currentHost.Contains(HostAzure))
                {
                    // Azure hosts get HostPayMpk here too, keeping this in line with the Url and
                    // LeftPart variants.
                    return HostPayMpk;
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return HostPayMpk;
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return HostPayLanralin;
                case MpkBrand.Talrenia: return HostPayTalrenia;
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return HostPayMpk;
                        }

                        if (currentHost.Contains(".com"))
                        {
                            return HostPayMpk2;
                        }

                        return HostPayMpk;
                    }
            }
        }

        #endregion

        #endregion Pay

        #region App

        #region MPK

        /// <summary>
        /// The primary app address, used for localhost, for a blank host with the default brand,
        /// and for default-brand hosts without .com.
        /// </summary>
        public static string UrlAppMpkLeftPart => UrlAppMpk.GetLeftPart(UriPartial.Authority);
        public static string HostAppMpk => UrlAppMpk.Host;

        /// <summary>
        /// The default brand gets this address when the caller's host contains .com.
        /// </summary>
        public static string UrlAppMpk2LeftPart => UrlAppMpk2.GetLeftPart(UriPartial.Authority);
        public static string HostAppMpk2 => UrlAppMpk2.Host;

        public static string UrlAppMpk3LeftPart => UrlAppMpk3.GetLeftPart(UriPartial.Authority);
        public static string HostAppMpk3 => UrlAppMpk3.Host;

        /// <summary>
        /// Unlike Pay, App has its own Azure address, and the App selectors return it for hosts
        /// containing HostAzure.
        /// </summary>
        public static string UrlAppMpkAzureLeftPart => UrlAppMpkAzure.GetLeftPart(UriPartial.Authority);
        public static string HostAppMpkAzure => UrlAppMpkAzure.Host;

        /// <summary>
        /// Returned first whenever the caller's host contains -beta.
        /// </summary>
        public static string UrlAppMpkBetaLeftPart => UrlAppMpkBeta.GetLeftPart(UriPartial.Authority);
        public static string HostAppMpkBeta => UrlAppMpkBeta.Host;

        #endregion

        #region Lanralin

        public static string UrlAppLanralinLeftPart => UrlAppLanralin.GetLeftPart(UriPartial.Authority);
        public static string HostAppLanralin => UrlAppLanralin.Host;

        #endregion Lanralin

        #region Talrenia

        public static string UrlAppTalreniaLeftPart => UrlAppTalrenia.GetLeftPart(UriPartial.Authority);
        public static string HostAppTalrenia => UrlAppTalrenia.Host;

        /// <summary>
        /// Same precedence as the other selectors: beta, then Azure, then localhost, then the
        /// brand. Example: currentHost localhost:5001 with brand Lanralin returns UrlAppMpk.
        /// </summary>
        public static string GetAppUrl(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return UrlAppMpkBeta.ToString();
                }

                if (currentHost.Contains(HostAzure))
                {
                    // Here the Azure branch returns a separate address, where the Pay selectors
                    // fall back to the primary one.
                    return UrlAppMpkAzure.ToString();
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return UrlAppMpk.ToString();
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return UrlAppLanralin.ToString();
                case MpkBrand.Talrenia: return UrlAppTalrenia.ToString();
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return UrlAppMpk.ToString();
                        }

                        // Example: brand Default with currentHost app.example.com returns
                        // UrlAppMpk2.
                        if (currentHost.Contains(".com"))
                        {
                            return UrlAppMpk2.ToString();
                        }

                        return UrlAppMpk.ToString();
                    }
            }
        }

        /// <summary>
        /// Scheme-and-authority counterpart of GetAppUrl; it must stay in step with GetAppUrl and
        /// GetAppHost.
        /// </summary>
        public static string GetAppUrlLeftPart(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return UrlAppMpkBetaLeftPart;
                }

                if (currentHost.Contains(HostAzure))
                {
                    return UrlAppMpkAzureLeftPart;
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return UrlAppMpkLeftPart;
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return UrlAppLanralinLeftPart;
                case MpkBrand.Talrenia: return UrlAppTalreniaLeftPart;
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            return UrlAppMpkLeftPart;
                        }

                        if (currentHost.Contains(".com"))
                        {
                            return UrlAppMpk2LeftPart;
                        }

                        return UrlAppMpkLeftPart;
                    }
            }
        }

        /// <summary>
        /// Host-name counterpart of GetAppUrl, with the same branches.
        /// </summary>
        public static string GetAppHost(MpkBrand brand, string currentHost = null)
        {
            if (!string.IsNullOrWhiteSpace(currentHost))
            {
                if (currentHost.Contains("-beta"))
                {
                    return HostAppMpkBeta;
                }

                if (currentHost.Contains(HostAzure))
                {
                    return HostAppMpkAzure;
                }

                if (currentHost.Contains(HostLocalhost))
                {
                    return HostAppMpk;
                }
            }

            switch (brand)
            {
                case MpkBrand.Lanralin: return HostAppLanralin;
                case MpkBrand.Talrenia: return HostAppTalrenia;
                case MpkBrand.Default:
                default:
                    {
                        if (string.IsNullOrWhiteSpace(currentHost))
                        {
                            // With a blank host, the default brand gets the primary app host.
                            return HostAppMpk;
                        }

                        if (currentHost.Contains(".com"))
                        {
                            return HostAppMpk2;
                        }

                        return HostAppMpk;
                    }
            }
        }
        #endregion Talrenia

        #endregion App

        #region Other

        /// <summary>
        /// Only one address is defined for this service, and the property tracks UrlLngService.
        /// </summary>
        public static string UrlLngServiceLeftPart => UrlLngService.GetLeftPart(UriPartial.Authority);
        public static string HostLngService => UrlLngService.Host;
        /// <summary>
        /// Tracks UrlMpkGateway on every read, like the other derived properties.
        /// </summary>
        public static string UrlMpkGatewayLeftPart => UrlMpkGateway.GetLeftPart(UriPartial.Authority);
        public static string HostMpkGateway => UrlMpkGateway.Host;

        #endregion

        #region Hosts

        /// <summary>
        /// These host fragments have no setter and no configuration key, so they stay fixed for the
        /// life of the process.
        /// </summary>
        public static string HostMobilePhotoKiosk { get; } = "mobilephotokiosk";
        public static string HostMobilePhotoKiosk2 { get; } = "mpkplatform";
        public static string HostLanralin { get; } = "lanralin";
        public static string HostTalrenia { get; } = "talrenia";
        /// <summary>
        /// Every selector uses this as a substring marker: any caller host containing it is treated
        /// as an Azure host.
        /// </summary>
        public static string HostAzure { get; } = "azurewebsites";
        /// <summary>
        /// Also used as a substring marker, so a host like localhost:5001 matches too.
        /// </summary>
        public static string HostLocalhost { get; } = "localhost";
        public static string HostMobile { get; } = "0.0.0.0";

        #endregion Hosts

        #region Admin

        /// <summary>
        /// These are settable defaults. SetFromConfiguration replaces each one only when a
        /// non-blank value is configured, and direct assignment also works. The LeftPart and Host
        /// properties read these Uris on every access.
        /// </summary>
        public static Uri UrlAdminMpk { get; set; } = new Uri("https://admin.mobilephotokiosk.example/");
        public static Uri UrlAdminMpkAzure { get; set; } = new Uri("https://mpkwebadmin.mobilephotokiosk.example/");
        public static Uri UrlAdminMpk2 { get; set; } = new Uri("https://admin2.mobilephotokiosk.example/");
        public static Uri UrlAdminMpkBeta { get; set; } = new Uri("https://mpkwebadmin-beta.mobilephotokiosk.example/");
        public static Uri UrlAdminLanralin { get; set; } = new Uri("https://admin.photobrand-a.example/");
        public static Uri UrlAdminTalrenia { get; set; } = new Uri("https://admin.photobrand-b.example/");

        #endregion Admin

        #region Payment

        /// <summary>
        /// Payment defaults, replaceable in the same way as the admin ones.
        /// </summary>
        public static Uri UrlPayMpk { get; set; } = new Uri("https://pay.mobilephotokiosk.example/");
        public static Uri UrlPayMpk2 { get; set; } = new Uri("https://pay2.mobilephotokiosk.example/");
        public static Uri UrlPayMpk3 { get; set; } = new Uri("https://pay.mpkplatform.example/");
        /// <summary>
        /// Its default is the same address as UrlAppMpkBeta's default, so beta pay and beta app
        /// links match until one of them is configured.
        /// </summary>
        public static Uri UrlPayMpkBeta { get; set; } = new Uri("https://mpk-fr-beta.mobilephotokiosk.example/");
        public static Uri UrlPayLanralin { get; set; } = new Uri("https://pay.photobrand-a.example/");
        /// <summary>
        /// Its default is the same address as UrlAppTalrenia's default.
        /// </summary>
        public static Uri UrlPayTalrenia { get; set; } = new Uri("https://app.photobrand-b.example/");

        #endregion Payment

        #region Mobile

        /// <summary>
        /// App defaults, replaceable in the same way as the admin and payment ones.
        /// </summary>
        public static Uri UrlAppMpk { get; set; } = new Uri("https://mobilephotokiosk.example/");
        public static Uri UrlAppMpk2 { get; set; } = new Uri("https://app2.mobilephotokiosk.example/");
        public static Uri UrlAppMpk3 { get; set; } = new Uri("https://app.mpkplatform.example/");
        public static Uri UrlAppMpkAzure { get; set; } = new Uri("https://mpk-fr.mobilephotokiosk.example/");
        public static Uri UrlAppMpkBeta { get; set; } = new Uri("https://mpk-fr-beta.mobilephotokiosk.example/");
        public static Uri UrlAppLanralin { get; set; } = new Uri("https://photobrand-a.example/");
        public static Uri UrlAppTalrenia { get; set; } = new Uri("https://app.photobrand-b.example/");

        #endregion Mobile

        #region Other

        /// <summary>
        /// Service addresses with no brand or environment variants.
        /// </summary>
        public static Uri UrlLngService { get; set; } = new Uri("https://lngservice.mobilephotokiosk.example/");
        public static Uri UrlMpkGateway { get; set; } = new Uri("https://mpkgateway.mobilephotokiosk.example/");

        #endregion

        /// <summary>
        /// Each key is the property name, obtained through nameof, and is read through
        /// GetConnectionString, which looks under the ConnectionStrings section, for example
        /// ConnectionStrings:UrlPayMpk. Renaming a property therefore also renames its key. A
        /// missing, empty or whitespace value leaves the current Uri unchanged, so calling this
        /// with only some keys set changes only those properties.
        /// </summary>
        public static void SetFromConfiguration(IConfiguration configuration)
        {
            var urlAdminMpk = configuration.GetConnectionString(nameof(UrlAdminMpk));
            if (!string.IsNullOrWhiteSpace(urlAdminMpk))
            {
                // new Uri throws UriFormatException for a relative or malformed string. Properties
                // assigned earlier in this method keep their new values, and later ones keep their
                // old ones.
                UrlAdminMpk = new Uri(urlAdminMpk);
            }

            var urlAdminMpkAzure = configuration.GetConnectionString(nameof(UrlAdminMpkAzure));
            if (!string.IsNullOrWhiteSpace(urlAdminMpkAzure))
            {
                UrlAdminMpkAzure = new Uri(urlAdminMpkAzure);
            }

            var urlAdminMpk2 = configuration.GetConnectionString(nameof(UrlAdminMpk2));
            if (!string.IsNullOrWhiteSpace(urlAdminMpk2))
            {
                UrlAdminMpk2 = new Uri(urlAdminMpk2);
            }

            var urlAdminMpkBeta = configuration.GetConnectionString(nameof(UrlAdminMpkBeta));
            if (!string.IsNullOrWhiteSpace(urlAdminMpkBeta))
            {
                UrlAdminMpkBeta = new Uri(urlAdminMpkBeta);
            }

            var urlAdminLanralin = configuration.GetConnectionString(nameof(UrlAdminLanralin));
            if (!string.IsNullOrWhiteSpace(urlAdminLanralin))
            {
                UrlAdminLanralin = new Uri(urlAdminLanralin);
            }

            var urlAdminTalrenia = configuration.GetConnectionString(nameof(UrlAdminTalrenia));
            if (!string.IsNullOrWhiteSpace(urlAdminTalrenia))
            {
                UrlAdminTalrenia = new Uri(urlAdminTalrenia);
            }

            // Payment addresses follow the same keep-if-blank rule.
            var urlPayMpk = configuration.GetConnectionString(nameof(UrlPayMpk));
            if (!string.IsNullOrWhiteSpace(urlPayMpk))
            {
                UrlPayMpk = new Uri(urlPayMpk);
            }

            var urlPayMpk2 = configuration.GetConnectionString(nameof(UrlPayMpk2));
            if (!string.IsNullOrWhiteSpace(urlPayMpk2))
            {
                UrlPayMpk2 = new Uri(urlPayMpk2);
            }

            var urlPayMpk3 = configuration.GetConnectionString(nameof(UrlPayMpk3));
            if (!string.IsNullOrWhiteSpace(urlPayMpk3))
            {
                UrlPayMpk3 = new Uri(urlPayMpk3);
            }

            var urlPayMpkBeta = configuration.GetConnectionString(nameof(UrlPayMpkBeta));
            if (!string.IsNullOrWhiteSpace(urlPayMpkBeta))
            {
                UrlPayMpkBeta = new Uri(urlPayMpkBeta);
            }


            var urlPayLanralin = configuration.GetConnectionString(nameof(UrlPayLanralin));
            if (!string.IsNullOrWhiteSpace(urlPayLanralin))
            {
                UrlPayLanralin = new Uri(urlPayLanralin);
            }

            var urlPayTalrenia = configuration.GetConnectionString(nameof(UrlPayTalrenia));
            if (!string.IsNullOrWhiteSpace(urlPayTalrenia))
            {
                UrlPayTalrenia = new Uri(urlPayTalrenia);
            }

            // App addresses follow the same keep-if-blank rule. Each key is independent, so the
            // order of reads does not change the result.
            var urlAppMpk = configuration.GetConnectionString(nameof(UrlAppMpk));
            if (!string.IsNullOrWhiteSpace(urlAppMpk))
            {
                UrlAppMpk = new Uri(urlAppMpk);
            }

            var urlAppMpk2 = configuration.GetConnectionString(nameof(UrlAppMpk2));
            if (!string.IsNullOrWhiteSpace(urlAppMpk2))
            {
                UrlAppMpk2 = new Uri(urlAppMpk2);
            }

            var urlAppMpk3 = configuration.GetConnectionString(nameof(UrlAppMpk3));
            if (!string.IsNullOrWhiteSpace(urlAppMpk3))
            {
                UrlAppMpk3 = new Uri(urlAppMpk3);
            }

            var urlAppMpkBeta = configuration.GetConnectionString(nameof(UrlAppMpkBeta));
            if (!string.IsNullOrWhiteSpace(urlAppMpkBeta))
            {
                UrlAppMpkBeta = new Uri(urlAppMpkBeta);
            }

            var urlAppMpkAzure = configuration.GetConnectionString(nameof(UrlAppMpkAzure));
            if (!string.IsNullOrWhiteSpace(urlAppMpkAzure))
            {
                UrlAppMpkAzure = new Uri(urlAppMpkAzure);
            }

            var urlAppLanralin = configuration.GetConnectionString(nameof(UrlAppLanralin));
            if (!string.IsNullOrWhiteSpace(urlAppLanralin))
            {
                UrlAppLanralin = new Uri(urlAppLanralin);
            }

            var urlAppTalrenia = configuration.GetConnectionString(nameof(UrlAppTalrenia));
            if (!string.IsNullOrWhiteSpace(urlAppTalrenia))
            {
                UrlAppTalrenia = new Uri(urlAppTalrenia);
            }

            // Service addresses come last under the same rule.
            var urlLngService = configuration.GetConnectionString(nameof(UrlLngService));
            if (!string.IsNullOrWhiteSpace(urlLngService))
            {
                UrlLngService = new Uri(urlLngService);
            }

            var urlMpkGateway = configuration.GetConnectionString(nameof(UrlMpkGateway));
            if (!string.IsNullOrWhiteSpace(urlMpkGateway))
            {
                UrlMpkGateway = new Uri(urlMpkGateway);
            }
        }

        /// <summary>
        /// Builds a multi-line diagnostic listing of the host fragments and current Uri values, one
        /// name: value pair per line, reflecting any configuration applied so far.
        /// </summary>
        public static string GetInfo()
        {
            var x = new StringBuilder();
            x.AppendLine("Hosts");
            x.AppendLine($"{nameof(HostLanralin)}: {HostLanralin}");
            x.AppendLine($"{nameof(HostMobilePhotoKiosk)}: {HostMobilePhotoKiosk}");
            x.AppendLine($"{nameof(HostTalrenia)}: {HostTalrenia}");
            x.AppendLine($"{nameof(HostAzure)}: {HostAzure}");
            x.AppendLine($"{nameof(HostLocalhost)}: {HostLocalhost}");
            x.AppendLine($"{nameof(HostMobile)}: {HostMobile}");

            x.AppendLine("Url's");
            // Interpolated Uri values print through ToString, so they include the path and
            // trailing slash, not the LeftPart form.
            x.AppendLine($"{nameof(UrlAdminMpk)}: {UrlAdminMpk}");
            x.AppendLine($"{nameof(UrlAdminMpkAzure)}: {UrlAdminMpkAzure}");
            x.AppendLine($"{nameof(UrlAdminMpk2)}: {UrlAdminMpk2}");
            x.AppendLine($"{nameof(UrlAdminMpkBeta)}: {UrlAdminMpkBeta}");
            x.AppendLine($"{nameof(UrlAdminLanralin)}: {UrlAdminLanralin}");
            x.AppendLine($"{nameof(UrlAdminTalrenia)}: {UrlAdminTalrenia}");
            x.AppendLine($"{nameof(UrlPayMpk)}: {UrlPayMpk}");
            x.AppendLine($"{nameof(UrlPayMpk2)}: {UrlPayMpk2}");
            x.AppendLine($"{nameof(UrlPayMpk3)}: {UrlPayMpk3}");
            x.AppendLine($"{nameof(UrlPayMpkBeta)}: {UrlPayMpkBeta}");
            x.AppendLine($"{nameof(UrlPayLanralin)}: {UrlPayLanralin}");
            x.AppendLine($"{nameof(UrlPayTalrenia)}: {UrlPayTalrenia}");
            x.AppendLine($"{nameof(UrlAppMpk)}: {UrlAppMpk}");
            x.AppendLine($"{nameof(UrlAppMpk2)}: {UrlAppMpk2}");
            x.AppendLine($"{nameof(UrlAppMpk3)}: {UrlAppMpk3}");
            x.AppendLine($"{nameof(UrlAppMpkBeta)}: {UrlAppMpkBeta}");
            x.AppendLine($"{nameof(UrlAppMpkAzure)}: {UrlAppMpkAzure}");
            x.AppendLine($"{nameof(UrlAppLanralin)}: {UrlAppLanralin}");
            x.AppendLine($"{nameof(UrlAppTalrenia)}: {UrlAppTalrenia}");
            x.AppendLine($"{nameof(UrlLngService)}: {UrlLngService}");
            x.AppendLine($"{nameof(UrlMpkGateway)}: {UrlMpkGateway}");

            return x.ToString();
        }
    }
}

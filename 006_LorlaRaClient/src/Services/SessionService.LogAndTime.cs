/*
 * Gathers SessionService helpers for logging, date display, country lookup, consent checks and
 * editor cleanup. Each SendLog* method builds a base log from LogApiService, sets its title and
 * level, echoes it to the console, and prefixes its source with "(Beta)" when IsBeta reports true.
 * It then sends the log to the folder from GetCustomLogFolder and swallows any send failure. The
 * date methods turn a DateTimeOffset into user or shop clock time through an initialized time
 * zone, or fall back to UTC text marked "UTC: ", and format it with the user culture when one is
 * set. CheckMpkConsentsLastUpdate compares the user's acceptance dates with the server's latest
 * document dates and opens a re-acceptance modal when they are older.
 */
using System.Collections.Concurrent;
using System.Net.Mail;
using MelnoLia.CosmosDb.Model.MelnoLia;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Shared.Communication;
using Newtonsoft.Json;
using MelnoLia.BlazorComponents.Components;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using Microsoft.AspNetCore.WebUtilities;
using Radzen;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Services;

public partial class SessionService
{
    /// <summary>
    /// Main mpk brand
    /// </summary>
    public static MpkBrand BrandStatic { get; private set; }

    /// <summary>
    /// Provides access to methods for logging in the system.
    /// </summary>
    public static LogApiService? LogApiService { get; set; }

    //Cache for QR code picture
    public static ConcurrentDictionary<Guid, string> CacheOrderPhotoWithUrlBol { get; set; } = new();
    /// <summary>
    /// These caches are static, so every SessionService instance shares them, and
    /// ConcurrentDictionary lets callers on different threads add and read entries without extra
    /// locking.
    /// </summary>
    public static ConcurrentDictionary<string, string> CacheNativePhotoWithUrl { get; set; } = new();

    /// <summary>
    /// Static, so one counter is shared by all instances; it starts at zero.
    /// </summary>
    public static int LngSelectionCounter { get; set; } = 0;

    public async Task SendLogTrace(string message)
    {
        // LogApiService is static, so every instance logs through the same service. The console
        // echo happens before the try block, so the message reaches the console even when the
        // remote send fails later.
        var log = LogApiService.GetBaseLog(this);

        log.Title = message;
        log.Level = PtLogLevel.Trace;
        Logger.LogConsole(log.GetAsMessage());

        try
        {

            //Check that the source begins by (Beta) if we are in Beta
            try
            {
                // The prefix check has its own try block, so a failure in IsBeta only skips the
                // tagging and the log is still sent. A blank source becomes "(Beta) ", and a
                // source that already starts with "(Beta)" is left alone, so a log passed through
                // here twice is not tagged twice.
                if (IsBeta())
                {
                    if (string.IsNullOrWhiteSpace(log.Source) || !log.Source.StartsWith("(Beta)"))
                    {
                        log.Source = $"(Beta) {log.Source}";
                    }
                }
            }
            catch (Exception)
            { }

            // Any exception from sending is caught and dropped, so a caller awaiting this method
            // never sees a logging failure.
            await LogApiService.SendLog(log, GetCustomLogFolder());
        }
        catch (Exception)
        { }

    }

    public async Task SendLogError(string message, Exception? ex = null, [System.Runtime.CompilerServices.CallerMemberName] string? callerMemberName = null)
    {
        // Errors go out on two paths: first through PtMpkLogger at Error level with the caller
        // name, then through the LogApiService log built below.
        PtMpkLogger.Create(null, this).Send(message, ex, callerMemberName, PtLogLevel.Error);

        var log = LogApiService.GetBaseLog(this);

        log.Title = message;
        log.Level = PtLogLevel.Error;
        LogApiService.SetException(log, ex);
        // The compiler fills callerMemberName with the calling method's name when the caller omits
        // it. Storing it as a log parameter lets the remote log show where the error was raised.
        log.AddParam("CallerMemberName", callerMemberName);
        Logger.LogConsole(log.GetAsMessage());

        try
        {

            //Check that the source begins by (Beta) if we are in Beta
            try
            {
                if (IsBeta())
                {
                    if (string.IsNullOrWhiteSpace(log.Source) || !log.Source.StartsWith("(Beta)"))
                    {
                        log.Source = $"(Beta) {log.Source}";
                    }
                }
            }
            catch (Exception)
            { }

            // As in SendLogTrace, a failed send is swallowed and never reaches the caller.
            await LogApiService.SendLog(log, GetCustomLogFolder());
        }
        catch (Exception)
        { }
    }

    public async Task SendLogWarn(string message, Exception? ex = null, [System.Runtime.CompilerServices.CallerMemberName] string? callerMemberName = null)
    {
        // Follows the same steps as SendLogError without the PtMpkLogger call, at Warning level.
        var log = LogApiService.GetBaseLog(this);

        log.Title = message;
        log.Level = PtLogLevel.Warning;
        LogApiService.SetException(log, ex);
        log.AddParam("CallerMemberName", callerMemberName);
        Logger.LogConsole(log.GetAsMessage());

        try
        {

            //Check that the source begins by (Beta) if we are in Beta
            try
            {
                if (IsBeta())
                {
                    if (string.IsNullOrWhiteSpace(log.Source) || !log.Source.StartsWith("(Beta)"))
                    {
                        log.Source = $"(Beta) {log.Source}";
                    }
                }
            }
            catch (Exception)
            { }

            await LogApiService.SendLog(log, GetCustomLogFolder());
        }
        catch (Exception)
        { }

    }

    public async Task SendLogFatal(string message, Exception? ex = null)
    {
        // Fatal logs carry the exception but, unlike the error and warning variants, record no
        // CallerMemberName parameter.
        var log = LogApiService.GetBaseLog(this);

        log.Title = message;
        log.Level = PtLogLevel.Fatal;
        LogApiService.SetException(log, ex);
        Logger.LogConsole(log.GetAsMessage());

        try
        {

            //Check that the source begins by (Beta) if we are in Beta
            try
            {
                if (IsBeta())
                {
                    if (string.IsNullOrWhiteSpace(log.Source) || !log.Source.StartsWith("(Beta)"))
                    {
                        log.Source = $"(Beta) {log.Source}";
                    }
                }
            }
            catch (Exception)
            { }

            await LogApiService.SendLog(log, GetCustomLogFolder());
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Utiliser les fonctions suivantes!
    ///
    /// GetUserLocalDateText
    /// GetUserLocalDateTimeText
    /// GetUserLocalDateTime
    ///
    /// GetShopLocalDateTimeText
    /// GetShopLocalDateTime
    /// </summary>
    public string GetLocalDateTimeText(DateTimeOffset? dateTimeOffset)
    {
        // A null input yields the placeholder "-" instead of throwing.
        if (dateTimeOffset == null)
        {
            return "-";
        }

        // An initialized user time zone wins, then an initialized shop zone. The value is shown as
        // UTC only when neither is ready.
        if (UserTimeZone?.IsInitialized == true)
        {
            return GetUserLocalDateTimeText(dateTimeOffset!);
        }
        else if (ShopTimeZone?.IsInitialized == true)
        {
            return GetShopLocalDateTimeText(dateTimeOffset!);
        }
        else
        {
            //Convert the date in local date
            var dateLocal = dateTimeOffset!.Value.DateTime.Add(-dateTimeOffset!.Value.Offset);

            // dateLocal holds UTC clock time, since the offset is subtracted from the local clock:
            // 14:30 at +02:00 becomes 12:30. The culture used is UserCulture first, then the
            // selected language's culture.
            if (UserCulture != null)
            {
                return $"UTC: {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortTimePattern)}";
            }
            else if (Lng?.SelectedCulture != null)
            {
                return $"UTC: {dateLocal.ToString(Lng.SelectedCulture.DateTimeFormat.ShortDatePattern)} {dateLocal.ToString(Lng.SelectedCulture.DateTimeFormat.ShortTimePattern)}";
            }
            else
            {
                // The last fallback formats with ToShortDateString and ToShortTimeString, which
                // use the current thread culture.
                return $"UTC: {dateLocal.ToShortDateString()} {dateLocal.ToShortTimeString()}";
            }
        }
    }

    public DateTime GetUserLocalDateTime(DateTimeOffset? dateTimeOffset)
    {
        if (dateTimeOffset == null)
        {
            // DateTime.MinValue stands for "no date", so callers must test for it before
            // displaying or comparing the result.
            return DateTime.MinValue;
        }


        if (UserTimeZone == null || !UserTimeZone.IsInitialized)
        {
            // Without an initialized user zone the result is UTC clock time, e.g. 09:00 at -05:00
            // gives 14:00, with the Unspecified kind that DateTimeOffset.DateTime returns.
            return dateTimeOffset.Value.DateTime.Add(-dateTimeOffset!.Value.Offset);
        }

        return UserTimeZone.ConvertDate(dateTimeOffset.Value);
    }

    public string GetUserLocalDateText(DateTimeOffset? dateTimeOffset)
    {
        if (dateTimeOffset == null)
        {
            return "-";
        }


        // The UTC fallback still marks the text with "UTC: ", so a reader can tell that no user
        // zone was applied.
        if (UserTimeZone == null || !UserTimeZone.IsInitialized)
        {
            //Convert the date in local date
            var dateLocal = dateTimeOffset.Value.DateTime.Add(-dateTimeOffset!.Value.Offset);

            if (UserCulture != null)
            {
                return $"UTC: {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} ";
            }
            else
            {
                return $"UTC: {dateLocal.ToShortDateString()}";
            }
        }
        else
        {
            // The converted date can fall on a different day than the UTC date near midnight:
            // 23:30 UTC shown in a +02:00 zone is the next day.
            var date = UserTimeZone.ConvertDate(dateTimeOffset.Value);

            if (UserCulture != null)
            {
                return $"{date.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} ";
            }
            else
            {
                return $"{date.ToShortDateString()} ";
            }
        }
    }

    public string GetUserLocalDateTimeText(DateTimeOffset? dateTimeOffset)
    {
        if (dateTimeOffset == null)
        {
            return "-";
        }

        if (UserTimeZone == null || !UserTimeZone.IsInitialized)
        {
            //Convert the date in local date
            var dateLocal = dateTimeOffset.Value.DateTime.Add(-dateTimeOffset!.Value.Offset);

            if (UserCulture != null)
            {
                return $"UTC: {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortTimePattern)}";
            }
            else
            {
                return $"UTC: {dateLocal.ToShortDateString()} {dateLocal.ToShortTimeString()}";
            }
        }
        else
        {
            // ConvertDate decides the clock time, while the culture decides only the date and time
            // patterns.
            var date = UserTimeZone.ConvertDate(dateTimeOffset.Value);

            if (UserCulture != null)
            {
                return $"{date.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} {date.ToString(UserCulture?.DateTimeFormat.ShortTimePattern)}";
            }
            else
            {
                return $"{date.ToShortDateString()} {date.ToShortTimeString()}";
            }
        }
    }

    public DateTime GetShopLocalDateTime(DateTimeOffset? dateTimeOffset)
    {
        if (dateTimeOffset == null)
        {
            return DateTime.MinValue;
        }


        // Mirrors GetUserLocalDateTime but uses ShopTimeZone; with no initialized shop zone it
        // falls back to UTC clock time the same way.
        if (ShopTimeZone == null || !ShopTimeZone.IsInitialized)
        {
            return dateTimeOffset.Value.DateTime.Add(-dateTimeOffset!.Value.Offset);
        }

        return ShopTimeZone.ConvertDate(dateTimeOffset.Value);
    }

    public string GetShopLocalDateTimeText(DateTimeOffset? dateTimeOffset)
    {
        if (dateTimeOffset == null)
        {
            return "-";
        }

        if (ShopTimeZone == null || !ShopTimeZone.IsInitialized)
        {
            //Convert the date in local date
            var dateLocal = dateTimeOffset.Value.DateTime.Add(-dateTimeOffset!.Value.Offset);

            if (UserCulture != null)
            {
                return $"UTC: {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} {dateLocal.ToString(UserCulture?.DateTimeFormat.ShortTimePattern)}";
            }
            else
            {
                return $"UTC: {dateLocal.ToShortDateString()} {dateLocal.ToShortTimeString()}";
            }
        }
        else
        {
            // The conversion uses the shop's zone, but the formatting below still uses
            // UserCulture, so a shop time is written in the viewer's patterns.
            var date = ShopTimeZone.ConvertDate(dateTimeOffset.Value);

            if (UserCulture != null)
            {
                return $"{date.ToString(UserCulture?.DateTimeFormat.ShortDatePattern)} {date.ToString(UserCulture?.DateTimeFormat.ShortTimePattern)}";
            }
            else
            {
                return $"{date.ToShortDateString()} {date.ToShortTimeString()}";
            }
        }
    }

    public bool TryGetCountryByIsoCode(out KeyValuePair<string, string>? country, string countryTwoLetterIsoCode)
    {
        // country is reset first, so every false return leaves it null.
        country = null;

        //Country is mandatory
        if (string.IsNullOrWhiteSpace(countryTwoLetterIsoCode))
        {
            return false;
        }

        //Search country by iso
        if (!string.IsNullOrWhiteSpace(countryTwoLetterIsoCode) && country == null)
        {
            // Both sides are lowercased, so "fr" finds a key stored as "FR". When nothing matches,
            // FirstOrDefault yields a default pair with null Key and Value rather than null;
            // foundCountry is null only when the dictionary itself is null.
            var foundCountry = LngCountries.CountriesAsDictionary?.FirstOrDefault(x => x.Key.ToLower() == countryTwoLetterIsoCode.ToLower());

            if (foundCountry != null)
            {
                // These checks reject that default pair and any entry with an empty name, so a
                // true result always carries a non-empty key and value.
                if (!String.IsNullOrEmpty(foundCountry.Value.Key))
                {
                    if (!String.IsNullOrEmpty(foundCountry.Value.Value))
                    {
                        country = foundCountry;
                    }
                }
            }
        }


        return country != null;
    }

    public bool TryGetCountryByEnglishName(out KeyValuePair<string, string>? country, string countryEnglishName, string countryTwoLetterIsoCode)
    {
        country = null;

        //Country is mandatory
        if (string.IsNullOrWhiteSpace(countryEnglishName) && string.IsNullOrWhiteSpace(countryTwoLetterIsoCode))
        {
            // Returns false here only when both the name and the code are blank.
            return false;
        }

        //Search country by iso
        if (!string.IsNullOrWhiteSpace(countryTwoLetterIsoCode) && country == null)
        {
            // This lookup compares the two-letter code exactly and is case-sensitive, so "fr" does
            // not match "FR" as it would in TryGetCountryByIsoCode.
            var foundCountry = LngCountries.CountriesAsDictionary?.FirstOrDefault(x => x.Key == countryTwoLetterIsoCode);

            if (foundCountry != null)
            {
                // As in TryGetCountryByIsoCode, these checks reject the default pair produced when
                // no key matches.
                if (!String.IsNullOrEmpty(foundCountry.Value.Key))
                {
                    if (!String.IsNullOrEmpty(foundCountry.Value.Value))
                    {
                        country = foundCountry;
                    }
                }
            }
        }

        return country != null;
    }

    public async Task CheckMpkConsentsLastUpdate()
    {
        try
        {
            // Unregistered users skip the server call entirely. Temporary users still fetch the
            // dates, but the check below filters them out before any comparison.
            if (User != null && !User.IsNotRegisteredUser)
            {
                var mpkBrand = Shop.Brand;

                // The dates are fetched for the shop's brand and the selected language, so a
                // change in either can return different document dates.
                var serverResponse = await systemApiService.GetDocumentLastDate(mpkBrand, Lng.SelectedLng);

                if (serverResponse.PrivacyPolicyDate != null || serverResponse.TermsAndConditionsDate != null)
                {
                    if (User != null && !User.IsTempUser)
                    {
                        var forceConsentsReacceptation = false;

                        // forceConsentsReacceptation = CGU
                        if (!forceConsentsReacceptation)
                        {
                            // Terms are checked before privacy. Once the terms force
                            // re-acceptance, the privacy check is skipped, since the same modal is
                            // shown either way.
                            if (serverResponse.TermsAndConditionsDate != null)
                            {
                                // A missing or DateTimeOffset.MinValue acceptance date counts as
                                // never accepted and forces re-acceptance.
                                if (User.ConsentSystem.TermsAndConditionsAcceptationDate != null && User.ConsentSystem.TermsAndConditionsAcceptationDate != DateTimeOffset.MinValue)
                                {
                                    // Only calendar dates are compared. Accepting on the same day
                                    // the document is dated does not trigger re-acceptance, while
                                    // accepting the day before does.
                                    if (User.ConsentSystem.TermsAndConditionsAcceptationDate != null && User.ConsentSystem.TermsAndConditionsAcceptationDate.Value.Date < serverResponse.TermsAndConditionsDate.Value.Date)
                                    {
                                        forceConsentsReacceptation = true;
                                    }
                                }
                                else
                                {
                                    forceConsentsReacceptation = true;
                                }
                            }
                        }

                        // forceConsentsReacceptation = MOPD
                        if (!forceConsentsReacceptation)
                        {
                            if (serverResponse != null && serverResponse.PrivacyPolicyDate != null)
                            {
                                // Uses the same rules as the terms check: no acceptance date, or
                                // one dated before the privacy policy date, forces the modal.
                                if (User.ConsentSystem.PrivacyPolicyAcceptationDate != null && User.ConsentSystem.PrivacyPolicyAcceptationDate != DateTimeOffset.MinValue)
                                {
                                    if (User.ConsentSystem.PrivacyPolicyAcceptationDate != null && User.ConsentSystem.PrivacyPolicyAcceptationDate.Value.Date < serverResponse.PrivacyPolicyDate.Value.Date)
                                    {
                                        forceConsentsReacceptation = true;
                                    }
                                }
                                else
                                {
                                    forceConsentsReacceptation = true;
                                }
                            }
                        }

                        if (forceConsentsReacceptation)
                        {
                            // The modal opens through ReferenceMainLayout. If it is not set when
                            // this runs, the resulting exception goes to the catch below.
                            await ReferenceMainLayout.OnModalMpkConsentReAcceptingShow();
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a server error, is logged at Error level and swallowed, so
            // the user is simply not prompted.
            PtMpkLogger.Create("Unexpected exception - check mpk consents last update", this)
                .Send(null, ex, $"{nameof(SessionService)}.{nameof(CheckMpkConsentsLastUpdate)}", PtLogLevel.Error);
        }
    }

    public static PtMaterialIcons GetParcelSizeIcon(ParcelSizeCodes code)
    {
        // Maps each of the seven parcel size codes to a fixed icon. Any other value throws
        // ArgumentOutOfRangeException, so a new code needs its own case here.
        switch (code)
        {
            case ParcelSizeCodes.A:
                return PtMaterialIcons.NordicWalking;
            case ParcelSizeCodes.B:
                return PtMaterialIcons.Hiking;
            case ParcelSizeCodes.C:
                return PtMaterialIcons.MotionPhotosOff;
            case ParcelSizeCodes.D:
                return PtMaterialIcons.Scale;
            case ParcelSizeCodes.E:
                return PtMaterialIcons.LocalShipping;
            case ParcelSizeCodes.F:
                return PtMaterialIcons.DirectionsWalk;
            case ParcelSizeCodes.X:
                return PtMaterialIcons.Motorcycle;
            default:
                throw new ArgumentOutOfRangeException(nameof(code), code, null);
        }
    }


    public async Task ClearEditorData()
    {
        try
        {
            EditorStandard? editorStandardObj = null;

            // The index file editorData.json lists the cache uids of items and used resources. It
            // is read first because each per-item file name is built from one of those uids.
            var textEditorData = Storage.RestoreText("Editor", "editorData.json");
            if (!string.IsNullOrEmpty(textEditorData))
            {
                // A malformed index throws here and goes to the outer catch, which leaves the
                // index and all item files in place.
                editorStandardObj = JsonConvert.DeserializeObject<EditorStandard>(textEditorData)!;
            }


            //Remove items data
            if (editorStandardObj != null)
            {
                foreach (var itemUid in editorStandardObj.ItemsCacheUid)
                {
                    // Each removal has its own try block, so one failing file does not stop the
                    // others from being removed.
                    try
                    {
                        // Item files are named from PATH_EDITORITEM, an underscore, the uid and
                        // ".json"; resource files below follow the same pattern with
                        // PATH_EDITORUSEDRESOURCES.
                        Storage.RemoveText("Editor", $"{PATH_EDITORITEM}_{itemUid}.json");
                    }
                    catch (Exception)
                    {

                    }
                }

                //Remove files uploaded data
                foreach (var itemUid in editorStandardObj.UsedResourcesCacheUid)
                {
                    try
                    {
                        Storage.RemoveText("Editor", $"{PATH_EDITORUSEDRESOURCES}_{itemUid}.json");
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // The index is deleted only after the files it lists. It is also deleted when it was
            // empty or absent, because the loops are then simply skipped.
            Storage.RemoveText("Editor", "editorData.json");
        }
        catch (Exception errorEx)
        {
            // Failures here go only to the console, not through LogApiService.
            Logger.ErrorConsole(errorEx, "ClearEditorData -> throw an unexpected exception.");
        }
    }
}

/*
 * Resolves a time zone from a country code, a tzdb id or a Windows id, and stores its UTC offset
 * as computed at the moment Refresh runs. CurrentTime and ConvertDate apply that stored offset.
 * The constructors set IsInitialized only when a country code is given. Without it, both fall back
 * to local time or the unchanged wall-clock value. GetTimeZones builds one instance per
 * Windows-mapped zone of a country.
 */
using NodaTime;
using NodaTime.TimeZones;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Helpers
{
    public class PtTimeZone
    {
        public bool IsInitialized { get; set; } = false;

        public string Display { get; private set; }
        public string CountryIsoCode { get; set; }

        /// <summary>
        /// Ex.: "Europe/Madrid"
        /// </summary>
        public string TimeZoneDbId { get; set; }

        /// <summary>
        /// Windows time zone id
        /// </summary>
        public string TimeZoneWindowsId { get; set; }

        /// <summary>
        /// Current UTC offset of the time zone
        /// </summary>
        public TimeSpan OffsetCurrent { get; private set; }

        /// <summary>
        /// Get current date and time from time zone UTC time
        /// </summary>
        public DateTime CurrentTime
        {
            get
            {
                // An uninitialized instance reports the machine's local time.
                if (!IsInitialized)
                {
                    return DateTime.Now;
                }
                // The offset is fixed at Refresh, so a DST change afterwards is not reflected
                // until Refresh runs again. For example, UtcNow 10:00 with +01:00 gives 11:00.
                return DateTime.UtcNow.Add(OffsetCurrent);
            }
        }

        public DateTime ConvertDate(DateTimeOffset dateTimeOffset)
        {
            if (!IsInitialized)
            {
                // Returns the wall-clock part unchanged and ignores its offset.
                return dateTimeOffset.DateTime;
            }
            // For example, 12:00+02:00 becomes 10:00 GMT, and with OffsetCurrent +01:00 the result
            // is 11:00.
            DateTime dateTimeGMT = dateTimeOffset.DateTime.Add(-dateTimeOffset.Offset);

            return dateTimeGMT.Add(this.OffsetCurrent);
        }

        public PtTimeZone() { }

        /// <summary>
        /// IsInitialized is set only when the country code is not blank.
        /// </summary>
        public PtTimeZone(string countryIcoCode, string tzDbId, string tzWindowsId)
        {
            if (!string.IsNullOrWhiteSpace(countryIcoCode))
            {
                Refresh(countryIcoCode, tzDbId, tzWindowsId);
                IsInitialized = true;
            }
        }

        public PtTimeZone(CompanyData companyData)
        {
            if (!string.IsNullOrWhiteSpace(companyData.CountryIsoCode))
            {
                Refresh(companyData.CountryIsoCode, companyData.TimeZoneDbId, companyData.TimeZoneWindowsId);
                IsInitialized = true;
            }
        }
        public PtTimeZone(Seller seller)
        {
            if (!string.IsNullOrWhiteSpace(seller.CountryIsoCode))
            {
                Refresh(seller.CountryIsoCode, seller.TimeZoneDbId, seller.TimeZoneWindowsId);
                IsInitialized = true;
            }
        }

        /// <summary>
        /// Resets the offset and stores the given ids but never changes IsInitialized. Calling it
        /// on a default-constructed instance leaves CurrentTime on local time.
        /// </summary>
        public void Refresh(string countryIcoCode, string tzDbId, string tzWindowsId)
        {
            OffsetCurrent = new TimeSpan();

            TimeZoneInfo tzInfo = null;
            DateTimeZone dateTimeZone = null;
            CountryIsoCode = countryIcoCode;
            TimeZoneDbId = tzDbId;
            TimeZoneWindowsId = tzWindowsId;

            try
            {
                #region Get value from CountryIsoCode

                // The country lookup runs only when neither id was supplied.
                if (string.IsNullOrEmpty(tzDbId) && string.IsNullOrEmpty(tzWindowsId))
                {
                    try
                    {
                        #region https://nodatime.org/TimeZones

                        TzdbDateTimeZoneSource tzdb = TzdbDateTimeZoneSource.Default;
                        List<TzdbZoneLocation> zones = tzdb.ZoneLocations.Where(x => x.CountryCode == countryIcoCode).ToList();
                        zones = zones.DistinctBy(zone => zone.ZoneId).ToList();
                        // Only a country with exactly one distinct tzdb zone is resolved. Unknown
                        // or multi-zone countries return early with a zero offset and skip the
                        // Display update below.
                        if (zones.Count == 1)
                        {
                            TzdbZoneLocation tzz = zones.First();
                            TimeZoneDbId = tzz.ZoneId;
                            // A zone without a Windows mapping makes this indexer throw. The inner
                            // catch swallows it, and the already assigned TimeZoneDbId is still
                            // used below.
                            TimeZoneWindowsId = tzdb.TzdbToWindowsIds[tzz.ZoneId];
                        }
                        else
                        {
                            // no TZID for this countryIsoCode
                            OffsetCurrent = new TimeSpan();
                            return;
                        }

                        #endregion
                    }
                    catch (Exception) { }
                }
                #endregion

                #region Get tzInfo from TimeZoneDbId (NodaTime.ZoneLocations.CountryCode -> TzDbId)
                // The tzdb id takes precedence over the Windows id when both are present.
                if (!string.IsNullOrEmpty(TimeZoneDbId))
                {
                    #region Get tzInfo from TimeZoneDbId

                    try
                    {
                        dateTimeZone = TzdbDateTimeZoneSource.Default.ForId(TimeZoneDbId);
                        // The offset is taken at the current instant, so it includes any DST in
                        // effect now.
                        Offset offset = dateTimeZone.GetUtcOffset(Instant.FromDateTimeUtc(DateTime.UtcNow));
                        OffsetCurrent = offset.ToTimeSpan();
                    }
                    catch (Exception) { }
                    #endregion
                }
                else if (!string.IsNullOrEmpty(TimeZoneWindowsId))
                {
                    try
                    {
                        // A failed lookup leaves the offset at zero and Display empty.
                        tzInfo = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneWindowsId);
                        OffsetCurrent = tzInfo.GetUtcOffset(DateTime.UtcNow);
                    }
                    catch (Exception) { }
                }
                #endregion

            }
            catch (Exception) { }

            // Refresh display value
            if (tzInfo is not null)
            {
                Display = tzInfo.DisplayName;
            }
            else if (dateTimeZone is not null)
            {
                // Uses the DateTimeZone's string form, which is its zone id.
                Display = $"{dateTimeZone}";
            }
            else
            {
                Display = string.Empty;
            }
        }

        public static List<PtTimeZone> GetTimeZones(string countryIsoCode)
        {
            TzdbDateTimeZoneSource tzdb = TzdbDateTimeZoneSource.Default;
            // The country match here ignores case, while the lookup in Refresh compares exactly.
            return tzdb.ZoneLocations
                .Where(x => x.CountryCode.Equals(countryIsoCode, StringComparison.InvariantCultureIgnoreCase))
                .ToList()
                .Select(x => 
                {
                    // Zones without a Windows mapping are dropped. DistinctBy keeps the first zone
                    // for each Windows id, and each kept zone has its offset computed by the
                    // constructor's Refresh.
                    return
                    tzdb.TzdbToWindowsIds.ContainsKey(x.ZoneId)
                    ?
                    new PtTimeZone(
                        countryIsoCode,
                        x.ZoneId,
                        tzdb.TzdbToWindowsIds[x.ZoneId]
                    )
                    :
                    null;
                })
                .Where(x => x is not null)
                .ToList()
                .DistinctBy(zone => zone.TimeZoneWindowsId).ToList();
        }
    }
}

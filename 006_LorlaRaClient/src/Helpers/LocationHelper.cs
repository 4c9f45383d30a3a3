/*
 * Keeps one device location in static state and hands it out with a six-hour reuse window.
 * GetLocation is the entry point: when the cache is empty or stale it tries the platform's last
 * known fix, then a fresh reading, and stores whatever it gets. GetGpsLocation converts that
 * result to a GpsLocation. The GetDistance overloads measure kilometres from the stored Location
 * to a target, so they return null until GetLocation or SetLocation has filled it.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Threading.Tasks;

namespace LorlaRa.Client.Helpers
{
    class LocationHelper
    {
        public static Location? Location { get; set; }
        /// <summary>
        /// MinValue makes the first GetLocation call always count as stale.
        /// </summary>
        static DateTime LastCheckTime { get; set; } = DateTime.MinValue;
        static TimeSpan CheckingLimit { get; set; } = TimeSpan.FromHours(6);

        public async static Task<Location?> GetCachedLocation()
        {
            try
            {
                // Any exception here, including missing support, disabled location services or
                // denied permission, ends in the null return below.
                return await Geolocation.Default.GetLastKnownLocationAsync();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (FeatureNotEnabledException fneEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        public async static Task<Location?> GetCurrentLocation()
        {
            try
            {
                // Asks for medium accuracy and gives the platform at most ten seconds to deliver a
                // fix.
                GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));

                return await Geolocation.Default.GetLocationAsync(request);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (FeatureNotEnabledException fneEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
            }

            return null;
        }
        public async static Task<GpsLocation?> GetGpsLocation()
        {
            var location = await GetLocation();
            if(location != null)
            {
                // Latitude and longitude are cast from double to decimal because GpsLocation takes
                // decimals.
                return new GpsLocation((decimal)location.Latitude, (decimal)location.Longitude);
            }

            return null;
        }

        public async static Task<Location?> GetLocation()
        {
            // Example: a fix stored at 08:00 is reused by calls up to 14:00, and a call at 14:01
            // refreshes it.
            if(DateTime.Now - LastCheckTime > CheckingLimit || Location == null)
            {
                var location = await GetCachedLocation();
                if (location == null)
                {
                    location = await GetCurrentLocation();
                }

                // A failed refresh overwrites the cache with null and leaves LastCheckTime
                // unchanged, so the next call tries again.
                Location = location;

                if (Location != null)
                {
                    LastCheckTime = DateTime.Now;
                }
            }                        

            return Location;
        }
        public async static Task SetLocation()
        {
            Location = await GetLocation();
        }
        public static double? GetDistance(GpsLocation? locationEnd)
        {
            if (locationEnd == null)
                return null;

            return GetDistance((double)locationEnd.Latitude, (double)locationEnd.Longitude);
        }

        public static double? GetDistance(Location? locationEnd)
        {
            if (locationEnd == null)
                return null;

            return GetDistance(locationEnd.Latitude, locationEnd.Longitude);
        }
        public static double? GetDistance(double latitude, double longitude)
        {
            // A zero latitude or longitude, on either the target or the stored Location, is
            // treated as missing and yields null.
            if(latitude == 0D || longitude == 0D)
                return null;

            if(Location == null || Location.Latitude == 0D || Location.Longitude == 0D)
                return null;

            return Location.CalculateDistance(Location, latitude, longitude, DistanceUnits.Kilometers);
        }
    }
}

/*
 * Holds a latitude/longitude pair in decimal degrees with value equality, and measures the
 * great-circle distance between two points using the haversine formula.
 */
using System;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class GpsLocation
    {
        public GpsLocation() { }
        public GpsLocation(decimal latitude, decimal longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }

        public override string ToString()
        {
            // Formats five decimal places, latitude first, separated by a comma.
            return $"{this.Latitude:F05},{this.Longitude:F05}";
        }

        protected bool Equals(GpsLocation other)
        {
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived class never equals a
            // base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((GpsLocation)obj);
        }

        public override int GetHashCode()
        {
            // Overflow in the multiplication wraps instead of throwing.
            unchecked
            {
                return (Latitude.GetHashCode() * 397) ^ Longitude.GetHashCode();
            }
        }
    }
}

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public static class GpsLocationExtension
    {
        /// <summary>
        /// Radians per degree, that is π/180.
        /// </summary>
        private static double OneDegree = 0.017453292519943295;

        public static double DistanceInMeters(this GpsLocation point1, GpsLocation point2)
        {
            var lat1Rad = (double)point1.Latitude * OneDegree;
            var lon1Rad = (double)point1.Longitude * OneDegree;
            var lat2Rad = (double)point2.Latitude * OneDegree;
            var deltaLonRad = (double)point2.Longitude * OneDegree - lon1Rad;
            var c1 = Math.Pow(Math.Sin((lat2Rad - lat1Rad) / 2), 2);
            var c2 = Math.Cos(lat1Rad) * Math.Cos(lat2Rad) * Math.Pow(Math.Sin(deltaLonRad / 2), 2);

            // 6376500 is the Earth radius in metres used here. Two points one degree of latitude
            // apart give about 111,291 m.
            return 6376500 * (2 * Math.Atan2(Math.Sqrt(c1 + c2), Math.Sqrt(1 - c1 - c2)));
        }
    }
}

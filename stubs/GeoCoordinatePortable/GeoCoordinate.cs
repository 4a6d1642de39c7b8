// Stand-in for GeoCoordinatePortable (not served by any registry here): only the members the app calls.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        private const double EARTH_RADIUS_METRES = 6376500.0;

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Great-circle distance in metres (haversine).
        /// </summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            double dLat1 = Latitude * (Math.PI / 180.0);
            double dLat2 = other.Latitude * (Math.PI / 180.0);
            double dDeltaLat = dLat2 - dLat1;
            double dDeltaLon = (other.Longitude - Longitude) * (Math.PI / 180.0);
            double dA = Math.Pow(Math.Sin(dDeltaLat / 2.0), 2.0) + Math.Cos(dLat1) * Math.Cos(dLat2) * Math.Pow(Math.Sin(dDeltaLon / 2.0), 2.0);
            return EARTH_RADIUS_METRES * 2.0 * Math.Atan2(Math.Sqrt(dA), Math.Sqrt(1.0 - dA));
        }
    }
}

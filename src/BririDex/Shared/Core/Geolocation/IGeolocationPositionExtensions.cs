/*
 * Computes the great-circle distance between two positions with the spherical law of cosines,
 * first in statute miles and then scaled by a UnitOfLength; any exception is logged and the method
 * returns 0.0.
 */
using System;
using System.Linq;
using System.Diagnostics;

using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.Geolocation
{
    public static class IGeolocationPositionExtensions
    {
        // Imperial distance
        // Based on https://www.geodatasource.com/developers/javascript
        public static double DistanceTo(this IGeolocationPosition baseCoordinates, IGeolocationPosition targetCoordinates, UnitOfLength unitOfLength)
        {
            double dist = 0.0d;

            try
            {
                double lat1 = Math.PI * baseCoordinates.Latitude / 180.0;
                double lat2 = Math.PI * targetCoordinates.Latitude / 180.0;
                double theta = baseCoordinates.Longitude - targetCoordinates.Longitude;
                double rad_theta = Math.PI * theta / 180.0;

                dist = Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(rad_theta);
                // For identical points rounding can push the cosine just past 1, and Acos would
                // then return NaN; clamping gives a distance of 0.
                dist = Math.Acos(Math.Max(-1.0, Math.Min(1.0, dist)));

                dist = (dist * 180.0) / Math.PI;        // Degrees
                // One degree of arc is sixty nautical miles, and 1.1515 converts nautical to
                // statute miles.
                dist = dist * 60 * 1.1515;              // Miles

                // Because dist already holds miles here, an exception in the conversion leaves the
                // miles value as the result.
                dist = unitOfLength.ConvertFromMiles(dist);
            }
            catch (Exception ex)
            {
                Logger.Trace("[IGeolocationPositionExtensions:DistanceTo] EXCEPTION E=" + ex.ToString());
            }

            return dist;
        }
    }
}

/*
 * Extension methods that format a position's latitude or longitude through DegreesConverter,
 * returning an empty string for a null position.
 */
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Extensions
{
    public static class IGeolocationPositionExtensions
    {
        public static string ToOTALatitude(this IGeolocationPosition oPosition)
        {
            // As an extension method it can be called on a null reference, which this check
            // handles.
            return oPosition != null ? QuameFen.Shared.Core.Geolocation.DegreesConverter.ToOTALatitude(oPosition.Latitude) : string.Empty;
        }
        public static string ToOTALongitude(this IGeolocationPosition oPosition)
        {
            return oPosition != null ? QuameFen.Shared.Core.Geolocation.DegreesConverter.ToOTALongitude(oPosition.Longitude) : string.Empty;
        }
    }
}

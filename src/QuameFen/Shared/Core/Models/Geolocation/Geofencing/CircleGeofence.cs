/*
 * Decides whether a position lies inside a circle given by Center and Radius, using the
 * great-circle distance from GeoCoordinatePortable. Each successful check stores the position, its
 * distance and the resulting status, so later readers see the latest outcome. A failed check
 * leaves those stored values unchanged and reports Error.
 */
namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
    #region Using Directives

    using System;
    using System.Threading.Tasks;
    using BririDex.Shared.Core.Geolocation;
    using BririDex.Shared.Core.Diagnostics;
    using GeoCoordinatePortable;

    #endregion

    public class CircleGeofence : BaseGeofence
    {
        #region Properties

        public IGeolocationPosition     Center                          { get; protected set; }
        public Double                   Radius                          { get; protected set; }

        public IGeolocationPosition     LastPosition                    { get; protected set; }
        public Double                   LastPositionDistanceFromCenter  { get; protected set; }        

        #endregion

        #region Construction

        public CircleGeofence() : base()
        {
            Logger.Trace("[CircleGeofence:CircleGeofence:1]");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Distance comes from GeoCoordinate.GetDistanceTo in metres, so Radius must be in metres
        /// too.
        /// </summary>
        protected override async Task<GeofenceBoundaryStatusType> CheckBoundary(IGeolocationPosition oPosition)
        {
            // Stays Error if anything below throws, such as a null position or Center, or a
            // latitude outside -90 to 90.
            GeofenceBoundaryStatusType        eResult                 = GeofenceBoundaryStatusType.Error;

            try
            {
                var coord1 = new GeoCoordinate(oPosition.Latitude, oPosition.Longitude);
                var coord2 = new GeoCoordinate(Center.Latitude, Center.Longitude);

                Double dDistance = coord2.GetDistanceTo(coord1);

                Logger.Trace("[CircleGeofence:CheckBoundary] dDistance=" + dDistance);

                // check if inside our outside
                if ( dDistance < Radius )
                {
                    eResult = GeofenceBoundaryStatusType.Inside;
                }
                else
                {
                    eResult = GeofenceBoundaryStatusType.Outside;
                }

                // These three updates happen only after the distance succeeds, so the stored
                // position, distance and status always describe the same check.
                LastPosition = oPosition;
                LastPositionDistanceFromCenter = dDistance;
                LastPositionStatus = eResult;
            }
            catch (Exception e)
            {
                Logger.Trace("[CircleGeofence:CheckBoundary] EXCEPTION E=" + e);
            }

            Logger.Trace("[CircleGeofence:CheckBoundary] eResult=" + eResult);

            return eResult;
        }

        #endregion
    }
}

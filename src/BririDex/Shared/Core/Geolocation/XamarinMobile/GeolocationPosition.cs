/*
 * Adapts a Xamarin.Geolocation Position to IGeolocationPosition: the class derives from Position,
 * and each interface member is implemented explicitly and returns the matching base property
 * unchanged. GeolocationManager builds one from each position event through the constructor that
 * takes a Position, so callers read the platform values through the shared interface.
 */
using System;

using Xamarin.Geolocation;

using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Geolocation.XamarinMobile
{
    public class GeolocationPosition: Position, IGeolocationPosition
    {
        public GeolocationPosition()
            :base()
        {
        }

        public GeolocationPosition(Position oPosition)
            :base(oPosition)
        {
        }

        public override string ToString()
        {
            // The text is produced by StringUtilities.GetProperties for this instance.
            return StringUtilities.GetProperties(this);
        }

        /// <summary>
        /// Explicit implementation makes these getters reachable only through the interface;
        /// through a GeolocationPosition reference the inherited Position properties give the same
        /// values.
        /// </summary>
        double IGeolocationPosition.Accuracy
        {
            get
            {
                return base.Accuracy;
            }
        }

        double IGeolocationPosition.Altitude
        {
            get
            {
                return base.Altitude;
            }
        }

        double IGeolocationPosition.AltitudeAccuracy
        {
            get
            {
                return base.AltitudeAccuracy;
            }
        }

        double IGeolocationPosition.Heading
        {
            get
            {
                return base.Heading;
            }
        }

        double IGeolocationPosition.Latitude
        {
            get
            {
                return base.Latitude;
            }
        }

        double IGeolocationPosition.Longitude
        {
            get
            {
                return base.Longitude;
            }
        }

        double IGeolocationPosition.Speed
        {
            get
            {
                return base.Speed;
            }
        }

        DateTimeOffset IGeolocationPosition.Timestamp
        {
            get
            {
                return base.Timestamp;
            }
        }        
    }
}

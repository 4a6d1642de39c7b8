/*
 * Carries the new geolocation position to handlers of a position-changed event.
 */
using System;

namespace BririDex.Shared.Core.Geolocation
{
    public class GeolocationPositionChangedEventArgs : EventArgs
    {
        public GeolocationPositionChangedEventArgs()
        {
            // EMPTY
        }

        public IGeolocationPosition Position { get; set; }
    }
}

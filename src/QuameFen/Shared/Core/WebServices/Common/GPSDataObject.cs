/*
 * Turns a geolocation position into string fields for a JSON request body. The first constructor
 * either reads the geolocation manager's last position from the TinyIoC container or skips it when
 * asked to. The second constructor takes a position directly. Both hand off to Initialize.
 * Initialize fills every field from the position, or blanks them all when there is none, and sets
 * Source in either case.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Geolocation;

using TinyIoC;

using QuameFen.Shared.Core.Extensions;

namespace QuameFen.Shared.Core.WebServices.Common {
    public class GPSDataObject : BaseJsonObject {
        /// <summary>
        /// Fixed label written into Source for every instance, whether or not a position was found.
        /// </summary>
        protected const string GPS_SOURCE = "Internal;Integrated GPS";

        public GPSDataObject(bool bPopulateWithCurrentPosition = true) {
            Logger.Trace("[GPSDataObject:GPSDataObject]");

            IGeolocationPosition oPosition = null;

            // Passing false skips the lookup entirely, so Initialize gets null and every field but
            // Source is empty. If the manager has no LastPosition, the result is the same.
            if (bPopulateWithCurrentPosition) {
                IGeolocationManager oGeolocationService = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                if (oGeolocationService != null) {
                    oPosition = oGeolocationService.LastPosition;
                }
            }
            else {
            }

            Initialize(oPosition);
        }

        public GPSDataObject(IGeolocationPosition oPosition) {
            Logger.Trace("[GPSDataObject:GPSDataObject:2]");

            Initialize(oPosition);
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Speed { get; set; }
        public string Heading { get; set; }
        public string Accuracy { get; set; }
        public string GpsTime { get; set; }
        public string Source { get; set; }

        // --------------------------------------------------------------------
        // METHODS
        // --------------------------------------------------------------------
        protected void Initialize(IGeolocationPosition oPosition) {
            if (oPosition != null) {
                Logger.Trace("[GPSDataObject:Initialize] Position");

                // since we're talking about the current position, convert it to local time (not UTC)
                Latitude = oPosition.ToOTALatitude();
                Longitude = oPosition.ToOTALongitude();
                // Speed is scaled by 3.6, and the int cast then truncates toward zero. Example:
                // 2.9 becomes 10.44 and is sent as "10".
                Speed = ((int)(oPosition.Speed * 3.6)).ToString();
                // Heading and Accuracy are truncated the same way, so 359.9 is sent as "359".
                Heading = ((int)oPosition.Heading).ToString();
                Accuracy = ((int)oPosition.Accuracy).ToString();
                GpsTime = oPosition.Timestamp.LocalDateTime.ToOTADate();
            }
            else {
                Logger.Trace("[GPSDataObject:Initialize] NoPosition");

                // With no position, every field is set to an empty string rather than left null.
                Latitude = string.Empty;
                Longitude = string.Empty;
                Speed = string.Empty;
                Heading = string.Empty;
                Accuracy = string.Empty;
                GpsTime = string.Empty;
            }

            // Source is set after both branches, so even a blank fix names its source.
            Source = GPS_SOURCE;
        }
    }
}

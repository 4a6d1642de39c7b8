/*
 * Carries a session ID and a GPS reading for a GPS report. Both constructors set SessionID to
 * zero, and it stays zero until assigned. One builds the GPS object from a boolean flag; the other
 * builds it from a supplied geolocation position.
 */
using QuameFen.Shared.Core.WebServices.Common;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    public class HandleGPSRequestPayload : RangerRequestPayload
    {
        #region Constructors

        public HandleGPSRequestPayload() : base()
        {
            Logger.Trace("[HandleGPSRequestPayload:HandleGPSRequestPayload]");

            this.SessionID = 0;
            this.GPS = new GPSDataObject(true);
        }
        public HandleGPSRequestPayload(IGeolocationPosition oPosition) : base()
        {
            Logger.Trace("[HandleGPSRequestPayload:HandleGPSRequestPayload:2]");

            this.SessionID = 0;
            this.GPS = new GPSDataObject(oPosition);
        }

        #endregion Constructors

        #region Properties

        public long SessionID { get; set; }

        public GPSDataObject GPS { get; set; }

        #endregion Properties
    }
}

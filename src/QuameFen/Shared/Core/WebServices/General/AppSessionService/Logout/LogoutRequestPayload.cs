/*
 * Request body for logout. SessionID starts at 0 until the caller sets it. GPS reads the last
 * known position when the payload is constructed.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Logout {
    public class LogoutRequestPayload : RangerRequestPayload {
        public LogoutRequestPayload() {
            Logger.Trace("[LogoutRequestPayload:LogoutRequestPayload]");

            this.SessionID = 0;
            this.GPS = new GPSDataObject(true);
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public long SessionID { get; set; }
        public GPSDataObject GPS { get; set; }
    }
}

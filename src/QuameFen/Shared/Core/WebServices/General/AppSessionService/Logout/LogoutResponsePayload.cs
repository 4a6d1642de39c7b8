/*
 * Reply body for logout. It adds no fields beyond its base and only logs construction.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Logout {
    public class LogoutResponsePayload : RangerResponsePayload {
        public LogoutResponsePayload() {
            Logger.Trace("[LogoutResponsePayload:LogoutResponsePayload]");
        }
    }
}

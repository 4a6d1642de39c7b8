/*
 * Response wrapper typed to LogoutResponsePayload, so the logout reply body is read into that
 * payload.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Logout {
    public class LogoutResponse : RangerResponse<LogoutResponsePayload> {
        public LogoutResponse() {
            Logger.Trace("[LogoutResponse:LogoutResponse]");
        }
    }
}

/*
 * Wraps a logout payload in a Ranger request and exposes the same payload again through a
 * read-only req property.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Logout {
    public class LogoutRequest : RangerRequest<LogoutRequestPayload> {
        public LogoutRequest() {
            Logger.Trace("[LogoutRequest:LogoutRequest]");
        }

        public LogoutRequestPayload req { get { return this.Payload; } }
    }
}

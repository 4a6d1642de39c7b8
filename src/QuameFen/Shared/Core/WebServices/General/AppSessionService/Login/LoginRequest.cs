/*
 * Wraps a login payload in a Ranger request and exposes the same payload again through a read-only
 * req property.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Login {
    public class LoginRequest : RangerRequest<LoginRequestPayload> {
        public LoginRequest() {
            Logger.Trace("[LoginRequest:LoginRequest]");
        }

        public LoginRequestPayload req { get { return this.Payload; } }
    }
}

/*
 * Response wrapper typed to LoginResponsePayload, so the login reply body is read into that
 * payload's fields.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Login {
    public class LoginResponse : RangerResponse<LoginResponsePayload> {
        public LoginResponse() {
            Logger.Trace("[LoginResponse:LoginResponse]");
        }
    }
}

/*
 * Login reply fields filled from the response: Username, SessionID, UUID, TcID and TcName.
 * SessionID is a string here, while LogoutRequestPayload takes a long SessionID.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Login {
    public class LoginResponsePayload : RangerResponsePayload {
        public LoginResponsePayload() {
            Logger.Trace("[LoginResponsePayload:LoginResponsePayload]");
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public string Username { get; set; }
        public string SessionID { get; set; }   // must be a string and not a long because it could be huge!
        public string UUID { get; set; }
        public string TcID { get; set; }
        public string TcName { get; set; }
    }
}

/*
 * Login endpoint. It keeps the app session service segment from its base and sets the method
 * segment to login.
 */
using QuameFen.Shared.Core.WebServices.General.AppSessionService.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Login {
    public class LoginService : RangerAppSessionService {
        protected const string METHOD_URL_SEGMENT = "login";

        public LoginService()
            : base() {
            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}

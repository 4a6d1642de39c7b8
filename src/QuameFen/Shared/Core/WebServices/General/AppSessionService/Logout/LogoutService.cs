/*
 * Logout endpoint. It keeps the app session service segment from its base and sets the method
 * segment to logout.
 */
using QuameFen.Shared.Core.WebServices.General.AppSessionService.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Logout {
    public class LogoutService : RangerAppSessionService {
        protected const string METHOD_URL_SEGMENT = "logout";

        public LogoutService()
            : base() {
            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}

/*
 * Base for the app session service calls. It sets the service URL segment to the app session
 * endpoint, and each subclass sets its own method segment, such as login or logout.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Common {
    public class RangerAppSessionService : RangerService {
        protected const string SERVICE_URL_SEGMENT = "https://test.towing-portal.example/pp/appsessionservice.asmx/";

        public RangerAppSessionService() {
            Logger.Trace("[RangerAppSessionService:RangerAppSessionService]");

            this.ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}

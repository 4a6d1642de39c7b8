/*
 * Base for the violation service calls. It sets the service URL segment to the violation service
 * endpoint, and each subclass sets a method segment such as save or saveStatus.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common {
    public class RangerViolationService : RangerService {
        protected const string SERVICE_URL_SEGMENT = "https://test.towing-portal.example/pp/violationsService.asmx/";

        public RangerViolationService() {
            Logger.Trace("[RangerViolationService:RangerViolationService]");

            this.ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}

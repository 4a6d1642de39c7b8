/*
 * saveStatus endpoint. It keeps the violation service segment from its base and sets the method
 * segment to saveStatus.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus {
    public class SaveStatusService : RangerViolationService {
        protected const string METHOD_URL_SEGMENT = "saveStatus";

        public SaveStatusService()
            : base() {
            Logger.Trace("[SaveStatusService:SaveStatusService]");

            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}

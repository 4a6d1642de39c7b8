/*
 * getViolationByID endpoint. It keeps the violation service segment from its base and sets the
 * method segment to getViolationByID.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID {
    public class GetViolationByIDService : RangerViolationService {
        protected const string METHOD_URL_SEGMENT = "getViolationByID";

        public GetViolationByIDService()
            : base() {
            Logger.Trace("[GetViolationByIDService:GetViolationByIDService]");

            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}

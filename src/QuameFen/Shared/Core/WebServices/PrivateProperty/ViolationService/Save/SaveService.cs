/*
 * Save endpoint. It keeps the violation service segment from its base and sets the method segment
 * to save.
 */
using BririDex.Shared.Core.Diagnostics;


using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save {
    public class SaveService : RangerViolationService {
        protected const string METHOD_URL_SEGMENT = "save";

        public SaveService()
            : base() {
            Logger.Trace("[SaveService:SaveService]");

            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}

/*
 * saveDocumentReference endpoint. It keeps the violation service segment from its base and sets
 * the method segment to saveDocumentReference.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference {
    public class SaveDocumentReferenceService : RangerViolationService {
        protected const string METHOD_URL_SEGMENT = "saveDocumentReference";

        public SaveDocumentReferenceService()
            : base() {
            Logger.Trace("[SaveDocumentReferenceService:SaveDocumentReferenceService]");

            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}

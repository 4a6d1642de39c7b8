/*
 * Response wrapper for saveDocumentReference, typed to its reply payload.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference {
    public class SaveDocumentReferenceResponse : RangerResponse<SaveDocumentReferenceResponsePayload> {
        public SaveDocumentReferenceResponse() {
            Logger.Trace("[SaveDocumentReferenceResponse:SaveDocumentReferenceResponse]");
        }
    }
}

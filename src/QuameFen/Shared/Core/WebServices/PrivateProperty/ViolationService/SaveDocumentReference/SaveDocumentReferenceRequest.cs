/*
 * Wraps a saveDocumentReference payload in a Ranger request and exposes the same payload again
 * through a read-only req property.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference {
    public class SaveDocumentReferenceRequest : RangerRequest<SaveDocumentReferenceRequestPayload> {
        public SaveDocumentReferenceRequest() {
            Logger.Trace("[SaveDocumentReferenceRequest:SaveDocumentReferenceRequest]");
        }

        public SaveDocumentReferenceRequestPayload req { get { return this.Payload; } }
    }
}

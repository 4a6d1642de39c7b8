/*
 * Reply body for saveDocumentReference. Context carries the violation's state and Display a list
 * of strings. The constructor leaves both null, so they stay null if the reply leaves them out.
 */
using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference {
    public class SaveDocumentReferenceResponsePayload : RangerResponsePayload {
        public SaveDocumentReferenceResponsePayload() {
            Logger.Trace("[SaveDocumentReferenceResponsePayload:SaveDocumentReferenceResponsePayload]");

            // not required to intialize these otherwise since they will be serialized from a JSON response object
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public ViolationContextDataObject Context { get; set; }
        public List<string> Display { get; set; }
    }
}

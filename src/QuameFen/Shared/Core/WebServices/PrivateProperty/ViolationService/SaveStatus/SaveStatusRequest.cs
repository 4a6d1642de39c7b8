/*
 * Wraps a saveStatus payload in a Ranger request and exposes the same payload again through a
 * read-only req property.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus {
    public class SaveStatusRequest : RangerRequest<SaveStatusRequestPayload> {
        public SaveStatusRequest() {
            Logger.Trace("[SaveStatusRequest:SaveStatusRequest]");
        }

        public SaveStatusRequestPayload req { get { return this.Payload; } }
    }
}

/*
 * Wraps a save payload in a Ranger request and exposes the same payload again through a read-only
 * req property.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save {
    public class SaveRequest : RangerRequest<SaveRequestPayload> {
        public SaveRequest() {
            Logger.Trace("[SaveRequest:SaveRequest]");
        }

        public SaveRequestPayload req { get { return this.Payload; } }
    }
}

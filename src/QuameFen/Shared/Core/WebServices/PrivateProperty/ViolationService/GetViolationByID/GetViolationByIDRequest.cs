/*
 * Wraps a getViolationByID payload in a Ranger request and exposes the same payload again through
 * a read-only req property.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID {
    public class GetViolationByIDRequest : RangerRequest<GetViolationByIDRequestPayload> {
        public GetViolationByIDRequest() {
            Logger.Trace("[GetViolationByIDRequest:GetViolationByIDRequest]");
        }

        public GetViolationByIDRequestPayload req { get { return this.Payload; } }
    }
}

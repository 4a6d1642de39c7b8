/*
 * Response wrapper for getViolationByID. Its body is a payload whose Violations list holds full
 * violation records.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID {
    public class GetViolationByIDResponse : RangerResponse<GetViolationByIDResponsePayload> {
        public GetViolationByIDResponse() {
            Logger.Trace("[GetViolationByIDResponse:GetViolationByIDResponse]");
        }
    }
}

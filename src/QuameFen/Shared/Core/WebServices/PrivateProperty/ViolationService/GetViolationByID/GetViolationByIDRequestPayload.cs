/*
 * Request body for getViolationByID. It holds only the violation ID, which stays 0 until a caller
 * sets it.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID {
    public class GetViolationByIDRequestPayload : RangerRequestPayload {
        public GetViolationByIDRequestPayload() {
            Logger.Trace("[GetViolationByIDRequestPayload:GetViolationByIDRequestPayload]");
        }

        public long ID { get; set; }
    }
}

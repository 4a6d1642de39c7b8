/*
 * Response wrapper for the save call, typed to SaveResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save {
    public class SaveResponse : RangerResponse<SaveResponsePayload> {
        public SaveResponse() {
            Logger.Trace("[SaveResponse:SaveResponse]");
        }
    }
}

using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID {
    /// <summary>
    /// The server answers with a list even though it is asked for a single id.
    /// </summary>
    public class GetViolationByIDResponsePayload : RangerResponsePayload {
        public GetViolationByIDResponsePayload() {
            Logger.Trace("[GetViolationByIDResponsePayload:GetViolationByIDResponsePayload]");

            // not required to intialize these otherwise since they will be serialized from a JSON response object
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public List<ViolationDataObject> Violations { get; set; }
    }
}

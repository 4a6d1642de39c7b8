using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;


namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus {
    /// <summary>
    /// Status change result. It is the same shape as SaveResponsePayload and stays separate per
    /// method.
    /// </summary>
    public class SaveStatusResponsePayload : RangerResponsePayload {
        public SaveStatusResponsePayload() {
            Logger.Trace("[SaveStatusResponsePayload:SaveStatusResponsePayload]");

            // not required to intialize these otherwise since they will be serialized from a JSON response object
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public ViolationContextDataObject Context { get; set; }
        /// <summary>
        /// Stays null if the response omits it.
        /// </summary>
        public List<string> Display { get; set; }
    }
}

using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save {
    /// <summary>
    /// Save result. It holds the server's context for the violation plus lines of display text.
    /// </summary>
    public class SaveResponsePayload : RangerResponsePayload {
        public SaveResponsePayload() {
            Logger.Trace("[SaveResponsePayload:SaveResponsePayload]");

            // not required to intialize these otherwise since they will be serialized from a JSON response object
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public ViolationContextDataObject Context { get; set; }
        /// <summary>
        /// Stays null if the response omits it, because nothing sets it in the constructor.
        /// </summary>
        public List<string> Display { get; set; }
    }
}

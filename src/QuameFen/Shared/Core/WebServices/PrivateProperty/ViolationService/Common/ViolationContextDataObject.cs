/*
 * Short violation state that the save calls return as Context. It holds the ID, the status and its
 * time, the tow job ID and two flags. StatusTime is nullable, so a missing time stays null rather
 * than becoming a default date.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common {
    public class ViolationContextDataObject : BaseJsonObject {
        public ViolationContextDataObject() {
            // nothing to do, the properties will be populated by the deserialized JSON string
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public long ID { get; set; }
        public string Status { get; set; }
        public DateTime? StatusTime { get; set; }
        public int TowJobID { get; set; }
        public bool WarningTagRequiredFlag { get; set; }
        public bool PreapprovalRequiredFlag { get; set; }
    }
}

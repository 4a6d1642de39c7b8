/*
 * Request body for saveStatus. It holds the violation and session IDs, username, new status with
 * its time and driver notes, plus a GPS fix read at construction. statusTime is a non-nullable
 * DateTime, so it stays DateTime.MinValue until set.
 */
using System;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus {
    public class SaveStatusRequestPayload : RangerRequestPayload {
        public SaveStatusRequestPayload() {
            Logger.Trace("[SaveStatusRequestPayload:SaveStatusRequestPayload]");

            GPS = new GPSDataObject(true);
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public long violationID { get; set; }
        public long sessionID { get; set; }
        public string username { get; set; }
        public string status { get; set; }
        public DateTime statusTime { get; set; }
        public string driverNotes { get; set; }
        public GPSDataObject GPS { get; set; }
    }
}

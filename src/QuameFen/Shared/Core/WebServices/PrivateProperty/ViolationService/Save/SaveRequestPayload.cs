/*
 * Request body for the violation save call. It holds vehicle, lot, session and note fields, plus a
 * GPS fix read from the last known position at construction. Every other property starts at its
 * type's default.
 */
using System;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save {
    public class SaveRequestPayload : RangerRequestPayload {
        public SaveRequestPayload() {
            Logger.Trace("[SaveRequestPayload:SaveRequestPayload]");

            GPS = new GPSDataObject(true);
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public long? violationID { get; set; }
        public long violationTypeID { get; set; }
        public long patrolJobID { get; set; }
        public long? companyID { get; set; }
        public long companyLotID { get; set; }
        public long? vehicleID { get; set; }
        public long sessionID { get; set; }
        public string username { get; set; }
        public string space { get; set; }
        public DateTime? statusTime { get; set; }
        public string category { get; set; }
        public string driverNotes { get; set; }
        public string clientToken { get; set; }
        public GPSDataObject GPS { get; set; }
        public string vehicleYear { get; set; }
        public string vehicleColor { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vin { get; set; }
        public string license { get; set; }
        public string licenseState { get; set; }
    }
}

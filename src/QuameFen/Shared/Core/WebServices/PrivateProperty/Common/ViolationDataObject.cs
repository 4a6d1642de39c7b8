/*
 * Full violation record as sent by the violation service. It is the element type of the
 * getViolationByID reply's Violations list. It holds IDs, location and vehicle details, status and
 * tow job fields, and several flags and timestamps. Unlike the request payloads, the constructor
 * passes false to GPSDataObject. It therefore reads no current position, and GPS starts with blank
 * fields until values arrive in the response.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.Common {
    public class ViolationDataObject : BaseJsonObject {
        public ViolationDataObject() {
            Logger.Trace("[ViolationDataObject:ViolationDataObject]");

            // false keeps GPS from taking the device's own position. A record built here starts
            // with blank coordinates rather than the current fix.
            GPS = new GPSDataObject(false);
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public int violationID { get; set; }
        public int violationTypeID { get; set; }
        public int patrolJobID { get; set; }
        public int companyID { get; set; }
        public int companyLotID { get; set; }
        public int vehicleID { get; set; }
        public int sessionID { get; set; }
        public string username { get; set; }
        public string space { get; set; }
        /// <summary>
        /// statusTime and createdDate are non-nullable, so when no value is supplied they stay at
        /// DateTime.MinValue. The DateTime? fields such as warningTagTime stay null instead.
        /// </summary>
        public DateTime statusTime { get; set; }
        public string category { get; set; }
        public string driverNotes { get; set; }
        public GPSDataObject GPS { get; set; }
        public string address1 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string vehicleYear { get; set; }
        public string vehicleColor { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vin { get; set; }
        public string license { get; set; }
        public string licenseState { get; set; }
        public long disallowmentRuleID { get; set; }
        public string status { get; set; }
        public bool warningTagRequiredFlag { get; set; }
        public bool userEntryFlag { get; set; }
        public bool preapprovalRequiredFlag { get; set; }
        public bool attendanceRequiredFlag { get; set; }
        /// <summary>
        /// gracePeriod is a string, not a number, so callers must parse it themselves.
        /// </summary>
        public string gracePeriod { get; set; }
        public bool documentsAvailableFlag { get; set; }
        public DateTime? warningTagTime { get; set; }
        public string preapprovalUsername { get; set; }
        public DateTime? preapprovalTime { get; set; }
        public DateTime? lastApprovalNoticeTime { get; set; }
        public string clientToken { get; set; }
        public DateTime createdDate { get; set; }
        public DateTime? opportunityTime { get; set; }
        /// <summary>
        /// opportunityTimeCalculated is a string kept alongside the DateTime? opportunityTime. The
        /// two are filled independently.
        /// </summary>
        public string opportunityTimeCalculated { get; set; }
        public DateTime? cancelledTime { get; set; }
        public int towJobID { get; set; }
        public int towJobStatusID { get; set; }
        public string towJobStatus { get; set; }
        public string towJobAssignedDriverNumber { get; set; }
        public string towJobAssignedDriverName { get; set; }
        public string towJobAssignedTruckNumber { get; set; }
        public bool isDeleted { get; set; }
        public string caseNumber { get; set; }
        public DateTime? caseNumberTime { get; set; }
        public string lotName { get; set; }
        public string violationDescription { get; set; }
        public string jobStatus { get; set; }
        public string driverUsername { get; set; }
        public string vehicleDescription { get; set; }        
    }
}

/*
 * A SQLite-mapped violation record whose columns are the settable properties, with indexed lookup
 * keys and helpers that turn its vehicle, plate and address fields into display text. Each
 * formatting helper returns a caller-supplied default when its key fields are empty.
 * GenerateVehicleDescription builds text from year, color, make and model, while
 * GetFormattedVehicleDescription only reads the stored VehicleDescription, so the two agree only
 * if the caller stores the generated value. IsOfflineViolation ties ViolationID to the
 * INVALID_VIOLATION_ID sentinel.
 */
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using System;
using System.Text;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Violations
{
    /// <summary>
    /// LastAlertDateTime below is the member that satisfies ILastAlertDateTime.
    /// </summary>
    public class Violation : BaseTable, ILastAlertDateTime
    {
        /// <summary>
        /// Declared long to match ViolationID, which IsOfflineViolation compares it with.
        /// </summary>
        public const long INVALID_VIOLATION_ID = 0;

        /// <summary>
        /// Kept empty so a row can be created with new() and then filled through the property
        /// setters.
        /// </summary>
        public Violation() 
        {
        }

        /// <summary>
        /// SQLite assigns this local key on insert, so rows still waiting for a server ViolationID
        /// (value 0) each get a distinct key.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int ViolationInternalID { get; set; }

        /// <summary>
        /// Indexed because many local rows can share ViolationID 0 before sync, so it cannot serve
        /// as the primary key.
        /// </summary>
        [SQLite.Indexed]
        public long ViolationID { get; set; }

        [SQLite.Indexed]
        public string OfflineID { get; set; }
        public string HistoricalOfflineID { get; set; }

        public DateTime LastAlertDateTime { get; set; }
        public long TowJobStatusID { get; set; }
        public DateTime TowJobStatusTime { get; set; }
        public long TowJobLotID { get; set; }
        public string TowJobDriverNotes { get; set; }
        public DateTime? LastApprovedSignatureDateTime { get; set; }
        public long ViolationTypeID { get; set; }
        public long PatrolJobID { get; set; }
        public long CompanyID { get; set; }
        public long CompanyLotID { get; set; }
        public long VehicleID { get; set; }
        public long SessionID { get; set; }
        public string Username { get; set; }
        public string Space { get; set; }
        public DateTime? StatusTime { get; set; }
        public string Category { get; set; }
        public string DriverNotes { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string GpsTime { get; set; }
        public string VehicleYear { get; set; }
        public string VehicleColor { get; set; }
        public string VehicleMake { get; set; }
        public string VehicleModel { get; set; }
        public string Vin { get; set; }
        public string License { get; set; }
        public string LicenseState { get; set; }
        public long DisallowmentRuleID { get; set; }
        public string Status { get; set; }
        public bool WarningTagRequiredFlag { get; set; }
        public bool UserEntryFlag { get; set; }
        public bool PreapprovalRequiredFlag { get; set; }
        public bool AttendanceRequiredFlag { get; set; }
        public string GracePeriod { get; set; }
        public bool DocumentsAvailableFlag { get; set; }
        public DateTime? WarningTagTime { get; set; }
        public string PreapprovalUsername { get; set; }
        public DateTime? PreapprovalTime { get; set; }
        public DateTime? LastApprovalNoticeTime { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? OpportunityTime { get; set; }
        public string OpportunityTimeCalculated { get; set; }
        public DateTime? CancelledTime { get; set; }
        public int TowJobID { get; set; }
        public int TowJobHostStatusID { get; set; }
        public string TowJobHostStatusDescription { get; set; }
        public string TowJobAssignedDriverNumber { get; set; }
        public string TowJobAssignedDriverName { get; set; }
        public string TowJobAssignedTruckNumber { get; set; }
        public bool IsDeleted { get; set; }
        public string LotName { get; set; }
        public string ViolationDescription { get; set; }
        public string JobStatus { get; set; }
        public string DriverUsername { get; set; }
        public string VehicleDescription { get; set; }
        public string CaseNumber { get; set; }
        public DateTime? CaseNumberTime { get; set; }
        public string Address1 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }

        /// <summary>
        /// The text is returned as stored and is not trimmed, so a whitespace-only
        /// VehicleDescription still counts as present and is returned instead of sDefault.
        /// </summary>
        public string GetFormattedVehicleDescription(string sDefault = "No Vehicle Description")
        {
            string sReturn;

            if (VehicleDescription != null && VehicleDescription.Length > 0)
                sReturn = VehicleDescription;
            else
                sReturn = sDefault;

            return sReturn;
        }

        /// <summary>
        /// Each separator appears only when its part is non-empty, for example "ABC123" and "CA"
        /// give "ABC123 (CA)", and a blank plate with "CA" gives "(CA)". When both are blank after
        /// trimming, sDefault is returned.
        /// </summary>
        public string GetFormattedLicensePlate(string sDefault = "No License Plate")
        {
            string sReturn;

            string sLicense = License.ForceString().Trim();
            string sLicenseState = LicenseState.ForceString().Trim();
            if (sLicense.Length > 0 || sLicenseState.Length > 0)
                sReturn = string.Format("{0}{1}{2}{3}{4}", sLicense, sLicense.Length > 0 ? " " : string.Empty,
                    sLicenseState.Length > 0 ? "(" : string.Empty, sLicenseState, sLicenseState.Length > 0 ? ")" : string.Empty);
            else
                sReturn = sDefault;

            return sReturn;
        }

        /// <summary>
        /// Only Address1 decides between formatting and the default, so city, state and zip are
        /// dropped when Address1 is blank. For example "1 Main St", "Springfield", "IL", "62701"
        /// give "1 Main St", a newline, then "Springfield, IL 62701".
        /// </summary>
        public string GetFormattedAddress(string sDefault = "No Address")
        {
            string sReturn;

            string sAddress1 = Address1.ForceString().Trim();
            string sCity = City.ForceString().Trim();
            string sState = State.ForceString().Trim();
            string sZip = Zip.ForceString().Trim();
            if (sAddress1.Length > 0)
                sReturn = string.Format("{0}{1}{2}{3}{4}{5}{6}", sAddress1, sAddress1.Length > 0 ? "\n" : string.Empty,
                    sCity, sCity.Length > 0 ? ", " : string.Empty, sState, sState.Length > 0 ? " " : string.Empty, sZip);
            else
                sReturn = sDefault;

            return sReturn;
        }

        /// <summary>
        /// Builds from the current vehicle fields and does not write the result to
        /// VehicleDescription.
        /// </summary>
        public string GenerateVehicleDescription()
        {
            return GenerateVehicleDescription(VehicleYear, VehicleColor, VehicleMake, VehicleModel);
        }
        /// <summary>
        /// Parts go in year, color, make, model order, and null or blank parts are skipped. For
        /// example ("2018", " ", "Ford", " F-150") gives "2018 Ford F-150", and all-blank input
        /// gives an empty string, not a default.
        /// </summary>
        public string GenerateVehicleDescription(string sYear, string sColor, string sMake, string sModel)
        {
            var sBuilder = new StringBuilder();
            string[] arrStrings = new string[] { sYear, sColor, sMake, sModel };
            foreach (var sEach in arrStrings)
            {
                if (sEach != null && sEach.Trim().Length > 0)
                {
                    // The space goes in only when text already exists, so the result never starts
                    // with a separator.
                    if (sBuilder.Length > 0)
                        sBuilder.Append(" ");
                    sBuilder.Append(sEach.Trim());
                }
            }
            return sBuilder.ToString();
        }

        public bool IsOfflineViolation()
        {
            // A ViolationID of zero means the server has not yet assigned an ID, so the record
            // counts as created offline and not yet synced.
            return (ViolationID == INVALID_VIOLATION_ID);
        }

    }
}

/*
 * Fields for editing a vehicle's condition summary. The flag, DrivableType and OverallDamageLevel
 * have the same types as on StorageJobSummary, so values can be copied across directly. Defaults
 * are -1 for the ids, false, empty strings and 0.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    public class EditVehicleConditionSummaryRequestPayload : RangerRequestPayload
    {
        public EditVehicleConditionSummaryRequestPayload() : base()
        {
            Logger.Trace("[EditVehicleConditionSummaryRequestPayload:EditVehicleConditionSummaryRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.DetailedAssessmentCompleteFlag = false;
            this.DrivableType = string.Empty;
            this.OverallDamageLevel = 0;
            this.Comments = string.Empty;
        }

        public long SessionID { get; set; }
        public long JobID { get; set; }
        public bool DetailedAssessmentCompleteFlag { get; set; }
        public string DrivableType { get; set; }
        public long OverallDamageLevel { get; set; }
        public string Comments { get; set; }
    }
}

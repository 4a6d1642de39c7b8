/*
 * Carries a vehicle condition summary to be saved and validates it;
 * ConditionSummaryModel.ExecuteSave copies its fields into the web service payload.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
    /// <summary>
    /// SaveConditionSummaryRequest
    /// </summary>
    public class SaveConditionSummaryRequest
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveConditionSummaryRequest()
        {
            Logger.Trace("[SaveConditionSummaryRequest:SaveConditionSummaryRequest]");
            // The -1 defaults for JobID and OverallDamageLevel both fail Validate, so both must be
            // set before validation passes.
            this.JobID = -1;
            this.DetailedAssessmentComplete = false;
            this.DrivableType = String.Empty;
            this.OverallDamageLevel = -1;
        }

        #endregion

        #region Public Properties
        public long JobID { get; set; }
        public bool DetailedAssessmentComplete { get; set; }
        public string DrivableType { get; set; }
        public long OverallDamageLevel { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Validate
        /// </summary>
        public String Validate()
        {
            String sErrorMessage = null;

            // Checks run in order and stop at the first failure. JobID = -1 gives "Invalid JobID"
            // even if the damage level is also bad, JobID = 5 with OverallDamageLevel = 101 gives
            // "Invalid Damage Level", and damage levels of 0 and 100 are both accepted.
            if (JobID < 0)
            {
                sErrorMessage = "Invalid JobID";
            }
            else if (OverallDamageLevel < 0 || OverallDamageLevel > 100)
            {
                sErrorMessage = "Invalid Damage Level";
            }

            if (sErrorMessage != null)
            {
                throw new ArgumentException(sErrorMessage);
            }

            // Always null when reached, since any error throws ArgumentException above.
            return sErrorMessage;
        }


        /// <summary>
        /// ToString
        /// </summary>
        public override String ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion

    }
}

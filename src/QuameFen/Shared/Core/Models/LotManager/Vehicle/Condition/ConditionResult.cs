/*
 * Model for one condition item of a vehicle, as returned by the list-condition web service and
 * built by ConditionModel.ExecuteList.
 */
using System;

using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.WebServices.LotManager.ListCondition;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
    /// <summary>
    /// ConditionResult
    /// </summary>
    public class ConditionResult
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ConditionResult()
        {
            // A blank item uses -1 for both ids and empty strings for text, so unlike the C#
            // defaults, no string property starts out null.
            this.ID = -1;
            this.JobID = -1;
            this.Section = String.Empty;
            this.DamageLevel = String.Empty;
            this.Notes = String.Empty;
            this.LastModifiedBy = String.Empty;
            this.CreatedTime = String.Empty;
            this.CreatedTimeFormatted = String.Empty;
            this.CreatedTimeFormattedTzAdjusted = String.Empty;
            this.IsDeleted = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ConditionResult(ConditionDataObject oConditionDataObject)
        {
            // Copies every field one to one from the data object without conversion. A null
            // argument throws NullReferenceException.
            this.ID = oConditionDataObject.ID;
            this.JobID = oConditionDataObject.JobID;
            this.Section = oConditionDataObject.Section;
            this.DamageLevel = oConditionDataObject.DamageLevel;
            this.Notes = oConditionDataObject.Notes;
            this.LastModifiedBy = oConditionDataObject.LastModifiedBy;
            // The creation time is kept in three string forms exactly as the service sent them,
            // and none of them is parsed or derived here.
            this.CreatedTime = oConditionDataObject.CreatedTime;
            this.CreatedTimeFormatted = oConditionDataObject.CreatedTimeFormatted;
            this.CreatedTimeFormattedTzAdjusted = oConditionDataObject.CreatedTimeFormattedTzAdjusted;
            this.IsDeleted = oConditionDataObject.IsDeleted;
        }

        #endregion

        #region Public Properties
        public long ID { get; set; }
        public long JobID { get; set; }
        public string Section { get; set; }
        public string DamageLevel { get; set; }
        public string Notes { get; set; }
        public string LastModifiedBy { get; set; }
        public string CreatedTime { get; set; }
        public string CreatedTimeFormatted { get; set; }
        public string CreatedTimeFormattedTzAdjusted { get; set; }
        public bool IsDeleted { get; set; }
        #endregion

        #region Public Methods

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

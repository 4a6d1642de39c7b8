/*
 * Types for listing a vehicle's condition items. ConditionDataObject describes one item as
 * returned by the service, ListConditionRequestPayload carries the session and job to ask about,
 * and ListConditionRequest wraps that payload and exposes it again under its own name.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{		
	public class ConditionDataObject : BaseJsonObject
	{

        #region Public Properties

        public Int64 ID { get; set; }

        public Int64 JobID { get; set; }

        public String Section { get; set; }

        public String DamageLevel { get; set; }

        public String Notes { get; set; }

        public String LastModifiedBy { get; set; }

        /// <summary>
        /// CreatedTime and both of its formatted variants are strings, kept as received with no
        /// date parsing in this class.
        /// </summary>
        public String CreatedTime { get; set; }

        public String CreatedTimeFormatted { get; set; }

        public String CreatedTimeFormattedTzAdjusted { get; set; }

        public Boolean IsDeleted { get; set; }

        public Boolean DetailedAssessmentCompleteFlag { get; set; }

        public String DrivableType { get; set; }

        /// <summary>
        /// OverDamageLevel is numeric while DamageLevel above is a string, and nothing here links
        /// the two.
        /// </summary>
        public Int64 OverDamageLevel { get; set; }

        public String Comments { get; set; }

        #endregion

        #region Constructors

        public ConditionDataObject()
		{
            ID = -1;
            JobID = -1;
            Section = String.Empty;
            DamageLevel = String.Empty;
            Notes = String.Empty;
            LastModifiedBy = String.Empty;
            CreatedTime = String.Empty;
            CreatedTimeFormatted = String.Empty;
            CreatedTimeFormattedTzAdjusted = String.Empty;
            IsDeleted = false;
            DetailedAssessmentCompleteFlag = false;
            DrivableType = String.Empty;
            OverDamageLevel = -1;
            Comments = String.Empty;
		}
		#endregion
	}

	public class ListConditionRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		// 
		// SessionID
		// 
		public Int64 SessionID { get; set; }

		// 
		// JobID
		// 
		public Int64 JobID { get; set; }
		#endregion

		#region Constructors

		public ListConditionRequestPayload()
		{
			Logger.Trace("[ListConditionPayload:ListConditionRequestPayload]");

			// Both IDs start at -1 until the caller sets them.
			SessionID = -1;
			JobID = -1;

		}
		#endregion
	}

	public class ListConditionRequest : RangerRequest<ListConditionRequestPayload>
	{
		#region Constructors

		public ListConditionRequest()
		{
			Logger.Trace("[ListConditionRequest:ListConditionRequest]");
		}
		#endregion

		#region Public Properties
		public ListConditionRequestPayload getVehicleConditionItemsRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}

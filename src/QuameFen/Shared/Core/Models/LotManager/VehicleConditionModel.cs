/*
 * Holds one condition record for a vehicle job: the section, damage level and notes, who last
 * changed it, its created time in three string forms, a deleted flag, and assessment details such
 * as drivable type and an overall damage level.
 */
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager
{
	public class VehicleConditionModel
	{
		public VehicleConditionModel ()
		{
			ID = string.Empty;
			// JobID and OverDamageLevel start at -1, every string starts empty and both flags
			// start false, so a record that has not been filled in never holds null text.
			JobID = -1;
			Section = string.Empty;
			DamageLevel = string.Empty;
			Notes = string.Empty;
			LastModifiedBy = string.Empty;
			CreatedTime = string.Empty;
			CreatedTimeFormatted = string.Empty;
			CreatedTimeFormattedTzAdjusted = string.Empty;
			IsDeleted = false;

			DetailedAssessmentCompleteFlag = false;
			DrivableType = string.Empty;
			OverDamageLevel = -1;
			Comments = string.Empty;
		}

		public string ID { get; set; }
		public long JobID { get; set; }
		public string Section { get; set; }
		public string DamageLevel { get; set; }
		public string Notes { get; set; }
		public string LastModifiedBy { get; set; }
	
		public string CreatedTime { get; set; }
		public string CreatedTimeFormatted { get; set; }
		public string CreatedTimeFormattedTzAdjusted { get; set; }

		public bool IsDeleted { get; set; }

		public bool DetailedAssessmentCompleteFlag { get; set; }
		public string DrivableType { get; set; }
		public long OverDamageLevel { get; set; }
		public string Comments { get; set; }

		public override string ToString ()
		{
			return StringUtilities.GetProperties (this);
		}


	}
}

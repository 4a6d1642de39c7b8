using System;
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
	/// <summary>
	/// One stored-vehicle job in the inventory listing. The constructor sets nothing, so strings
	/// are null and numbers are zero when the JSON omits them. This differs from the other data
	/// objects, which use empty strings and -1.
	/// </summary>
	public class StorageJobDataObject : BaseJsonObject
	{
		#region Public Properties

		/// <summary>
		/// JobID
		/// </summary>
		public Int32 JobID { get; set; }

		/// <summary>
		/// MasterJobID
		/// </summary>
		public Int32 MasterJobID { get; set; }

		/// <summary>
		/// TowJobID
		/// </summary>
		public Int32 TowJobID { get; set; }

		/// <summary>
		/// ReqdByCode
		/// </summary>
		public String ReqdByCode { get; set; }

		/// <summary>
		/// ReqdBy
		/// </summary>
		public String ReqdBy { get; set; }

		/// <summary>
		/// BillToCode
		/// </summary>
		public String BillToCode { get; set; }

		/// <summary>
		/// BillTo
		/// </summary>
		public String BillTo { get; set; }

		/// <summary>
		/// Status
		/// </summary>
		public String Status { get; set; }

		/// <summary>
		/// CreatedTime
		/// </summary>
		public String CreatedTime { get; set; }

		/// <summary>
		/// LotID
		/// </summary>
		public Int32 LotID { get; set; }

		/// <summary>
		/// LotRow
		/// </summary>
		public String LotRow { get; set; }

		/// <summary>
		/// LotSlot
		/// </summary>
		public String LotSlot { get; set; }

		/// <summary>
		/// VehicleDescription
		/// </summary>
		public String VehicleDescription { get; set; }

		/// <summary>
		/// VehicleYear
		/// </summary>
		public Int32 VehicleYear { get; set; }

		/// <summary>
		/// VehicleColor
		/// </summary>
		public String VehicleColor { get; set; }

		/// <summary>
		/// VehicleMake
		/// </summary>
		public String VehicleMake { get; set; }

		/// <summary>
		/// VehicleModel
		/// </summary>
		public String VehicleModel { get; set; }

		/// <summary>
		/// VehicleVIN
		/// </summary>
		public String VehicleVIN { get; set; }

		/// <summary>
		/// VehicleLicense
		/// </summary>
		public String VehicleLicense { get; set; }

		/// <summary>
		/// VehicleLicenseState
		/// </summary>
		public String VehicleLicenseState { get; set; }

		/// <summary>
		/// DetailedAssessmentCompleteFlag
		/// </summary>
		public Boolean DetailedAssessmentCompleteFlag { get; set; }

		/// <summary>
		/// DrivableType
		/// </summary>
		public String DrivableType { get; set; }

		/// <summary>
		/// OverallDamageLevel
		/// </summary>
		public Int64 OverallDamageLevel { get; set; }

		/// <summary>
		/// ProcessingPlan
		/// </summary>
		public String ProcessingPlan { get; set; }

		/// <summary>
		/// StorageElapsedDays
		/// </summary>
		public Decimal StorageElapsedDays { get; set; }

		/// <summary>
		/// StorageStartedTime
		/// </summary>
		public String StorageStartedTime { get; set; }

		/// <summary>
		/// StoragePendingFlag
		/// </summary>
		public String StoragePendingFlag { get; set; }

		/// <summary>
		/// Barcode
		/// </summary>
		public String Barcode { get; set; }

		/// <summary>
		/// DocumentsAvailableFlag
		/// </summary>
		public Boolean DocumentsAvailableFlag { get; set; }
		#endregion

		#region Constructors

		public StorageJobDataObject()
		{
		}
		#endregion
	}
	
	/// <summary>
	/// Active and pending jobs come back as two separate lists. Either can be null if the matching
	/// Show* flag was off or the service omitted it.
	/// </summary>
	public class ListInventoryResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		/// <summary>
		/// Active Jobs
		/// </summary>
		public List<StorageJobDataObject> ActiveJobs { get; set; }

		/// <summary>
		/// Pending Jobs
		/// </summary>
		public List<StorageJobDataObject> PendingJobs { get; set; }
		#endregion

		#region Constructors

		public ListInventoryResponsePayload()
		{
			Logger.Trace("[ListInventoryResponsePayload:ListInventoryResponsePayload]");
		}

		#endregion
	}

	/// <summary>
	/// Typed wrapper binding the inventory payload for deserialization.
	/// </summary>
	public class ListInventoryResponse : RangerResponse<ListInventoryResponsePayload>
	{
		#region Constructors

		public ListInventoryResponse()
		{
			Logger.Trace("[ListInventoryResponse:ListInventoryResponse]");
		}

		#endregion
	}
}

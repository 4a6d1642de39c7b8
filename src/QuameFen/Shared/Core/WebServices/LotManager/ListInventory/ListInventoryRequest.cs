/*
 * Request body for the inventory listing, a set of filters that runs from session and company
 * through VIN, job numbers, creation range, division and barcode. It comes with
 * ListInventoryRequest, which wraps the payload and exposes it again under its own name. The
 * constructor gives every filter a starting value, so only the filters a caller changes differ
 * from those defaults.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
	public class ListInventoryRequestPayload : RangerRequestPayload
	{
		#region Data Elements

		/// <summary>
		/// Starting value of DivisionID. A caller that wants a single division replaces it.
		/// </summary>
		public const string DIVISION_ID_ALL = "ALL";
		#endregion

		#region Public Properties

		/// <summary>
		/// SessionID
		/// </summary>
		public string SessionID { get; set; }

		/// <summary>
		/// CompanyID
		/// </summary>
		public string CompanyID { get; set; }

		/// <summary>
		/// ShowPending
		/// </summary>
		public Boolean ShowPending { get; set; }

		/// <summary>
		/// ShowActive
		/// </summary>
		public Boolean ShowActive { get; set; }

		/// <summary>
		/// ShowDischargeableOnly
		/// </summary>
		public Boolean ShowDischargeableOnly { get; set; }

		/// <summary>
		/// VehicleDescription
		/// </summary>
		public String VehicleDescription { get; set; }

		/// <summary>
		/// VehicleLicense
		/// </summary>
		public String VehicleLicense { get; set; }

		/// <summary>
		/// LotID
		/// </summary>
		public Nullable<Int32> LotID { get; set; }

		/// <summary>
		/// VehicleVIN
		/// </summary>
		public String VehicleVIN { get; set; }

		/// <summary>
		/// OpenCloseFilter
		/// </summary>
		public String OpenCloseFilter { get; set; }

		/// <summary>
		/// StatusFilter
		/// </summary>
		public String StatusFilter { get; set; }

		/// <summary>
		/// JobInvoiceNumber
		/// </summary>
		public String JobInvoiceNumber { get; set; }

		/// <summary>
		/// JobTicketNumber
		/// </summary>
		public String JobTicketNumber { get; set; }

		/// <summary>
		/// JobPONumber
		/// </summary>
		public String JobPONumber { get; set; }

		/// <summary>
		/// CreateTo
		/// </summary>
		public DateTime CreateTo { get; set; }

		/// <summary>
		/// CreateFrom
		/// </summary>
		public String CreateFrom { get; set; }

		/// <summary>
		/// CreatePeriod
		/// </summary>
		public String CreatePeriod { get; set; }

		/// <summary>
		/// JobID
		/// </summary>
		public String JobID { get; set; }

		/// <summary>
		/// VehicleVINLast4
		/// </summary>
		public String VehicleVINLast4 { get; set; }

		/// <summary>
		/// DivisionID
		/// </summary>
		public String DivisionID { get; set; }

		/// <summary>
		/// Barcode
		/// </summary>
		public String Barcode { get; set; }
		#endregion

		#region Constructors

		public ListInventoryRequestPayload()
		{
			Logger.Trace("[ListInventoryRequestPayload:ListInventoryRequestPayload]");

			// SessionID and CompanyID are strings here, unlike the Int64 session IDs of the other
			// lot-manager payloads, and both start empty.
			SessionID = string.Empty;
			CompanyID = string.Empty;
			ShowPending = false;
			ShowActive = false;
			ShowDischargeableOnly = false;
			VehicleDescription = string.Empty;
			VehicleLicense = string.Empty;
			// LotID starts as null, so the lot filter is left unset rather than set to a number.
			LotID = null;
			VehicleVIN = string.Empty;
			OpenCloseFilter = string.Empty;
			StatusFilter = string.Empty;
			JobInvoiceNumber = string.Empty;
			JobTicketNumber = string.Empty;
			JobPONumber = string.Empty;
			// CreateTo takes the clock reading at construction time, so a payload built early and
			// sent later carries that earlier time. CreateFrom and CreatePeriod below are strings
			// and start empty.
			CreateTo = System.DateTime.Now;
			CreateFrom = string.Empty;
			CreatePeriod = string.Empty;
			JobID = string.Empty;
			VehicleVINLast4 = string.Empty;
			// DivisionID starts at DIVISION_ID_ALL instead of empty, which makes it the only
			// string filter with a non-empty default.
			DivisionID = DIVISION_ID_ALL;
			Barcode = string.Empty;
		}
		#endregion
	}

	public class ListInventoryRequest : RangerRequest<ListInventoryRequestPayload>
	{
		#region Constructors

		public ListInventoryRequest()
		{
			Logger.Trace("[ListInventoryRequest:ListInventoryRequest]");
		}
		#endregion

		#region Public Properties
		public ListInventoryRequestPayload listInventoryRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}

/*
 * Request for recording one vehicle in an inventory check. The payload names the session, check,
 * job and lot, along with the row and slot, a creation date and GPS fields.
 * SaveInventoryCheckVehicleRequest wraps it and exposes it again under its own name.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
	public class SaveInventoryCheckVehicleRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		/// <summary>
		/// SessionID
		/// </summary>
		public Int64 SessionID { get; set; }

		/// <summary>
		/// InventoryCheckID
		/// </summary>
		public Int64 InventoryCheckID { get; set; }

		/// <summary>
		/// JobID
		/// </summary>
		public Int64 JobID { get; set; }

		/// <summary>
		/// LotID
		/// </summary>
		public Int64 LotID { get; set; }

		/// <summary>
		/// LotRow
		/// </summary>
		public String LotRow { get; set; }

		/// <summary>
		/// LotSlot
		/// </summary>
		public String LotSlot { get; set; }

		/// <summary>
		/// CreatedDate
		/// </summary>
		public String CreatedDate { get; set; }

		/// <summary>
		/// Latitude
		/// </summary>
		public String Latitude { get; set; }

		/// <summary>
		/// Longitude
		/// </summary>
		public String Longitude { get; set; }

		/// <summary>
		/// GpsTime
		/// </summary>
		public String GpsTime { get; set; }
		#endregion

		#region Constructors

		public SaveInventoryCheckVehicleRequestPayload()
		{
			Logger.Trace("[SaveInventoryCheckVehicleRequestPayload:SaveInventoryCheckVehicleRequestPayload]");

			// Every ID starts at -1 and every string starts empty, so a payload sent without
			// filling a field carries those values.
			SessionID = -1;
			InventoryCheckID = -1;
			JobID = -1;
			LotID = -1;
			LotRow = string.Empty;
			LotSlot = string.Empty;
			// CreatedDate, Latitude, Longitude and GpsTime are all strings, so this class checks
			// no date or coordinate format.
			CreatedDate = string.Empty;
			Latitude = string.Empty;
			Longitude = string.Empty;
			GpsTime = string.Empty;
		}
		#endregion
	}

	public class SaveInventoryCheckVehicleRequest : RangerRequest<SaveInventoryCheckVehicleRequestPayload>
	{
		#region Constructors

		public SaveInventoryCheckVehicleRequest()
		{
			Logger.Trace("[SaveInventoryCheckVehicleRequest:SaveInventoryCheckVehicleRequest]");
		}
		#endregion

		#region Public Properties
		public SaveInventoryCheckVehicleRequestPayload saveInventoryCheckVehicleRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}

/*
 * Types for listing the vehicles recorded in an inventory check. InventoryCheckVehicleDataObject
 * describes one recorded vehicle with its lot position, creator, creation date and GPS fields.
 * ListInventoryCheckVehiclesRequestPayload names the session and check to read, and
 * ListInventoryCheckVehiclesRequest wraps that payload and exposes it again under its own name.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
	public class InventoryCheckVehicleDataObject : BaseJsonObject
	{
		#region Public Properties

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
		/// CreatedUsername
		/// </summary>
		public String CreatedUsername { get; set; }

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

		public InventoryCheckVehicleDataObject()
		{
			Logger.Trace("[InventoryCheckVehicleDataObject:InventoryCheckVehicleDataObject]");

			// IDs start at -1 and strings start empty, except CreatedDate, which is never assigned
			// here and stays null until set.
			InventoryCheckID = -1;
			JobID = -1;
			LotID = -1;
			LotRow = string.Empty;
			LotSlot = string.Empty;
			CreatedUsername = string.Empty;
			// Latitude, Longitude and GpsTime are strings, so this class checks no numeric range
			// or format for them.
			Latitude = String.Empty;
			Longitude = String.Empty;
			GpsTime = String.Empty;
		}
		#endregion
	}

	public class ListInventoryCheckVehiclesRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		/// <summary>
		/// SessionID
		/// </summary>
		public Int64 SessionID { get; set; }

		/// <summary>
		/// InventoryCheck.ID
		/// </summary>
		public Int64 InventoryCheckID { get; set; }
		#endregion

		#region Constructors

		public ListInventoryCheckVehiclesRequestPayload()
		{
			Logger.Trace("[ListInventoryCheckVehiclesRequestPayload:ListInventoryCheckVehiclesRequestPayload]");

			// Both IDs start at -1 and keep that value until the caller fills them in.
			SessionID = -1;
			InventoryCheckID = -1;

		}
		#endregion
	}

	public class ListInventoryCheckVehiclesRequest : RangerRequest<ListInventoryCheckVehiclesRequestPayload>
	{
		#region Constructors

		public ListInventoryCheckVehiclesRequest()
		{
			Logger.Trace("[ListInventoryCheckVehiclesRequest:ListInventoryCheckVehiclesRequest]");
		}
		#endregion

		#region Public Properties
		public ListInventoryCheckVehiclesRequestPayload listInventoryCheckVehiclesRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}

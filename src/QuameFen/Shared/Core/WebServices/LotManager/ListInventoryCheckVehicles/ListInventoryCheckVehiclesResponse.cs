/*
 * Response side of the check-vehicle listing: the payload carries a list of
 * InventoryCheckVehicleDataObject entries named InventoryCheckVehicles, and the response wraps
 * that payload through RangerResponse.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{		
	public class ListInventoryCheckVehiclesResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		// 
		// InventoryCheckVehicles
		//
		public List<InventoryCheckVehicleDataObject> InventoryCheckVehicles { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// InventoryCheckVehicles is not created here and stays null until assigned, so readers
		/// must allow for null as well as an empty list.
		/// </summary>
		public ListInventoryCheckVehiclesResponsePayload()
		{
			Logger.Trace("[ListInventoryCheckVehiclesResponsePayload:ListInventoryCheckVehiclesResponsePayload]");
		}

		#endregion
	}

	public class ListInventoryCheckVehiclesResponse : RangerResponse<ListInventoryCheckVehiclesResponsePayload>
	{
		#region Constructors
		
		public ListInventoryCheckVehiclesResponse()
		{
			Logger.Trace("[ListInventoryCheckVehiclesResponse:ListInventoryCheckVehiclesResponse]");
		}

		#endregion
	}
}

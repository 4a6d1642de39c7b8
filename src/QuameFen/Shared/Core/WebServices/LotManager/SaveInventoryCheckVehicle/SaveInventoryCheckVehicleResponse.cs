/*
 * Response types for saving an inventory-check vehicle. The payload adds no fields of its own, so
 * a response carries only what the RangerResponsePayload and RangerResponse bases define, and both
 * constructors just write a trace line.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{		
	public class SaveInventoryCheckVehicleResponsePayload : RangerResponsePayload
	{
		#region Constructors

		public SaveInventoryCheckVehicleResponsePayload()
		{
			Logger.Trace("[SaveInventoryCheckVehicleResponsePayload:SaveInventoryCheckVehicleResponsePayload]");
		}

		#endregion
	}

	public class SaveInventoryCheckVehicleResponse : RangerResponse<SaveInventoryCheckVehicleResponsePayload>
	{
		#region Constructors

		public SaveInventoryCheckVehicleResponse()
		{
			Logger.Trace("[SaveInventoryCheckVehicleResponse:SaveInventoryCheckVehicleResponse]");
		}

		#endregion
	}
}

/*
 * Binds the check-vehicle listing request to its endpoint by passing the lot-management segment,
 * the "listInventoryCheckVehicles" segment and the request to the base constructor. The body only
 * writes a trace line.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
	public class ListInventoryCheckVehiclesService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "listInventoryCheckVehicles";

		#endregion

		#region Constructors

		public ListInventoryCheckVehiclesService(ListInventoryCheckVehiclesRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[ListInventoryCheckVehiclesService:ListInventoryCheckVehiclesService]");
		}
		#endregion
	}
}

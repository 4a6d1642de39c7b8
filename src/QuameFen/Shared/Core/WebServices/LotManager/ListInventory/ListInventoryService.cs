/*
 * Binds the inventory-listing request to its endpoint by passing the lot-management segment, the
 * "listInventory" segment and the request to the base constructor.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
	public class ListInventoryService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "listInventory";

		#endregion

		#region Constructors

		public ListInventoryService(ListInventoryRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[ListInventoryService:ListInventoryService]");
		}
		#endregion
	}
}

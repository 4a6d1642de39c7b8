/*
 * Binds the inventory-check listing request to its endpoint by passing the lot-management segment,
 * the "listInventoryChecks" segment and the request to the base constructor.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
	public class ListInventoryChecksService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "listInventoryChecks";

		#endregion

		#region Constructors

		public ListInventoryChecksService(ListInventoryChecksRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[ListInventoryChecksService:ListInventoryChecksService]");
		}
		#endregion
	}
}

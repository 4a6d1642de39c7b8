/*
 * Binds the save-inventory-check request to its endpoint by passing the lot-management segment,
 * the "saveInventoryCheck" segment and the request to the base constructor.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
	public class SaveInventoryCheckService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "saveInventoryCheck";

		#endregion

		#region Constructors

		public SaveInventoryCheckService(SaveInventoryCheckRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[SaveInventoryCheckService:SaveInventoryCheckService]");
		}
		#endregion
	}
}

/*
 * Binds the condition-listing request to its endpoint by passing the lot-management segment, the
 * "listVehicleConditionItems" segment and the request to the base constructor.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
	public class ListConditionService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "listVehicleConditionItems";

		#endregion

		#region Constructors

		public ListConditionService(ListConditionRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[ListConditionService:ListConditionService]");
		}
		#endregion
	}
}

/*
 * Binds the make and model request to its endpoint by passing the lot-management segment, the
 * "listVehicleMakesAndModels" segment and the request to the base constructor. The body only
 * writes a trace line.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels
{
	public class ListVehicleMakesAndModelsService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "listVehicleMakesAndModels";
		#endregion

		#region Constructors

		public ListVehicleMakesAndModelsService(ListVehicleMakesAndModelsRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[ListVehicleMakesAndModelsService:ListVehicleMakesAndModelsService]");
		}
		#endregion
	}
}

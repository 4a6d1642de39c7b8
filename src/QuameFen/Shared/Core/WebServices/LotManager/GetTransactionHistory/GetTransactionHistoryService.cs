/*
 * Binds the transaction-history request to its endpoint: the constructor passes the shared
 * lot-management segment, the "getTransactionHistory" segment and the request to the base class,
 * and adds only a trace line.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
	public class GetTransactionHistoryService : RangerService
	{
		#region Data Elements

		protected const string SERVICE_URL_SEGMENT = "getTransactionHistory";

		#endregion

		#region Constructors

		public GetTransactionHistoryService(GetTransactionHistoryRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[GetTransactionHistoryService:GetTransactionHistoryService]");
		}
		#endregion
	}
}

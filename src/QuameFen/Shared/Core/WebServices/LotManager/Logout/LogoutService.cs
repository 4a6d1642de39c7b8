/*
 * Binds the logout request to its endpoint, whose segment is "logoff", by passing that segment,
 * the lot-management segment and the request to the base constructor.
 */
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Logout
{
	public class LogoutService : RangerService
	{
		#region Data Elements
		protected const string SERVICE_URL_SEGMENT = "logoff";
		#endregion

		#region Constructors

		public LogoutService(LogoutRequest oRequest)
			: base(LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest)
		{
			Logger.Trace("[LogoutService:LogoutService]");
		}
		#endregion
	}
}

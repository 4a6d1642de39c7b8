/*
 * Response types for the logoff call. The payload adds no fields, so the response carries only
 * what the RangerResponsePayload and RangerResponse bases define.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Logout
{
	public class LogoutResponsePayload : RangerResponsePayload
	{
		#region Constructors

		public LogoutResponsePayload()
		{
			Logger.Trace("[LogoutResponsePayload:LogoutResponsePayload]");
		}

		#endregion
	}

	public class LogoutResponse : RangerResponse<LogoutResponsePayload>
	{
		#region Constructors
		
		public LogoutResponse()
		{
			Logger.Trace("[LogoutResponse:LogoutResponse]");
		}
		#endregion
	}
}

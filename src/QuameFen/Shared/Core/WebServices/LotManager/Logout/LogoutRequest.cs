/*
 * Request for ending a session: the payload carries only the session ID, and LogoutRequest wraps
 * it and exposes it again as logoffUserRequest.
 */
using System;
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Logout
{
	public class LogoutRequestPayload : RangerRequestPayload
	{
		#region Public Properties
		/// <summary>
		/// SessionID
		/// </summary>
		public Int64 SessionID { get; set; }
		#endregion

		#region Constructors

		public LogoutRequestPayload()
		{
			Logger.Trace("[LogoutRequestPayload:LogoutRequestPayload]");

			// SessionID starts at 0 here, whereas the other lot-manager payloads start their
			// session IDs at -1.
			SessionID = 0;
		}
		#endregion
	}

	public class LogoutRequest : RangerRequest<LogoutRequestPayload>
	{
		#region Constructors

		public LogoutRequest()
		{
			Logger.Trace("[LogoutRequest:LogoutRequest]");
		}
		#endregion

		#region Public Properties
		public LogoutRequestPayload logoffUserRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}

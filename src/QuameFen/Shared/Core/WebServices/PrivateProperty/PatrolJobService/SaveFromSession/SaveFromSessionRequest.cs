/*
 * Request types for the save-from-session call: the payload carries a session ID, a company lot ID
 * and an all-lots flag, and req exposes the inherited Payload.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.Common;

	public class SaveFromSessionRequestPayload : RangerRequestPayload
	{
		public long SessionID { get; set; }
		public long CompanyLotID { get; set; }
		public bool AllLotsInProperty { get; set; }

		public SaveFromSessionRequestPayload ()
		{
			Logger.Trace("[SaveFromSessionRequestPayload:SaveFromSessionRequestPayload]");

			// The IDs start at zero and the flag at false, so these are the values sent if a
			// caller never sets them.
			this.SessionID = 0;
			this.CompanyLotID = 0;
			this.AllLotsInProperty = false;
		}
	}

	public class SaveFromSessionRequest : RangerRequest<SaveFromSessionRequestPayload>
	{
		public SaveFromSessionRequest ()
		{
			Logger.Trace("[SaveFromSessionRequest:SaveFromSessionRequest]");
		}

		public SaveFromSessionRequestPayload req { 
			get { 
				return this.Payload;
			}
		}
	}
}

/*
 * Response types for the save-from-session call; the payload adds no fields to
 * RangerResponsePayload, and both constructors only write a trace line.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.Common;

	public class SaveFromSessionResponsePayload : RangerResponsePayload
	{
		public SaveFromSessionResponsePayload ()
		{
			Logger.Trace("[SaveFromSessionResponsePayload:SaveFromSessionResponsePayload]");
		}
	}

	public class SaveFromSessionResponse : RangerResponse<SaveFromSessionResponsePayload>
	{
		public SaveFromSessionResponse ()
		{
			Logger.Trace("[SaveFromSessionResponse:SaveFromSessionResponse]");
		}
	}
}

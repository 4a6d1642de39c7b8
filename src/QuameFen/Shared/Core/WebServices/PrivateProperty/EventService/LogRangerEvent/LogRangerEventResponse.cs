/*
 * Response types for the event-logging call; the payload adds no fields to RangerResponsePayload,
 * and both constructors only write a trace line.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.LogRangerEvent
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.Common;

	public class LogRangerEventResponsePayload : RangerResponsePayload
	{
		public LogRangerEventResponsePayload ()
		{
			Logger.Trace("[LogRangerEventResponsePayload:LogRangerEventResponsePayload]");
		}
	}

	public class LogRangerEventResponse : RangerResponse<LogRangerEventResponsePayload>
	{
		public LogRangerEventResponse ()
		{
			Logger.Trace("[LogRangerEventResponse:LogRangerEventResponse]");
		}
	}
}

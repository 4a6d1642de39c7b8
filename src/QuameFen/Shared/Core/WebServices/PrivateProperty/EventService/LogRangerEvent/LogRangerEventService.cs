/*
 * Event-logging service that sets its method URL segment to logRangerEvent; the base constructor
 * runs first, so the event service URL segment is already in place.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.LogRangerEvent
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.Common;

	public class LogRangerEventService : RangerEventService
	{
		protected const string METHOD_URL_SEGMENT = "logRangerEvent";

		public LogRangerEventService ()
		{
			Logger.Trace("[LogRangerEventService:LogRangerEventService:1]");

			this.MethodUrlSegment = METHOD_URL_SEGMENT;
		}
	}
}

/*
 * Base for event service calls that stores the service URL segment in its constructor;
 * LogRangerEventService extends it by setting the method segment.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.Common
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.Common;

	public class RangerEventService : RangerService
	{
		protected const string SERVICE_URL_SEGMENT = "http://test.patrolhub.example/pp/eventService.asmx/";

		public RangerEventService ()
		{
			Logger.Trace("[RangerEventService:RangerEventService]");

			this.ServiceUrlSegment = SERVICE_URL_SEGMENT;
		}
	}
}

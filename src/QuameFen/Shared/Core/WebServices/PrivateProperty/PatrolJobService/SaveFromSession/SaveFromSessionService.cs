/*
 * Save-from-session service that sets its method URL segment to saveFromSession and inherits
 * everything else from RangerPatrolJobService.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common;

	public class SaveFromSessionService : RangerPatrolJobService
	{
		protected const string METHOD_URL_SEGMENT = "saveFromSession";

		public SaveFromSessionService ()
		{
			Logger.Trace("[SaveFromSessionService:SaveFromSessionService:1]");

			this.MethodUrlSegment = METHOD_URL_SEGMENT;
		}
	}
}

/*
 * Selects the saveStatus method. RangerPatrolJobService provides the service part and this
 * constructor sets the method segment.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    // class SaveStatusService
    public class SaveStatusService : RangerPatrolJobService
    {
        // consts
        protected const string METHOD_URL_SEGMENT = "saveStatus";

        // ctor()
        public SaveStatusService()
        {
            Logger.Trace("[SaveStatusService:SaveStatusService:1]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }

    } // SaveStatusService
}

/*
 * Base for patrol job service calls. It sets the inherited ServiceUrlSegment to the patrol job
 * service root, and each subclass supplies its own MethodUrlSegment.
 */
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common
{
    public class RangerPatrolJobService : QuameFen.Shared.Core.WebServices.Common.RangerService
    {
        #region Constructors
        public RangerPatrolJobService()
        {
            Logger.Trace("[RangerPatrolJobService:RangerPatrolJobService]");

            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
        #endregion

        #region Public Constants
        /// <summary>
        /// Ends with a slash so that a method segment such as "getByID" can follow it directly.
        /// </summary>
        protected const string SERVICE_URL_SEGMENT = "http://test.patrolservice.example/pp/patrolJobService.asmx/";
        #endregion
    }
}

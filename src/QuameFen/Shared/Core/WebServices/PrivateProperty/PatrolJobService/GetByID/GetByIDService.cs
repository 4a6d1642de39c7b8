/*
 * Service for the getByID call. It inherits the patrol job service root and sets MethodUrlSegment
 * to "getByID".
 */
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
	public class GetByIDService : Common.RangerPatrolJobService
    {
        #region Constructors
        public GetByIDService()
        {
            Logger.Trace("[GetByIDService:GetByIDService:1]");
            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
        #endregion

        #region Public Constants
        protected const string METHOD_URL_SEGMENT = "getByID";
        #endregion
    } 
}

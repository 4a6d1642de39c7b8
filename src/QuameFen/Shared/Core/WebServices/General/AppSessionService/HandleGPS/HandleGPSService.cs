/*
 * Configures the app session service for GPS reports by setting its method URL segment to
 * "handleGPS" at construction. It declares no other members.
 */
using QuameFen.Shared.Core.WebServices.General.AppSessionService.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    public class HandleGPSService : RangerAppSessionService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "handleGPS";

        #endregion Constants
    
        #region Constructors

        public HandleGPSService() : base()
        {
            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }

        #endregion Constructors
    }
}

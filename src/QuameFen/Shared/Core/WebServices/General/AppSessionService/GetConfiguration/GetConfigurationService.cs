/*
 * Service for the app session method "getConfiguration".
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using System;
    using QuameFen.Shared.Core.WebServices.General.AppSessionService.Common;

    #endregion

    public class GetConfigurationService : RangerAppSessionService
    {
        protected const String METHOD_URL_SEGMENT = "getConfiguration";

        #region Construction

        public GetConfigurationService() : base()
        {
            // This segment is the only thing this class sets; everything else comes from the base
            // service.
            MethodUrlSegment = METHOD_URL_SEGMENT;
        }

        #endregion
    }
}

/*
 * Service for the violation method "handleTowJobStatus".
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using System;
    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class HandleTowJobStatusService : RangerViolationService
    {
        protected const String METHOD_URL_SEGMENT = "handleTowJobStatus";

        #region Construction

        public HandleTowJobStatusService() : base()
        {
            Logger.Trace("[HandleTowJobStatusService:HandleTowJobStatusService]");

            // Setting this segment is the only step that separates this service from its base
            // class.
            MethodUrlSegment = METHOD_URL_SEGMENT;
        }

        #endregion
    }
}

/*
 * Service for the violation method "update".
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    #region Using Directives

    using System;
    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class UpdateService : RangerViolationService
    {
        protected const String METHOD_URL_SEGMENT = "update";

        #region Construction

        public UpdateService() : base()
        {
            Logger.Trace("[UpdateService:UpdateService]");

            // Setting this segment is the only step that separates this service from its base
            // class.
            MethodUrlSegment = METHOD_URL_SEGMENT;
        }

        #endregion
    }
}

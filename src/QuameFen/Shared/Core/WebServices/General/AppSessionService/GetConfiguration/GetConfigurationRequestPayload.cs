/*
 * Request body for getConfiguration, carrying only the session id whose configuration is asked
 * for.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using System;
    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class GetConfigurationRequestPayload : RangerRequestPayload
    {
        #region Properties
        public Int64 SessionID { get; set; }

        #endregion

        #region Construction

        public GetConfigurationRequestPayload() : base()
        {
            Logger.Trace("[GetConfigurationRequestPayload:GetConfigurationRequestPayload]");

            // Zero until the caller sets the real session id.
            SessionID = 0;
        }

        #endregion
    }
}

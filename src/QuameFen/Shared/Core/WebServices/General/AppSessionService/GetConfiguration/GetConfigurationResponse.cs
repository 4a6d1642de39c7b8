/*
 * Typed response for the getConfiguration call, whose payload is a
 * GetConfigurationResponsePayload.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class GetConfigurationResponse : RangerResponse<GetConfigurationResponsePayload>
    {
        #region Construction

        public GetConfigurationResponse() : base()
        {
            Logger.Trace("[GetConfigurationResponse:GetConfigurationResponse]");
        }

        #endregion
    }
}

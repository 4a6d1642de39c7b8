/*
 * Response body for getConfiguration, holding the returned configuration.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class GetConfigurationResponsePayload : RangerResponsePayload
    {
        #region Construction

        public GetConfigurationResponsePayload() : base()
        {
            Logger.Trace("[GetConfigurationResponsePayload:GetConfigurationResponsePayload]");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until filled in, for example when the reply carries no configuration.
        /// </summary>
        public ConfigurationDataObject Configuration { get; set; }

        #endregion
    }
}

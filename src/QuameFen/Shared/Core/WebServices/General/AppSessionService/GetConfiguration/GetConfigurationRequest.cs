/*
 * Wraps a GetConfigurationRequestPayload in the shared request type for the getConfiguration call.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class GetConfigurationRequest : RangerRequest<GetConfigurationRequestPayload>
    {
        #region Properties

        /// <summary>
        /// Read-only view of the inherited Payload under the name req; there is no setter, so the
        /// payload is replaced only through the base class.
        /// </summary>
        public GetConfigurationRequestPayload req { get { return base.Payload; } }

        #endregion

        #region Construction

        public GetConfigurationRequest() : base()
        {
            Logger.Trace("[GetConfigurationRequest:GetConfigurationRequest]");
        }

        #endregion
    }
}

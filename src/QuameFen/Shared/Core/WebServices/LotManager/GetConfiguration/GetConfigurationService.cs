/*
 * Binds a get-configuration request to a fixed service base address and the "getConfiguration"
 * segment by passing all three to the base constructor, adding only a trace entry.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetConfiguration
{
    public class GetConfigurationService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "getConfiguration";

        /// <summary>
        /// The request goes to the base class unchanged; this class keeps no state of its own.
        /// </summary>
        public GetConfigurationService(GetConfigurationRequest oRequest) :
            base ("https://test.lots.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[GetConfigurationService:GetConfigurationService]");
        }
    }
}

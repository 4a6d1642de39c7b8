/*
 * Defines the request for the get-configuration call: a wrapper typed to its payload and a payload
 * that carries a session number.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetConfiguration
{
    public class GetConfigurationRequest : RangerRequest<GetConfigurationRequestPayload>
    {
        public GetConfigurationRequest()
        {
            Logger.Trace("[GetConfigurationRequest:GetConfigurationRequest]");
        }
        /// <summary>
        /// Exposes the inherited Payload under a second name; it has no setter, so the payload
        /// cannot be replaced through this property.
        /// </summary>
        public GetConfigurationRequestPayload getConfigurationRequest { get { return Payload; } }
    }
    public class GetConfigurationRequestPayload : RangerRequestPayload
    {
        public GetConfigurationRequestPayload()
        {
            Logger.Trace("[GetConfigurationRequestPayload:GetConfigurationRequestPayload]"); 
            // Starts at zero until a caller assigns the session to send.
            SessionID = 0;
        }
        public long SessionID { get; set; }
    }
}

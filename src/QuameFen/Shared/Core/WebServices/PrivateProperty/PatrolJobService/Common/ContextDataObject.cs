/*
 * Context block carried by SaveStatusRequestPayload: patrol job, session and protocol version. The
 * constructor sets the version to 1 on every new instance.
 */
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common
{
    // class ContextDataObject
    public class ContextDataObject : BaseJsonObject
    {
        // ctor()
        public ContextDataObject() 
        {
            protocolVersion = 1; // V1
        }

        // properties
        public long patrolJobID { get; set; }
        public long sessionID { get; set; }

        public long protocolVersion { get; set; }
    }
}

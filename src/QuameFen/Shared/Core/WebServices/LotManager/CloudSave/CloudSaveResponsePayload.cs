/*
 * Response body with no fields of its own; whatever it carries comes from RangerResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.CloudSave
{
    public class CloudSaveResponsePayload : RangerResponsePayload
    {
        public CloudSaveResponsePayload() : base()
        {
            Logger.Trace("[CloudSaveResponsePayload:CloudSaveResponsePayload]");
        }
    }
}

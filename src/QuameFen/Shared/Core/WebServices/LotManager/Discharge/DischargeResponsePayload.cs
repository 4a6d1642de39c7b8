/*
 * Response body with no fields of its own; whatever it carries comes from RangerResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    public class DischargeResponsePayload : RangerResponsePayload
    {
        public DischargeResponsePayload() : base()
        {
            Logger.Trace("[DischargeResponsePayload:DischargeResponsePayload]");
        }
    }
}

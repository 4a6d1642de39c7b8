/*
 * Response envelope for handleDischargeFromLot; the generic argument makes its payload a
 * DischargeResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    public class DischargeResponse : RangerResponse<DischargeResponsePayload>
    {
        public DischargeResponse() : base()
        {
            Logger.Trace("[DischargeResponse:DischargeResponse]");
        }
    }
}

/*
 * Response envelope for getHolds; its payload is a GetHoldResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    public class GetHoldResponse : RangerResponse<GetHoldResponsePayload>
    {
        public GetHoldResponse() : base()
        {
            Logger.Trace("[GetHoldResponse:GetHoldResponse]");
        }
    }
}

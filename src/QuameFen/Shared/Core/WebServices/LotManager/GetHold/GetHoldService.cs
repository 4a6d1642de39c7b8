/*
 * Ties a GetHoldRequest to the getHolds operation by passing the fixed service base, that segment
 * and the request to RangerService.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    public class GetHoldService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "getHolds";

        public GetHoldService(GetHoldRequest oRequest)
            : base("http://test.lotservice.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[GetHoldService:GetHoldService]");
        }
    }
}

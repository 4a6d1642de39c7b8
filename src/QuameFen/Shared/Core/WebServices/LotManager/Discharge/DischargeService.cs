/*
 * Ties a DischargeRequest to the handleDischargeFromLot operation by passing the fixed service
 * base, that segment and the request to RangerService.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    public class DischargeService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "handleDischargeFromLot";

        public DischargeService(DischargeRequest oRequest)
            : base("http://test.lotservice.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[DischargeService:DischargeService]");
        }
    }
}

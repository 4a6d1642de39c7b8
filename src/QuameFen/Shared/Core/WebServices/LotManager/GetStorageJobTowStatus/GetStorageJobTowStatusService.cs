/*
 * Ties a GetStorageJobTowStatusRequest to the getStorageJobTowStatus operation by passing the
 * fixed service base, that segment and the request to the RangerService base constructor.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus
{
    public class GetStorageJobTowStatusService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "getStorageJobTowStatus";

        public GetStorageJobTowStatusService(GetStorageJobTowStatusRequest oRequest)
            : base("http://test.lotservice.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[GetStorageJobTowStatusService:GetStorageJobTowStatusService]");
        }
    }
}

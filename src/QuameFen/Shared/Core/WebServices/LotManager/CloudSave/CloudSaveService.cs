/*
 * Ties a CloudSaveRequest to the saveCloudDocumentReference operation by passing the fixed service
 * base, that segment and the request to RangerService.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.CloudSave
{
    public class CloudSaveService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "saveCloudDocumentReference";

        public CloudSaveService(CloudSaveRequest oRequest)
            : base("http://test.lotservice.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[CloudSaveService:CloudSaveService]");
        }
    }
}

/*
 * Base for the lot service calls. It sets the service URL segment, and each method-specific
 * service adds its own method segment on top.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common
{
    public class RangerLotService : RangerService
    {
        // consts
        protected const string SERVICE_URL_SEGMENT = "http://test.lotservice.example/pp/lotService.asmx/";

        // ctor()
        public RangerLotService()
        {
            Logger.Trace("[RangerLotService:RangerLotService]");

            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}

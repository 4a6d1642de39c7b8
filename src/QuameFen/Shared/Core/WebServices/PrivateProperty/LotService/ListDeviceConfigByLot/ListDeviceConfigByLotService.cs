/*
 * Selects the listDeviceConfigByLot method. RangerLotService's constructor sets the service
 * segment first, and this constructor then sets the method segment to the const.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot
{
    // class ListDeviceConfigByLotService
    public class ListDeviceConfigByLotService : RangerLotService
    {
        // consts
        protected const string METHOD_URL_SEGMENT = "listDeviceConfigByLot";

        // ctor()
        public ListDeviceConfigByLotService()
        {
            Logger.Trace("[ListDeviceConfigByLotService:ListDeviceConfigByLotService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }

    } // ListDeviceConfigByLotService
}

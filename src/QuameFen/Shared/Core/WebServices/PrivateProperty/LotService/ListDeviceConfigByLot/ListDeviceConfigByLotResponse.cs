/*
 * Response envelope for listDeviceConfigByLot. It binds RangerResponse to
 * ListDeviceConfigByLotResponsePayload and adds only a construction trace.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot
{
    // class ListDeviceConfigByLotResponse
    public class ListDeviceConfigByLotResponse : RangerResponse<ListDeviceConfigByLotResponsePayload>
    {
        // ctor()
        public ListDeviceConfigByLotResponse() 
        {
            Logger.Trace("[ListDeviceConfigByLotResponse:ListDeviceConfigByLotResponse]");
        }

    } // ListDeviceConfigByLotResponse
}

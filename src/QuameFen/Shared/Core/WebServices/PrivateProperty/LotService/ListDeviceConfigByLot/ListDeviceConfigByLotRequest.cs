/*
 * Request envelope for the listDeviceConfigByLot call, typed to
 * ListDeviceConfigByLotRequestPayload. The read-only req property hands back the base Payload
 * object itself.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot
{
    // class ListDeviceConfigByLotRequest
    public class ListDeviceConfigByLotRequest : RangerRequest<ListDeviceConfigByLotRequestPayload>
    {
        // ctor()
        public ListDeviceConfigByLotRequest() 
        {
            Logger.Trace("[ListDeviceConfigByLotRequest:ListDeviceConfigByLotRequest]");
        }

        // req - public accessor for Payload
        public ListDeviceConfigByLotRequestPayload req
        {
            get
            {
                // Returns the same instance as Payload, so fields set through req change the
                // request.
                return (Payload);
            }
        }

    } // ListDeviceConfigByLotRequest
}

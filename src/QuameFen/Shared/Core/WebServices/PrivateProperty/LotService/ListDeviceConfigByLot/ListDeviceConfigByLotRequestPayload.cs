/*
 * Payload for listDeviceConfigByLot, carrying a single ID. The constructor sets it to 0.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot
{
    // class ListDeviceConfigByLotRequestPayload
    public class ListDeviceConfigByLotRequestPayload : RangerRequestPayload
    {
        // ctor()
        public ListDeviceConfigByLotRequestPayload()
        {
            Logger.Trace("[ListDeviceConfigByLotRequestPayload:ListDeviceConfigByLotRequestPayload]");

            // Explicitly 0, which is also the long default, so an unset ID stays 0.
            ID = 0;
        }

        // properties
        public long ID { get; set; }

    } // ListDeviceConfigByLotRequestPayload

}

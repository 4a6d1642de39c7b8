/*
 * Payload for listLotsAndPropertiesByCompany with one id. The name is lower case here, unlike ID
 * in the ListDeviceConfigByLot payload, so the serialized names differ.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany
{
    // class ListLotsAndPropertiesByCompanyRequestPayload
    public class ListLotsAndPropertiesByCompanyRequestPayload : RangerRequestPayload
    {
        // ctor()
        public ListLotsAndPropertiesByCompanyRequestPayload()
        {
            Logger.Trace("[ListLotsAndPropertiesByCompanyRequestPayload:ListLotsAndPropertiesByCompanyRequestPayload]");

            // Explicitly starts at 0, the long default.
            id = 0;
        }

        // properties
        public long id { get; set; }

    } // ListLotsAndPropertiesByCompanyRequestPayload

}

/*
 * Response envelope for listLotsAndPropertiesByCompany. It binds RangerResponse to its payload
 * type and adds only a construction trace.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany
{
    // class ListLotsAndPropertiesByCompanyResponse
    public class ListLotsAndPropertiesByCompanyResponse : RangerResponse<ListLotsAndPropertiesByCompanyResponsePayload>
    {
        // ctor()
        public ListLotsAndPropertiesByCompanyResponse() 
        {
            Logger.Trace("[ListLotsAndPropertiesByCompanyResponse:ListLotsAndPropertiesByCompanyResponse]");
        }

    } // ListLotsAndPropertiesByCompanyResponse
}

/*
 * Request envelope for listLotsAndPropertiesByCompany, typed to its payload. The read-only req
 * property returns the base Payload unchanged, so the company id can be filled in through it.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany
{
    // class ListLotsAndPropertiesByCompanyRequest
    public class ListLotsAndPropertiesByCompanyRequest : RangerRequest<ListLotsAndPropertiesByCompanyRequestPayload>
    {
        // ctor()
        public ListLotsAndPropertiesByCompanyRequest() 
        {
            Logger.Trace("[ListLotsAndPropertiesByCompanyRequest:ListLotsAndPropertiesByCompanyRequest]");
        }

        // req - public accessor for Payload
        public ListLotsAndPropertiesByCompanyRequestPayload req
        {
            get
            {
                // No setter, so req always mirrors Payload.
                return (Payload);
            }
        }


    } // ListLotsAndPropertiesByCompanyRequest
}

/*
 * Selects the listLotsAndPropertiesByCompany method. RangerLotService's constructor sets the
 * service segment first, and this constructor then sets the method segment to the const.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany
{
    // class ListLotsAndPropertiesByCompanyService
    public class ListLotsAndPropertiesByCompanyService : RangerLotService
    {
        // consts
        protected const string METHOD_URL_SEGMENT = "listLotsAndPropertiesByCompany";

        // ctor()
        public ListLotsAndPropertiesByCompanyService() 
        {
            Logger.Trace("[ListLotsAndPropertiesByCompanyService:ListLotsAndPropertiesByCompanyService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }

    } // ListLotsAndPropertiesByCompanyService
}

/*
 * Ties an EditVehicleConditionItemRequest to the editVehicleConditionItem operation by passing the
 * fixed service base, that segment and the request to the RangerService base constructor.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    public class EditVehicleConditionItemService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "editVehicleConditionItem";

        public EditVehicleConditionItemService(EditVehicleConditionItemRequest oRequest)
            : base("http://test.lotservice.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[EditConditionItemService:EditConditionItemService]");
        }
    }
}

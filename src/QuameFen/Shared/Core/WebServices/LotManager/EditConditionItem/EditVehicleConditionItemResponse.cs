/*
 * Response envelope for editVehicleConditionItem; the generic argument makes its payload an
 * EditVehicleConditionItemResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    public class EditVehicleConditionItemResponse : RangerResponse<EditVehicleConditionItemResponsePayload>
    {
        public EditVehicleConditionItemResponse() : base()
        {
            Logger.Trace("[EditVehicleConditionItemResponse:EditVehicleConditionItemResponse]");
        }
    }
}

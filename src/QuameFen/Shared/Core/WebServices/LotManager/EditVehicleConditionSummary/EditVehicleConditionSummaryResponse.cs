/*
 * Response envelope for editVehicleConditionSummary; the generic argument makes its payload an
 * EditVehicleConditionSummaryResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    public class EditVehicleConditionSummaryResponse : RangerResponse<EditVehicleConditionSummaryResponsePayload>
    {
        public EditVehicleConditionSummaryResponse() : base()
        {
            Logger.Trace("[EditVehicleConditionSummaryResponse:EditVehicleConditionSummaryResponse]");
        }
    }
}

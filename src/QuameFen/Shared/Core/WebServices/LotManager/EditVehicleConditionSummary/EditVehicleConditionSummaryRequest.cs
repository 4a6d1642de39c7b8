/*
 * Request envelope for the editVehicleConditionSummary operation, typed on RangerRequest with an
 * EditVehicleConditionSummaryRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    public class EditVehicleConditionSummaryRequest : RangerRequest<EditVehicleConditionSummaryRequestPayload>
    {
        public EditVehicleConditionSummaryRequest() : base()
        {
            Logger.Trace("[EditVehicleConditionSummaryRequest:EditVehicleConditionSummaryRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload under the operation's own name, so changes made
        /// through either name are shared.
        /// </summary>
        public EditVehicleConditionSummaryRequestPayload editVehicleConditionSummaryRequest
        {
            get { return this.Payload; }
        }
    }
}

/*
 * Request envelope for the editVehicleConditionItem operation, typed on RangerRequest with an
 * EditVehicleConditionItemRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    public class EditVehicleConditionItemRequest : RangerRequest<EditVehicleConditionItemRequestPayload>
    {
        public EditVehicleConditionItemRequest() : base()
        {
            Logger.Trace("[EditVehicleConditionItemRequest:EditVehicleConditionItemRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload under the operation's own name, so changes made
        /// through either name are shared.
        /// </summary>
        public EditVehicleConditionItemRequestPayload editVehicleConditionItemRequest
        {
            get { return this.Payload; }
        }
    }
}

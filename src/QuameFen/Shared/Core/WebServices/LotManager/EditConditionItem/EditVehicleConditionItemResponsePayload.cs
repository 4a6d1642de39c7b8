/*
 * Response body for a condition item edit. Items reuses the ConditionDataObject type from the
 * ListCondition namespace, and the constructor leaves it null until it is assigned.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.LotManager.ListCondition;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    public class EditVehicleConditionItemResponsePayload : RangerResponsePayload
    {
        public EditVehicleConditionItemResponsePayload() : base()
        {
            Logger.Trace("[EditVehicleConditionItemResponsePayload:EditVehicleConditionItemResponsePayload]");
        }

        public List<ConditionDataObject> Items { get; set; }

    }
}

/*
 * Fields for editing one vehicle condition item. ID and DamageLevel are strings here, unlike the
 * long ids used in the other payloads. SessionID and JobID start at -1 and the four strings start
 * empty.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    public class EditVehicleConditionItemRequestPayload : RangerRequestPayload
    {
        public EditVehicleConditionItemRequestPayload() : base()
        {
            Logger.Trace("[EditVehicleConditionItemRequestPayload:EditVehicleConditionItemRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.ID = string.Empty;
            this.Section = string.Empty;
            this.DamageLevel = string.Empty;
            this.Notes = string.Empty;
        }

        public long SessionID { get; set; }
        public long JobID { get; set; }
        public string ID { get; set; }
        public string Section { get; set; }
        public string DamageLevel { get; set; }
        public string Notes { get; set; }
    }
}

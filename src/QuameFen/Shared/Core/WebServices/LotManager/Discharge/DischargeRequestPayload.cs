/*
 * Fields of a discharge request. SessionID and JobID start at -1 and Comments starts empty, so
 * Comments is not null unless a caller sets it to null.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    public class DischargeRequestPayload : RangerRequestPayload
    {
        public DischargeRequestPayload() : base()
        {
            Logger.Trace("[DischargeRequestPayload:DischargeRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.Comments = String.Empty;
        }

        public long SessionID { get; set; }
        public long JobID { get; set; }
        public string Comments { get; set; }
    }
}

/*
 * Fields for listing a job's holds. SessionID and JobID start at -1, and RowCount is a string
 * defaulting to "ALL", so a numeric limit would be passed as text.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    public class GetHoldRequestPayload : RangerRequestPayload
    {
        public GetHoldRequestPayload() : base()
        {
            Logger.Trace("[GetHoldRequestPayload:GetHoldRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.RowCount = "ALL";
        }

        public long SessionID { get; set; }

        public long JobID { get; set; }

        public string RowCount { get; set; }
    }
}

/*
 * Fields for asking about one job's tow status: SessionID and JobID only, both starting at -1.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus
{
    public class GetStorageJobTowStatusRequestPayload : RangerRequestPayload
    {
        public GetStorageJobTowStatusRequestPayload() : base()
        {
            Logger.Trace("[GetStorageJobTowStatusRequestPayload:GetStorageJobTowStatusRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
        }

        public long SessionID { get; set; }
        public long JobID {get; set;}
    }
}

/*
 * Response body carrying one job's tow timeline. The constructor gives JobID -1 and every
 * timestamp DateTime.MinValue, the same baseline that TowStatus uses. TowStatus copies these seven
 * fields one by one, so a step with no time stays MinValue after the copy. Adding or renaming a
 * timestamp here needs the same change in TowStatus.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus
{
    public class GetStorageJobTowStatusResponsePayload : RangerResponsePayload
    {
        public GetStorageJobTowStatusResponsePayload() : base()
        {
            Logger.Trace("[GetStorageJobTowStatusResponsePayload:GetStorageJobTowStatusResponsePayload]");
            this.JobID = -1;
            this.AssignedTime = DateTime.MinValue;
            this.EnrouteTime = DateTime.MinValue;
            this.ArrivedTime = DateTime.MinValue;
            this.HookedTime = DateTime.MinValue;
            this.DroppedTime = DateTime.MinValue;
            this.ClearedTime = DateTime.MinValue;
        }                

        public long JobID { get; set; }
        public DateTime AssignedTime {get; set;}
        public DateTime EnrouteTime {get; set;}
        public DateTime ArrivedTime {get; set;}
        public DateTime HookedTime {get; set;}
        public DateTime DroppedTime {get; set;}
        public DateTime ClearedTime { get; set; }
    }
}

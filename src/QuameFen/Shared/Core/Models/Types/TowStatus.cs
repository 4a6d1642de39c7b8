/*
 * Holds one job's tow timeline, from assigned through cleared, as an app-side model copied from
 * the tow status response payload. Both constructors start from the same baseline: JobID -1 and
 * every timestamp DateTime.MinValue. Callers can compare a timestamp with MinValue to find a step
 * that has no time. The payload constructor chains to the parameterless one first, so a null
 * payload yields that baseline instance instead of throwing.
 */
using System;

using QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Types
{
    public class TowStatus
    {
        public TowStatus()
        {
            this.JobID = -1;
            this.AssignedTime = DateTime.MinValue;
            this.EnrouteTime = DateTime.MinValue;
            this.ArrivedTime = DateTime.MinValue;
            this.HookedTime = DateTime.MinValue;
            this.DroppedTime = DateTime.MinValue;
            this.ClearedTime = DateTime.MinValue;
        }

        /// <summary>
        /// Copies each field one by one, replacing the defaults. A new timestamp on the payload
        /// therefore also needs a matching property and assignment here.
        /// </summary>
        public TowStatus(GetStorageJobTowStatusResponsePayload oTowStatusResponsePayload) : this()
        {
            if(null != oTowStatusResponsePayload)
            {
                JobID = oTowStatusResponsePayload.JobID;
                AssignedTime = oTowStatusResponsePayload.AssignedTime;
                EnrouteTime = oTowStatusResponsePayload.EnrouteTime;
                ArrivedTime = oTowStatusResponsePayload.ArrivedTime;
                HookedTime = oTowStatusResponsePayload.HookedTime;
                DroppedTime = oTowStatusResponsePayload.DroppedTime;
                ClearedTime = oTowStatusResponsePayload.ClearedTime;
            }
        }

        public long JobID { get; set; }
        public DateTime AssignedTime {get; set;}
        public DateTime EnrouteTime {get; set;}
        public DateTime ArrivedTime {get; set;}
        public DateTime HookedTime {get; set;}
        public DateTime DroppedTime {get; set;}
        public DateTime ClearedTime { get; set; }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}

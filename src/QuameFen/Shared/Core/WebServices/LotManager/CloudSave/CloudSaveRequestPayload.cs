/*
 * Fields for saving a cloud document reference against a job. SessionID and JobID start at -1, and
 * Source, Path, Description and Label start as empty strings, so none of these strings is null
 * unless a caller sets it to null.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.CloudSave
{
    public class CloudSaveRequestPayload : RangerRequestPayload
    {
        public CloudSaveRequestPayload() : base()
        {
            Logger.Trace("[EditVehicleConditionItemRequestPayload:EditVehicleConditionItemRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.Source = String.Empty;
            this.Path = String.Empty;
            this.Description = String.Empty;
            this.Label = String.Empty;
        }

        public long SessionID { get; set; }
        public long JobID { get; set; }
        public string Source { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
        public string Label { get; set; }

    }
}

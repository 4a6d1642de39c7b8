/*
 * Fields for listing a job's notes. SessionID and JobID start at -1 and RowCount defaults to
 * "ALL". TypeFilter and ExcerptLength are strings that start empty, so even a length is sent as
 * text.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    public class GetNoteRequestPayload : RangerRequestPayload
    {
        public GetNoteRequestPayload() : base()
        {
            Logger.Trace("[GetNotePayload:GetNoteRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.RowCount = "ALL";
            this.TypeFilter = string.Empty;
            this.ExcerptLength = string.Empty;
        }

        public long SessionID { get; set; }

        public long JobID { get; set; }

        public string RowCount { get; set; }

        public string TypeFilter { get; set; }

        public string ExcerptLength { get; set; }
    }
}

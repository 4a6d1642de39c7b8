/*
 * Fields of a save-note request. The constructor puts -1 in SessionID, JobID and ID, an empty
 * string in NoteText and a fixed code in NoteType, and callers overwrite the values they need
 * before sending.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    public class AddNoteRequestPayload : RangerRequestPayload
    {
        public AddNoteRequestPayload() : base()
        {
            Logger.Trace("[AddNotePayload:AddNoteRequestPayload]");
            this.SessionID = -1;
            this.JobID = -1;
            this.ID = -1;
            this.NoteType = "DMJI";
            this.NoteText = String.Empty;
        }

        public long SessionID { get; set; }
        public long ID { get; set; }
        public long JobID { get; set; }
        public string NoteType { get; set; }
        public string NoteText { get; set; }
    }
}

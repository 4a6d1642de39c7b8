/*
 * Response body for getNotes. Items holds NoteDataObject records and stays null unless it is
 * assigned.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    public class GetNoteResponsePayload : RangerResponsePayload
    {
        public GetNoteResponsePayload() : base()
        {
            Logger.Trace("[GetNoteResponsePayload:GetNoteResponsePayload]");
        }

        public List<NoteDataObject> Items { get; set; }
    }
}

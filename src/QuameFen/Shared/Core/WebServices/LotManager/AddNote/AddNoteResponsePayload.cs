/*
 * Response body for saving a note. The constructor does not set Items, so it stays null unless
 * something assigns it.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    public class AddNoteResponsePayload : RangerResponsePayload
    {
        public AddNoteResponsePayload() : base()
        {
            Logger.Trace("[AddNoteResponsePayload:AddNoteResponsePayload]");
        }

        public List<AddNoteDataObject> Items { get; set; }

    }
}

/*
 * Response envelope for saveJobNote; the generic argument makes its payload an
 * AddNoteResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    public class AddNoteResponse : RangerResponse<AddNoteResponsePayload>
    {
        public AddNoteResponse() : base()
        {
            Logger.Trace("[AddNoteResponse:AddNoteResponse]");
        }
    }
}

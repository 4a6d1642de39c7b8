/*
 * Response envelope for getNotes; its payload is a GetNoteResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    public class GetNoteResponse : RangerResponse<GetNoteResponsePayload>
    {
        public GetNoteResponse() : base()
        {
            Logger.Trace("[GetNoteResponse:GetNoteResponse]");
        }
    }
}

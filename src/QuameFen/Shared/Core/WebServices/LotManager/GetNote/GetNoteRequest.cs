/*
 * Request envelope for the getNotes operation, typed on RangerRequest with a
 * GetNoteRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    public class GetNoteRequest : RangerRequest<GetNoteRequestPayload>
    {
        public GetNoteRequest() : base()
        {
            Logger.Trace("[GetNoteRequest:GetNoteRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload, so changes made through either name are shared.
        /// </summary>
        public GetNoteRequestPayload getNotesRequest
        {
            get { return this.Payload; }
        }
    }
}

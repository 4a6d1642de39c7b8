/*
 * Request envelope for the saveJobNote operation, typed on RangerRequest with an
 * AddNoteRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    public class AddNoteRequest : RangerRequest<AddNoteRequestPayload>
    {
        public AddNoteRequest() : base()
        {
            Logger.Trace("[AddNoteRequest:AddNoteRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload under a second name, so an edit made through either
        /// one changes both.
        /// </summary>
        public AddNoteRequestPayload saveJobNoteRequest
        {
            get { return this.Payload; }
        }
    }
}

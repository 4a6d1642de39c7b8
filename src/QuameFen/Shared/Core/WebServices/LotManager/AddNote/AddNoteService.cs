/*
 * Ties an AddNoteRequest to the saveJobNote operation by passing the fixed service base, that
 * segment and the request to the RangerService base constructor.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    public class AddNoteService : RangerService
    {
        protected const string SERVICE_URL_SEGMENT = "saveJobNote";

        public AddNoteService(AddNoteRequest oRequest)
            : base("http://test.lotservice.example/trackerws/lotmasterservice.asmx/", SERVICE_URL_SEGMENT, oRequest)
        {
            Logger.Trace("[AddNoteService:AddNoteService]");
        }
    }
}

/*
 * Sends one note for the current storage job to the add-note web service and reports the outcome
 * as an ExecuteResult. Execute takes the session ID and the StorageJobID from the
 * ConfigurationDataModel registered in the TinyIoC container, so both must be stored there before
 * it is called; only the note text comes from the caller. The service's ErrorInfo is copied into
 * the result, and Success is set only when that ErrorInfo reports success.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.AddNote;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.AddNote
{
    public class AddNoteModel : RangerModel
    {
        #region Constructors and Destructor

        public AddNoteModel()
        {
        }

        #endregion

        #region Methods

        #region Data Services Action Methods

        #region Execute

        public virtual async Task<ExecuteResult> Execute(string sNoteText)
        {
            // Created before the try block so that a result is still returned when a later step
            // throws; in that case the catch only logs, and Success and ErrorMessage keep the
            // values the result was constructed with.
            var result = new ExecuteResult();
            try
            {
                Logger.Trace("[AddNoteModel:Execute]");

                var data = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                var lSessionID = await data.Get<long>("SessionID");
                var lJobID = await data.Get<long>("StorageJobID");

                Logger.Trace("[NoteModel:Execute] lSessionID=" + lSessionID);
                Logger.Trace("[NoteModel:Execute] lJobID=" + lJobID);

                var payload = new AddNoteRequestPayload();
                payload.SessionID = lSessionID;
                payload.JobID = lJobID;
                payload.NoteText = sNoteText;

                var request = new AddNoteRequest();
                request.Payload = payload;

                var requestService = new AddNoteService(request);
                var response = await requestService.ExecuteAsync<AddNoteResponse>();

                // A missing response, payload or ErrorInfo is reported as a communication failure,
                // not as a server error, and no error details are copied in.
                if (response != null && response.Payload != null && response.Payload.ErrorInfo != null)
                {
                    var responsePayload = response.Payload;
                    result.SetErrorDetails(responsePayload.ErrorInfo);
                    if (responsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[AddNoteModel:Execute] Successful");
                        Logger.Trace("[AddNoteModel:Execute] oResponsePayload=" + responsePayload);

                        result.Success = true;
                    }
                }
                else
                {
                    result.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[AddNoteModel:Execute] EXCEPTION E=" + e);
            }

            Logger.Trace("[AddNoteModel:Execute] oResult=" + result);
            return result;
        }

        #endregion

        #endregion

        #endregion
    }
}

/*
 * Fetches the notes of the current storage job from the get-note web service and turns each one
 * into a NoteResult. Execute reads the session ID and the StorageJobID from the
 * ConfigurationDataModel registered in TinyIoC, so both must be stored before the call. The
 * response's ErrorInfo is copied into the ExecuteResult, and the note list and Success are filled
 * in only when that ErrorInfo reports success; otherwise Result is left unassigned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.GetNote;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Note
{
    public class NoteModel : RangerModel
    {
        #region Constructors and Destructor

        public NoteModel()
        {
        }

        #endregion

        #region Methods

        #region Data Services Action Methods

        #region ExecuteSearch

        public virtual async Task<ExecuteResult<List<NoteResult>>> Execute()
        {
            var result = new ExecuteResult<List<NoteResult>>();
            try
            {
                Logger.Trace("[NoteModel:ExecuteSearch]");

                var data = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                var lSessionID = await data.Get<long>("SessionID");
                var lJobID = await data.Get<long>("StorageJobID");

                Logger.Trace("[NoteModel:ExecuteSearch] lSessionID=" + lSessionID);
                Logger.Trace("[NoteModel:ExecuteSearch] lJobID=" + lJobID);

                var payload = new GetNoteRequestPayload();
                payload.SessionID = lSessionID;
                payload.JobID = lJobID;

                var request = new GetNoteRequest();
                request.Payload = payload;

                var requestService = new GetNoteService(request);
                var response = await requestService.ExecuteAsync<GetNoteResponse>();

                if (response != null && response.Payload != null && response.Payload.ErrorInfo != null)
                {
                    var responsePayload = response.Payload;
                    result.SetErrorDetails(responsePayload.ErrorInfo);
                    if (responsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[NoteModel:ExecuteSearch] Successful");
                        Logger.Trace("[NoteModel:ExecuteSearch] oResponsePayload=" + responsePayload);

                        // The list is assigned before the loop. If Items is null or a conversion
                        // throws, the catch leaves an empty or partly filled list in Result while
                        // Success stays unset.
                        result.Result = new List<NoteResult>();
                        // One NoteResult is made per data object, in the service's order, so an
                        // empty Items gives an empty list with Success set.
                        foreach (var dataObject in responsePayload.Items)
                        {
                            result.Result.Add(new NoteResult(dataObject));
                        }

                        result.Success = true;
                    }
                }
                else
                {
                    // Reached when the response, its payload or its ErrorInfo is missing.
                    result.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[NoteModel:ExecuteSearch] EXCEPTION E=" + e);
            }

            Logger.Trace("[NoteModel:ExecuteSearch] oResult=" + result);
            return result;
        }

        #endregion

        #endregion

        #endregion
    }
}

/*
 * Lists and edits the condition items recorded for the current storage job through two web service
 * calls. Both methods resolve ConfigurationDataModel from the TinyIoC container and read the
 * stored SessionID and StorageJobID, so those values must be saved before either method is called.
 * Each method builds a request payload, awaits the service and turns the response's ErrorInfo into
 * an ExecuteResult. Exceptions are logged, and the partly filled result is returned instead of the
 * exception. ExecuteList maps each returned ConditionDataObject into a ConditionResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem;
using QuameFen.Shared.Core.WebServices.LotManager.ListCondition;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
    /// <summary>
    /// Model for Condition
    /// </summary>
    public class ConditionModel : RangerModel
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ConditionModel()
        {
        }

        /// <summary>
        /// Execute List
        /// </summary>
        public virtual async Task<ExecuteResult<List<ConditionResult>>> ExecuteList()
        {
            // The result is created before the try, so one is returned on every path, including
            // when anything inside the try throws.
            ExecuteResult<List<ConditionResult>> oResult = new ExecuteResult<List<ConditionResult>>();

            try
            {
                Logger.Trace("[ConditionModel:ExecuteSearch]");
                ConfigurationDataModel oConfigurationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                // The job comes from configuration rather than from a parameter, so the list
                // always reflects the currently stored StorageJobID.
                long lSessionID = await oConfigurationDataModel.Get<long>("SessionID");
                long lJobID = await oConfigurationDataModel.Get<long>("StorageJobID");
                Logger.Trace("[ConditionModel:ExecuteSearch] lJobID=" + lJobID);

                ListConditionRequestPayload oRequestPayload = new ListConditionRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                oRequestPayload.JobID = lJobID;

                ListConditionRequest oRequest = new ListConditionRequest();
                oRequest.Payload = oRequestPayload;

                ListConditionService oService = new ListConditionService(oRequest);
                ListConditionResponse oResponse = await oService.ExecuteAsync<ListConditionResponse>();

                // All three must be present to read a server outcome. A missing response, payload
                // or ErrorInfo is reported as "Communication Failure" instead.
                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    ListConditionResponsePayload oResponsePayload = oResponse.Payload;
                    // Error details are copied whether or not the call succeeded, so a server-side
                    // failure still reaches the caller, and this method does not set Success in
                    // that case.
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[ConditionModel:ExecuteSearch] Successful");
                        Logger.Trace("[ConditionModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);
                        // Result is assigned only on success. If Items were null, the foreach
                        // would throw and the catch would log it, so the caller would get an empty
                        // list with Success not set.
                        oResult.Result = new List<ConditionResult>();
                        foreach (ConditionDataObject oItem in oResponsePayload.Items)
                        {
                            oResult.Result.Add(new ConditionResult(oItem));
                        }
                        oResult.Success = true;
                    }
                }
                else
                {
                    oResult.ErrorMessage = "Communication Failure";
                }

            }
            catch (Exception e)
            {
                // The exception is not rethrown, so the caller sees only what oResult held at the
                // moment of the throw.
                Logger.Trace("[ConditionModel:ExecuteSearch] EXEPTION E=" + e.ToString());
            }

            Logger.Trace("[ConditionModel:ExecuteSearch] oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Execute Edit
        /// </summary>
        public virtual async Task<ExecuteResult> ExecuteEdit(
            string sID,
            string sSection,
            string sDamageLevel,
            string sNotes
            )
        {
            ExecuteResult oResult = new ExecuteResult();

            try
            {
                Logger.Trace("[ConditionModel:ExecuteEdit]");
                ConfigurationDataModel oConfigurationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                long lSessionID = await oConfigurationDataModel.Get<long>("SessionID");
                // As in ExecuteList, the job is taken from configuration, and the four string
                // arguments are placed in the payload unchanged.
                long lJobID = await oConfigurationDataModel.Get<long>("StorageJobID");
                Logger.Trace("[ConditionModel:ExecuteEdit] lJobID=" + lJobID);

                EditVehicleConditionItemRequestPayload oRequestPayload = new EditVehicleConditionItemRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                oRequestPayload.JobID = lJobID;
                oRequestPayload.DamageLevel = sDamageLevel;
                oRequestPayload.ID = sID;
                oRequestPayload.Section = sSection;
                oRequestPayload.Notes = sNotes;

                EditVehicleConditionItemRequest oRequest = new EditVehicleConditionItemRequest();
                oRequest.Payload = oRequestPayload;

                EditVehicleConditionItemService oService = new EditVehicleConditionItemService(oRequest);
                EditVehicleConditionItemResponse oResponse = await oService.ExecuteAsync<EditVehicleConditionItemResponse>();

                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    EditVehicleConditionItemResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[ConditionModel:ExecuteEdit] Successful");
                        Logger.Trace("[ConditionModel:ExecuteEdit] oResponsePayload=" + oResponsePayload);

                        // An edit returns no data, so the outcome is signalled only through
                        // Success and the error details set above.
                        oResult.Success = true;
                    }
                }
                else
                {
                    oResult.ErrorMessage = "Communication Failure";
                }

            }
            catch (Exception e)
            {
                Logger.Trace("[ConditionModel:ExecuteEdit] EXEPTION E=" + e.ToString());
            }

            Logger.Trace("[ConditionModel:ExecuteEdit] oResult=" + oResult);
            return oResult;
        }

        #endregion

    }
}

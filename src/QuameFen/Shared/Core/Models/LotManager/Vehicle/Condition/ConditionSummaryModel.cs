/*
 * Saves a vehicle's condition summary by sending the fields of a SaveConditionSummaryRequest to
 * the edit-vehicle-condition-summary web service. ExecuteSave reads SessionID from
 * ConfigurationDataModel, which it resolves through TinyIoC. It then copies the summary into the
 * request payload, awaits the service and converts the response's ErrorInfo into an
 * ExecuteResult<Boolean>. Exceptions are logged rather than rethrown.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
    /// <summary>
    /// Model for ConditionSummaryModel
    /// </summary>
    public class ConditionSummaryModel : RangerModel
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ConditionSummaryModel()
        {

        }

        /// <summary>
        /// ExecuteSave
        /// </summary>
        public virtual async Task<ExecuteResult<Boolean>> ExecuteSave(
            SaveConditionSummaryRequest oSummary
            )
        {
            ExecuteResult<Boolean> oResult = new ExecuteResult<Boolean>();

            try
            {
                Logger.Trace("[ConditionSummaryModel:ExecuteSave]");
                ConfigurationDataModel oConfigurationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                // Unlike ConditionModel, this method takes the job id from the passed summary, not
                // from the stored StorageJobID. It does not call oSummary.Validate, so a summary
                // still holding the default JobID of -1 is sent as is.
                long lSessionID = await oConfigurationDataModel.Get<long>("SessionID");

                EditVehicleConditionSummaryRequestPayload oRequestPayload = new EditVehicleConditionSummaryRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                // A null oSummary throws NullReferenceException here. The catch logs it, and the
                // result is returned with Success not set.
                oRequestPayload.JobID = oSummary.JobID;
                oRequestPayload.DetailedAssessmentCompleteFlag = oSummary.DetailedAssessmentComplete;
                oRequestPayload.DrivableType = oSummary.DrivableType;
                oRequestPayload.OverallDamageLevel = oSummary.OverallDamageLevel;
                // Comments is always sent empty, because the summary request has no field for it.
                oRequestPayload.Comments = String.Empty;

                EditVehicleConditionSummaryRequest oRequest = new EditVehicleConditionSummaryRequest();
                oRequest.Payload = oRequestPayload;

                EditVehicleConditionSummaryService oService = new EditVehicleConditionSummaryService(oRequest);
                EditVehicleConditionSummaryResponse oResponse = await oService.ExecuteAsync<EditVehicleConditionSummaryResponse>();

                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    EditVehicleConditionSummaryResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[ConditionSummaryModel:ExecuteSave] Successful");
                        Logger.Trace("[ConditionSummaryModel:ExecuteSave] oResponsePayload=" + oResponsePayload);

                        // Only Success and the error details are set, and Result is never
                        // assigned, so callers should read Success rather than Result.
                        oResult.Success = true;
                    }
                }
                else
                {
                    // Reached when the response, its payload or its ErrorInfo is missing.
                    oResult.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[ConditionSummaryModel:ExecuteSave] EXEPTION E=" + e.ToString());
            }

            Logger.Trace("[ConditionSummaryModel:ExecuteSave] oResult=" + oResult);
            return oResult;
        }

        #endregion

    }
}

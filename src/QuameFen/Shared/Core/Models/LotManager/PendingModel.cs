/*
 * Gives the lot manager access to pending storage jobs through web services: a search limited to
 * pending jobs, saving a new pending vehicle, admitting a job to a lot, and reading a job's tow
 * status. Add and admit both go through the SaveJob service and differ only in the fields sent and
 * the admit flag, while tow status uses its own service. Each call reads the current session ID
 * from the ConfigurationDataModel registered in the TinyIoC container and sends it with the
 * request. Each call then turns the reply's ErrorInfo into an ExecuteResult instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus;
using QuameFen.Shared.Core.WebServices.LotManager.SaveJob;
using BririDex.Shared.Core.Diagnostics;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.LotManager
{
    /// <summary>
    /// Holds no fields of its own; only ExecuteSearch changes inherited state, by replacing
    /// SearchQuery, and every other method builds fresh request objects per call.
    /// </summary>
    public class PendingModel : SearchModel
    {
        #region Database Search

         public PendingModel()
        {
        }

		/// <summary>
		/// Replaces SearchQuery with a new query whose only set criterion is ShowPending, so
		/// criteria left from an earlier search on this instance are discarded, then returns the
		/// base search result unchanged.
		/// </summary>
		public override async Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch()
		{
            Logger.Trace("[PendingModel:ExecuteSearch]");

            // Set the search parameters for Pending Jobs.
            this.SearchQuery = new SearchQuery
                {
                    ShowPending = true
                };

            // Perform the web service call.
            var oResult = await base.ExecuteSearch();

            // Return the search result.
            return oResult;
		}

        #endregion



        #region Database Insert - WEB SERVICE CALL

		/// <summary>
		/// Creates a new job from a pending vehicle through SaveJob; unlike ExecuteAdmit it sends
		/// Notes but no JobID. If oPendingVehicle is null the request carries only the session ID.
		/// The result's string value is never filled; callers read Success and the error details.
		/// </summary>
		public async Task<ExecuteResult<string>> ExecuteAdd(PendingVehicle oPendingVehicle)
		{
            var oResult = new ExecuteResult<string>();

            Logger.Trace("[PendingModel:ExecuteAdd]");
            try
            {
                // Retrieve the latest active session ID.
                var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                // The session ID must already be stored under the key SessionID; it is read on
                // every call, so a session changed between calls is the one sent.
                var lSessionID = await oConfigurationDataModel.Get<Int64>("SessionID");

                Logger.Trace("[PendingModel:ExecuteAdd] lSessionID=" + lSessionID);

                // Build the Web Service request.
                var oRequestPayload = new SaveJobRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                if (oPendingVehicle != null)
                {
                    oRequestPayload.LotID = oPendingVehicle.LotID;
                    oRequestPayload.Barcode = oPendingVehicle.Barcode;
                    oRequestPayload.Notes = oPendingVehicle.Notes;
                    oRequestPayload.Year = oPendingVehicle.Year;
                    oRequestPayload.Color = oPendingVehicle.Color;
                    oRequestPayload.Make = oPendingVehicle.Make;
                    oRequestPayload.Model = oPendingVehicle.Model;
                    oRequestPayload.VIN = oPendingVehicle.VIN;
                    oRequestPayload.LicensePlate = oPendingVehicle.LicensePlate;
                    oRequestPayload.LicensePlateState = oPendingVehicle.LicensePlateState;
                }

                var oRequest = new SaveJobRequest
                {
                    Payload = oRequestPayload
                };
                var oSaveJobService = new SaveJobService(oRequest);

                var oResponse = await oSaveJobService.ExecuteAsync<SaveJobResponse>();
                // All three levels must be non-null before the reply is used; when ErrorInfo is
                // present it is passed to SetErrorDetails whether or not it reports success, and
                // Success is set only when IsSuccess is true.
                if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    var oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[PendingModel:ExecuteAdd] Successful");
                        Logger.Trace("[PendingModel:ExecuteAdd] oResponsePayload=" + oResponsePayload);

                        oResult.Success = true;
                    }
                    else
                    {
                    }
                }
                else
                {
                    // A missing response, payload or ErrorInfo gets this fixed message, and
                    // Success is not set on this path.
                    oResult.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception E)
            {
                // Any exception, from the session lookup or the service call, is logged and not
                // rethrown, so the caller gets the result as built up to that point.
                Logger.Trace("[PendingModel:ExecuteAdd] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[PendingModel:ExecuteAdd] oResult=" + oResult);
            return oResult;
		}


		/// <summary>
		/// Admits an existing pending job to a lot by sending SaveJob with AdmitToLotFlag, the
		/// JobID and the admit start time; Notes is not sent. With a null vehicle neither the flag
		/// nor any vehicle field is set, so the request holds just the session ID.
		/// </summary>
		public async Task<ExecuteResult<string>> ExecuteAdmit(PendingVehicle oPendingVehicle)
		{
            var oResult = new ExecuteResult<string>();

            Logger.Trace("[PendingModel:ExecuteAdmit]");
            try
            {
                // Retrieve the latest active session ID.
                var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                var lSessionID = await oConfigurationDataModel.Get<Int64>("SessionID");

                Logger.Trace("[PendingModel:ExecuteAdmit] lSessionID=" + lSessionID);

                // Build the Web Service request.
                var oRequestPayload = new SaveJobRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                if (oPendingVehicle != null)
                {
                    oRequestPayload.AdmitToLotFlag = true;
                    oRequestPayload.JobID = oPendingVehicle.JobID;
                    oRequestPayload.LotID = oPendingVehicle.LotID;
                    oRequestPayload.Barcode = oPendingVehicle.Barcode;
                    oRequestPayload.Year = oPendingVehicle.Year;
                    oRequestPayload.Color = oPendingVehicle.Color;
                    oRequestPayload.Make = oPendingVehicle.Make;
                    oRequestPayload.Model = oPendingVehicle.Model;
                    oRequestPayload.VIN = oPendingVehicle.VIN;
                    oRequestPayload.LicensePlate = oPendingVehicle.LicensePlate;
                    oRequestPayload.LicensePlateState = oPendingVehicle.LicensePlateState;
                    // Sends the enum member name as text, for example NOW, DROP or CLR.
                    oRequestPayload.AdmitStartTimeType = oPendingVehicle.AdmitStartTimeType.ToString();
                    // The start timestamp is split into a date and a 24-hour time without
                    // separator, so 14:05 becomes 1405. The slash in the date pattern is the
                    // culture's date separator, and the current culture applies since none is
                    // passed. Left at the constructor's DateTime.MinValue, the time sent is 0000.
                    oRequestPayload.AdmitStartDate = oPendingVehicle.AdmitStartTimestamp.ToString("yyyy/MM/dd");
                    oRequestPayload.AdmitStartTime = oPendingVehicle.AdmitStartTimestamp.ToString("HHmm");
                }

                var oRequest = new SaveJobRequest
                {
                    Payload = oRequestPayload
                };
                var oSaveJobService = new SaveJobService(oRequest);

                var oResponse = await oSaveJobService.ExecuteAsync<SaveJobResponse>();
                if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    var oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[PendingModel:ExecuteAdmit] Successful");
                        Logger.Trace("[PendingModel:ExecuteAdmit] oResponsePayload=" + oResponsePayload);

                        oResult.Success = true;
                    }
                    else
                    {
                    }
                }
                else
                {
                    oResult.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[PendingModel:ExecuteAdd] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[PendingModel:ExecuteAdd] oResult=" + oResult);
            return oResult;
        }

        #endregion



        #region Database Update - WEB SERVICE CALL

        /// <summary>
        /// Fetches the tow status of one job through GetStorageJobTowStatus; Result is filled only
        /// on success, with a TowStatus built from the whole response payload, and stays unset
        /// otherwise.
        /// </summary>
        public async Task<ExecuteResult<TowStatus>> ExecuteTowStatus(Int64 lJobId)
        {
            var oResult = new ExecuteResult<TowStatus>();

            Logger.Trace("[PendingModel:ExecuteTowStatus]");
            try
            {
                // Retrieve the latest active session ID.
                var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                var lSessionID = await oConfigurationDataModel.Get<Int64>("SessionID");

                Logger.Trace("[PendingModel:ExecuteTowStatus] lSessionID=" + lSessionID);

                // Build the Web Service request.
                var oRequestPayload = new GetStorageJobTowStatusRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                // The job ID is taken here as an Int64, whereas PendingVehicle keeps JobID as a
                // string.
                oRequestPayload.JobID = lJobId;

                var oRequest = new GetStorageJobTowStatusRequest
                {
                    Payload = oRequestPayload
                };
                var oGetStorageJobsService = new GetStorageJobTowStatusService(oRequest);

                var oResponse = await oGetStorageJobsService.ExecuteAsync<GetStorageJobTowStatusResponse>();
                if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    var oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[PendingModel:ExecuteTowStatus] Successful");
                        Logger.Trace("[PendingModel:ExecuteTowStatus] oResponsePayload=" + oResponsePayload);

                        oResult.Result = new TowStatus(oResponsePayload);
                        oResult.Success = true;
                    }
                    else
                    {
                    }
                }
                else
                {
                    oResult.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[PendingModel:ExecuteTowStatus] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[PendingModel:ExecuteTowStatus] oResult=" + oResult);
            return oResult;
        }

        #endregion
    }
}

/*
 * Runs the lot-manager search limited to active, dischargeable jobs, and sends a discharge request
 * for a single job. ExecuteSearch sets its own query and then hands off to the base search.
 * ExecuteDischarge reads the session ID from the configuration model resolved through TinyIoC. It
 * wraps that ID, the job ID and the comment in a request payload, calls the discharge service, and
 * turns the response into an ExecuteResult.
 */
using System;
using QuameFen.Shared.Core.Models.LotManager;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Models.Types;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using TinyIoC;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.Discharge;



namespace QuameFen.Shared.Core.Models.LotManager.Discharge
{
	public class DischargeModel : SearchModel
	{


		public DischargeModel ()
		{
			Logger.Trace ("[DischargeModel:DischargeModel]");
		}
			
		/// <summary>
		/// A new query is built on every call, so any SearchQuery a caller set on this model is
		/// replaced before the base search runs.
		/// </summary>
		public async override Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch()
		{
			Logger.Trace ("[DischargeModel:ExecuteSearch]");

			SearchQuery oQuery = new SearchQuery ();
			oQuery.ShowActive = true;
			oQuery.ShowDischargeableOnly = true;

			this.SearchQuery = oQuery;
			return await base.ExecuteSearch ();
			 
		}
			
		public virtual async Task<ExecuteResult> ExecuteDischarge(long lJobID, string sComment)
		{
			ExecuteResult oResult = new ExecuteResult ();

			try
			{
				Logger.Trace ("[DischargeModel:ExecuteDischarge]");

				// Get the model

				ConfigurationDataModel oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel> ();

				long lSessionID = await oConfigurationModel.Get<long> ("SessionID");
				Logger.Trace ("[DischargeModel:ExecuteDischarge] lSessionID retrieved");

				DischargeRequestPayload oRequestPayload = new DischargeRequestPayload ();

				oRequestPayload.SessionID = lSessionID;
				oRequestPayload.JobID = lJobID;

				oRequestPayload.Comments = sComment.ForceString ();
			
				DischargeRequest oRequest = new DischargeRequest ();
				oRequest.Payload = oRequestPayload;

				DischargeService oService = new DischargeService (oRequest);
				DischargeResponse oResponse = await oService.ExecuteAsync<DischargeResponse> ();

				// Error details are copied whenever ErrorInfo exists, even when the call failed,
				// but Success is set true only when IsSuccess says so. A missing response, payload
				// or ErrorInfo is reported as a communication failure.
				if (oResponse != null && oResponse.Payload!=null && oResponse.Payload.ErrorInfo != null)
				{
					DischargeResponsePayload oResponsePayload = oResponse.Payload;
					oResult.SetErrorDetails (oResponsePayload.ErrorInfo);
					if (oResponsePayload.ErrorInfo.IsSuccess()) {

						// This is success
						Logger.Trace ("[DischargeModel:ExecuteDischarge] Successful");

						Logger.Trace ("[DischargeModel:ExecuteDischarge] oResponsePayload=" + oResponsePayload);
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
				// Exceptions are only logged, so the caller gets oResult as it stood when the
				// exception was thrown, and Success has not been set by this method.
				Logger.Trace ("[DischargeModel:ExecuteDischarge] EXEPTION E=" + e.ToString ());
			}

			Logger.Trace ("[DischargeModel:ExecuteDischarge] oResult=" + oResult);

			return oResult;
			 
		}




	}

}

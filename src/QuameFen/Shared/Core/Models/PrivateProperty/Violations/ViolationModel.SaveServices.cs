/*
 * Wraps four violation web-service calls (save, save status, fetch by ID and tow-job status
 * handling) in one repeated pattern on the partial ViolationModel. Each method builds an empty
 * ExecuteResult and hands it, with the request payload, to a new ServiceInvoker typed for that
 * call. It also passes a callback that traces the outcome and sets Success to true. The invoker's
 * returned result replaces the local one. Exceptions are caught and traced, not rethrown, so
 * callers must inspect the returned result instead of relying on catching errors.
 */
#region Namespace Inclusions

using System;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database.Outbox;

using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;

#endregion

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
	public partial class ViolationModel : RangerModel, IOutboxSender
	{
		public async Task<ExecuteResult<SaveResponsePayload>> ExecuteSave (SaveRequestPayload oRequestPayload)
		{
			// Created before the try so that a failure still leaves a non-null result to return;
			// the same instance is also handed to the invoker.
			var oResult = new ExecuteResult<SaveResponsePayload> ();
			try {
				Logger.Trace ("[ViolationModel:ExecuteSave]");
				var oServiceInvoker = new ServiceInvoker ();
				// The six type arguments select the request wrapper, request payload, response
				// wrapper, response payload, service and result payload type. The callback's own
				// traces mark it as the success path, and the value the invoker returns replaces
				// oResult.
				oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveRequest,SaveRequestPayload,SaveResponse,SaveResponsePayload,SaveService,SaveResponsePayload>(
					oRequestPayload, 
					oResult,
					async delegate(SaveResponsePayload oResponsePayload,ExecuteResult<SaveResponsePayload> oExecuteResult) {
						Logger.Trace ("[ViolationModel:ExecuteSave:Success] Success");
						Logger.Trace("[ViolationModel:ExecuteSave:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));
						
						// Success is set only here, so a result that never passed through this
						// callback keeps whatever Success value the invoker or the constructor
						// gave it.
						oExecuteResult.Success = true;
					}
				);
				Logger.Trace ("[ViolationModel:ExecuteSave] Invoke complete");
			}
			catch(Exception E) {
				// The exception is swallowed here; oResult still refers to the instance created
				// above, because the assignment from the invoker never completed.
				Logger.Trace ("[ViolationModel:ExecuteSave] EXEPTION E=" + E.ToString());
		
			}
			
			// oResult is concatenated directly, so this trace shows whatever its ToString
			// produces.
			Logger.Trace ("[ViolationModel:ExecuteSave] oResult=" + oResult);
			return(oResult);
		
		}

		/// <summary>
		/// Follows the same pattern as ExecuteSave, aimed at the status-save service types.
		/// </summary>
		public async Task<ExecuteResult<SaveStatusResponsePayload>> ExecuteSaveStatus (SaveStatusRequestPayload oRequestPayload)
		{
			var oResult = new ExecuteResult<SaveStatusResponsePayload>();
			
			try {
				Logger.Trace ("[ViolationModel:ExecuteSaveStatus]");
				var oServiceInvoker = new ServiceInvoker();
				oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveStatusRequest,SaveStatusRequestPayload,SaveStatusResponse,SaveStatusResponsePayload,SaveStatusService,SaveStatusResponsePayload>(
					oRequestPayload, oResult,
					async delegate (SaveStatusResponsePayload oResponsePayload,ExecuteResult<SaveStatusResponsePayload> oExecuteResult) {
						Logger.Trace ("[ViolationModel:ExecuteSaveStatus:Success] Success");
						Logger.Trace("[ViolationModel:ExecuteSaveStatus:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));
						oExecuteResult.Success = true;
					}
				);
				Logger.Trace ("[ViolationModel:ExecuteSaveStatus] Invoke complete");
			}
			catch(Exception E) {
				Logger.Trace ("[ViolationModel:ExecuteSaveStatus] EXEPTION E=" + E.ToString());
		
			}
			
			Logger.Trace ("[ViolationModel:ExecuteSaveStatus] oResult=" + oResult);
			return(oResult);
		
		}

		/// <summary>
		/// Follows the same pattern for looking up one violation. The fetched data comes back only
		/// inside the returned result, since the callback writes no field of this model.
		/// </summary>
		public async Task<ExecuteResult<GetViolationByIDResponsePayload>>ExecuteGetViolationByID(GetViolationByIDRequestPayload oRequestPayload)
		{
			var oResult = new ExecuteResult<GetViolationByIDResponsePayload>();

			try {
				Logger.Trace ("[ViolationModel:ExecuteGetViolationByID]");
				var oServiceInvoker = new ServiceInvoker();
				oResult = await oServiceInvoker.InvokeWebServiceMethod<GetViolationByIDRequest,GetViolationByIDRequestPayload,GetViolationByIDResponse,GetViolationByIDResponsePayload,GetViolationByIDService,GetViolationByIDResponsePayload>(
					oRequestPayload, oResult,
					async delegate (GetViolationByIDResponsePayload oResponsePayload,ExecuteResult<GetViolationByIDResponsePayload> oExecuteResult) {
						Logger.Trace ("[ViolationModel:ExecuteGetViolationByID:Success] Success");
						Logger.Trace("[ViolationModel:ExecuteGetViolationByID:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

						oExecuteResult.Success = true;
					}
				);
				Logger.Trace ("[ViolationModel:ExecuteGetViolationByID] Invoke complete");
			}
			
			catch(Exception E) {
				Logger.Trace ("[ViolationModel:ExecuteGetViolationByID] EXEPTION E=" + E.ToString());
		
			}
			
			Logger.Trace ("[ViolationModel:ExecuteGetViolationByID] oResult=" + oResult);
			return(oResult);
		}

		/// <summary>
		/// Follows the same pattern for tow-job status; unlike the other three methods, its
		/// callback does not trace the response payload.
		/// </summary>
		public async Task<ExecuteResult<HandleTowJobStatusResponsePayload>> ExecuteHandleTowJobStatus (HandleTowJobStatusRequestPayload oRequestPayload)
		{
			var oResult = new ExecuteResult<HandleTowJobStatusResponsePayload> ();
			try {
				Logger.Trace ("[ViolationModel:ExecuteHandleTowJobStatus]");
				var oServiceInvoker = new ServiceInvoker ();
				oResult = await oServiceInvoker.InvokeWebServiceMethod<HandleTowJobStatusRequest,HandleTowJobStatusRequestPayload,HandleTowJobStatusResponse,HandleTowJobStatusResponsePayload,HandleTowJobStatusService,HandleTowJobStatusResponsePayload>(
					oRequestPayload, 
					oResult,
					async delegate(HandleTowJobStatusResponsePayload oResponsePayload,ExecuteResult<HandleTowJobStatusResponsePayload> oExecuteResult) {
						Logger.Trace ("[ViolationModel:ExecuteHandleTowJobStatus:Success] Success");
						oExecuteResult.Success = true;
					}
				);
				Logger.Trace ("[ViolationModel:ExecuteHandleTowJobStatus] Invoke complete");
			}
			catch(Exception E) {
				Logger.Trace ("[ViolationModel:ExecuteHandleTowJobStatus] EXCEPTION E=" + E.ToString());
		
			}
			
			Logger.Trace ("[ViolationModel:ExecuteHandleTowJobStatus] oResult=" + oResult);
			return(oResult);
		
		}


	}
}

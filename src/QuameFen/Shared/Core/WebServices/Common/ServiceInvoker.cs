/*
 * Runs one typed web service call and folds its outcome into an ExecuteResult. It builds the
 * request around the given payload, attaches it to a new service, awaits ExecuteAsync and copies
 * the transaction metadata. It then reads the response payload's ErrorInfo to set the error
 * details. When the code is zero, the optional success handler gets the payload and the result to
 * finish the work; without a handler the result is simply marked successful. Exceptions from the
 * call are logged rather than rethrown, and the same result object is returned.
 */
namespace QuameFen.Shared.Core.WebServices.Common
{
    using BririDex.Shared.Core.Utilities;
	using BririDex.Shared.Core.WebServices;
	using BririDex.Shared.Core.Diagnostics;

	using System;
	using System.Threading.Tasks;
    using QuameFen.Shared.Core.Models.Common;


	public class ServiceInvoker
	{
        public ServiceInvoker()
        {
        }

        public async Task<ExecuteResult<TExecuteResult>> InvokeWebServiceMethod<TRequest, TRequestPayload, TResponse, TResponsePayload, TService, TExecuteResult>
		(TRequestPayload oRequestPayload, ExecuteResult<TExecuteResult> oExecuteResult, Func<TResponsePayload, ExecuteResult<TExecuteResult>, Task> fSuccessHandler)
		where TRequest : RangerRequest<TRequestPayload>, new()
		where TRequestPayload : RangerRequestPayload
		where TResponse : RangerResponse<TResponsePayload>, new()
		where TResponsePayload : RangerResponsePayload
		where TService : RangerService, new()
		{
            Logger.Trace("[ServiceInvoker:Invoke]");

            if(oExecuteResult == null)
            {
                // A null argument is replaced, so callers get a result object back even when they
                // pass none.
                oExecuteResult = new ExecuteResult<TExecuteResult>();
            }

			// Set Service Request Member Variables
			//
			try
			{
				Logger.Trace("[ServiceInvoker:Invoke] Create request");
				TRequest oRequest = new TRequest();
				oRequest.Payload = oRequestPayload;

                Logger.Trace("[ServiceInvoker:Invoke] Create service");
                TService oService = new TService();
                oService.Request = oRequest;

				// Execute Service
				//
                Logger.Trace("[ServiceInvoker:Invoke] Invoke web service method async");
                TResponse oServiceResponse = await oService.ExecuteAsync<TResponse>();

				// Get Service Call Results
				//
                oExecuteResult.TransactionMetaData = oService.TransactionMetaData;


				// The call is judged only when the response, its payload and its ErrorInfo are all
				// present; if any of them is null, the result gets "Communication Failure" and
				// Success is left untouched.
				if (oServiceResponse != null
					&& oServiceResponse.Payload != null
					&& oServiceResponse.Payload.ErrorInfo != null)
				{
                    TResponsePayload oResponsePayload = oServiceResponse.Payload;

                    // The cast goes through object because TResponsePayload and TExecuteResult are
                    // unrelated type parameters; Result is set only when the payload actually is a
                    // TExecuteResult, e.g. when both name the same type.
                    if (oResponsePayload is TExecuteResult)
                    {
                        Logger.Trace("[ServiceInvoker:Invoke] Assign Result");
                        oExecuteResult.Result = (TExecuteResult)(Object)oResponsePayload;
                    }
                    else
                    {
                        Logger.Trace("[ServiceInvoker:Invoke] WARNING - Result not assigned");
                    }

					oExecuteResult.SetErrorDetails(oResponsePayload.ErrorInfo);

                    Logger.Trace("[ServiceInvoker:Invoke] IsSuccess=" + oResponsePayload.ErrorInfo.IsSuccess());

                    // With a handler, setting Success is left to the handler; if the handler
                    // throws, the exception is logged and Success keeps its prior value.
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        // Invoke Optional Success Handler
                        //
                        if (fSuccessHandler != null)
                            try
                            {
                                Logger.Trace("[ServiceInvoker:Invoke] Invoke success function async");
                                await fSuccessHandler(oResponsePayload, oExecuteResult);
                            }
                            catch (Exception oException)
                            {
                                Logger.Trace("[ServiceInvoker:Invoke] EXCEPTION 2 E=" + oException.ToString());
                            }
                        else
                            oExecuteResult.Success = true;
                    }
				}
                else
                {
                    oExecuteResult.ErrorMessage = "Communication Failure";
				}
			}
			catch (Exception oException)
			{
                // Failures while creating the request or service, or inside ExecuteAsync, end
                // here; the result keeps whatever was set before the throw.
                Logger.Trace("[ServiceInvoker:Invoke] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[ServiceInvoker:Invoke] oExecuteResult=" + StringUtilities.ForceString(oExecuteResult));

            return oExecuteResult;
		}
	}
}

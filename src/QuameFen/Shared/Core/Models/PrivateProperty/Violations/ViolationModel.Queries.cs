/*
 * Loads violation records for the private-property flow and sends violation updates and document
 * references to web services. The parameterless GetViolation reads stored configuration to decide
 * whether to look a violation up by its numeric ID or by its offline ID. Both lookups go through a
 * ViolationDataModel resolved from the TinyIoC container. GetViolations reads a company lot ID
 * from configuration and passes it to its overload. Both Execute methods follow one pattern: build
 * an empty ExecuteResult, hand it to ServiceInvoker with a success callback, return whatever
 * result comes back, and log exceptions instead of rethrowing them.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update;

#endregion

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
	public partial class ViolationModel : RangerModel, IOutboxSender
	{
		#region QUERY OPERATIONS

		public async Task<Violation> GetViolation ()
		{
			#region VARIABLES

            long lViolationID;
            string sOfflineID;
            Violation oViolation = null;

			#endregion

            // Only a positive ID counts as known; zero or a negative value, for example
            // PPViolationID=0, sends the lookup to the offline ID stored under PPOfflineID
            // instead.
            lViolationID = await GetConfigurationValue<long>("PPViolationID");
            if (lViolationID > 0)
            {
                Logger.Trace("[ViolationModel:GetViolation] ViolationID=" + lViolationID);

                oViolation = await GetViolation(lViolationID);
            }
            else
            {
                sOfflineID = await GetConfigurationValue<string>("PPOfflineID");
                Logger.Trace("[ViolationModel:GetViolation] sOfflineID=" + sOfflineID);

                oViolation = await GetViolation(sOfflineID);
            }

            return oViolation;
		}

		public async Task<Violation> GetViolation (long lViolationID)
		{
			#region VARIABLES

            Violation oViolation = null;
            ViolationDataModel oViolationDataModel;

			#endregion

            Logger.Trace("[ViolationModel:GetViolation] lViolationID=" + lViolationID);

            oViolation = null;

            // The data model is resolved on each call; if resolution yields null the query is
            // skipped and null is returned, so callers must be ready for a null violation.
            oViolationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
            {
                oViolation = await oViolationDataModel.QueryViolationByViolationID(lViolationID);
            }
            Logger.Trace("[ViolationModel:GetViolation] oViolation=" + StringUtilities.ForceString(oViolation, "NULL!!"));

            return oViolation;
		}

		public async Task<Violation> GetViolation (string sOfflineID)
		{
			#region VARIABLES

            Violation oViolation = null;
            ViolationDataModel oViolationDataModel;

			#endregion

            Logger.Trace("[ViolationModel:GetViolation:2] sOfflineID=" + sOfflineID);

            oViolation = null;

            oViolationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
            {
                // This lookup is the fallback that the parameterless GetViolation uses when
                // configuration holds no positive violation ID.
                oViolation = await oViolationDataModel.QueryViolationByOfflineID (sOfflineID);
            }
            Logger.Trace("[ViolationModel:GetViolation:2] oViolation=" + StringUtilities.ForceString(oViolation, "NULL!!"));

            return oViolation;
		}

        public async Task<List<Violation>> GetViolations()
        {
            #region VARIABLES

            long lCompanyLotID;

            #endregion

            // The lot ID is passed to the overload without any check, so a zero value is forwarded
            // as it is.
            lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");
            Logger.Trace("[ViolationModel:GetViolations:2] lCompanyLotID=" + lCompanyLotID);

            return await GetViolations(lCompanyLotID);
        }

		#endregion

		#region UPDATE OPERATIONS

		public async Task<ExecuteResult<UpdateResponsePayload>> ExecuteUpdate (UpdateRequestPayload oRequestPayload)
		{
			#region VARIABLES

			ServiceInvoker oServiceInvoker;
			ExecuteResult<UpdateResponsePayload> oResult;

			#endregion

			// This fresh result is passed into the invoker, and it is what the method returns if
			// the invocation throws, because the assignment below never completes in that case.
			oResult = new ExecuteResult<UpdateResponsePayload> ();
			try {
				Logger.Trace ("[ViolationModel:ExecuteUpdate]");

				oServiceInvoker = new ServiceInvoker ();
				// The invoker's return value replaces oResult; the callback runs for a successful
				// response and sets Success on the captured oResult variable.
				oResult = await oServiceInvoker.InvokeWebServiceMethod<
					UpdateRequest, UpdateRequestPayload, UpdateResponse, UpdateResponsePayload, UpdateService, UpdateResponsePayload
				> (
					oRequestPayload,
					oResult,
					async delegate (UpdateResponsePayload oResponsePayload, ExecuteResult<UpdateResponsePayload> oExecuteResult) {
						Logger.Trace ("[ViolationModel:ExecuteUpdate:Success] Success");
						oResult.Success = true;
					}
				);
				Logger.Trace ("[ViolationModel:ExecuteUpdate] Invoke complete");
			} catch (Exception ex) {
				Logger.Trace ("[ViolationModel:ExecuteUpdate] EXCEPTION E=" + ex);
			}
			Logger.Trace ("[ViolationModel:ExecuteUpdate] oResult=" + oResult);

			return oResult;
		}

		#endregion

		#region SAVE OPERATIONS



		public async Task<ExecuteResult<SaveDocumentReferenceResponsePayload>> ExecuteSaveDocumentReference (SaveDocumentReferenceRequestPayload oRequestPayload)
		{
			#region VARIABLES

			ServiceInvoker oServiceInvoker;
			ExecuteResult<SaveDocumentReferenceResponsePayload> oResult;

			#endregion

			oResult = new ExecuteResult<SaveDocumentReferenceResponsePayload> ();
			try {
				Logger.Trace ("[ViolationModel:ExecuteSaveDocumentReference]");

				oServiceInvoker = new ServiceInvoker ();
				oResult = await oServiceInvoker.InvokeWebServiceMethod<
					SaveDocumentReferenceRequest, SaveDocumentReferenceRequestPayload, SaveDocumentReferenceResponse, SaveDocumentReferenceResponsePayload, SaveDocumentReferenceService, SaveDocumentReferenceResponsePayload
				> (
					oRequestPayload,
					oResult,
					async delegate (SaveDocumentReferenceResponsePayload oResponsePayload, ExecuteResult<SaveDocumentReferenceResponsePayload> oExecuteResult) {
						Logger.Trace ("[ViolationModel:ExecuteSaveDocumentReference:Success] Success");
						// Unlike the update callback, this one marks the result instance it is
						// handed as its parameter, not the outer variable.
						oExecuteResult.Success = true;
					}
				);
				Logger.Trace ("[ViolationModel:ExecuteSaveDocumentReference] Invoke complete");
			} catch (Exception ex) {
				Logger.Trace ("[ViolationModel:ExecuteSaveDocumentReference] EXCEPTION E=" + ex);
			}
			Logger.Trace ("[ViolationModel:ExecuteSaveDocumentReference] oResult=" + oResult);

			return oResult;
		}

		#endregion
	}
}

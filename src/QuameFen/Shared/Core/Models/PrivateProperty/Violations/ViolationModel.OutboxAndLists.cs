/*
 * Part of ViolationModel that sends queued outbox messages and reads violation lists. SendMessage
 * matches a message's stored type name against the full type names of six message classes and
 * hands it to the matching handler. Each handler shown here reads the context and message JSON,
 * calls a save service and turns the ExecuteResult into an OutboxResult holding a success flag and
 * transaction metadata. SendMessage then logs an app event and returns only the flag. The list
 * queries resolve ViolationDataModel from the TinyIoC container and return an empty list instead
 * of null.
 */
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using Newtonsoft.Json;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TinyIoC;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
    public partial class ViolationModel : RangerModel, IOutboxSender
    {
        #region IOutboxSender Implementation

        /// <summary>
        /// Returns true only when a handler ran and its OutboxResult reports Sent; a null message
        /// or a type name that matches no branch leaves the result null, so the method returns
        /// false.
        /// </summary>
        public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            bool bSent = false;
            OutboxResult oOutboxResult = null;

            Logger.Trace("[ViolationModel:SendMessage] oOutboxMessage=" + oOutboxMessage.ForceString());

            if(oOutboxMessage != null)
            {
                // Matching uses the full CLR type name, so the name stored on the message must
                // equal typeof(...).FullName exactly; renaming or moving a message class stops
                // older queued messages from matching.
                if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationStatusUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationStatusUpdate(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationCreatedOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationCreated(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationUpdatedOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationUpdated(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationSaveDocumentReferenceOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationSaveDocumentReference(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationTowJobStatusUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationTowJobStatusUpdate(oOutboxMessage);
                }
                else if(oOutboxMessage.MessageTypeName.Equals(typeof(ViolationDetailUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationDetailUpdate(oOutboxMessage);
                }
            }
            
            // RETURN OUTBOX STATUS
            bSent = oOutboxResult != null ? oOutboxResult.Sent : false;

            Logger.Trace("[ViolationModel:SendMessage] Log to AppEvents");
            // Runs on every path, including a null message or no matching handler, so the app
            // event log is written even when oOutboxResult is null.
            await LogAppEvent(oOutboxMessage, oOutboxResult);

            Logger.Trace("[ViolationModel:SendMessage] bSent=" + bSent); 
            return bSent;
        }

        public async Task<OutboxResult> OutboxViolationCreated(OutboxMessage oOutboxMessage)
        {
            // Kept outside the try so metadata from a completed save can still be returned if a
            // later step throws; if the throw happens before the save returns, it stays null.
            TransactionMetaData oTransactionMetaData = null;
            bool bSuccess = false;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationCreated]");
                ViolationOutboxContext oViolationOutboxContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);
                ViolationCreatedOutboxMessage oViolationCreatedOutboxMessage = JsonConvert.DeserializeObject<ViolationCreatedOutboxMessage>(oOutboxMessage.MessageJson);
                // Sends the created violation to the save service; the result carries the success
                // flag, an error code and transaction metadata.
                ExecuteResult<SaveResponsePayload> oResult = await ExecuteSave(oViolationCreatedOutboxMessage);

                oTransactionMetaData = oResult.TransactionMetaData;

                Logger.Trace("[ViolationModel:OutboxViolationCreated] oResult=" + oResult);

                // A failed save with error code 30 is turned into a success, so the outbox counts
                // the message as sent instead of keeping it queued.
                if(!oResult.Success && oResult.ErrorCode == 30)
                {
                    // DUPLICATE VIOLATION. FORCE TO SUCCESS!!!
                    Logger.Trace("[ViolationModel:OutboxViolationCreated] DUPLICATE VIOLATION. FORCE TO SUCCESS.");
                    oResult.Success = true;
                }

                bSuccess = oResult.Success;
            }
            catch (Exception ex)
            {
                Logger.Trace("[ViolationModel:OutboxViolationCreated] EXCEPTION E=" + ex); 
            }

            Logger.Trace("[ViolationModel:OutboxViolationCreated] bSuccess=" + bSuccess); 
            // Success and metadata are returned together so SendMessage can read Sent and pass the
            // whole result to LogAppEvent.
            return new OutboxResult(bSuccess, oTransactionMetaData);
        }

        public async Task<OutboxResult> OutboxViolationStatusUpdate(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;
            TransactionMetaData oTransactionMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate]");
                ViolationOutboxContext oViolationOutboxContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);
                ViolationStatusUpdateOutboxMessage oViolationStatusUpdateOutboxMessage = JsonConvert.DeserializeObject<ViolationStatusUpdateOutboxMessage>(oOutboxMessage.MessageJson);
                // Sends the status change through the save status service; unlike the create path,
                // no error code is turned into a success here.
                ExecuteResult<SaveStatusResponsePayload> oResult = await ExecuteSaveStatus(oViolationStatusUpdateOutboxMessage);

                oTransactionMetaData = oResult.TransactionMetaData;

                // bSuccess keeps its false default unless the service reports success, so a failed
                // call still returns its metadata with Sent false.
                if (oResult.Success)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] Success");
                    bSuccess = oResult.Success;
                }
            }
            catch (Exception e)
            {
                //LOG EXCEPTION AND MOVE ON
                Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] EXCEPTION E=" + e); 
            }

            Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] bSuccess=" + bSuccess);
            return new OutboxResult(bSuccess,oTransactionMetaData);
        }

        public async Task<List<ViolationType>> GetViolationTypes()
        {
            // Reads the lot ID from the "PPCompanyLotID" configuration value as a long and passes
            // it to the overload that takes a lot ID.
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");
            Logger.Trace("[ViolationModel:GetViolationTypes:2] lCompanyLotID=" + lCompanyLotID); 
            return await GetViolationTypes(lCompanyLotID);
        }

        public async Task<List<ViolationType>> GetViolationTypes(long lCompanyLotID)
        {
            Logger.Trace("[ViolationModel:GetViolationTypes] lCompanyLotID=" + lCompanyLotID);
            List<ViolationType> oViolationTypes = null;
            // The data model is resolved from the container on each call rather than stored on the
            // instance.
            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();

            if (oViolationDataModel != null)
            {
                oViolationTypes = await oViolationDataModel.QueryViolationTypesByLot(lCompanyLotID);
            }

            // A null query result, or a null container resolve that skips the query, becomes an
            // empty list, so callers can iterate without a null check.
            if (oViolationTypes == null)
                oViolationTypes = new List<ViolationType>();

            Logger.Trace("[ViolationModel:GetViolationTypes] oViolationTypes=" + (oViolationTypes != null ? string.Concat(oViolationTypes.Select(o => o.ToString())) : "NULL!!!"));
            return oViolationTypes;
        }

        /// <summary>
        /// T must expose a company lot ID; the items are passed unchanged to the data model query,
        /// which builds one summary type over the same T.
        /// </summary>
        public async Task<List<ViolationSummary<T>>> GetViolationSummary<T>(List<T> oItems)
            where T : ICompanyLotID
        {
            Logger.Trace("[ViolationModel:GetViolationSummary]");
            List<ViolationSummary<T>> oViolationSummaries = null;
            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();

            if (oViolationDataModel != null)
            {
                oViolationSummaries = await oViolationDataModel.QueryViolationSummary(oItems);
            }

            // As with the other list queries, null becomes an empty list, so an empty input or a
            // failed resolve both give a list with no entries.
            if (oViolationSummaries == null)
                oViolationSummaries = new List<ViolationSummary<T>>();

            Logger.Trace("[ViolationModel:GetViolationSummary] oViolationSummaries=" + (oViolationSummaries != null ? string.Concat(oViolationSummaries.Select(o => o.ToString())) : "NULL!!!"));

            return oViolationSummaries;
        }

        public async Task<List<Violation>> GetViolations(long lCompanyLotID)
        {
            Logger.Trace("[ViolationModel:GetViolations] lCompanyLotID=" + lCompanyLotID);
            List<Violation> oViolations = null;
            // Same resolve-query-normalize pattern as GetViolationTypes, but it returns the
            // violations stored for the lot rather than the violation types.
            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();

            if (oViolationDataModel != null)
            {
                oViolations = await oViolationDataModel.QueryViolationsByLot(lCompanyLotID);
            }

            // Null from the query becomes an empty list, so callers never receive null and can
            // iterate the result directly.
            if (oViolations == null)
                oViolations = new List<Violation>();

            Logger.Trace("[ViolationModel:GetViolations] oViolations=" + (oViolations != null ? string.Concat(oViolations.Select(o => o.ToString())) : "NULL!!!"));

            return oViolations;
        }

        #endregion

        #region Helper Methods

        private async Task<bool> ResolveViolationDataModel()
        {
            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            return true;
        }

        #endregion
    }
}

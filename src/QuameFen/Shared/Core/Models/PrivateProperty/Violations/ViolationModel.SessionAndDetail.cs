/*
 * Ends a violation session and replays queued violation-detail updates from the outbox.
 * SessionClosed resolves the shared ViolationDataModel from the TinyIoC container and returns
 * whether its Destroy succeeded, or false if the resolved model is null.
 * OutboxViolationDetailUpdate deserializes the message JSON, runs ExecuteUpdate and packs its
 * success flag and transaction metadata into an OutboxResult.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
    public partial class ViolationModel : RangerModel, BririDex.Shared.Core.Database.Outbox.IOutboxSender
    {
        public async Task<bool> SessionClosed()
        {
            var bSuccess = false;

            Logger.Trace("[ViolationModel:SessionClosed]");

            var dataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (dataModel != null)
                bSuccess = await dataModel.Destroy();

            Logger.Trace($"[ViolationModel:SessionClosed] bSuccess={bSuccess}");
            return bSuccess;
        }


        public async Task<OutboxResult> OutboxViolationDetailUpdate(OutboxMessage oOutboxMessage)
        {
            var bSuccess = false;
            // Declared outside the try so it can reach the result; it stays null when
            // deserialization or ExecuteUpdate throws.
            TransactionMetaData transactionMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate]");

                var localSiteContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);
                var violationDetailUpdateOutboxMessage = JsonConvert.DeserializeObject<ViolationDetailUpdateOutboxMessage>(oOutboxMessage.MessageJson);

                var oExecuteResult = await ExecuteUpdate(violationDetailUpdateOutboxMessage);
                // Metadata is kept even when Success is false, so a failed update still reports
                // its transaction details.
                transactionMetaData = oExecuteResult.TransactionMetaData;
                if (oExecuteResult.Success)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate] Success");
                    bSuccess = true;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into a false result instead of propagating, so
                // the caller always gets an OutboxResult.
                Logger.Trace($"[ViolationModel:OutboxViolationDetailUpdate] EXCEPTION E={e}");
            }

            Logger.Trace($"[ViolationModel:OutboxViolationDetailUpdate] bSuccess={bSuccess}");
            var oOutboxResult = new OutboxResult(bSuccess, transactionMetaData);
            return oOutboxResult;
        }
    }
}

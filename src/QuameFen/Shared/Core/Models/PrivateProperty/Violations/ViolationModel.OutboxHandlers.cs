/*
 * Processes three kinds of queued outbox messages for violations: a violation-updated notice, a
 * document-reference save and a tow job status update. Each handler deserializes the message JSON,
 * calls a web service executor and returns an OutboxResult that carries a success flag and the
 * call's transaction metadata. The update handler fetches the violation remotely and decides
 * whether this device should hold it, either because its patrol is assigned here or because a copy
 * is already stored locally. It then deletes, updates or inserts the row in the ViolationDataModel
 * resolved from TinyIoC and raises an alert. Exceptions inside each handler are logged and leave
 * the result false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using TinyIoC;

using BririDex.Shared.Core;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
    public partial class ViolationModel : RangerModel, IOutboxSender
    {
        /// <summary>
        /// Syncs one remotely changed violation into the local database, returning true for handled
        /// outcomes, including skipped ones, and false when the service call fails or a local write
        /// does not succeed.
        /// </summary>
        public async Task<OutboxResult> OutboxViolationUpdated(OutboxMessage oOutboxMessage)
        {
            bool bResult = false;
            TransactionMetaData oTransactionMetaData = null;

            // Kept apart from bResult so that the diagnostic app event at the end is written only
            // when the server answered but local handling failed.
            bool bWebServiceSuccess = false;
            // Stays -1 in the app event if processing stops before a violation is converted.
            long lViolationID = -1;

            // Breadcrumb of numeric markers recording which steps ran, joined into the app event
            // text. Example: an assigned patrol with no local row whose insert fails records
            // 10,20,30,50,60,65,110,140,145,160,170, with no 40 because that marker is only added
            // on the unassigned path.
            var oMarkers = new List<int>();
            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationUpdated]");
                oMarkers.Add(10);
                var oOutboxContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);
                var oOutboxMessageContext = JsonConvert.DeserializeObject<ViolationUpdatedOutboxMessage>(oOutboxMessage.MessageJson);

                // The result's metadata is captured straight away so it is returned even when
                // later steps fail.
                var oExecuteResult = await ExecuteGetViolationByID(oOutboxMessageContext).ConfigureAwait(false);
                oTransactionMetaData = oExecuteResult.TransactionMetaData;
                oMarkers.Add(20);

                bWebServiceSuccess = oExecuteResult.Success;
                // When the service call fails, bResult stays false and no app event is written.
                if (oExecuteResult.Success == true)
                {
                    // Normal remotely deleted violations still return violation data
                    if (oExecuteResult.Result.Violations != null
                        && oExecuteResult.Result.Violations.Count > 0)
                    {
                        oMarkers.Add(30);
                        // Only the first violation in the returned list is processed.
                        var oViolation = ViolationConverter(oExecuteResult.Result.Violations[0]);

                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] oViolation=" + oViolation);
                        lViolationID = oViolation.ViolationID;

                        // Check to see if the driver is associated with the Violation
                        var bAssignedPatrol = false;
                        var bMatchedViolation = false;
                        var oPatrol = new PatrolModel();

                        // An unassigned patrol is not the end of the check, because the fallback
                        // below can still match the violation.
                        bAssignedPatrol = await oPatrol.IsPatrolAssigned(oViolation.PatrolJobID).ConfigureAwait(false);

                        // Don't ignore remote deletions.  The check for IsDeleted will handle it.
                        if (bAssignedPatrol == false)
                        {
                            // Fallback: a violation already stored locally is still refreshed even
                            // though its patrol is not assigned to this device.
                            bMatchedViolation = false;
                            // See if there's a match on ViolationID
                            var oDB = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                            // If the data model cannot be resolved, bMatchedViolation stays false
                            // and the message is treated as not belonging to this driver.
                            if (oDB != null)
                            {
                                Violation oCurrentViolation = await oDB.QueryViolationByViolationID(oViolation.ViolationID).ConfigureAwait(false);
                                if (oCurrentViolation != null)
                                {
                                    bMatchedViolation = true;
                                    Logger.Trace("[ViolationModel:OutboxViolationUpdated] Found match. PatrolJobID doesn't matchthe current PatrolJobID.  Update it anyhow");
                                }
                            }
                            oMarkers.Add(40);
                        }

                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] bAssignedPatrol=" + bAssignedPatrol);
                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] bMatchedViolation=" + bMatchedViolation);

                        // Either condition is enough to write the violation locally.
                        if (bAssignedPatrol == true || bMatchedViolation == true)
                        {
                            Logger.Trace("[ViolationModel:OutboxViolationUpdated] Update Database");
                            oMarkers.Add(50);
                            // If resolution returns null here, bResult stays false, no alert is
                            // raised, and the app event is logged because the service call
                            // succeeded.
                            var oDB = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                            if (oDB != null)
                            {
                                oMarkers.Add(60);

                                string strMessageTitle = null;
                                string strMessageBody = null;
                                RangerAlertType oAlertType = RangerAlertType.TimedAndLogged;

                                // File renaming runs before the branch, so it happens for deletes,
                                // updates and inserts alike.
                                await RenameFilesForOfflineViolation(oViolation).ConfigureAwait(false);
                                oMarkers.Add(65);

                                // Queried again because the earlier lookup only runs for
                                // unassigned patrols. This row decides between delete, update and
                                // insert.
                                var oOriginalViolation = await oDB.QueryViolationByViolationID(oViolation.ViolationID).ConfigureAwait(false);
                                if (oViolation.IsDeleted == true)
                                {
                                    Logger.Trace("[ViolationModel:OutboxViolationUpdated] Remove. DELETE.");
                                    oMarkers.Add(70);
                                    if (oOriginalViolation != null)
                                    {
                                        // The delete result is only logged, because the next step
                                        // overwrites it with true, so a failed local delete does
                                        // not fail the message.
                                        bResult = await oDB.DeleteViolation(oViolation).ConfigureAwait(false);

                                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] Delete operation bSuccess=" + bResult);

                                        bResult = true;
                                        oMarkers.Add(80);
                                    }
                                    else
                                    {
                                        // It's deleting, but it doesn't exist anyway.  Just mark it as deleted and call it a good day
                                        bResult = true;
                                        oMarkers.Add(90);
                                    }

                                    if (bResult == true)
                                    {
                                        strMessageTitle = "Violation Deleted";
                                        strMessageBody = "A violation was deleted";

                                        // If the violation that was deleted is the same as the violation selected, 
                                        // the users should go back home
                                        long lPPViolationID = await GetConfigurationValue<long>("PPViolationID").ConfigureAwait(false);
                                        if (lPPViolationID == lViolationID)
                                        {
                                            Logger.Trace("[ViolationModel:OutboxViolationUpdated] Bounce");
                                            oAlertType = RangerAlertType.Home;
                                        }

                                        oMarkers.Add(100);
                                    }

                                }
                                else
                                {
                                    oMarkers.Add(110);
                                    // If UpdateViolation returns false, no title is set, no alert
                                    // is raised, and the false result triggers the app event.
                                    if (oOriginalViolation != null)
                                    {
                                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] Match Found. UPDATE.");
                                        oMarkers.Add(120);
                                        bResult = await oDB.UpdateViolation(oViolation).ConfigureAwait(false);
                                        if (bResult == true)
                                        {
                                            strMessageTitle = "Violation Updated";
                                            strMessageBody = "A violation was updated";
                                            oMarkers.Add(130);
                                        }

                                    }
                                    else
                                    {
                                        oMarkers.Add(140);
                                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] No Match Found. INSERT.");
                                        bResult = await oDB.InsertViolation(oViolation).ConfigureAwait(false);
                                        oMarkers.Add(145);

                                        // The selected violation is updated after the insert
                                        // whether or not the insert succeeded.
                                        await UpdateSelectedViolation(oViolation).ConfigureAwait(false);
                                        if (bResult == true)
                                        {
                                            strMessageTitle = "Violation Added";
                                            strMessageBody = "A violation was added";
                                            oMarkers.Add(150);
                                        }

                                    }
                                }

                                oMarkers.Add(160);
                                // Titles are set only on a successful add, update or delete, so
                                // failures produce no user alert.
                                if (strMessageTitle != null && strMessageBody != null)
                                {
                                    var oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                                    if (oAlertManager != null)
                                    {
                                        // The body lists the lot, vehicle, violation description
                                        // and ID after the short message so the user can identify
                                        // which record changed.
                                        oAlertManager.Notify(strMessageTitle, strMessageBody + ".  Detail:\n\n"
                                            + "Lot: " + oViolation.LotName + "\n"
                                            + "Vehicle: " + oViolation.GetFormattedVehicleDescription() + "\n"
                                            + "Violation: " + oViolation.ViolationDescription + "\n"
                                            + "Violation ID: " + oViolation.ViolationID + "\n",
                                            oAlertType);
                                    }
                                }
                                oMarkers.Add(170);
                            }
                        }
                        else
                        {
                            Logger.Trace("[ViolationModel:OutboxViolationUpdated] Violation not assigned to this driver");
                            // A violation that belongs elsewhere counts as handled, so the message
                            // succeeds without touching the database.
                            bResult = true;
                        }
                    }
                    else
                    {
                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] WARNING - No Violations");
                        // An empty or missing violation list is also treated as handled.
                        bResult = true;
                    }
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[ViolationModel:OutboxViolationUpdated] EXCEPTION E=" + oException);
                // Marker 500 reaches the app event only if the exception happened after the
                // service call succeeded.
                oMarkers.Add(500);
            }


            // Reports only local failures after a successful server response. A failed service
            // call is not logged here.
            if (bWebServiceSuccess == true
                && bResult == false)
            {
                // Guarded separately so that a failure while logging cannot change the returned
                // result.
                try
                {
                    var oAppEventModel = new AppEventModel();
                    // The markers, ViolationID and both flags go into an informative app event so
                    // the failing step can be traced later.
                    await oAppEventModel.Add("Violation Update",
                        "bSuccess=" + bResult + ", bWebServiceSuccess=" + bWebServiceSuccess + "\n"
                            + "ViolationID=" + lViolationID + "\n"
                            + "Markers=" + string.Join(",", oMarkers.Select(x => x)),
                        AppEventCategoryType.General, AppEventPriorityType.Informative);
                }
                catch (Exception oException)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationUpdated] EXCEPTION E2=" + oException);
                }
            }

            Logger.Trace("[ViolationModel:OutboxViolationUpdated] bWebServiceSuccess=" + bWebServiceSuccess);
            Logger.Trace("[ViolationModel:OutboxViolationUpdated] bSuccess=" + bResult);
            return new OutboxResult(bResult, oTransactionMetaData);
        }

        /// <summary>
        /// Sends a document reference to the server and returns success, also treating a
        /// duplicate-document error as success.
        /// </summary>
        public async Task<OutboxResult> OutboxViolationSaveDocumentReference(OutboxMessage oOutboxMessage)
        {
            bool bResult = false;
            TransactionMetaData oTransactionMetaData = null;
            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference]");
                var oOutboxContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);
                var oOutboxMessageContext = JsonConvert.DeserializeObject<ViolationSaveDocumentReferenceOutboxMessage>(oOutboxMessage.MessageJson);

                var oExecuteResult = await ExecuteSaveDocumentReference(oOutboxMessageContext).ConfigureAwait(false);
                oTransactionMetaData = oExecuteResult.TransactionMetaData;

                // Logic needs to be identical for offline
                if (oExecuteResult.Success == false
                    && StringUtilities.ForceString(oExecuteResult.ErrorMessage).ToLower().Contains("document already exists"))
                {
                    Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] DUPLICATE DOCUMENT REFERENCE. FORCE TO SUCCESS.");
                    oExecuteResult.Success = true;
                }

                // On success, the result is taken from the (possibly overridden) Success flag. Any
                // other failure leaves bResult false.
                if (oExecuteResult.Success == true)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] Success");
                    bResult = oExecuteResult.Success;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] EXCEPTION E=" + oException);
            }

            Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] bSuccess=" + bResult);
            return new OutboxResult(bResult, oTransactionMetaData);
        }

        /// <summary>
        /// Sends a tow job status change to the server and mirrors the returned status onto the
        /// local violation row.
        /// </summary>
        public async Task<OutboxResult> OutboxViolationTowJobStatusUpdate(OutboxMessage oOutboxMessage)
        {
            bool bResult = false;
            TransactionMetaData oTransactionMetaData = null;
            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate]");
                var oOutboxContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);
                var oOutboxMessageContext = JsonConvert.DeserializeObject<ViolationTowJobStatusUpdateOutboxMessage>(oOutboxMessage.MessageJson);

                var oExecuteResult = await ExecuteHandleTowJobStatus(oOutboxMessageContext).ConfigureAwait(false);
                oTransactionMetaData = oExecuteResult.TransactionMetaData;

                // A returned status with a positive StatusID counts as success even if Success is
                // false. The null-conditional operators make a missing Result or Status compare as
                // false.
                if (oExecuteResult.Success == true
                    || oExecuteResult.Result?.Status?.StatusID > 0)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] Success");
                    Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] oExecuteResultStatus=" + oExecuteResult);

                    var oDB = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                    if (oDB != null)
                    {
                        Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] ViolationID=" + oOutboxContext.ViolationID);
                        // The local row is found by the ViolationID in the outbox context, not by
                        // data in the service response.
                        var oViolation = await oDB.QueryViolationByViolationID(oOutboxContext.ViolationID).ConfigureAwait(false);
                        // With no local row, nothing is written, but the message is still reported
                        // as successful.
                        if (oViolation != null)
                        {
                            Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] oViolation=" + oViolation);

                            var lTowStatusID = oExecuteResult.Result.Status.StatusID;
                            // DateTime.MinValue is read as "no time supplied", so the existing
                            // local time is kept. Any other value is converted to local time
                            // before it is stored.
                            var dtTowJobStatusTime = oExecuteResult.Result.Status.StatusTime.Equals(DateTime.MinValue) ? oViolation.TowJobStatusTime : oExecuteResult.Result.Status.StatusTime.ToLocalTime();

                            // The update outcome is only logged and does not affect the returned
                            // result.
                            var bUpdateSuccess = await oDB.UpdateViolationTowJobStatus(oViolation, lTowStatusID, dtTowJobStatusTime, null, null).ConfigureAwait(false);
                            Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] bUpdateSuccess=" + bUpdateSuccess);
                        }
                    }

                    // Set once the server accepted the status, regardless of whether the local
                    // update happened.
                    bResult = true;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] EXCEPTION E=" + oException);
            }

            Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] bSuccess=" + bResult);
            return new OutboxResult(bResult, oTransactionMetaData);
        }
    }
}

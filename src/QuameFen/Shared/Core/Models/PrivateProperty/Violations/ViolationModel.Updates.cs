/*
 * Applies violation changes by writing them to the local store through ViolationDataModel first
 * and then queuing an outbox message with a ViolationOutboxContext on OutboxBackgroundModel, which
 * sends it in the background. Both services are looked up from the TinyIoC container on every
 * call. If either lookup returns null, the method skips the rest of its work and reports failure
 * instead of throwing. The local write must succeed before anything is queued. If the write
 * succeeds but queuing fails, the method reports failure, yet the local change stays in place.
 * SaveDocumentReference and EnqueueViolationUpdated only queue a message, and the signature-time
 * methods only write locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using TinyIoC;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Components.Camera;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.Models.Session;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
    public partial class ViolationModel : RangerModel, BririDex.Shared.Core.Database.Outbox.IOutboxSender
    {
        /// <summary>
        /// Builds an offline violation, inserts it locally and then queues a created message. The
        /// server has not assigned a violation or vehicle ID yet, so the message carries the
        /// record's OfflineID as its client token. The result counts as successful only once the
        /// message is queued. Any exception is caught and logged, and the result is returned as it
        /// stood when the exception occurred.
        /// </summary>
        public async Task<ExecuteResult> CreateViolation(string sVehicleYear, 
                                                          string sVehicleColor, 
                                                          string sVehicleMake, 
                                                          string sVehicleModel, 
                                                          string sLicensePlate, 
                                                          string sLicenceState, 
                                                          string sVIN, 
                                                          long lViolationTypeID,
                                                          string sViolationTypeDescription,
                                                          string sDriverNotes)
        {
            // On every failure path this object is returned as constructed. The one exception is a
            // failed insert, which also sets ErrorMessage so the caller has text to show.
            ExecuteResult oResult = new ExecuteResult();
            Logger.Trace("[ViolationModel:CreateViolation]");
            try
            {
                // If the data model cannot be resolved, nothing is created or queued, and the
                // caller gets the default result with no error message.
                ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oDataModel != null)
                {
                    Violation oViolation = await CreateOfflineViolation(sVehicleYear,
                                                                        sVehicleColor,
                                                                        sVehicleMake,
                                                                        sVehicleModel,
                                                                        sLicensePlate,
                                                                        sLicenceState,
                                                                        sVIN,
                                                                        lViolationTypeID,
                                                                        sViolationTypeDescription,
                                                                        sDriverNotes);

                    Logger.Trace("[ViolationModel:CreateViolation] Insert the Offline Violation");
                    // The message is built only after a successful insert, so no created message
                    // is ever queued for a violation that was not stored locally.
                    bool bInserted = await oDataModel.InsertOfflineViolation(oViolation);

                    Logger.Trace("[ViolationModel:CreateViolation] bInserted=" + bInserted);
                    if (bInserted)
                    {
                        ViolationCreatedOutboxMessage oOutboxMessage = new ViolationCreatedOutboxMessage();
                        oOutboxMessage.companyID = oViolation.CompanyID;
                        oOutboxMessage.companyLotID = oViolation.CompanyLotID;
                        oOutboxMessage.patrolJobID = oViolation.PatrolJobID;
                        // The session ID is read from configuration at queue time, not taken from
                        // the violation record.
                        oOutboxMessage.sessionID = await GetConfigurationValue<long>("SessionID");

                        oOutboxMessage.violationID = null; // we don't have the violation ID yet
                        oOutboxMessage.vehicleID = null;  // we don't have the vehicle ID yet
                        // Since violationID and vehicleID are null here, OfflineID is the only
                        // value in the message that identifies this particular violation.
                        oOutboxMessage.clientToken = oViolation.OfflineID;
                        // Username and space are sent as empty strings rather than left unset.
                        oOutboxMessage.username = string.Empty;
                        oOutboxMessage.space = string.Empty;
                        oOutboxMessage.driverNotes = sDriverNotes ?? string.Empty;  //  We need to pass blank if sDriverNotes is null, otherwise will get badrequest from the API
                        oOutboxMessage.vehicleYear = oViolation.VehicleYear;
                        oOutboxMessage.vehicleColor = oViolation.VehicleColor;
                        oOutboxMessage.vehicleMake = oViolation.VehicleMake;
                        oOutboxMessage.vehicleModel = oViolation.VehicleModel;
                        oOutboxMessage.license = oViolation.License;
                        oOutboxMessage.licenseState = oViolation.LicenseState;
                        oOutboxMessage.vin = oViolation.Vin;
                        oOutboxMessage.violationTypeID = oViolation.ViolationTypeID;
                        // The status time is the record's CreatedDate, so the message carries the
                        // time of creation rather than the time it is eventually sent.
                        oOutboxMessage.statusTime = oViolation.CreatedDate;

                        //
                        // Enqueue the outbox item for the background process to send.
                        ViolationOutboxContext oContext = new ViolationOutboxContext();
                        // The context uses ViolationID 0 because no server ID exists yet. The
                        // update methods below set the real ID.
                        oContext.ViolationID = 0;

                        // If the outbox model cannot be resolved, the violation stays inserted
                        // locally, but the result is not marked successful and no error message is
                        // set.
                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                        {
                            //
                            // All done when the message is queued.
                            oResult.Success = oOutboxModel.Add(oOutboxMessage, oContext);
                        }
                    }
                    else
                    {
                        oResult.ErrorMessage = "Could not save Violation.  Please try again";
                    }
                }
            }
            catch (Exception e)
            {
                //
                // Log the error and move on, just match result as failure.
                Logger.Trace("[ViolationModel:CreateViolation] EXCEPTION E=" + e);
            }

            Logger.Trace("[ViolationModel:CreateViolation] oResult=" + oResult);
            return (oResult);
        }

        /// <summary>
        /// Returns false for a null violation, a missing data model, or a failed local update.
        /// After a successful local update, the return value becomes the outcome of queuing, so a
        /// local success followed by a failed enqueue still returns false.
        /// </summary>
        public async Task<bool> UpdateViolationStatus(Violation oViolation,
                                                      string sNewStatus,
                                                      string sDriverNotes)
        {
            bool bSuccess = false;

            if (oViolation != null)
            {
                //
                // Save the status locally.
                DateTime oWhen = DateTime.Now;

                ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oDataModel != null)
                {
                    bSuccess = await oDataModel.UpdateViolationStatus(oViolation, sNewStatus, oWhen, sDriverNotes);
                    if (bSuccess)
                    {
                        //
                        // Build and save an Background Status Update message/context.
                        ViolationStatusUpdateOutboxMessage oStatusMessage = new ViolationStatusUpdateOutboxMessage();
                        oStatusMessage.violationID = oViolation.ViolationID;
                        oStatusMessage.sessionID = await GetConfigurationValue<long>("SessionID");
                        oStatusMessage.status = sNewStatus;
                        oStatusMessage.statusTime = oWhen;
                        // Driver notes are passed through exactly as given, including null,
                        // whereas CreateViolation replaces null notes with an empty string.
                        oStatusMessage.driverNotes = sDriverNotes;

                        //
                        // Enqueue the outbox item for the background process to send.
                        ViolationOutboxContext oContext = new ViolationOutboxContext();
                        // The context carries the violation's server ID, so the queued message is
                        // tied to that violation.
                        oContext.ViolationID = oViolation.ViolationID;

                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                        {
                            // This overwrites the true from the local update, so the caller sees
                            // success only when both steps worked.
                            bSuccess = oOutboxModel.Add(oStatusMessage, oContext);
                        }
                    }
                }
            }

            Logger.Trace("[ViolationModel:UpdateViolationStatus] bSuccess=" + bSuccess);
            return (bSuccess);
        }

        /// <summary>
        /// Returns true only when the session is logged in with Driver credentials, the violation
        /// is not null, and its Status equals "WAITING". string.Equals compares ordinally and is
        /// case-sensitive, so a status of "waiting" or "Waiting" returns false.
        /// </summary>
        public async Task<bool> IsTowJobStatusUpdatable(Violation oViolation)
        {
            bool bUpdatable = false;

            //
            // Driver No can do and the status must be "WAITING".
            SessionCredentialsType eCredentialType = (SessionCredentialsType)await GetConfigurationValue<int>("SessionCredentialsType");
            if ((eCredentialType == SessionCredentialsType.Driver) &&
                (oViolation != null) && 
                (oViolation.Status.Equals("WAITING")))
            {
                bUpdatable = true;
            }

            Logger.Trace("[ViolationModel:IsTowJobStatusUpdatable] bUpdatable=" + bUpdatable);
            return (bUpdatable);
        }

        /// <summary>
        /// Saves a Violation's Tow Job Status.
        /// </summary>
        public async Task<bool> UpdateViolationTowJobStatus(Violation oViolation, long lStatusID, long? lLotID, string sDriverNotes)
        {
            // Follows the same order as UpdateViolationStatus: the local update, then the message,
            // then queuing, with the final result taken from the queuing step.
            bool bSuccess = false;

            if (oViolation != null)
            {
                //
                // Save the status locally.
                DateTime oWhen = DateTime.Now;

                ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oDataModel != null)
                {
                    // The local update always receives lLotID, whatever the status ID is.
                    bSuccess = await oDataModel.UpdateViolationTowJobStatus(oViolation, lStatusID, oWhen, lLotID, sDriverNotes);
                    if (bSuccess)
                    {
                        //
                        // Build and save an Background Status Update message/context.
                        ViolationTowJobStatusUpdateOutboxMessage oStatusMessage = new ViolationTowJobStatusUpdateOutboxMessage();
                        oStatusMessage.violationID = oViolation.ViolationID;
                        oStatusMessage.sessionID = await GetConfigurationValue<long>("SessionID");
                        oStatusMessage.towJobStatusID = lStatusID;
                        oStatusMessage.towJobStatusTime = oWhen;
                        // The lot is sent only for the dropped status. For example, with lStatusID
                        // equal to STATUS_DROPPED and lLotID 42, the message carries 42. With any
                        // other status it carries null, even if a lot ID was passed in.
                        oStatusMessage.towJobLotID = (lStatusID == PPTowStatusCodeTable.STATUS_DROPPED) ? lLotID : null;
                        oStatusMessage.DriverNotes = sDriverNotes;

                        //
                        // Enqueue the outbox item for the background process to send.
                        ViolationOutboxContext oContext = new ViolationOutboxContext();
                        // Keyed by the server violation ID, like the other update messages.
                        oContext.ViolationID = oViolation.ViolationID;

                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                        {
                            // A local write that succeeded is still reported as false if the
                            // message cannot be queued.
                            bSuccess = oOutboxModel.Add(oStatusMessage, oContext);
                        }
                    }
                }
            }

            Logger.Trace("[ViolationModel:UpdateViolationStatus] bSuccess=" + bSuccess);
            return (bSuccess);
        }

        /// <summary>
        /// Writes the edited vehicle and case details locally and then queues a detail-update
        /// message. Unlike CreateViolation, this method has no try/catch, so exceptions from the
        /// data model or the outbox reach the caller. The result is marked successful only when the
        /// message is queued.
        /// </summary>
        public async Task<ExecuteResult> UpdateViolation(Violation oViolation,
                                                         string sVehicleYear,
                                                         string sVehicleColor,
                                                         string sVehicleMake,
                                                         string sVehicleModel,
                                                         string sVIN,
                                                         string sLicensePlate,
                                                         string sLicenseState,
                                                         string sCaseNumber)
        {
            ExecuteResult oResult = new ExecuteResult();

            bool bUpdated = false;
            // With a null violation or a missing data model, the default result is returned and no
            // error message is set.
            if (oViolation != null)
            {
                ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oDataModel != null)
                {
                    bUpdated = await oDataModel.UpdateViolationDetail(oViolation, 
                                                                     sVehicleYear,
                                                                     sVehicleColor, 
                                                                     sVehicleMake, 
                                                                     sVehicleModel, 
                                                                     sVIN, 
                                                                     sLicensePlate, 
                                                                     sLicenseState, 
                                                                     sCaseNumber);
                    if (bUpdated)
                    {
                        // 
                        // Queue the Outbox message.
                        ViolationDetailUpdateOutboxMessage oMessage = new ViolationDetailUpdateOutboxMessage();
                        // The vehicle, plate and case fields are copied from the method arguments,
                        // not read back from the violation object.
                        oMessage.violationID = oViolation.ViolationID;
                        oMessage.vehicleYear = sVehicleYear;
                        oMessage.vehicleColor = sVehicleColor;
                        oMessage.vehicleMake = sVehicleMake;
                        oMessage.vehicleModel = sVehicleModel;
                        oMessage.vin = sVIN;
                        oMessage.license = sLicensePlate;
                        oMessage.licenseState = sLicenseState;
                        oMessage.caseNumber = sCaseNumber;
                        // Space and driver notes are not parameters of this method, so they are
                        // taken from the violation object as it stands after the local update.
                        oMessage.space = oViolation.Space;
                        oMessage.driverNotes = oViolation.DriverNotes;

                        ViolationOutboxContext oContext = new ViolationOutboxContext();
                        oContext.ViolationID = oViolation.ViolationID;

                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                        {
                            // If queuing fails, the local detail change remains, but the result
                            // does not report success.
                            oResult.Success = oOutboxModel.Add(oMessage, oContext);
                        }
                    }
                }
            }

            Logger.Trace("[ViolationModel:SaveDocumentReference] oResult=" + oResult);
            return (oResult);
        }

        /// <summary>
        /// Queues a document reference without any local database write. Both sSource and sPath
        /// must be non-null, and otherwise false is returned with nothing queued. Unlike the status
        /// methods, the session ID comes from the caller instead of configuration.
        /// </summary>
        public async Task<bool> SaveDocumentReference(string sSource, 
                                                      string sPath, 
                                                      string sDescription,
                                                      string sLabel,
                                                      long lSessionID,
                                                      long lViolationID)
        {
            bool bSuccess = false;
            if ((sSource != null) && (sPath != null))
            {
                //
                // Set the message and the context for the outbox.
                ViolationSaveDocumentReferenceOutboxMessage oMessage = new ViolationSaveDocumentReferenceOutboxMessage();
                // Description, label and path pass through StringUtilities.ForceString before
                // being placed in the message.
                oMessage.description = StringUtilities.ForceString(sDescription);
                oMessage.label = StringUtilities.ForceString(sLabel);
                // Every reference queued here is marked with the External video location, whatever
                // the source is.
                oMessage.location = (long)VideoLocationType.External;
                oMessage.path = StringUtilities.ForceString(sPath);
                oMessage.sessionID = lSessionID;
                oMessage.violationID = lViolationID;

                ViolationOutboxContext oContext = new ViolationOutboxContext();
                // Both the context and the message use the caller's violation ID.
                oContext.ViolationID = lViolationID;

                OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                if (oOutboxModel != null)
                {
                    //
                    // Queue it and let the background outbox sender do it's magic.
                    bSuccess = oOutboxModel.Add(oMessage, oContext);
                }
            }

            Logger.Trace("[ViolationModel:SaveDocumentReference] bSuccess=" + bSuccess);
            return (bSuccess);
        }

        /// <summary>
        /// Looks up the violation with GetViolation and passes it to
        /// UpdateLastApprovedSignatureDateTime. If the lookup yields null, the result is false and
        /// nothing changes.
        /// </summary>
        public async Task<bool> ClearLastApprovedSignatureDateTime()
        {
            Violation oViolation = await GetViolation();
            // Clearing is done by the same data-model call as updating, with only the violation's
            // ID passed in. The value that ends up stored is decided by ViolationDataModel.
            bool bCleared = await UpdateLastApprovedSignatureDateTime(oViolation);

            return (bCleared);
        }

        /// <summary>
        /// Passes only the ViolationID to the data model. No outbox message is queued, so this
        /// change is made only locally.
        /// </summary>
        public async Task<bool> UpdateLastApprovedSignatureDateTime(Violation oViolation)
        {
            bool bSuccess = false;
            if (oViolation != null)
            {
                ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oDataModel != null)
                {
                    bSuccess = await oDataModel.UpdateLastApprovedSignatureDateTime(oViolation.ViolationID);
                }
            }

            return (bSuccess);
        }

        /// <summary>
        /// Marks the violation as recently updated and queues a message carrying only its ID. Any
        /// exception is logged and makes the method return false.
        /// </summary>
        public async Task<bool> EnqueueViolationUpdated(long lViolationID)
        {
            bool bHandled = false;
            try
            {
                Logger.Trace("[ViolationModel:EnqueueViolationUpdated] lViolationID=" + lViolationID);
                // The recent-update record is made before any lookup or queuing, so it stays in
                // place even when queuing later fails or throws.
                m_oRecentUpdated.RecentlyUpdated(lViolationID);
                Logger.Trace("[ViolationModel:EnqueueViolationUpdated] Added to Recent List");

                // The data model is not called in this method, but the message is queued only when
                // the data model resolves.
                ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if ( oDataModel != null )
                {
                    Logger.Trace("[ViolationModel:EnqueueViolationUpdated] Request the Violation");

                    //
                    // Set the message and the context for the outbox.
                    ViolationUpdatedOutboxMessage oMessage = new ViolationUpdatedOutboxMessage();
                    // The message carries nothing but the violation ID, and the context is keyed
                    // by the same ID.
                    oMessage.ID = lViolationID;

                    ViolationOutboxContext oContext = new ViolationOutboxContext();
                    oContext.ViolationID = lViolationID;

                    OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                    // bHandled stays false unless the outbox model resolves and accepts the
                    // message.
                    if (oOutboxModel != null)
                    {
                        //
                        // Queue it and let the background outbox sender do it's magic.
                        bHandled = oOutboxModel.Add(oMessage, oContext);
                    }
                }
            }
            catch ( Exception oEx )
            {
                Logger.Trace("[ViolationModel:EnqueueViolationUpdated] EXCEPTION E=" + oEx);
            }
            Logger.Trace("[ViolationModel:EnqueueViolationUpdated] bHandled=" + bHandled);
            return (bHandled);
        }
    }
}

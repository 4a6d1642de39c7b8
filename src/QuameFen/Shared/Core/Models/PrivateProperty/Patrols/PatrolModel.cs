/*
 * Keeps the device's local copy of assigned patrol jobs in step with the server and with the
 * driver's current selection. Public methods change local state right away and queue outbox
 * messages through OutboxBackgroundModel. Local state means the selected job and lot, kept as
 * configuration values, and patrol rows kept through PatrolDataModel. SendMessage later takes each
 * stored message, picks a handler by its type name, calls the patrol web services, applies the
 * result to the local store and raises alerts. Selection writes PPPatrolJobID before
 * PPCompanyLotID and only then rebuilds the geofence, which reads PPPatrolJobID back.
 */
using System;
using System.Threading.Tasks;
using TinyIoC;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.UI.Alert;
using Newtonsoft.Json;
using BririDex.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.Geolocation;
using BririDex.Shared.Core.Utilities;
using System.Collections.Generic;
using System.Linq;
using BririDex.Shared.Core.Models;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols
{
    /// <summary>
    /// Uses the base configuration accessors for the selection keys and for SessionID. Most
    /// collaborators are resolved from the TinyIoC container on every call, and the step that needs
    /// one is skipped when resolution yields null.
    /// </summary>
    public class PatrolModel : RangerModel, IOutboxSender
    {

        //
        //  CTORs
        //

        public PatrolModel()
        {
            //
            //  Rackmultitrace
            //

            Logger.Trace("[PatrolModel:GetPatrols]");
        }

        /// <summary>
        /// Sentinel written to PPPatrolJobID and PPCompanyLotID when nothing is selected, and to
        /// PPPatrolJobID when a lot has no local patrol. AssignedPatrol also turns it away, because
        /// it needs an ID above zero.
        /// </summary>
        public const long INVALID_ID = -1;

		/// <summary>
		/// Selects using the job and lot IDs carried by an existing patrol object. A null patrol
		/// writes nothing and returns false.
		/// </summary>
		public async Task<bool> SetSelectedPatrolAndLot(Patrol oPatrol)
		{
			bool bSuccess = false;

			if (oPatrol != null)
			{
				Logger.Trace("[PatrolModel:SetSelectedPatrolAndLot:2] oPatrol=" + oPatrol.ToString());
				bSuccess = await this.SetSelectedPatrolAndLot(oPatrol.PatrolJobID, oPatrol.CompanyLotID);
			}

			return (bSuccess);
		}

		/// <summary>
		/// Selects a lot together with the first local patrol found for it. If the data model
		/// cannot be resolved or the lot has no patrol, the lot is still selected and the job ID is
		/// left at INVALID_ID. For example, lot 42 with no local patrol stores PPPatrolJobID = -1
		/// and PPCompanyLotID = 42.
		/// </summary>
		public async Task<bool> SetSelectedPatrolAndLot(long lCompanyLotID)
		{
			bool bSuccess = false;
			long lPatrolJobID = INVALID_ID;

			var resolver = TinyIoCContainer.Current;

			PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
			if (oDataModel != null)
			{
				//
				//  Query to get a patrol job for the lot
				//

				var oPatrols = await oDataModel.QueryByCompanyLotID(lCompanyLotID);
				// When several patrols share the lot, index 0 wins, so the choice follows the
				// order QueryByCompanyLotID returns.
				if (oPatrols != null && oPatrols.Count > 0)
				{
					lPatrolJobID = oPatrols[0].PatrolJobID;
				}

			}

			//
			//  Call Generic MEthod
			//

			bSuccess = await this.SetSelectedPatrolAndLot(lPatrolJobID, lCompanyLotID);
			Logger.Trace("[PatrolModel:SetSelectedPatrolAndLot:3] bSuccess=" + bSuccess);

			return (bSuccess);
		}

		/// <summary>
		/// Shared by both public overloads. Each step runs only if the previous configuration write
		/// succeeded, so a failed job-ID write leaves the lot ID and the geofence unchanged. The
		/// geofence must come last because SetGeofence finds the patrol by reading PPPatrolJobID
		/// back. Its own result does not affect the returned value.
		/// </summary>
		protected async Task<bool> SetSelectedPatrolAndLot (long lPatrolJobID, long lCompanyLotID)
		{
			bool bSuccess = false;

			Logger.Trace("[PatrolModel:SetSelectedPatrolAndLot] lPatrolJobID=" + lPatrolJobID + ", lCompanyLotID" + lCompanyLotID);

			//
			//  Set PatrolJobID
			//

			bSuccess = await base.SetConfigurationValue<long>("PPPatrolJobID", lPatrolJobID);

			//
			//  Set PropertyID
			//

			if (bSuccess)
			{
				bSuccess = await base.SetConfigurationValue<long>("PPCompanyLotID", lCompanyLotID);
			}

			//
			//  Set Geofence
			//

			if (bSuccess)
			{
				await this.SetGeofence();
			}

			Logger.Trace("[PatrolModel:SetSelectedPatrolAndLot] bSuccess=" + bSuccess);
			return (bSuccess);

		}

		/// <summary>
		/// Mirrors the selection writes with INVALID_ID for both keys. It then rebuilds the
		/// geofence from the job ID, which is now -1, so the geofence follows the cleared selection
		/// and not the old patrol.
		/// </summary>
		public async Task<bool> ClearSelectedPatrolAndLot()
		{
			bool bSuccess = false;

			//
			//  Set PatrolJobID
			//

			bSuccess = await base.SetConfigurationValue<long>("PPPatrolJobID", INVALID_ID);

			//
			//  Set PropertyID
			//

			if (bSuccess)
			{
				bSuccess = await base.SetConfigurationValue<long>("PPCompanyLotID", INVALID_ID);
			}

			//
			//  Set Geofence
			//

			if (bSuccess)
			{
				await this.SetGeofence();
			}

			Logger.Trace("[PatrolModel:ClearSelectedPatrolAndLot] bSuccess=" + bSuccess);
			return (bSuccess);

		}


		/// <summary>
		/// Returns all local patrols. The result is null, not an empty list, when PatrolDataModel
		/// cannot be resolved, so callers must handle both null and empty.
		/// </summary>
		public async Task<List<Patrol>> GetPatrols()
        {
            //
            //  Rackmultitrace
            //

            Logger.Trace("[PatrolModel:GetPatrols]");
            List < Patrol > oPatrols = null;

			var resolver = TinyIoCContainer.Current;

			PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
			if (oDataModel != null)
			{
				oPatrols = await oDataModel.QueryAllPatrols();
			}

			Logger.Trace("[PatrolModel:GetPatrols] oPatrols=" + (oPatrols != null ? string.Concat(oPatrols.Select((o) => { return (o.ToString()); })) : "NULL!!!"));

			return (oPatrols);
		}

        /// <summary>
        /// Finds the selected patrol by reading PPPatrolJobID. With nothing selected that value is
        /// INVALID_ID, and it is passed to the lookup unchanged.
        /// </summary>
        public async Task<Patrol> GetPatrol()
        {
            //
            //  Rackmultitrace
            //

            Logger.Trace("[PatrolModel:GetPatrol]");
            Patrol oPatrol = null;

            long lPatrolJobID = await base.GetConfigurationValue<long>("PPPatrolJobID");
            oPatrol = await this.GetPatrol(lPatrolJobID);
                

            return (oPatrol);
        }

		/// <summary>
		/// Reads one patrol row from the local store. Returns null when the data model cannot be
		/// resolved or the query finds nothing.
		/// </summary>
		public async Task<Patrol> GetPatrol(long lPatrolJobID)
		{
			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:GetPatrol] lPatrolJobID=" + lPatrolJobID);
			Patrol oPatrol = null;

			var resolver = TinyIoCContainer.Current;

			PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
			if (oDataModel != null)
			{
				oPatrol = await oDataModel.QueryByPatrolID(lPatrolJobID);
			}

			Logger.Trace("[PatrolModel:GetPatrols] oPatrol=" + StringUtilities.ForceString(oPatrol, "NULL!!"));

			return (oPatrol);
		}

        /// <summary>
        /// Asks the local store whether the job is recorded as assigned. Returns false when the
        /// data model is unavailable.
        /// </summary>
        public async Task<bool> IsPatrolAssigned(long lPatrolJobID)
        {
            bool bAssigned = false;

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:IsPatrolAssigned] lPatrolJobID=" + lPatrolJobID);

			var resolver = TinyIoCContainer.Current;

			PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
			if (oDataModel != null)
			{
				bAssigned = await oDataModel.QueryIsPatrolAssigned(lPatrolJobID);
			}

			Logger.Trace("[PatrolModel:IsPatrolAssigned] bAssigned=" + bAssigned);
			return (bAssigned);
		}

        /// <summary>
        /// Records the status change locally first and only then queues it for the server. Both use
        /// the same dStatusDateTime, so the local row and the server update carry one timestamp. If
        /// the background model resolves, the return value becomes the result of Add. If it does
        /// not, the local update's result stands. A null patrol returns false.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(Patrol oPatrol, string sNewStatus)
        {
			bool bSuccess = false;

            if (oPatrol != null)
            {

				DateTime dStatusDateTime = DateTime.Now;

				var resolver = TinyIoCContainer.Current;

				PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
				if (oDataModel != null)
				{
					bSuccess = await oDataModel.UpdatePatrolStatus(oPatrol, sNewStatus, dStatusDateTime);
					if (bSuccess)
					{

						//
						//  Also Enqueue Status Update
						//

						var oMsg = new PatrolStatusUpdateOutboxMessage();
						oMsg.Context.patrolJobID = oPatrol.PatrolJobID;
						// SessionID is read when the change is queued, so the message keeps the
						// session that was current at that time, not the one current at send time.
						oMsg.Context.sessionID = await this.GetConfigurationValue<long>("SessionID");

						oMsg.Status.status = sNewStatus;
						oMsg.Status.statusTime = dStatusDateTime;

						// The context copies the job ID and status so OutboxPatrolStatusUpdate can
						// decide whether to delete the row, which it does for CLEAR, without
						// parsing the message body.
						var oContext = new PatrolStatusUpdateOutboxContext();
						oContext.PatrolJobID = oPatrol.PatrolJobID;
						oContext.Status = sNewStatus;

						var oBackgroundModel = resolver.Resolve<OutboxBackgroundModel>();
						if (oBackgroundModel != null)
						{
							bSuccess = oBackgroundModel.Add(oMsg, oContext);
						}


					}
				}

			}

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:UpdatePatrolStatus] bSuccess=" + bSuccess);
			return (bSuccess);
		}

		/// <summary>
		/// Queues a request for the server to assign patrols for the current session. Nothing is
		/// stored locally and no context is attached, so OutboxPatrolAssignmentRequest reads only
		/// the message JSON.
		/// </summary>
		public async Task<bool> RequestPatrolAssignment (long lCompanyLotID, bool bAllLotsForCompany)
		{
			bool bSuccess = false;

			Logger.Trace($"[PatrolModel:RequestPatrol] bSuccess={bSuccess}");

			//
			//  Assignment Request
			//

			var oMsg = new PatrolAssignmentRequestOutboxMessage();
			// The lot ID and the all-lots flag travel with the session ID; the handler passes the
			// whole message as the SaveFromSession payload.
			oMsg.SessionID = await this.GetConfigurationValue<long>("SessionID");
			oMsg.CompanyLotID = lCompanyLotID;
			oMsg.AllLotsInProperty = bAllLotsForCompany;

			var resolver = TinyIoCContainer.Current;

			OutboxBackgroundModel oBackgroundModel = resolver.Resolve<OutboxBackgroundModel>();
			if (oBackgroundModel != null)
			{
				bSuccess = oBackgroundModel.Add(oMsg);
			}

			return (bSuccess);
		}

		/// <summary>
		/// Queues the assignment without touching the local store. The patrol is fetched and
		/// inserted later, when OutboxPatrolAssigned handles the message. An exception is logged
		/// and reported as not handled.
		/// </summary>
		public async Task<bool> EnqueuePatrolAssigned(long lPatrolJobID)
		{
			bool bHandled = false;

            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:EnqueuePatrolAssigned]");

                //
                //  Get from WS
                //

                var oMsg = new PatrolAssignedOutboxMessage();
                // The ID set here is the job the server will be asked for, because the handler
                // passes this message itself as the GetByID request payload.
                oMsg.ID = lPatrolJobID;

                var oContext = new PatrolOutboxContext();
                oContext.PatrolJobID = lPatrolJobID;

                var resolver = TinyIoCContainer.Current;

                OutboxBackgroundModel oBackgroundModel = resolver.Resolve<OutboxBackgroundModel>();
                if (oBackgroundModel != null)
                {
                    bHandled = oBackgroundModel.Add(oMsg, oContext);
                }


            }
            catch (Exception e)
			{
				Logger.Trace("[PatrolModel:EnqueuePatrolAssigned] EXCEPTION E=" + e.ToString());
            }

			Logger.Trace("[PatrolModel:EnqueuePatrolAssigned] bHandled=" + bHandled);

			return (bHandled);
		}

		/// <summary>
		/// Queues an update only for a job already held locally. A job that is not found counts as
		/// handled (true), so the caller does not treat it as a failure. The result is false only
		/// when the data model is unresolved, Add fails or an exception is thrown.
		/// </summary>
		public async Task<bool> EnqueuePatrolUpdated(long lPatrolJobID)
		{
			bool bHandled = false;

            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:EnqueuePatrolUpdated] lPatrolJobID=" + lPatrolJobID);

				var resolver = TinyIoCContainer.Current;

				PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
				if (oDataModel != null)
				{
					Patrol oPatrol = await oDataModel.QueryByPatrolID(lPatrolJobID);

					if (oPatrol != null)
					{
						Logger.Trace("[PatrolModel:EnqueuePatrolUpdated] Patrol is assigned to this driver");

						//
						//  Do if this driver is assigned
						//

						var oMsg = new PatrolUpdatedOutboxMessage();
						oMsg.ID = lPatrolJobID;

						var oContext = new PatrolOutboxContext();
						oContext.PatrolJobID = lPatrolJobID;

						OutboxBackgroundModel oBackgroundModel = resolver.Resolve<OutboxBackgroundModel>();
						if (oBackgroundModel != null)
						{
							bHandled = oBackgroundModel.Add(oMsg, oContext);
						}

					}

					else
					{
						Logger.Trace("[PatrolModel:EnqueuePatrolUpdated] Patrol NOT assigned to this driver");

						//
						//  Do nothing
						//

						bHandled = true;
					}
				}

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:EnqueuePatrolUpdated] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[PatrolModel:EnqueuePatrolUpdated] bHandled=" + bHandled);
            return (bHandled);
		}

		/// <summary>
		/// Uses the same local-presence check as EnqueuePatrolUpdated, with a missing job again
		/// counting as handled. The queued message carries status UNASSIGNED, the session ID and
		/// the job ID, and no status time is set on it.
		/// </summary>
		public async Task<bool> EnqueuePatrolUnassigned(long lPatrolJobID)
		{
			bool bHandled = false;

            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:EnqueuePatrolUnassigned] lPatrolJobID=" + lPatrolJobID);

				var resolver = TinyIoCContainer.Current;

				PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
				if (oDataModel != null)
				{
					var oPatrol = await oDataModel.QueryByPatrolID(lPatrolJobID);
					if (oPatrol != null)
					{
						Logger.Trace("[PatrolModel:EnqueuePatrolUnassigned] Patrol is assigned to this driver");

						//
						//  Patrol Found
						//

						var oMsg = new PatrolUnassignedOutboxMessage();

						//
						//  Don't reach to server to get session as the session may be terminated!
						//

						oMsg.Context.sessionID = await this.GetConfigurationValue<long>("SessionID");

						oMsg.Context.patrolJobID = lPatrolJobID;
						// This message object is later sent unchanged as the SaveStatus request
						// payload by OutboxPatrolUnassigned.
						oMsg.Status.status = "UNASSIGNED";

						var oContext = new PatrolOutboxContext();
						oContext.PatrolJobID = lPatrolJobID;

						OutboxBackgroundModel oBackgroundModel = resolver.Resolve<OutboxBackgroundModel>();
						if (oBackgroundModel != null)
						{
							bHandled = oBackgroundModel.Add(oMsg, oContext);
						}
					}

					else
					{
						//
						//  Patrol NOT Found!!!!
						//

						Logger.Trace("[PatrolModel:EnqueuePatrolUnassigned] Patrol NOT assigned to this driver");
						bHandled = true;
					}
				}

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:EnqueuePatrolUnassigned] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[PatrolModel:EnqueuePatrolUnassigned] bHandled=" + bHandled);
            return (bHandled);
		}

		/// <summary>
		/// Dispatches one stored message by comparing its MessageTypeName with the full type names
		/// of the five patrol message types, using an exact, case-sensitive match. An unknown type
		/// or a null message leaves oResult null, so the method returns false. LogAppEvent runs in
		/// every case, even when the result is null.
		/// </summary>
		public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
		{

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:SendMessage] oOutboxMessage=" + StringUtilities.ForceString(oOutboxMessage));

			OutboxResult oResult = null;

            if (oOutboxMessage != null)
            {

				if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAssignedOutboxMessage).FullName))
				{
					oResult = await this.OutboxPatrolAssigned(oOutboxMessage);
				}
				else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolUpdatedOutboxMessage).FullName))
				{
					oResult = await this.OutboxPatrolUpdated(oOutboxMessage);
				}
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolUnassignedOutboxMessage).FullName))
                {
                    oResult = await this.OutboxPatrolUnassigned(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolStatusUpdateOutboxMessage).FullName))
                {
                    oResult = await this.OutboxPatrolStatusUpdate(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAssignmentRequestOutboxMessage).FullName))
                {
                    oResult = await this.OutboxPatrolAssignmentRequest(oOutboxMessage);
                }

            }

			// Each handler reports its own success in OutboxResult.Sent. A missing result, when no
			// type matched, counts as not sent.
			bool bSent = oResult?.Sent ?? false;

			//
			//  Log To AppEvents
			//

			Logger.Trace("[PatrolModel:SendMessage] Log To AppEvents");
			await this.LogAppEvent(oOutboxMessage, oResult);

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:SendMessage] bSent=" + bSent);
			return (bSent);
		}

		/// <summary>
		/// Handles PatrolAssigned in three server-dependent steps, each run only if the one before
		/// succeeded. First it fetches the job by ID and stores it locally, then it fetches the
		/// lot's device configuration, then it reports status ASSIGNED to the server. The returned
		/// transaction metadata comes from the first call only. Any exception, such as JSON that
		/// does not deserialize, is logged and the result is false.
		/// </summary>
		protected async Task<OutboxResult> OutboxPatrolAssigned (OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;

			TransactionMetaData oTmd = null;
            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:OutboxPatrolAssigned]");

                PatrolOutboxContext oContext = JsonConvert.DeserializeObject<PatrolOutboxContext>(oOutboxMessage.ContextJson);
                // The stored message is deserialized and handed to ExecuteGetPatrolByID as the
                // request payload itself. Its ID is therefore the job to fetch.
                PatrolAssignedOutboxMessage oMsg = JsonConvert.DeserializeObject<PatrolAssignedOutboxMessage>(oOutboxMessage.MessageJson);

                if (oContext != null && oMsg != null)
                {
                    //
                    //  Execute Get
                    //

                    ExecuteResult<GetByIDResponsePayload> oWsResult = await this.ExecuteGetPatrolByID(oMsg);
                    // The metadata is captured before the success check, so it is returned even
                    // when the fetch fails.
                    oTmd = oWsResult.TransactionMetaData;
                    Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Execution 1 complete");
                    if (oWsResult.Success)
                    {

                        //
                        //  Get the result
                        //

                        Patrol oPatrol = null;
                        if (oWsResult.Result != null)
                        {
                            if (oWsResult.Result.PatrolJobs != null)
                            {
                                // Only the first job in the response is converted and used.
                                oPatrol = this.PatrolConverter(oWsResult.Result.PatrolJobs[0]);
                            }
                        }

                        if (oPatrol != null)
                        {
                            Logger.Trace("[PatrolModel:OutboxPatrolAssigned] oPatrol=" + oPatrol);

                            //
                            //  Generate Patrol Status
                            //

                            DateTime dStatusDateTime = DateTime.Now;

                            var resolver = TinyIoCContainer.Current;

                            PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
                            // A job not yet assigned locally is stamped ASSIGNED with the shared
                            // timestamp and inserted. A job already held is overwritten with the
                            // fresh server copy, whose status comes from the server as converted.
                            if (oDataModel != null)
                            {

                                //
                                //  Patrol
                                //

                                if (!await oDataModel.QueryIsPatrolAssigned(oContext.PatrolJobID))
                                {
                                    Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Not already Assigned");

                                    //
                                    //  Update Status
                                    //

                                    oPatrol.Status = "ASSIGNED";
                                    oPatrol.StatusTime = dStatusDateTime;

                                    //
                                    //  Insert
                                    //

                                    bSuccess = await oDataModel.InsertPatrol(oPatrol);

									//
									// Read the Patrol Back to make sure it is there!
									//

									Patrol oReadBack = await oDataModel.QueryByPatrolID(oPatrol.PatrolJobID);
									// The read-back only feeds the trace. Its result never changes
									// bSuccess.
									Logger.Trace("[PatrolModel:OutboxPatrolAssigned] $$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$");
									Logger.Trace("[PatrolModel:OutboxPatrolAssigned] oReadBack=" + StringUtilities.ForceString(oReadBack));
								}
                                else
                                {
                                    Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Already Assigned");

                                    //
                                    //  Update
                                    //

                                    bSuccess = await oDataModel.UpdatePatrol(oPatrol);
                                }
                            }

                            Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Step 1 complete. bSuccess=" + bSuccess);

                            if (bSuccess)
                            {
                                //
                                //  Get Setup Information
                                //

                                var oVM = new ViolationModel();

								// The device configuration is requested for the lot ID the server
								// returned. Only its success is used here, and a failure stops the
								// status save and the alert.
								ExecuteResult<ListDeviceConfigByLotResponsePayload> oWsResult2 = await oVM.ExecuteListDeviceConfigByLot(oWsResult.Result.PatrolJobs[0].companyLotID);
								bSuccess = oWsResult2.Success;
								Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Step 2 complete. bSuccess=" + bSuccess);

								// The status saved to the server uses dStatusDateTime, the same
								// value written to the new local row, so the local and server
								// status times match.
								if (bSuccess)
								{
									//
									//  Save the status of the job as assigned
									//

									ExecuteResult<SaveStatusResponsePayload> oWsResult3 = await this.ExecuteSaveStatus(oContext.PatrolJobID, "ASSIGNED", dStatusDateTime);
									bSuccess = oWsResult3.Success;
									Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Step 3 complete. bSuccess=" + bSuccess);

									//
									//  Check if we are on this LotID
									//  Make this selected
									//

									var oPropertyModel = new PropertyModel();
									// Lot selection runs after the status save, whatever that save
									// returned. If the driver's current lot is this patrol's lot,
									// the lot overload selects it again and picks the first local
									// patrol for that lot, which also rebuilds the geofence.
									Lot oLot = await oPropertyModel.GetLot();

									if ((oLot != null) && (oLot.CompanyLotID == oPatrol.CompanyLotID))
									{
										Logger.Trace("[PatrolModel:OutboxPatrolAssigned] Set Selected");
										await this.SetSelectedPatrolAndLot(oLot.CompanyLotID);
									}

									//
									//  Alert
									//

									bool bShouldAlert = false;
									// ShouldAlert is called only after a successful save, because
									// by default calling it also stamps LastAlertDateTime.
									if (bSuccess)
									{
										bShouldAlert = await this.ShouldAlert(oContext.PatrolJobID);
									}

									Logger.Trace("[PatrolModel:OutboxPatrolAssigned] bShouldAlert=" + bShouldAlert);
									if (bSuccess && bShouldAlert)
									{
										var oAlerter = resolver.Resolve<IAlertManager<RangerAlertType>>();
										if (oAlerter != null)
										{

											DateTime dToast = DateTime.Now;
											oAlerter.Notify(
													"New Patrol",
													"A Patrol was added.  Detail:\n\n" +
													"Property: " + StringUtilities.ForceString(oPatrol.PropertyName) + "\n" +
													"Lot: " + StringUtilities.ForceString(oPatrol.LotName) + "\n" +
													"Address: " + StringUtilities.ForceString(oPatrol.PhysicalAddress1) + "\n" +
													"Patrol Job ID: " + StringUtilities.ForceString(oPatrol.PatrolJobID) + "\n",
													RangerAlertType.TimedAndLogged,
													true);
										}
									}
								}
							}

						}
                    }
                }

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolAssigned] EXCEPTION E=" + e.ToString());
            }


            Logger.Trace("[PatrolModel:OutboxPatrolAssigned] bSuccess=" + bSuccess);
            return (new OutboxResult(bSuccess, oTmd));
		}

		/// <summary>
		/// Refreshes a locally held job from the server. A job not held locally is skipped with
		/// success so the message is not reported as failed. For the alert, the row is read back
		/// after the update so the detail shows the new values. If the row is missing, the alert
		/// falls back to a timestamp-only text.
		/// </summary>
		protected async Task<OutboxResult> OutboxPatrolUpdated(OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;

			TransactionMetaData oTmd = null;
            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:OutboxPatrolUpdated]");

                // The message doubles as the GetByID request payload. Only the first returned job
                // is converted and written.
                PatrolOutboxContext oContext = JsonConvert.DeserializeObject<PatrolOutboxContext>(oOutboxMessage.ContextJson);
                PatrolUpdatedOutboxMessage oMsg = JsonConvert.DeserializeObject<PatrolUpdatedOutboxMessage>(oOutboxMessage.MessageJson);

                //
                //  Execute Get
                //

                ExecuteResult<GetByIDResponsePayload> oWsResult = await this.ExecuteGetPatrolByID(oMsg);
                oTmd = oWsResult.TransactionMetaData;
                Logger.Trace("[PatrolModel:OutboxPatrolUpdated] Execution complete");
                if (oWsResult.Success)
                {
                    var resolver = TinyIoCContainer.Current;

                    PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
                    if (oDataModel != null)
                    {

                        if (await oDataModel.QueryIsPatrolAssigned(oContext.PatrolJobID))
                        {
                            Logger.Trace("[PatrolModel:OutboxPatrolUpdated] Assigned");

                            //
                            //  Update
                            //

                            bSuccess = await oDataModel.UpdatePatrol(this.PatrolConverter(oWsResult.Result.PatrolJobs[0]));
                        }
                        else
                        {
                            Logger.Trace("[PatrolModel:OutboxPatrolUpdated] Not Assigned");

                            //
                            //  Ignore Update to improve reliability
                            //

                            bSuccess = true;
                        }
                    }

                    bool bShouldAlert = false;
                    if (bSuccess)
                    {

                        bShouldAlert = await this.ShouldAlert(oContext.PatrolJobID);
                    }

					Logger.Trace("[PatrolModel:OutboxPatrolAssigned] bShouldAlert=" + bShouldAlert);
					// oDataModel is used here outside its null check. It is non-null whenever
					// bSuccess is true, since only the branches inside that check set bSuccess.
					if (bSuccess && bShouldAlert)
                    {

                        //
                        //  Read Back to report detail
                        //

                        Patrol oPatrol = await oDataModel.QueryByPatrolID(oContext.PatrolJobID);

                        var oAlerter = resolver.Resolve<IAlertManager<RangerAlertType>>();
                        if (oAlerter != null)
                        {
                            string sMessage = null;
                            if (oPatrol == null)
                            {
                                DateTime dToast = DateTime.Now;
                                sMessage = "A Patrol was updated at " + dToast.ToString();
                            }
                            else
                            {

                                sMessage = "A Patrol was updated.  Detail:\n\n" +
                                            "Property: " + StringUtilities.ForceString(oPatrol.PropertyName) + "\n" +
                                            "Lot: " + StringUtilities.ForceString(oPatrol.LotName) + "\n" +
                                            "Address: " + StringUtilities.ForceString(oPatrol.PhysicalAddress1) + "\n" +
                                            "Patrol Job ID: " + StringUtilities.ForceString(oPatrol.PatrolJobID) + "\n";
                            }

                            oAlerter.Notify("Updated Patrol", sMessage, RangerAlertType.TimedAndLogged, true);
                        }
                    }

                }

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolUpdated] EXCEPTION E=" + e.ToString());
            }

			Logger.Trace("[PatrolModel:OutboxPatrolUpdated] bSuccess=" + bSuccess);

			return (new OutboxResult(bSuccess, oTmd));
		}

		/// <summary>
		/// Reports status UNASSIGNED to the server first and changes local state only after that
		/// succeeds. The patrol is read before deletion so the alert can still name it. A job not
		/// held locally also counts as success.
		/// </summary>
		protected async Task<OutboxResult> OutboxPatrolUnassigned(OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;

			TransactionMetaData oTmd = null;
            try
            {
				Logger.Trace("[PatrolModel:OutboxPatrolUnassigned]");

                PatrolOutboxContext oContext = JsonConvert.DeserializeObject<PatrolOutboxContext>(oOutboxMessage.ContextJson);
                PatrolUnassignedOutboxMessage oMsg = JsonConvert.DeserializeObject<PatrolUnassignedOutboxMessage>(oOutboxMessage.MessageJson);

                //
                //  Execute 
                //

                ExecuteResult<SaveStatusResponsePayload> oWsResult = await this.ExecuteSaveStatus(oMsg);
                oTmd = oWsResult.TransactionMetaData;
                Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] Execution complete");

                if (oWsResult.Success)
                {
                    var resolver = TinyIoCContainer.Current;

                    Patrol oPatrol = null;

                    PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
                    if (oDataModel != null)
                    {


						//
						//  Read Back to report detail
						//

						oPatrol = await oDataModel.QueryByPatrolID(oContext.PatrolJobID);


						if (await oDataModel.QueryIsPatrolAssigned(oContext.PatrolJobID))
                        {
                            Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] Assigned");

                            //
                            //  Update
                            //

                            bSuccess = await oDataModel.DeletePatrol(oContext.PatrolJobID);

                            Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] Delete operation bSuccess=" + bSuccess);
                            // The delete outcome is logged and then overwritten, so a row that is
                            // already gone still completes the message.
                            bSuccess = true;

                        }
                        else
                        {
                            Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] Not Assigned");

                            //
                            //  Ignore Update to improve reliability
                            //

                            bSuccess = true;
                        }
                    }

                    bool bShouldAlert = false;
                    if (bSuccess)
                    {
                        bShouldAlert = await this.ShouldAlert(oContext.PatrolJobID);
                    }

					
					Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] bShouldAlert=" + bShouldAlert);
					if (bSuccess)
                    {
                        var oAlerter = resolver.Resolve<IAlertManager<RangerAlertType>>();
                        if (oAlerter != null)
                        {

							string sMessage = null;
							if (oPatrol == null)
							{
								DateTime dToast = DateTime.Now;
								sMessage = "A Patrol was removed at " + dToast.ToString();
							}
							else
							{

								sMessage = "A Patrol was removed.  Detail:\n\n" +
											"Property: " + StringUtilities.ForceString(oPatrol.PropertyName) + "\n" +
											"Lot: " + StringUtilities.ForceString(oPatrol.LotName) + "\n" +
											"Address: " + StringUtilities.ForceString(oPatrol.PhysicalAddress1) + "\n" +
											"Patrol Job ID: " + StringUtilities.ForceString(oPatrol.PatrolJobID) + "\n";
							}

							// If the removed job is the one held in PPPatrolJobID, the alert type
							// becomes Home instead of TimedAndLogged. The selection configuration
							// values themselves are not cleared here.
							var eAlertType = RangerAlertType.TimedAndLogged;

							//
							//  If the focused patrol just went away - bounce to home
							//

							long lPatrolJobLot_PatrolJobID = await this.GetConfigurationValue<long>("PPPatrolJobID");
							if (lPatrolJobLot_PatrolJobID == oContext.PatrolJobID)
							{
								Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] Bounce");
								eAlertType = RangerAlertType.Home;
							}

							oAlerter.Notify("Unassigned Patrol", sMessage, eAlertType, true);

                        }
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] bSuccess=" + bSuccess);
            return (new OutboxResult(bSuccess, oTmd));
		}

		/// <summary>
		/// Sends a queued status change to the server, and success is the server's answer. Only the
		/// status CLEAR, compared case-sensitively, removes the local row and raises a Cleared
		/// alert of type Home, with the row read first for the alert's detail. If the context's
		/// Status is null, Equals throws after bSuccess was already set from the server result, so
		/// the catch leaves it true.
		/// </summary>
		protected async Task<OutboxResult> OutboxPatrolStatusUpdate(OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;

			TransactionMetaData oTmd = null;
            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate]");

                PatrolStatusUpdateOutboxContext oContext = JsonConvert.DeserializeObject<PatrolStatusUpdateOutboxContext>(oOutboxMessage.ContextJson);
                // The deserialized message is passed unchanged as the SaveStatus request payload,
                // so its session ID is the one captured at enqueue time.
                PatrolStatusUpdateOutboxMessage oMsg = JsonConvert.DeserializeObject<PatrolStatusUpdateOutboxMessage>(oOutboxMessage.MessageJson);

                //
                //  Execute 
                //

                ExecuteResult<SaveStatusResponsePayload> oWsResult = await this.ExecuteSaveStatus(oMsg);
                oTmd = oWsResult.TransactionMetaData;
                bSuccess = oWsResult.Success;
                if (bSuccess)
                {
                    //
                    //  If we did a CLEAR, the patrol is done - go ahead and delete
                    //

                    if (oContext != null && oContext.Status.Equals("CLEAR"))
                    {

                        var resolver = TinyIoCContainer.Current;

                        PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
                        if (oDataModel != null)
                        {

							//
							//  Read Back to report detail
							//

							Patrol oPatrol = await oDataModel.QueryByPatrolID(oContext.PatrolJobID);

							Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate] Delete");

							//
							//  OK to fail - may be a local patrol created while not on a tenant
							//

							bSuccess = await oDataModel.DeletePatrol(oContext.PatrolJobID);

							Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate] Delete operation bSuccess=" + bSuccess);
                            // Once the server has accepted CLEAR, the message counts as sent
                            // whether or not the local delete found a row.
                            bSuccess = true;

							//
							//  Alert
							//

							var oAlerter = resolver.Resolve<IAlertManager<RangerAlertType>>();
							if (oAlerter != null)
							{

								string sMessage = null;
								if (oPatrol == null)
								{
									DateTime dToast = DateTime.Now;
									sMessage = "A Patrol was cleared at " + dToast.ToString();
								}
								else
								{

									sMessage = "A Patrol was cleared.  Detail:\n\n" +
												"Property: " + StringUtilities.ForceString(oPatrol.PropertyName) + "\n" +
												"Lot: " + StringUtilities.ForceString(oPatrol.LotName) + "\n" +
												"Address: " + StringUtilities.ForceString(oPatrol.PhysicalAddress1) + "\n" +
												"Patrol Job ID: " + StringUtilities.ForceString(oPatrol.PatrolJobID) + "\n";
								}

								oAlerter.Notify("Cleared Patrol", sMessage, RangerAlertType.Home, true);

							}
						}
                    }

                }

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate] EXCEPTION E=" + e.ToString());
            }

			Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate] bSuccess=" + bSuccess);

			return (new OutboxResult(bSuccess, oTmd));
		}

		/// <summary>
		/// Sends the request built by RequestPatrolAssignment, passing the deserialized message as
		/// the SaveFromSession payload. Success and metadata come straight from that single call,
		/// and nothing changes locally.
		/// </summary>
		protected async Task<OutboxResult> OutboxPatrolAssignmentRequest(OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;

			TransactionMetaData oTmd = null;
            try
            {
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:OutboxPatrolAssignmentRequest]");

                //
                //  Deserialize the Message
                //

                PatrolAssignmentRequestOutboxMessage oMsg = JsonConvert.DeserializeObject<PatrolAssignmentRequestOutboxMessage>(oOutboxMessage.MessageJson);

                //
                //  Execute Save from Session
                //

                ExecuteResult<SaveFromSessionResponsePayload> oWsResult = await this.ExecuteSaveFromSession(oMsg);
                oTmd = oWsResult.TransactionMetaData;
                bSuccess = oWsResult.Success;

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolAssignmentRequest] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[PatrolModel:OutboxPatrolAssignmentRequest] bSuccess=" + bSuccess);

            return (new OutboxResult(bSuccess, oTmd));
		}

		/// <summary>
		/// Fetches a job by ID and inserts the server copy locally. It skips the assigned check,
		/// the ASSIGNED status stamp and the alert that OutboxPatrolAssigned performs, and only
		/// PatrolJobs[0] is used. An ID of zero or below, including INVALID_ID, returns false
		/// without a server call.
		/// </summary>
		public async Task<bool> AssignedPatrol(long lPatrolID)
		{
			bool bSuccess = false;

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:AssignedPatrol]");

            //
            //  If we have an ID, we can assign
            //

            if (lPatrolID > 0)
            {

                //
                //  First get the Patrol from the backstop
                //

                ExecuteResult<GetByIDResponsePayload> oWsResult = await this.ExecuteGetPatrolByID(lPatrolID);
                if (oWsResult.Success)
                {

                    var resolver = TinyIoCContainer.Current;

                    PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
                    if (oDataModel != null)
                    {
                        bSuccess = await oDataModel.InsertPatrol(this.PatrolConverter(oWsResult.Result.PatrolJobs[0]));

                    }
                }

            }

			Logger.Trace("[PatrolModel:AssignedPatrol] bSuccess=" + bSuccess);
			return (bSuccess);
		}

		//
		//  CONVERTERS
		//

		protected Patrol PatrolConverter(QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common.PatrolDataObject oPatrolDataObject)
        {

            //
            //  Rackmultitrace
            //

            Logger.Trace("[PatrolModel:PatrolConverter]");

			// Copies the server data object into a Patrol field by field. ReceivedDate is set to
			// now. LastAlertDateTime is set to DateTime.MinValue so the first ShouldAlert check on
			// a newly stored job passes, because now minus MinValue is far above 30 seconds.
			// Server times go through ToNullableLocalTime.
			Patrol oPatrol = new Patrol()
			{
				PatrolJobID = oPatrolDataObject.id,
				CompanyLotID = oPatrolDataObject.companyLotID,
				LotID = oPatrolDataObject.lotID,
				ReceivedDate = DateTime.Now,
				LastAlertDateTime = DateTime.MinValue,

				CompanyID = oPatrolDataObject.companyID,
				CreateTime = oPatrolDataObject.createTime.ToNullableLocalTime(),
				JobDescription = oPatrolDataObject.jobDescription,
				Reason = oPatrolDataObject.reason,
				Notes = oPatrolDataObject.notes,
				ScheduledDate = oPatrolDataObject.scheduledDate.ToNullableLocalTime(),
				Status = oPatrolDataObject.status,
				AssignmentStatus = oPatrolDataObject.assignmentStatus,
				AssignedUsername = oPatrolDataObject.assignedUsername,
				AssignedSessionID = oPatrolDataObject.assignedSessionID,
				IsDeleted = oPatrolDataObject.isDeleted,

				PhysicalAddress = oPatrolDataObject.physicalAddress,
				PhysicalAddress1 = oPatrolDataObject.physicalAddress1,
				PhysicalCity = oPatrolDataObject.physicalCity,
				PhysicalState = oPatrolDataObject.physicalState,
				PhysicalZip = oPatrolDataObject.physicalZip,
				PhysicalPhone = oPatrolDataObject.physicalPhone,
				PhysicalLatitude = oPatrolDataObject.physicalLatitude,
				PhysicalLongitude = oPatrolDataObject.physicalLongitude,

				LotName = oPatrolDataObject.lotName,
				PropertyName = oPatrolDataObject.propertyName,
				AcctID = oPatrolDataObject.acctID,
				AccountCode = oPatrolDataObject.accountCode,
				AccountName = oPatrolDataObject.accountName,

				PatrolFlag = oPatrolDataObject.patrolFlag,
				PatrolPriority = oPatrolDataObject.patrolPriority,
				Zone = oPatrolDataObject.zone,
				ParkingGarageFlag = oPatrolDataObject.parkingGarageFlag,
				ParkingGarageHeightFeet = oPatrolDataObject.parkingGarageHeightFeet,
				ParkingGarageHeightInches = oPatrolDataObject.parkingGarageHeightInches,
				PermitsRequiredFlag = oPatrolDataObject.permitsRequiredFlag,
				LotSecurityFlag = oPatrolDataObject.lotSecurityFlag,
				TruckEntryPreferredStreet = oPatrolDataObject.truckEntryPreferredStreet,
				CustomerPickupPreferredLot = oPatrolDataObject.customerPickupPreferredLot,
				PoliceJurisdiction = oPatrolDataObject.policeJurisdiction,
				PoliceJurisdictionPhone = oPatrolDataObject.policeJurisdictionPhone,
				NumberedSpacesFlag = oPatrolDataObject.numberedSpacesFlag,
				NumberOfSpaces = oPatrolDataObject.numberOfSpaces,
				NumberOfVehicles = oPatrolDataObject.numberOfVehicles,
				LotNotes = oPatrolDataObject.lotNotes,
				MappingAvailableFlag = oPatrolDataObject.mappingAvailableFlag,

				Username = oPatrolDataObject.username,
			};

            return (oPatrol);
        }

		//
		//  WS Operations
		//

		protected async Task<ExecuteResult<SaveStatusResponsePayload>> ExecuteSaveStatus(long lPatrolJobID, string sStatus, DateTime dStatusTime)
		{

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:ExecuteSaveStatus:2]");

			// Builds the request with the SessionID read now. This differs from the queued status
			// messages, which carry the ID read when they were enqueued.
			SaveStatusRequestPayload oRequestPayload = new SaveStatusRequestPayload();
			oRequestPayload.Context.patrolJobID = lPatrolJobID;
			oRequestPayload.Context.sessionID = await this.GetConfigurationValue<long>("SessionID");
			oRequestPayload.Status.status = sStatus;
			oRequestPayload.Status.statusTime = dStatusTime;

			ExecuteResult<SaveStatusResponsePayload> oResult = await this.ExecuteSaveStatus(oRequestPayload);
			return (oResult);
		}


		/// <summary>
		/// Wraps the SaveStatus web service. Success is set only inside the success callback. If
		/// the invoker throws, the result object created here is returned as it stood before the
		/// call.
		/// </summary>
		protected async Task<ExecuteResult<SaveStatusResponsePayload>> ExecuteSaveStatus(SaveStatusRequestPayload oRequestPayload)
		{
			ExecuteResult<SaveStatusResponsePayload> oResult = new ExecuteResult<SaveStatusResponsePayload>();

			try
			{

				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:ExecuteSaveStatus]");

				ServiceInvoker oServiceInvoker = new ServiceInvoker();
				// The prepared result is passed in, the invoker's returned result replaces it, and
				// the callback marks that result successful.
				oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService, SaveStatusResponsePayload>(oRequestPayload, oResult,
					async (oResponsePayload, oExecuteResult) =>
					{
						Logger.Trace("[PatrolModel:ExecuteSaveStatus:Success] Success");
						Logger.Trace("[PatrolModel:ExecuteSaveStatus:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

						//
						//  Success!
						//

						oExecuteResult.Success = true;

					});

				Logger.Trace("[PatrolModel:ExecuteSaveStatus] Invoke complete");

			}
			catch (Exception e)
			{
				Logger.Trace("[PatrolModel:ExecuteSaveStatus] EXEPTION E=" + e.ToString());
			}

			Logger.Trace("[PatrolModel:ExecuteSaveStatus] oResult=" + oResult);

			return (oResult);
		}


		/// <summary>
		/// Follows the same invoke pattern as ExecuteSaveStatus, for the SaveFromSession service.
		/// </summary>
		protected async Task<ExecuteResult<SaveFromSessionResponsePayload>> ExecuteSaveFromSession(SaveFromSessionRequestPayload oRequestPayload)
		{
			ExecuteResult<SaveFromSessionResponsePayload> oResult = new ExecuteResult<SaveFromSessionResponsePayload>();

			try
			{

				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:ExecuteSaveFromSession]");

				ServiceInvoker oServiceInvoker = new ServiceInvoker();
				oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveFromSessionRequest, SaveFromSessionRequestPayload, SaveFromSessionResponse, SaveFromSessionResponsePayload, SaveFromSessionService, SaveFromSessionResponsePayload>(oRequestPayload, oResult,
					async (oResponsePayload, oExecuteResult) =>
					{
						Logger.Trace("[PatrolModel:ExecuteSaveFromSession:Success] Success");
						Logger.Trace("[PatrolModel:ExecuteSaveFromSession:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

						//
						//  Success!
						//

						oExecuteResult.Success = true;

					});

				Logger.Trace("[PatrolModel:ExecuteSaveFromSession] Invoke complete");

			}
			catch (Exception e)
			{
				Logger.Trace("[PatrolModel:ExecuteSaveFromSession] EXEPTION E=" + e.ToString());
			}

			// Success is the invoker's, so a request that threw or failed stays queued in the
			// outbox for a later send.

			Logger.Trace("[PatrolModel:ExecuteSaveFromSession] oResult=" + oResult);

			return (oResult);
		}




        /// <summary>
        /// Wraps a bare job ID in a GetByID request payload and delegates to the payload overload.
        /// </summary>
        protected async Task<ExecuteResult<GetByIDResponsePayload>> ExecuteGetPatrolByID(long lPatrolJobID)
        {

            //
            //  Rackmultitrace
            //

            Logger.Trace("[PatrolModel:ExecuteGetPatrolByID:2]");
            var oRequestPayload = new GetByIDRequestPayload();
            oRequestPayload.ID = lPatrolJobID;
            ExecuteResult<GetByIDResponsePayload> oResult = await this.ExecuteGetPatrolByID(oRequestPayload);
            return (oResult);
        }

        /// <summary>
        /// Follows the same invoke pattern, for GetByID. On success, callers read Result.PatrolJobs
        /// from the returned payload.
        /// </summary>
        protected async Task<ExecuteResult<GetByIDResponsePayload>> ExecuteGetPatrolByID(GetByIDRequestPayload oRequestPayload)
        {
            ExecuteResult<GetByIDResponsePayload> oResult = new ExecuteResult<GetByIDResponsePayload>();

            try
            {

                //
                //  Rackmultitrace
                //

                Logger.Trace("[PatrolModel:ExecuteGetPatrolByID]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<GetByIDRequest, GetByIDRequestPayload, GetByIDResponse, GetByIDResponsePayload, GetByIDService, GetByIDResponsePayload>(oRequestPayload, oResult,
                    async (oResponsePayload, oExecuteResult) =>
                    {
                        Logger.Trace("[PatrolModel:ExecuteGetPatrolByID:Success] Success");
                        Logger.Trace("[PatrolModel:ExecuteGetPatrolByID:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

                        //
                        //  Success!
                        //

                        oExecuteResult.Success = true;

                    });

                Logger.Trace("[PatrolModel:ExecuteGetPatrolByID] Invoke complete");

            }
            catch (Exception e)
            {
                Logger.Trace("[PatrolModel:ExecuteGetPatrolByID] EXEPTION E=" + e.ToString());
            }

            Logger.Trace("[PatrolModel:ExecuteGetPatrolByID] oResult=" + oResult);

            return (oResult);
        }

		//
		//  INTERNAL METHODS
		//

		protected async Task<bool> ShouldAlert(long lPatrolJobID, bool bUpdateIfShouldAlert = true, TimeSpan? tsInterval = null)
		{

			// Rate-limits alerts per job by the stored LastAlertDateTime. With the default
			// 30-second interval, a job last alerted 20 s ago gives 20 > 30, which is false. A job
			// alerted 45 s ago gives true. The comparison is strict, so exactly 30 s gives false.
			// A missing data model or job gives false.
			bool bShouldAlert = false;

			//
			//  Compute Interval
			//

			if (!tsInterval.HasValue)
			{
				tsInterval = TimeSpan.FromSeconds(30);
			}

			Logger.Trace("[PatrolModel:ShouldAlert] bUpdateIfShouldAlert=" + bUpdateIfShouldAlert);
			Logger.Trace("[PatrolModel:ShouldAlert] tsInterval.Value.TotalSeconds=" + tsInterval.Value.TotalSeconds);

			var resolver = TinyIoCContainer.Current;

			PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
			if (oDataModel != null)
			{
				Patrol oPatrol = await oDataModel.QueryByPatrolID(lPatrolJobID);
				if (oPatrol != null)
				{
					// Both times come from DateTime.Now, the same local clock that PatrolConverter
					// and the status timestamps use.
					TimeSpan tsSinceLastAlert = DateTime.Now - oPatrol.LastAlertDateTime;
					Logger.Trace("[PatrolModel:ShouldAlert] tsSinceLastAlert.TotalSeconds=" + tsSinceLastAlert.TotalSeconds);

					bShouldAlert = TimeSpan.Compare(tsSinceLastAlert, tsInterval.Value) > 0;

					// Only when bUpdateIfShouldAlert is true is a positive answer recorded through
					// UpdateLastAlertDateTime. The update's result is logged and does not change
					// the answer returned.
					if (bShouldAlert && bUpdateIfShouldAlert)
					{

						//
						//  Mark as having alerted
						//

						Logger.Trace("[PatrolModel:ShouldAlert] Update LastAlertDateTime");
						bool bSuccess = await oDataModel.UpdateLastAlertDateTime(lPatrolJobID);
						Logger.Trace("[PatrolModel:ShouldAlert] bSuccess=" + bSuccess);

					}
					
				}
			}

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:ShouldAlert] bShouldAlert=" + bShouldAlert);

			return (bShouldAlert);

		}


		/// <summary>
		/// Removes every local patrol through Destroy and returns its result. The selection
		/// configuration values and the geofence are left as they are.
		/// </summary>
		public async Task<bool> SessionClosed()
		{
			bool bSuccess = false;

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:SessionClosed]");

			var resolver = TinyIoCContainer.Current;

			PatrolDataModel oDataModel = resolver.Resolve<PatrolDataModel>();
			if (oDataModel != null)
			{
				//
				//  Delete all Patrols
				//

				bSuccess = await oDataModel.Destroy();
			}

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:SessionClosed] bSuccess=" + bSuccess);

			return (bSuccess);
		}


		/// <summary>
		/// Builds the geofence from the patrol selected in PPPatrolJobID, so callers must write
		/// that value first. Returns true whenever GeolocationBackgroundModel resolves and is
		/// called, whether or not a geofence was built.
		/// </summary>
		protected async Task<bool> SetGeofence()
		{
			bool bSuccess = false;

			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:SetGeofence]");

			//
			//  Create the Geofence
			//

			Patrol oPatrol = await this.GetPatrol();

			// The radius is DEFAULT_RADIUS, about half a mile in metres. With no selected patrol, or
			// missing coordinates, the geofence is reported invalid and cleared to null.
			PatrolGeofence oPatrolGeofence = new PatrolGeofence(oPatrol, PatrolGeofence.DEFAULT_RADIUS);
			// PatrolGeofence decides validity itself. When it is invalid, null is passed to the
			// background model in place of the invalid object.
			if (!oPatrolGeofence.IsValid)
			{
				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:SetGeofence] Invalid Geofence. Set to NULL.");
				oPatrolGeofence = null;
			}

			//
			//  Set the Geofence
			//

			var resolver = TinyIoCContainer.Current;

			GeolocationBackgroundModel oBackgroundModel = resolver.Resolve<GeolocationBackgroundModel>();
			if (oBackgroundModel != null)
			{

				//
				//  Rackmultitrace
				//

				Logger.Trace("[PatrolModel:SetGeofence] SET GEOFENCE <<<<<<<< <<<<<<<< <<<<<<<< <<<<<<<< <<<<<<<<");

				await oBackgroundModel.SetGeofence(oPatrolGeofence);
				bSuccess = true;

			}



			//
			//  Rackmultitrace
			//

			Logger.Trace("[PatrolModel:SetGeofence] bSuccess=" + bSuccess);

			return (bSuccess);
		}


		public async Task<bool> DumpAll()
		{
			bool bSuccess = false;

			try
			{
				bSuccess = true;
			}
			catch (Exception e)
			{
			}

			return (bSuccess);
		}

	}
}

/*
 * Handles private-property violations on the device: creating them offline, editing their details,
 * changing their status and relinking their image files. Creating or editing a violation writes to
 * the local violation record and queues an outbox message through EnqueueOutboxMessage, with this
 * class passed as the sender, instead of calling the server directly. Tow-job status changes call
 * the HandleTowJobStatus web service first and update the local tow job only after that call
 * succeeds. The current driver session is shared state throughout: it supplies the lot ID, holds
 * the selected violation by ID or offline identifier, and is written back through the worker
 * service. Each Execute wrapper sends one request through the violation service, logs a failure
 * and returns the result unchanged.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using QuameFen.Shared.Core.Database.LPS;
using QuameFen.Shared.Core.Database.PrivateProperty.Lots;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;

using GeoCoordinatePortable;

using MODEL_SupportedViolationType = QuameFen.Shared.Core.Database.PrivateProperty.Violations.ViolationType;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Plugins.ImageCache;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations {
	public partial class ViolationModel : RangerModel, IOutboxSender {

		/// <summary>
		/// Sentinel for a violation with no server ID. GetViolation() switches to the offline
		/// identifier for any negative selected ID, so -1 takes that path.
		/// </summary>
		public const long INVALID_ID = -1L;

	#region Constructors

		public ViolationModel() : base() {

		}

	#endregion


		/// <summary>
		/// Passes both the server ID and the offline identifier, because GetViolation() can later
		/// resolve the selection by either one.
		/// </summary>
		public async Task<bool> SetSelectedViolation(Violation oViolation) {
			return await SetSelectedViolation(oViolation.ID, oViolation.OfflineIdentifier);

		}

		/// <summary>
		/// The selection is stored against the current driver session ID, so it is scoped to this
		/// driver's session.
		/// </summary>
		protected async Task<bool> SetSelectedViolation(long lViolationID, String sOfflineID) {
			return await getWorkerService().SetSelectedViolation(lViolationID, sOfflineID, getDriverSessionID());
		}

		/// <summary>
		/// Clears the selection for the current driver session ID.
		/// </summary>
		public async Task<bool> ClearSelectedViolation() {
			return await getWorkerService().ClearSelectedViolation(getDriverSessionID());
		}

		/// <summary>
		/// Reads the offline identifier from the violation and delegates to the ID-based overload
		/// below.
		/// </summary>
		protected async Task<bool> UpdateSelectedViolation(Violation oViolation) {
			String sOfflineID = oViolation.OfflineIdentifier;

			return await UpdateSelectedViolation(oViolation.ID, sOfflineID);

		}

		/// <summary>
		/// Makes the same worker-service call as SetSelectedViolation.
		/// </summary>
		protected async Task<bool> UpdateSelectedViolation(long lViolationID, String sOfflineID) {
			// 2016-07-19:  Update the driver session to indicate which violation is selected
			return await getWorkerService().SetSelectedViolation(lViolationID, sOfflineID, getDriverSessionID());
		}

		/// <summary>
		/// Order matters: the violation is saved locally first, so its offline identifier exists
		/// when the CreateViolation outbox message is queued. The caller gets the enqueue result,
		/// whether or not the session update below runs.
		/// </summary>
		public async Task<ExecuteResult> CreateViolation(String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, String sLicensePlate, String sLicenceState, String sVIN, long lViolationTypeID, String sViolationTypeDescription, String sDriverNotes) {
			// Create an offline violation locally...
			Violation oViolation = await CreateOfflineViolation(sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel, sLicensePlate, sLicenceState, sVIN, lViolationTypeID, sViolationTypeDescription, sDriverNotes);

			// Enqueue a Create Violation message...
			ExecuteResult oExecuteResult = await EnqueueOutboxMessage(this, oViolation.CreateOutboxMessageBody(),
				(long)OutboxMessageType.CreateViolation, oViolation.DisplayText, oViolation.OfflineIdentifier);


			// Update "Last Smart Ticket" ID
			if (getCurrentDriverSession() != null) {
				// Remembers the lot of the violation just created. This is skipped when there is
				// no current driver session.
				getCurrentDriverSession().LastSmartTicketLotID = oViolation.CompanyLotID;

				await getWorkerService().UpdateDriverSession(getCurrentDriverSession(), false);
			}

			return oExecuteResult;
		}

		/// <summary>
		/// Chooses between three paths. Paid or Voided, matched case-insensitively, is always
		/// attempted with a null lot and writes a trace entry on success. Any other status requires
		/// a nonzero ToCompanyLotID and a true result from IsTowJobStatusUpdatable. For example, a
		/// status other than Paid or Voided, with ToCompanyLotID null or 0, returns false without
		/// calling anything.
		/// </summary>
		public async Task<bool> UpdateViolationStatus(Violation oViolation, String sNewStatus, string sDriverNotes) {
			bool bResult;
			// Read once so the branch test and the four-argument call below use the same lot
			// value.
			long? lCompanyLotIDOptional = getCurrentDriverSession().ToCompanyLotID;

			if (String.Compare(sNewStatus, ViolationStatus.Paid, true) == 0 ||
				String.Compare(sNewStatus, ViolationStatus.Voided, true) == 0) {

				// Status is 'Paid' or 'Voided'.

				bResult = await UpdateViolationStatus(oViolation, sNewStatus, sDriverNotes, null);

				if (bResult) {
					// Unknown is only a starting value. This block runs only for Paid or Voided,
					// and the same case-insensitive comparisons follow, so one of them always
					// replaces it.
					TraceLogEntryType traceLogEntryType = TraceLogEntryType.Unknown;

					if (String.Compare(sNewStatus, ViolationStatus.Paid, true) == 0) {
						traceLogEntryType = TraceLogEntryType.MarkAsPaid;
					}
					else if (String.Compare(sNewStatus, ViolationStatus.Voided, true) == 0) {
						traceLogEntryType = TraceLogEntryType.VoidViolationTicket;
					}

					await InsertTraceLogEntry(traceLogEntryType);
				}
			}
			else if (!lCompanyLotIDOptional.HasValue || 
				     lCompanyLotIDOptional == 0) {

				// Status is not 'Paid' or 'Voided' and the driver is working outside the property.

				bResult = false;
			}
			else {
				// Status is not 'Paid' or 'Voided' and the driver is working inside the property.

				bResult = await IsTowJobStatusUpdatable(oViolation);

				if (bResult) {
					// Only the inside-property path passes the session lot ID on to the
					// four-argument overload.
					bResult = await UpdateViolationStatus(oViolation, sNewStatus, sDriverNotes, lCompanyLotIDOptional);
				}
			}

			return bResult;
		}

		/// <summary>
		/// True only when the current lot's management type is ServerPush and the personalization
		/// system ID setting is not LORVENIA_SYSTEM_ID. The violation argument is not read.
		/// </summary>
		public async Task<bool> IsTowJobStatusUpdatable(Violation oViolation) {
			bool bResult, bIgnoreLot;

			// Convert driver session "To Company Lot ID" to string
			string sCurrentCompanyLotID = getCurrentDriverSession().ToCompanyLotID.HasValue ?
											getCurrentDriverSession().ToCompanyLotID.Value.ToString() : "0";

			// Retrieve 'Ignore Lot' and 'Lot Management' settings
			LotManagementType lotManagementType = await getLotModel().GetLotManagementType(sCurrentCompanyLotID);

			// Ignore the lot for the designated system...
			bIgnoreLot = getUserSettingValueInt(
				SettingGroups.PrivateProperty, 
				Settings.SYSTEM_ID, 
				SettingTypes.Boolean,
				SettingSubTypes.Personalization,
				SettingDevices.Ranger) == (int)Settings.LORVENIA_SYSTEM_ID;

			// For example, a lot 42 set to ServerPush gives true, unless the system ID setting
			// matches, which forces false for every lot.
			bResult = !bIgnoreLot && lotManagementType == LotManagementType.ServerPush;

			return bResult;
		}

		/// <summary>
		/// The server call carries lLotID, but the local tow job update uses the session's
		/// ToCompanyLotID. Null driver notes are sent as an empty string.
		/// </summary>
		public async Task<bool> UpdateTowJobStatus(Violation oViolation, long lStatusID, long? lLotID, string sDriverNotes) {
			bool bResult;

			// Stays at (0, 0) unless both latitude and longitude are present. A violation with
			// only one of them reports (0, 0).
			GeoCoordinate oResponseGPSCoordinate = new GeoCoordinate(0, 0);

			if (oViolation.ResponseLatitude.HasValue && oViolation.ResponseLongitude.HasValue) {
				oResponseGPSCoordinate.Latitude = oViolation.ResponseLatitude.Value;
				oResponseGPSCoordinate.Longitude = oViolation.ResponseLongitude.Value;
			}

			// Call Web Service
			ExecuteResult<HandleTowJobStatusResponsePayload> oExecuteResult = await ExecuteHandleTowJobStatus(new HandleTowJobStatusRequestPayload() {
				ID = oViolation.ID,
				TowJobStatusID = lStatusID,
				MappedLotID = lLotID,
				DriverNotes = sDriverNotes ?? ""
			});

			// On a failed server call, returning here leaves the local tow job unchanged, so local
			// status never moves ahead of the server.
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				return false;
			}

			// Update tow job DB
			bResult = await getLinkService().UpdateTowJobStatus(oViolation.TowJobID, lStatusID, (long?)getCurrentDriverSession().ToCompanyLotID, oResponseGPSCoordinate);

			return bResult;
		}


		/// <summary>
		/// Mutates the caller's violation in place and then queues an UpdateViolation message. No
		/// local database save happens here.
		/// </summary>
		public async Task<ExecuteResult> UpdateViolationDetail(Violation oViolation, string sVehicleYear, string sVehicleColor, string sVehicleMake, string sVehicleModel, string sVIN,
																string sLicensePlate, string sLicenseState, string sCaseNumber) {

			// The year is parsed from text, so a non-numeric entry ends up as whatever
			// ToSafeDBNullableInt32 yields.
			oViolation.VehicleYear = sVehicleYear.ToSafeDBNullableInt32();
			oViolation.VehicleColor = sVehicleColor;
			oViolation.VehicleMake = sVehicleMake;
			oViolation.VehicleModel = sVehicleModel;
			oViolation.VehicleIdentificationNumber = sVIN;
			oViolation.LicensePlate = sLicensePlate;
			oViolation.LicenseState = sLicenseState;
			oViolation.CaseNumber = sCaseNumber;

			// The message body is built after every field is assigned, so it carries the new
			// values.
			ExecuteResult oExecuteResult = await EnqueueOutboxMessage(this, oViolation.CreateOutboxMessageBody(),
				(long)OutboxMessageType.UpdateViolation, oViolation.DisplayText, oViolation.OfflineIdentifier);

			return oExecuteResult;
		}


		/// <summary>
		/// Goes straight to the web service rather than the outbox, so it fails when offline. It
		/// returns true only on a Success exit code, and ExecuteSaveDocumentReference logs any
		/// failure.
		/// </summary>
		public async Task<bool> SaveDocumentReference(String sSource, String sPath, long lViolationID, 
												long lSessionID, String sDescription, String sLabel) {
			// Call Web Service
			ExecuteResult<SaveDocumentReferenceResponsePayload> oExecuteResult = await ExecuteSaveDocumentReference(new SaveDocumentReferenceRequestPayload() {
				DocumentSource = sSource,
				DocumentPath = sPath,
				ViolationID = lViolationID,
				SessionID = lSessionID,
				Description = sDescription,
				Label = sLabel
			});

			return oExecuteResult.ExitCode == ExecuteResultExitCode.Success;

		}

		// 2016-07-21:  This is called after the driver approves a tow job and completes signing the canned message
		public async Task<bool> UpdateLastApprovedSignatureDateTime() {
			// Uses whatever violation the driver session currently has selected.
			Violation oViolation = await getSelectedViolation();

			return await UpdateLastApprovedSignatureDateTime(oViolation);
		}

		public async Task<bool> UpdateLastApprovedSignatureDateTime(Violation oViolation) {
			bool bResult;

			// The violation service does the actual update; this overload only passes its result
			// through.
			bResult = await getViolationService().UpdateLastApprovedSignatureDateTime(oViolation);

			return bResult;
		}

		public async Task<bool> EnqueueViolationUpdated(long lViolationID) {
			// The violation ID, as text, becomes the message key. For ID 57, the display text is
			// "Violation #57 updated".
			return await getWorkerService().EnqueueMessage(OutboxMessageType.ViolationUpdated, String.Format("Violation #{0} updated", lViolationID), lViolationID.ToString(), -1);
		}



		/// <summary>
		/// Looks up the violation type for the session's lot, so the citation is empty when that
		/// lot has no such type. The new record starts as Pending with an empty PhotoHash, carries
		/// a fresh offline identifier and the device API key, and is saved before its files are
		/// relinked.
		/// </summary>
		protected async Task<Violation> CreateOfflineViolation(String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, 
																String sLicensePlate, String sLicenceState, String sVIN, 
																long lViolationTypeID, String sViolationTypeDescription, String sDriverNotes) {

			MODEL_SupportedViolationType mViolationType;
			Violation oViolation;

			// retrieve the description of the violation...
			mViolationType = await getLotModel().GetViolationType(lViolationTypeID, (long?)getCurrentDriverSession().ToCompanyLotID);

			oViolation = new Violation {
				OfflineIdentifier = GenerateOfflineID(),
				DeviceIdentifier = getApiKey(),
				DriverSessionID = getCurrentDriverSession().ID,
				CompanyLotID = getCurrentDriverSession().ToCompanyLotID,
				Citation = mViolationType != null ? mViolationType.Citation : "",
				VehicleYear = sVehicleYear.ToNullableInt(),
				VehicleMake = sVehicleMake,
				VehicleModel = sVehicleModel,
				VehicleColor = sVehicleColor,
				LicensePlate = sLicensePlate,
				LicenseState = sLicenceState,
				VehicleIdentificationNumber = sVIN,
				ViolationCode = lViolationTypeID,
				ViolationCodeDescription = sViolationTypeDescription,
				DriverNotes = sDriverNotes,
				Location = getUserSettingValueString(SettingGroups.PrivateProperty, Settings.LOCATION, String.Empty),
				Status = ViolationStatus.Pending,
				PhotoHash = String.Empty
			};
			
			// First save to the DB...
			await new ViolationService(getDB()).Save(oViolation);

			// Rename the associated folder locally to the actual location
			RenameFilesForOfflineViolation(oViolation);

			// Return the violation.
			return oViolation;
		}

		/// <summary>
		/// Returns 0 on success or 1 if anything throws. The first exception is logged and stops
		/// the remaining steps. First the folder keyed by the offline identifier moves to
		/// ImagesLocalFolderPath, then the PhotoHash-named image inside it moves to
		/// ImageLocalFilePath.
		/// </summary>
		public async Task<int> RenameFilesForOfflineViolation(Violation oViolation) {
			String sOldFolderPath, sOldImagePath;
			String sNewFolderPath, sNewImagePath;
			int iProblemCount = 0;

			try {
				// Rename the folder
				sOldFolderPath = getViolationService().GetViolationImageFolderPath(oViolation.OfflineIdentifier);
				sNewFolderPath = oViolation.ImagesLocalFolderPath;

				// A missing temporary folder is not an error; only an existing one is moved.
				// Directory.Move throws if the destination already exists, which the catch turns
				// into a count of 1.
				if (Directory.Exists(sOldFolderPath)) {
					// Rename file
					Directory.Move(sOldFolderPath, sNewFolderPath);
				}

				// Rename the image file
				sOldImagePath = Path.Combine(sNewFolderPath, oViolation.PhotoHash + ".jpg");
				// With the empty PhotoHash that CreateOfflineViolation sets, the source name is
				// ".jpg" inside the new folder.
				sNewImagePath = oViolation.ImageLocalFilePath;

				// A missing image is tolerated, and nothing is moved.
				if (File.Exists(sOldImagePath)) {
					// Rename file
					File.Move(sOldImagePath, sNewImagePath);
				}
				else {
					sNewImagePath = "";
				}
			}
			catch (Exception ex) {
				AppEngine.getLog().Write("Violation Model", "RenameFilesForOfflineViolation()", ex.Message);
				iProblemCount = 1;
			}

			return iProblemCount;
		}


		/// <summary>
		/// Recovers the selected violation from a driver session, which should cover the vast majority of
		/// cases. If the entire algorithm fails then return false and let the Worker Service handle cleanup.
		/// </summary>
		/// <returns>Boolean indicating whether the violation was recovered.</returns>
		public async Task RecoverFilesForOfflineViolation() {
			// Every exception is logged and swallowed, so callers cannot tell whether recovery
			// happened.
			try {
				// 1) Fetch violation from the selected driver session
				Violation oSelectedViolation = await getSelectedViolation();

				// If a violation is selected then recover its files
				if (oSelectedViolation != null) {
					// Nothing is done when no violation is selected.
					await RecoverFilesForOfflineViolation(oSelectedViolation);
				}
			}
			catch (Exception ex) {
				AppEngine.getLog().Write("Violation Recovery", "RecoverFilesForOfflineViolation()", ex.Message);
			}
		}

		/// <summary>
		/// When the offline identifier is unclaimed, the session is repointed to the server ID and
		/// its offline reference is cleared. Otherwise, if the default image exists in the default
		/// folder, the images are swapped back and the photo hash ends up as the offline
		/// identifier.
		/// </summary>
		public async Task RecoverFilesForOfflineViolation(Violation oViolation) {
			// Validate the selected violation and change its image reference
			// only if old (temporary) image actually exists
			if (oViolation.IsOfflineIdentifierClaimed == false) {
				// Set new violation reference
				DriverSession oDriverSession = getCurrentDriverSession();
				// After this, GetViolation() resolves by server ID, since the ID is expected to be
				// non-negative here.
				oDriverSession.SelectedViolationID = oViolation.ID;

				// Reset driver session violation reference
				oDriverSession.SelectedOfflineViolationID = "";

				// Save updated to driver session without queueing
				await getWorkerService().UpdateDriverSession(oDriverSession, false);
			}

			// Update image offline identifier if original exists for just this
			// one violation, and reset default image back to original image
			else if (File.Exists(Path.Combine(viewConfig.DEFAULT_IMAGES_LOCAL_FOLDER_PATH, viewConfig.DEFAULT_VIOLATION_IMAGE_FILENAME))) {
				// Reset default image in case already using original
				await getViolationService().SetPhotoHash(oViolation.ID, viewConfig.DEFAULT_VIOLATION_IMAGE_FILENAME);

				// Calculate default image file path
				String sDefaultImagePath = Path.Combine(viewConfig.ImagesFolderPath, oViolation.PhotoHash);
				// The paths use ImagesFolderPath, not the default folder checked above.
				// sDefaultImagePath uses the PhotoHash already held in oViolation, not the value
				// just written by SetPhotoHash.
				String sOriginalImagePath = Path.Combine(viewConfig.ImagesFolderPath, viewConfig.DEFAULT_VIOLATION_IMAGE_FILENAME);
				// Without the original image there is nothing to restore, so only the final photo
				// hash update runs.
				if (File.Exists(sOriginalImagePath)) {
					// Delete default image that was pointing to offline ID
					if (File.Exists(sDefaultImagePath)) {
						// Delete default image only if more than
						// one image targets offline ID
						if (await getViolationService().GetViolationCountByTicketHash(oViolation.PhotoHash) > 1) {
							// The shared image is deleted only when more than one violation uses
							// this hash. A failed delete is ignored, and the move below is still
							// attempted.
							try {
								File.Delete(sDefaultImagePath);
							}
							catch { }
						}

						// Return default image to original so
						// next violation starts fresh
						try {
							// File.Move throws if sDefaultImagePath still exists, for example when
							// the count was 1 and no delete happened. The exception is swallowed
							// and the original stays where it was.
							File.Move(sOriginalImagePath, sDefaultImagePath);
						}
						catch { }
					}
				}

				// Update all violations to support just new active ID
				await getViolationService().SetPhotoHash(oViolation.ID, oViolation.OfflineIdentifier);
			}
		}


		/// <summary>
		/// Wraps the lot ID in a request payload and calls the payload overload. Both return paths
		/// hand back the same result; a failure is only logged, with the exception when there is
		/// one, otherwise with the exit code and message.
		/// </summary>
		public async Task<ExecuteResult<ListDeviceConfigByLotResponsePayload>> ExecuteListDeviceConfigByLot(long lCompanyLotID) {
			// make sure mobile controller has a valid account, device, and lot configuration
			ExecuteResult<ListDeviceConfigByLotResponsePayload> oExecuteResult = await ExecuteListDeviceConfigByLot(new ListDeviceConfigByLotRequestPayload {
				CompanyLotID = lCompanyLotID,
			});

			// handle and return http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteListDeviceConfigByLot", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteListDeviceConfigByLot", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}

		/// <summary>
		/// Same pattern as the other Execute wrappers: log a non-success result with its exception,
		/// or with the exit code and message, then return it unchanged.
		/// </summary>
		protected async Task<ExecuteResult<SaveResponsePayload>> ExecuteSave(SaveRequestPayload oRequestPayload) {
			// execute request 
			ExecuteResult<SaveResponsePayload> oExecuteResult = await getViolationService().ExecuteSave(oRequestPayload);

			// handle http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteSave", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteSave", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}

		/// <summary>
		/// Status save request; failures are logged and returned as is.
		/// </summary>
		protected async Task<ExecuteResult<SaveStatusResponsePayload>> ExecuteSaveStatus(SaveStatusRequestPayload oRequestPayload) {
			// execute request 
			ExecuteResult<SaveStatusResponsePayload> oExecuteResult = await getViolationService().ExecuteSaveStatus(oRequestPayload);

			// handle http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteSaveStatus", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteSaveStatus", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}

		/// <summary>
		/// Fetches a violation from the server by ID; failures are logged and returned as is.
		/// </summary>
		protected async Task<ExecuteResult<GetViolationByIDResponsePayload>> ExecuteGetViolationByID(GetViolationByIDRequestPayload oRequestPayload) {
			// execute request
			ExecuteResult<GetViolationByIDResponsePayload> oExecuteResult = await getViolationService().ExecuteGetViolationByID(oRequestPayload);

			// handle http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteGetViolationByID", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteGetViolationByID", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}


		/// <summary>
		/// Used by UpdateTowJobStatus, which checks the exit code after this has logged any
		/// failure.
		/// </summary>
		protected async Task<ExecuteResult<HandleTowJobStatusResponsePayload>> ExecuteHandleTowJobStatus(HandleTowJobStatusRequestPayload oRequestPayload) {
			// execute request
			ExecuteResult<HandleTowJobStatusResponsePayload> oExecuteResult = await getViolationService().ExecuteHandleTowJobStatus(oRequestPayload);

			// handle http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteHandleTowJobStatus", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteHandleTowJobStatus", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}

		/// <summary>
		/// Update request; failures are logged and returned as is.
		/// </summary>
		protected async Task<ExecuteResult<UpdateResponsePayload>> ExecuteUpdate(UpdateRequestPayload oRequestPayload) {
			// execute request 
			ExecuteResult<UpdateResponsePayload> oExecuteResult = await getViolationService().ExecuteUpdate(oRequestPayload);

			// handle http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteUpdate", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteUpdate", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}


		/// <summary>
		/// Used by SaveDocumentReference, which reduces the result to a bool.
		/// </summary>
		protected async Task<ExecuteResult<SaveDocumentReferenceResponsePayload>> ExecuteSaveDocumentReference(SaveDocumentReferenceRequestPayload oRequestPayload) {
			// execute request 
			ExecuteResult<SaveDocumentReferenceResponsePayload> oExecuteResult = await getViolationService().ExecuteSaveDocumentReference(oRequestPayload);

			// handle http error
			if (oExecuteResult.ExitCode != ExecuteResultExitCode.Success) {
				if (oExecuteResult.ex != null) {
					AppEngine.LogError("Violation Model", "ExecuteSaveDocumentReference", oExecuteResult.ex);
				}
				else {
					AppEngine.LogError("Violation Model", "ExecuteSaveDocumentReference", oExecuteResult.ExitCode + " " + oExecuteResult.Message);
				}

				return oExecuteResult;
			}

			return oExecuteResult;
		}


		/// <summary>
		/// An ID of zero or more is looked up by server ID. A negative one falls back to the
		/// session's offline identifier; for example, -1 triggers a lookup by
		/// SelectedOfflineViolationID. The driver session is fetched again for that lookup.
		/// </summary>
		public async Task<Violation> GetViolation() {
			Violation oResult = null;
			long lSelectedViolationID;

			lSelectedViolationID = (await getDriverSession()).SelectedViolationID;

			if (lSelectedViolationID >= 0) { // The ID may be negative if the driver is not at a property...
				// Retrieve the selected violation using its ID
				oResult = await GetViolation(lSelectedViolationID);
			}
			else {
				// Retrieve the selected violation using its offline ID (if applicable)
				oResult = await GetViolation((await getDriverSession()).SelectedOfflineViolationID);
			}

			return oResult;
		}

 		/// <summary>
 		/// Lookup by server ID through the violation service.
 		/// </summary>
 		public async Task<Violation> GetViolation(long lViolationID) {
			return await getViolationService().GetViolation(lViolationID);
		}

		/// <summary>
		/// Lookup by offline identifier, used when the session holds no server ID.
		/// </summary>
		protected async Task<Violation> GetViolation(String sOfflineID) {
			return await getViolationService().GetViolation(sOfflineID);
		}

		/// <summary>
		/// Returns the violation service's list unchanged.
		/// </summary>
		public async Task<List<Violation>> GetViolations() {
			List<Violation> oResult = await getViolationService().GetViolations();

			return oResult;
		}

		/// <summary>
		/// Filters by lot through the violation service.
		/// </summary>
		public async Task<List<Violation>> GetViolations(long lCompanyLotID) {
			List<Violation> oResult = await getViolationService().GetViolations(lCompanyLotID);

			return oResult;
		}

		/// <summary>
		/// Resolves ViolationDataModel from the TinyIoC container and queries by lot. It returns
		/// null if resolution yields null or anything throws, including a failed cast of the query
		/// result to List&lt;Violation&gt;. The trace shows the count, or "NULL!!".
		/// </summary>
		public async Task<List<Violation>> GetViolations (long lCompanyLotID)
		{
			#region VARIABLES

            List<Violation> oViolations = null;
			ViolationDataModel oViolationDataModel;

			#endregion

            oViolations = null;
			try {
				oViolationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ViolationDataModel> ();
				if (oViolationDataModel != null) {
					oViolations = (List<Violation>)await oViolationDataModel.QueryViolationsMatchingCompanyLotID (lCompanyLotID);
				}
			} catch (Exception ex) {
				ex.Log ("[ViolationModel:GetViolations:2:Error]");
			}
			Logger.Trace ("[ViolationModel:GetViolations:2] array.Count=" + (oViolations == null ? "NULL!!" : oViolations.Count.ToString ()));

			return oViolations;
		}


		/// <summary>
		/// Uses the current session's lot, which may be null when the driver is not at a property.
		/// </summary>
		public async Task<List<MODEL_SupportedViolationType>> GetViolationTypes() {
			return await getLotModel().GetViolationTypes((long?)getCurrentDriverSession().ToCompanyLotID);
		}

		/// <summary>
		/// Same lookup, for an explicitly given lot.
		/// </summary>
		public async Task<List<MODEL_SupportedViolationType>> GetViolationTypes(long lCompanyLotID) {
			return await getLotModel().GetViolationTypes(lCompanyLotID);
		}

	}
}

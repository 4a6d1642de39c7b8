/*
 * Creates violations on the device before the server has assigned them an ID, and reconciles files
 * saved under the offline ID with the server ID once it arrives. It also downloads a lot's
 * violation types, violations and opportunities into local storage, and keeps track of the
 * selected violation. CreateOfflineViolation gives each new record a "G"-prefixed OfflineID.
 * ViolationConverter copies the server's clientToken into HistoricalOfflineID. That value, paired
 * with ViolationID, is what RenameFilesForOfflineViolation and the lot sync pass to
 * DropboxBackgroundModel to rename files. The selection is held in the configuration values
 * "PPViolationID" and "PPOfflineID", which the Set, Clear and Update methods read and write in
 * that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;
using System;
using System.Diagnostics;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using TinyIoC;
using ListDeviceConfigByLotResponsePayload = QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot.ListDeviceConfigByLotResponsePayload;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
  public partial class ViolationModel : RangerModel, IOutboxSender
  {
    /// <summary>
    /// Builds the violation in memory only and returns it without saving it. Company, lot and
    /// patrol job IDs are read from configuration, so they describe whatever lot and job are
    /// current when this runs. ViolationID is set to 0, which RenameFilesForOfflineViolation treats
    /// as having no server ID and skips.
    /// </summary>
    public async Task<Violation> CreateOfflineViolation(string sVehicleYear, string sVehicleColor, string sVehicleMake,
        string sVehicleModel, string sLicensePlate, string sLicenceState, string sVIN, long lViolationTypeID,
        string sViolationTypeDescription, string sDriverNotes)
    {
      Violation oViolation = new Violation();

      // Takes one timestamp and uses it for both CreatedDate and StatusTime, so the two values are
      // exactly equal on a new record.
      DateTime oNow = DateTime.Now;

      oViolation.CompanyID = await GetConfigurationValue<long>("CompanyID");
      oViolation.CompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");
      oViolation.PatrolJobID = await GetConfigurationValue<long>("PPPatrolJobID");

      oViolation.CreatedDate = oNow;
      oViolation.Status = "NEW";
      oViolation.StatusTime = oNow;
      oViolation.ViolationID = 0;
      // The new record's own key is OfflineID. HistoricalOfflineID stays empty here, because that
      // field is filled from the server's clientToken in ViolationConverter.
      oViolation.OfflineID = GenerateOfflineID();
      oViolation.HistoricalOfflineID = string.Empty;

      oViolation.VehicleYear = sVehicleYear;
      oViolation.VehicleColor = sVehicleColor;
      oViolation.VehicleMake = sVehicleMake;
      oViolation.VehicleModel = sVehicleModel;
      // Called only after the four vehicle fields above have been assigned on the object.
      oViolation.VehicleDescription = oViolation.GenerateVehicleDescription();
      oViolation.License = sLicensePlate;
      oViolation.LicenseState = sLicenceState;
      oViolation.Vin = sVIN;
      oViolation.ViolationTypeID = lViolationTypeID;
      oViolation.ViolationDescription = sViolationTypeDescription;
      oViolation.DriverNotes = sDriverNotes;

      Logger.Trace("[ViolationModel:CreateOfflineViolation] oViolation=" + oViolation);

      return oViolation;
    }


    /// <summary>
    /// Returns how many files DropboxBackgroundModel reports as renamed from HistoricalOfflineID to
    /// ViolationID. The result is 0 when the violation is null, when its ViolationID is 0, or when
    /// the container resolves no DropboxBackgroundModel.
    /// </summary>
    public async Task<int> RenameFilesForOfflineViolation(Violation oViolation)
    {
      Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation]");

      int iRenamedCount = 0;

      if (oViolation != null)
      {
        if (oViolation.ViolationID != 0)
        {
          DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

          if (oDropboxModel != null)
          {
            Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation] Rename Dropbox Files");

            iRenamedCount = oDropboxModel.RenameFilesForOfflineViolation(oViolation.HistoricalOfflineID, oViolation.ViolationID);
          }
        }
      }

      Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation] iRenamedCount=" + iRenamedCount);

      return iRenamedCount;
    }


    /// <summary>
    /// Runs the recovery below for the violation returned by GetViolation. A null result only
    /// produces the "No Violation" trace.
    /// </summary>
    public async Task RecoverFilesForOfflineViolation()
    {
      Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation]");

      Violation oViolation = await GetViolation();

      await RecoverFilesForOfflineViolation(oViolation);
    }


    public async Task RecoverFilesForOfflineViolation(Violation oViolation)
    {
      Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation]");

      if (oViolation != null)
      {
        // The renamed count decides whether any uploader or thumbnail work follows.
        int iRenameCount = await RenameFilesForOfflineViolation(oViolation);

        Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] iRenameCount=" + iRenameCount);

        // The uploader is tickled and thumbnails refreshed only when at least one file was
        // renamed; a count of 0 ends the method after logging.
        if (iRenameCount > 0)
        {
          DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

          if (oDropboxModel != null)
          {
            Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Tickle");

            // The uploader is tickled first, and RefreshThumbnailUrls is then awaited so that
            // thumbnail URLs are rebuilt under the renamed files.
            oDropboxModel.TickleUploader();

            Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Full Refresh");

            await oDropboxModel.RefreshThumbnailUrls();
          }
        }
      }
      else
      {
        Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] No Violation");
      }

      Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Complete");
    }


    /// <summary>
    /// Requests the device configuration for one lot. In the success callback, the returned
    /// violation types, violations and opportunities are converted and inserted locally, and
    /// offline files are renamed for each returned record. Any exception thrown while invoking is
    /// caught and logged, and oResult is then returned in whatever state it has at that point,
    /// which is the freshly constructed result if the invoke itself threw.
    /// </summary>
    public async Task<ExecuteResult<ListDeviceConfigByLotResponsePayload>> ExecuteListDeviceConfigByLot(long lCompanyLotID)
    {
      ExecuteResult<ListDeviceConfigByLotResponsePayload> oResult = new ExecuteResult<ListDeviceConfigByLotResponsePayload>();

      try
      {
        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot]");

        ListDeviceConfigByLotRequestPayload oRequestPayload = new ListDeviceConfigByLotRequestPayload();

        // The request carries only the lot ID, so the types and violations returned belong to that
        // lot.
        oRequestPayload.ID = lCompanyLotID;

        ServiceInvoker oServiceInvoker = new ServiceInvoker();
        oResult = await oServiceInvoker.InvokeWebServiceMethod<ListDeviceConfigByLotRequest, ListDeviceConfigByLotRequestPayload,
            ListDeviceConfigByLotResponse, ListDeviceConfigByLotResponsePayload, ListDeviceConfigByLotService,
            ListDeviceConfigByLotResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
            {
              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] Success");
              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] oResponsePayload=" + oResponsePayload.ForceString());

              List<ViolationType> oViolationTypes = new List<ViolationType>();

              foreach (ViolationTypeDataObject oViolationType in oResponsePayload.ViolationTypes)
              {
                // The lot ID comes from this method's argument rather than from the payload, and
                // ViolationTypeConverter stamps it onto every type.
                oViolationTypes.Add(ViolationTypeConverter(oViolationType, lCompanyLotID));
              }

              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] oViolationTypes=" +
                  (oViolationTypes != null ? String.Concat(oViolationTypes.Select(o => o.ToString())) : "NULL!!!"));

              ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
              if (oDataModel != null)
              {
                // Success is set from the types insert, then replaced by the violations insert
                // further down. If the container resolves no ViolationDataModel, the callback
                // leaves Success unchanged.
                oExecuteResult.Success = await oDataModel.InsertViolationTypes(lCompanyLotID, oViolationTypes);
              }

              // Violations and opportunities are collected in one list, so both are stored by a
              // single InsertViolations call and both go through the file-rename pass.
              List<Violation> oViolations = new List<Violation>();

              // A null Violations or Opportunities collection is skipped, so the list may be empty
              // and InsertViolations is then called with no items.
              if (oResponsePayload.Violations != null)
              {
                foreach (ViolationDataObject oViolation in oResponsePayload.Violations)
                {
                  oViolations.Add(ViolationConverter(oViolation));
                }
              }

              if (oResponsePayload.Opportunities != null)
              {
                foreach (ViolationDataObject oOpportunity in oResponsePayload.Opportunities)
                {
                  oViolations.Add(ViolationConverter(oOpportunity));
                }
              }

              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] oViolations=" +
                  (oViolations != null ? String.Concat(oViolations.Select(o => o.ToString())) : "NULL!!!"));

              if (oDataModel != null)
              {
                // This assignment decides the final Success value whenever a data model was
                // resolved.
                oExecuteResult.Success = await oDataModel.InsertViolations(lCompanyLotID, oViolations);
              }

              DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

              if (oDropboxModel != null)
              {
                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] Recover Dropbox Files");

                int iTotalViolations = 0;
                int iTotalRenamed = 0;

                // Each non-null converted record is counted, and its files are renamed from its
                // HistoricalOfflineID, which is the server's clientToken, to its ViolationID. The
                // totals are used only for tracing.
                foreach (Violation oViolation in oViolations)
                {
                  if (oViolation != null)
                  {
                    iTotalRenamed += oDropboxModel.RenameFilesForOfflineViolation(oViolation.HistoricalOfflineID, oViolation.ViolationID);
                    iTotalViolations++;
                  }
                }

                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] iTotalViolations=" + iTotalViolations);
                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] iTotalRenamed=" + iTotalRenamed);
              }

              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] oExecuteResult.Success=" + oExecuteResult.Success);
            });

        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot] Invoke complete");
      }
      catch (Exception e)
      {
        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot] EXEPTION E=" + e.ToString());
      }

      Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot] oResult=" + oResult);

      return oResult;
    }


    /// <summary>
    /// Returns "G" followed by the 32 lowercase hex digits of a new Guid without hyphens, 33
    /// characters in all; for example a Guid written with hyphens becomes "G" plus the same digits
    /// run together.
    /// </summary>
    protected String GenerateOfflineID()
    {
      String sResult;
      Guid oUUID;

      oUUID = Guid.NewGuid();

      sResult = "G" + oUUID.ToString("N");

      return sResult;
    }

    /// <summary>
    /// Static, so every ViolationModel instance shares one recent-updates list.
    /// </summary>
    protected static ViolationRecentUpdatesList m_oRecentUpdated = new ViolationRecentUpdatesList();


    /// <summary>
    /// Maps a server data object onto a local Violation. OfflineID is left empty because the record
    /// already has a server ID, while clientToken goes to HistoricalOfflineID so that offline files
    /// and the selection can be matched to it. Required times are converted with ToLocalTime and
    /// optional ones with ToNullableLocalTime. LastAlertDateTime starts at DateTime.MinValue. Both
    /// the data object and its GPS member are dereferenced directly, so neither may be null.
    /// </summary>
    protected Violation ViolationConverter(ViolationDataObject oViolationDataObject)
    {
      Logger.Trace("[ViolationModel:ViolationConverter]");

      Violation oViolation = new Violation
      {
        ViolationID = oViolationDataObject.violationID,
        OfflineID = string.Empty,
        HistoricalOfflineID = oViolationDataObject.clientToken,
        LastAlertDateTime = DateTime.MinValue,
        ViolationTypeID = oViolationDataObject.violationTypeID,
        PatrolJobID = oViolationDataObject.patrolJobID,
        CompanyID = oViolationDataObject.companyID,
        CompanyLotID = oViolationDataObject.companyLotID,
        VehicleID = oViolationDataObject.vehicleID,
        SessionID = oViolationDataObject.sessionID,
        Username = oViolationDataObject.username,
        Space = oViolationDataObject.space,
        StatusTime = oViolationDataObject.statusTime.ToLocalTime(),
        Category = oViolationDataObject.category,
        DriverNotes = oViolationDataObject.driverNotes,
        Latitude = oViolationDataObject.GPS.Latitude,
        Longitude = oViolationDataObject.GPS.Longitude,
        GpsTime = oViolationDataObject.GPS.GpsTime,
        Address1 = oViolationDataObject.address1,
        City = oViolationDataObject.city,
        State = oViolationDataObject.state,
        Zip = oViolationDataObject.zip,
        VehicleYear = oViolationDataObject.vehicleYear,
        VehicleColor = oViolationDataObject.vehicleColor,
        VehicleMake = oViolationDataObject.vehicleMake,
        VehicleModel = oViolationDataObject.vehicleModel,
        Vin = oViolationDataObject.vin,
        License = oViolationDataObject.license,
        LicenseState = oViolationDataObject.licenseState,
        DisallowmentRuleID = oViolationDataObject.disallowmentRuleID,
        Status = oViolationDataObject.status,
        WarningTagRequiredFlag = oViolationDataObject.warningTagRequiredFlag,
        UserEntryFlag = oViolationDataObject.userEntryFlag,
        PreapprovalRequiredFlag = oViolationDataObject.preapprovalRequiredFlag,
        AttendanceRequiredFlag = oViolationDataObject.attendanceRequiredFlag,
        GracePeriod = oViolationDataObject.gracePeriod,
        DocumentsAvailableFlag = oViolationDataObject.documentsAvailableFlag,
        WarningTagTime = oViolationDataObject.warningTagTime.ToNullableLocalTime(),
        PreapprovalUsername = oViolationDataObject.preapprovalUsername,
        PreapprovalTime = oViolationDataObject.preapprovalTime.ToNullableLocalTime(),
        LastApprovalNoticeTime = oViolationDataObject.lastApprovalNoticeTime.ToNullableLocalTime(),
        CreatedDate = oViolationDataObject.createdDate.ToLocalTime(),
        OpportunityTime = oViolationDataObject.opportunityTime.ToNullableLocalTime(),
        OpportunityTimeCalculated = oViolationDataObject.opportunityTimeCalculated,
        CancelledTime = oViolationDataObject.cancelledTime.ToNullableLocalTime(),
        TowJobID = oViolationDataObject.towJobID,
        TowJobHostStatusID = oViolationDataObject.towJobStatusID,
        TowJobHostStatusDescription = oViolationDataObject.towJobStatus,
        TowJobAssignedDriverNumber = oViolationDataObject.towJobAssignedDriverNumber,
        TowJobAssignedDriverName = oViolationDataObject.towJobAssignedDriverName,
        TowJobAssignedTruckNumber = oViolationDataObject.towJobAssignedTruckNumber,
        IsDeleted = oViolationDataObject.isDeleted,
        LotName = oViolationDataObject.lotName,
        ViolationDescription = oViolationDataObject.violationDescription,
        JobStatus = oViolationDataObject.jobStatus,
        DriverUsername = oViolationDataObject.driverUsername,
        VehicleDescription = oViolationDataObject.vehicleDescription,
        CaseNumber = oViolationDataObject.caseNumber,
        CaseNumberTime = oViolationDataObject.caseNumberTime.ToNullableLocalTime()
      };
      // Returns the new Violation, which holds the converted local values described above.
      return (oViolation);
    }

    /// <summary>
    /// Maps a server violation type onto a local ViolationType. CompanyLotID comes from the
    /// caller's argument, not from the data object.
    /// </summary>
    protected ViolationType ViolationTypeConverter(ViolationTypeDataObject oViolationTypeDataObject, long lCompanyLotID)
    {
      Logger.Trace("[ViolationModel:ViolationTypeConverter]");

      ViolationType oViolationType = new ViolationType
      {
        ViolationTypeID = oViolationTypeDataObject.violationTypeID,
        CompanyLotID = lCompanyLotID,
        CompanyID = oViolationTypeDataObject.companyID,
        Description = oViolationTypeDataObject.description,
        Order = oViolationTypeDataObject.order,
        Category = oViolationTypeDataObject.category,
        RulesCount = oViolationTypeDataObject.rulesCount,
        LotCount = oViolationTypeDataObject.lotCount,
        WarningTagRequiredPossibly = oViolationTypeDataObject.warningTagRequiredPossibly,
        IsDeleted = oViolationTypeDataObject.isDeleted
      };

      return (oViolationType);
    }

    /// <summary>
    /// Writes PPViolationID first, and writes PPOfflineID only if that write succeeded. If the
    /// second write fails, PPViolationID keeps its new value while PPOfflineID keeps the old one,
    /// and false is returned.
    /// </summary>
    public async Task<bool> SetSelectedViolation(long lViolationID, string sOfflineID)
    {
      bool bSuccess = false;

      Logger.Trace("[ViolationModel:SetSelectedViolation] lViolationID=" + lViolationID);

      bSuccess = await this.SetConfigurationValue<long>("PPViolationID", lViolationID);
      if (bSuccess)
      {
        bSuccess = await this.SetConfigurationValue<string>("PPOfflineID", sOfflineID);
      }

      Logger.Trace("[ViolationModel:SetSelectedViolation] bSuccess=" + bSuccess);
      return (bSuccess);
    }

    /// <summary>
    /// A null violation returns false without touching configuration or publishing anything.
    /// Otherwise the record's ViolationID and OfflineID are stored, and a Selected message is built
    /// from the same two values.
    /// </summary>
    public async Task<bool> SetSelectedViolation(Violation oViolation)
    {
      bool bSuccess = false;
      if (oViolation != null)
      {
        Logger.Trace("[ViolationModel:SetSelectedViolation:2] oViolation=" + oViolation.ToString());
        bSuccess = await SetSelectedViolation(oViolation.ViolationID, oViolation.OfflineID);
        ViolationEventMessage oViolationEventMessage = new ViolationEventMessage
        {
          ViolationEvent = ViolationEvent.Selected,
          ViolationID = oViolation.ViolationID,
          OfflineID = oViolation.OfflineID
        };
        // PublishAsync is not awaited, so this method can return before subscribers have received
        // the Selected message. The message is published after the store attempt whether or not
        // that attempt succeeded.
        oViolationEventMessage.PublishAsync();
      }
      return (bSuccess);
    }

    /// <summary>
    /// Stores -1 and an empty string as the selection, in the same order and with the same
    /// stop-on-failure rule as SetSelectedViolation. Unlike SetSelectedViolation, this publishes no
    /// message.
    /// </summary>
    public async Task<bool> ClearSelectedViolation()
    {
      bool bSuccess = false;

      bSuccess = await this.SetConfigurationValue<long>("PPViolationID", (long)-1);
      if (bSuccess)
      {
        bSuccess = await this.SetConfigurationValue<string>("PPOfflineID", string.Empty);
      }

      Logger.Trace("[ViolationModel:ClearSelectedViolation] bSuccess=" + bSuccess);
      return (bSuccess);
    }

    /// <summary>
    /// Moves the selection onto a violation when the stored PPOfflineID equals the violation's
    /// HistoricalOfflineID. For example, if PPOfflineID holds the "G…" key of a record created
    /// offline and the server later returns that record with ViolationID 812 and the same
    /// clientToken, PPViolationID becomes 812 and PPOfflineID becomes that violation's OfflineID,
    /// which is empty for records built by ViolationConverter.
    /// </summary>
    public async Task<bool> UpdateSelectedViolation(Violation oViolation)
    {
      Logger.Trace("[ViolationModel:UpdateSelectedViolation]");

      bool bUpdated = false;

      // A null HistoricalOfflineID skips the configuration read entirely and returns false.
      if ((oViolation != null) && (oViolation.HistoricalOfflineID != null))
      {
        string sOfflineID = await this.GetConfigurationValue<string>("PPOfflineID");
        if (sOfflineID == oViolation.HistoricalOfflineID)
        {
          Logger.Trace("[ViolationModel:UpdateSelectedViolation] Match! Reset the selected violation");
          // This goes through SetSelectedViolation(Violation), so a Selected message is also
          // published, and its success result is discarded here. bUpdated reports only that a
          // match was found.
          await this.SetSelectedViolation(oViolation);
          bUpdated = true;
        }
      }

      Logger.Trace("[ViolationModel:UpdateSelectedViolation] bUpdated=" + bUpdated);
      return (bUpdated);
    }
  }
}

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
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
    /// Builds an unsaved violation on the device. ViolationID stays 0 until the server assigns one,
    /// and OfflineID is the only key the photos can be filed under until then.
    /// </summary>
    public async Task<Violation> CreateOfflineViolation(string sVehicleYear, string sVehicleColor, string sVehicleMake,
        string sVehicleModel, string sLicensePlate, string sLicenceState, string sVIN, long lViolationTypeID,
        string sViolationTypeDescription, string sDriverNotes)
    {
      Violation oViolation = new Violation();

      DateTime oNow = DateTime.Now;

      oViolation.CompanyID = await GetConfigurationValue<long>("CompanyID");
      oViolation.CompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");
      oViolation.PatrolJobID = await GetConfigurationValue<long>("PPPatrolJobID");

      oViolation.CreatedDate = oNow;
      oViolation.Status = "NEW";
      oViolation.StatusTime = oNow;
      oViolation.ViolationID = 0;
      oViolation.OfflineID = GenerateOfflineID();
      // HistoricalOfflineID starts empty here; a server-returned violation supplies it later so
      // its photos can be matched back to their offline names.
      oViolation.HistoricalOfflineID = string.Empty;

      oViolation.VehicleYear = sVehicleYear;
      oViolation.VehicleColor = sVehicleColor;
      oViolation.VehicleMake = sVehicleMake;
      oViolation.VehicleModel = sVehicleModel;
      // VehicleDescription is built from the year, color, make and model already set above, so
      // this line has to follow those four assignments.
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
    /// Moves the photo files stored under the violation's HistoricalOfflineID to its server
    /// ViolationID. Returns 0 for a null violation, a ViolationID of 0, or when no
    /// DropboxBackgroundModel resolves, so callers can treat 0 as nothing to upload.
    /// </summary>
    public async Task<int> RenameFilesForOfflineViolation(Violation oViolation)
    {
      Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation]");

      int iRenamedCount = 0;

      if (oViolation != null)
      {
        // A ViolationID of 0 means the server has not numbered this violation yet, so there is no
        // target name to rename to.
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
        int iRenameCount = await RenameFilesForOfflineViolation(oViolation);

        Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] iRenameCount=" + iRenameCount);

        // The uploader is tickled and the thumbnail URLs refreshed only when files were renamed;
        // with no renames the upload queue and thumbnails are left as they are.
        if (iRenameCount > 0)
        {
          DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

          if (oDropboxModel != null)
          {
            Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Tickle");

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
    /// Fetches the lot's violation types plus its existing violations and opportunities, stores
    /// them locally, then renames any photos that were taken before those violations had server
    /// numbers. Exceptions are only logged, and the partly filled result is returned.
    /// </summary>
    private async Task<ExecuteResult<ListDeviceConfigByLotResponsePayload>> ExecuteListDeviceConfigByLot(long lCompanyLotID)
    {
      ExecuteResult<ListDeviceConfigByLotResponsePayload> oResult = new ExecuteResult<ListDeviceConfigByLotResponsePayload>();

      try
      {
        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot]");

        ListDeviceConfigByLotRequestPayload oRequestPayload = new ListDeviceConfigByLotRequestPayload();

        oRequestPayload.ID = lCompanyLotID;

        ServiceInvoker oServiceInvoker = new ServiceInvoker();
        oResult = await oServiceInvoker.InvokeWebServiceMethod<ListDeviceConfigByLotRequest, ListDeviceConfigByLotRequestPayload,
            ListDeviceConfigByLotResponse, ListDeviceConfigByLotResponsePayload, ListDeviceConfigByLotService,
            ListDeviceConfigByLotResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
            {
              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] Success");
              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] oResponsePayload=" + oResponsePayload.ForceString());

              List<ViolationType> oViolationTypes = new List<ViolationType>();

              // ViolationTypes is enumerated without a null check, so a payload without it throws
              // and ends in the catch below.
              foreach (ViolationTypeDataObject oViolationType in oResponsePayload.ViolationTypes)
              {
                oViolationTypes.Add(ViolationTypeConverter(oViolationType, lCompanyLotID));
              }

              Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] oViolationTypes=" +
                  (oViolationTypes != null ? String.Concat(oViolationTypes.Select(o => o.ToString())) : "NULL!!!"));

              ViolationDataModel oDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
              if (oDataModel != null)
              {
                // Success is overwritten by the violation insert further down, so in the end it
                // reflects only that second write.
                oExecuteResult.Success = await oDataModel.InsertViolationTypes(lCompanyLotID, oViolationTypes);
              }

              List<Violation> oViolations = new List<Violation>();

              if (oResponsePayload.Violations != null)
              {
                foreach (ViolationDataObject oViolation in oResponsePayload.Violations)
                {
                  oViolations.Add(ViolationConverter(oViolation));
                }
              }

              // Opportunities are converted like violations and are stored in the same list and
              // the same local table.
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
                oExecuteResult.Success = await oDataModel.InsertViolations(lCompanyLotID, oViolations);
              }

              DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

              if (oDropboxModel != null)
              {
                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigByLot:Success] Recover Dropbox Files");

                int iTotalViolations = 0;
                int iTotalRenamed = 0;

                foreach (Violation oViolation in oViolations)
                {
                  if (oViolation != null)
                  {
                    // Every stored violation is offered to the rename, not only those that began
                    // offline; the count only reports how many stored photo files actually moved
                    // to the server number.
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


    private async Task<ExecuteResult<SaveResponsePayload>> ExecuteSave(SaveRequestPayload oRequestPayload)
    {
      ExecuteResult<SaveResponsePayload> oResult = new ExecuteResult<SaveResponsePayload>();

      ServiceInvoker oServiceInvoker = new ServiceInvoker();
      // The returned result is ignored; the callback fills oResult in place, so any success state
      // comes only from that object.
      await oServiceInvoker.InvokeWebServiceMethod<SaveRequest, SaveRequestPayload, SaveResponse, SaveResponsePayload,
          SaveService, SaveResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
          {
            Logger.Trace("[ViolationModel:ExecuteSave:Success] Success");

            if (oResponsePayload != null)
            {
              // A BeatID of 0 or less is treated as a failed save even though the call itself
              // succeeded.
              if (oResponsePayload.BeatID > 0)
              {
                long lBeatID = oResponsePayload.BeatID;

                Logger.Trace("[CitySpotter:btnSend_Click] lBeatID=" + lBeatID);

                MessageHelper.ShowStatus("Your citation has been issued for: " + oResponsePayload.ViolationTypeDescription);

                DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

                if (oDropboxModel != null)
                {
                  Logger.Trace("[ViolationModel:ExecuteSave:Success] oResponsePayload=" + oResponsePayload.ForceString());

                  Violation oViolation = ViolationConverter(oResponsePayload);

                  Logger.Trace("[ViolationModel:ExecuteSave:Success] oViolation=" + oViolation.ForceString());

                  // The rename and thumbnail refresh run on a worker thread, but the callback
                  // awaits them, so it does not finish until the files have been handled.
                  await Task.Run(() =>
                      oDropboxModel.RecoverFilesThenRefreshThumbnails(oViolation.HistoricalOfflineID, oViolation.ViolationID));
                }
              }
              else
              {
                Logger.Warn("[ViolationModel:ExecuteSave:Success] Unable to save the citation - error 534 (iPelidExtensionID)");
                MessageHelper.ShowStatus("Unable to save the citation - error 534 (iPelidExtensionID)");
              }
            }
          });

      return oResult;
    }
  }
}

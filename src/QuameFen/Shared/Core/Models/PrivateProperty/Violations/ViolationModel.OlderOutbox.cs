/*
 * Sends queued outbox messages about violations to the server and holds a few other violation
 * operations: summaries, dumping stored data, clearing the selection when a session closes, and a
 * save call through a service invoker. SendMessage chooses a handler by the message's type ID and
 * passes the handler's OutboxResult to RecordOutboxResult. The handlers follow one pattern: skip a
 * message whose attempts already succeeded, cast it to its typed form, load the local violation,
 * get a device token, call a web service, and record the attempt on the message. Their catches
 * share one mapping: a web service error gives SessionNotClosed for an invalid token and a failed
 * result otherwise, a missing violation gives a failed result, and any other exception is recorded
 * and rethrown. The create handler chains further steps after a successful create: it queues a tow
 * job status message, renames and uploads documents, and sends an update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Android.Util;
using Newtonsoft.Json;
using BririDex.Shared.Core.Collections;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Database.Device;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Database.Security;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Extensions;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Models.Device;
using BririDex.Shared.Core.Models.Outbox;
using BririDex.Shared.Core.Models.Rest.Outbox;
using BririDex.Shared.Core.Models.Security.Account;
using BririDex.Shared.Core.Security;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.Common.Exceptions;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Common.CommonResponseService;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.WebServices.Outbox.PrivateProperty.Violation;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.ListViolations;
using QuameFen.Shared.Core.Models;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;


namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
  public partial class ViolationModel : RangerModel, IOutboxSender
  {
    /// <summary>
    /// Uses Generics to retrieve all the violation summaries for a specific type of items.
    /// So you can pass a list of lots or cars to get the violation summary for that type of object.
    /// </summary>
    /// <typeparam name="T">Must be able to those items must be ICompanyLotIDs</typeparam>
    /// <param name="oItems">The list of items to get the summaries</param>
    /// <returns>A list of Violation summaries per item</returns>
    public async Task<List<ViolationSummary<T>>> GetViolationSummary<T>(List<T> oItems) where T : ICompanyLotID
    {
      Logger.Trace("[ViolationModel:GetViolationSummary]");

      DataTable dtVehicleSummary = null;
      List<ViolationSummary<T>> lstViolationSummary = null;

      using (ViolationDataModel oViolationDataModel = new ViolationDataModel())
      {
        // The summary table is fetched once and the same DataTable is handed to every
        // ViolationSummary along with its item. An empty oItems list gives an empty result list,
        // and a null one throws at the foreach while the data model is still open.
        dtVehicleSummary = await oViolationDataModel.GetViolationSummary();
        lstViolationSummary = new List<ViolationSummary<T>>();
        foreach (T oItem in oItems)
        {
          lstViolationSummary.Add(new ViolationSummary<T>(oItem, dtVehicleSummary));
        }
      }
      return (lstViolationSummary);
    }


    public async Task<bool> DumpAll()
    {

      // Returns true once the violation data dump finishes, even if dumping the recent-updates
      // list fails. It returns false only when the data model dump throws, and that exception is
      // logged first.
      Logger.Trace("[ViolationModel:DumpAll]");
      try
      {

        // Dump Violations
        using (var model = new ViolationDataModel())
        {
          await model.DumpAll();
        }

        // Dump ViolationRecentUpdatesList
        try
        {
          // A failure here is swallowed on purpose of the code's flow: it does not reach the outer
          // catch, so the method still returns true.
          m_oRecentUpdated.Dump();
        }
        catch (Exception)
        {
          ;
        }

        return (true);
      }
      catch (Exception oException)
      {
        Logger.LogException(oException);
      }
      return (false);
    }


    public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
    {

      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:SendMessage] oOutboxMessage=" + oOutboxMessage.ToString());
      OutboxResult oOutboxResult = null;
      // The type ID is compared with the integer values of OutboxMessageType. An ID that matches
      // no case leaves oOutboxResult null.
      switch (oOutboxMessage.Outbox.OutboxMessageTypeID)
      {
        case (int)OutboxMessageType.Violation_StatusUpdated:
          oOutboxResult = await this.OutboxViolationStatusUpdate(oOutboxMessage);
          break;
        case (int)OutboxMessageType.Violation_Created:
          oOutboxResult = await this.OutboxViolationCreated(oOutboxMessage);
          break;
        case (int)OutboxMessageType.Violation_Updated:
          oOutboxResult = await this.OutboxViolationUpdated(oOutboxMessage);
          break;
        case (int)OutboxMessageType.Violation_DocumentReferenceCreated:
          oOutboxResult = await this.OutboxViolationSaveDocumentReference(oOutboxMessage);
          break;
        case (int)OutboxMessageType.Violation_TowJobStatusUpdated:
          oOutboxResult = await this.OutboxViolationTowJobStatusUpdate(oOutboxMessage);
          break;
        case (int)OutboxMessageType.Violation_DetailUpdated:
          oOutboxResult = await this.OutboxViolationDetailUpdate(oOutboxMessage);
          break;
        default:
          Logger.Warning("[ViolationModel:SendMessage] Unexpected: " + oOutboxMessage.Outbox.OutboxMessageTypeID);
          break;
      }
      // A null result comes from an unknown message type. The method then returns false without
      // calling RecordOutboxResult. A handler that rethrows skips this and the recording as well,
      // because the exception goes straight to the caller.
      if (oOutboxResult == null)
      {
        Logger.Warning("[ViolationModel:SendMessage] Should not be here!");
        return (false);
      }
      // The result is recorded before its Success flag is handed back to the caller.
      await this.RecordOutboxResult(oOutboxResult);
      Logger.Trace("---------------------------------- " + oOutboxResult.Success);
      return (oOutboxResult.Success);
    }

    protected async Task<OutboxResult> OutboxViolationStatusUpdate(OutboxMessage oOutboxMessage)
    {

      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] oOutboxMessage=" + oOutboxMessage.ToString());
      // If the recorded attempts already report success, the message is not sent again, and
      // AlreadyDone is returned instead.
      if (oOutboxMessage.OutboxMessageAttempts.Success == true)
      {
        return (OutboxResult.AlreadyDone());
      }

      ExecuteResult oExecuteResult = null;
      OutboxListViolationsResponse oOutboxListViolationsResponse = null;

      using (ViolationDataModel oViolationDataModel = new ViolationDataModel())
      {
        // The message must be a ViolationOutboxMessage. With any other type the as cast gives
        // null, and reading ViolationID then throws.
        Violation oViolation = await oViolationDataModel.RetrieveViolation((oOutboxMessage as ViolationOutboxMessage).ViolationID);
       

        // When the violation is missing locally, a failed attempt is recorded and NoRetry is
        // returned, so this message is not tried again.
        if (oViolation == null)
        {
          Logger.Warning("[ViolationModel:OutboxViolationStatusUpdate] Unable to retrieve violation!");
          await oOutboxMessage.RecordAttempt(false, null);
          return (OutboxResult.NoRetry(null));
        }
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);


        DeviceModel oDeviceModel = new DeviceModel();
        String sDeviceToken = await oDeviceModel.GetDeviceToken();
        // Only a positive ViolationID is looked up on the server. With zero or a negative ID the
        // response stays null, and further down that is recorded as a failed attempt.
        if (oViolation.ViolationID > 0)
        {
          oOutboxListViolationsResponse = await this.PPListViolationsByViolationID(
            sDeviceToken,
            oViolation.ViolationID);
        }
        else
        {
          oOutboxListViolationsResponse = null;
        }
      }

      // Each violation in the server response is converted and written over the local record,
      // using a fresh data model for every row. oExecuteResult keeps only the last row's result.
      // For example, if the first of two rows fails and the second succeeds, the attempt is
      // recorded as a success.
      if ((oOutboxListViolationsResponse != null) && (oOutboxListViolationsResponse.listViolationsResponse != null))
      {
        if (oOutboxListViolationsResponse.listViolationsResponse.violations != null)
        {
          foreach (ViolationDataObject oViolationDataObject in oOutboxListViolationsResponse.listViolationsResponse.violations)
          {
            Violation oResponseViolation = ViolationConverter(oViolationDataObject);

            using (var oViolationModel = new ViolationDataModel())
            {
              oExecuteResult = await oViolationModel.UpdateViolation(ref oResponseViolation, true);
            }
          }
        }
      }

      // oExecuteResult is still null when no server call was made, when the response or its
      // violation list was null, or when the list was empty. All of these are recorded as a
      // failure without a message.
      if (oExecuteResult == null)
      {
        await oOutboxMessage.RecordAttempt(false, null);
        return (OutboxResult.NoRetry(false));
      }

      await oOutboxMessage.RecordAttempt(oExecuteResult.Success, oExecuteResult.StatusMessage);
      // A status update never asks for a retry, and the success of the last local update is passed
      // through.
      return (OutboxResult.NoRetry(oExecuteResult.Success));
    }

    protected async Task<OutboxResult> OutboxViolationCreated(OutboxMessage oOutboxMessage)
    {
      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:OutboxViolationCreated] oOutboxMessage=" + oOutboxMessage.ToString());

      if (oOutboxMessage.OutboxMessageAttempts.Success == true)
      {
        return (OutboxResult.AlreadyDone());
      }

      ViolationCreatedOutboxMessage oViolationCreatedOutboxMessage = oOutboxMessage as ViolationCreatedOutboxMessage;
      // The cast and the context read sit outside the try block. A message of the wrong type
      // therefore throws past the catches below, and no attempt is recorded for it.
      ViolationOutboxContext oViolationOutboxContext = oViolationCreatedOutboxMessage.MessageContext;

      try
      {
        // A violation that cannot be found is handled by the ModelNotFoundException catch below,
        // which records a failed attempt that is not retried.
        Violation oViolation = await this.RetrieveViolation(oViolationCreatedOutboxMessage.ViolationID);
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);

        DeviceModel oDeviceModel = new DeviceModel();
        string sDeviceToken = await oDeviceModel.GetDeviceToken();

        // Times are sent as UTC. A missing status, GPS time or coordinate is sent as its type's
        // default, such as DateTime.MinValue for a time. The last argument is the attempt number:
        // with two recorded attempts it is 3.
        ExecuteResult oExecuteResult = await this.PPViolationCreate(
           sDeviceToken,
           oViolation.CompanyID,
           oViolation.CompanyLotID,
           oViolation.OfflineID,
           oViolation.ViolationID,
           oViolation.VehicleYear,
           oViolation.VehicleColor,
           oViolation.VehicleMake,
           oViolation.VehicleModel,
           oViolation.Vin,
           oViolation.License,
           oViolation.LicenseState,
           oViolation.ViolationTypeID,
           oViolation.PatrolJobID,
           oViolation.StatusID,
           oViolation.StatusTime.GetValueOrDefault().ToUniversalTime(),
           oViolation.DriverNotes,
           oViolation.WarningTagRequiredFlag,
           oViolation.WarningTagTime.ToUniversalTime(),
           oViolation.Latitude.GetValueOrDefault(),
           oViolation.Longitude.GetValueOrDefault(),
           oViolation.GPSTime.GetValueOrDefault().ToUniversalTime(),
           oViolation.Address1,
           oViolation.City,
           oViolation.State,
           oViolation.Zip,
           oOutboxMessage.OutboxMessageAttempts.Count + 1);

        // If the server answers "offline exists" in any letter case, the create request is sent
        // once more directly through ViolationWebService.ViolationCreate with the same arguments.
        // The second result replaces the first.
        if(oExecuteResult.StatusMessage.ToLower() == "offline exists")
          {

          ViolationWebService oViolationWebService = new ViolationWebService();
          oExecuteResult = await oViolationWebService.ViolationCreate(
          sDeviceToken,
          oViolation.CompanyID,
          oViolation.CompanyLotID,
          oViolation.OfflineID,
          oViolation.ViolationID,
          oViolation.VehicleYear,
          oViolation.VehicleColor,
          oViolation.VehicleMake,
          oViolation.VehicleModel,
          oViolation.Vin,
          oViolation.License,
          oViolation.LicenseState,
          oViolation.ViolationTypeID,
          oViolation.PatrolJobID,
          oViolation.StatusID,
          oViolation.StatusTime.GetValueOrDefault().ToUniversalTime(),
          oViolation.DriverNotes,
          oViolation.WarningTagRequiredFlag,
          oViolation.WarningTagTime.ToUniversalTime(),
          oViolation.Latitude.GetValueOrDefault(),
          oViolation.Longitude.GetValueOrDefault(),
          oViolation.GPSTime.GetValueOrDefault().ToUniversalTime(),
          oViolation.Address1,
          oViolation.City,
          oViolation.State,
          oViolation.Zip,
          oOutboxMessage.OutboxMessageAttempts.Count + 1);
          }

        // Only the create result is recorded as the attempt, and this happens before the follow-up
        // steps run. The later steps change oExecuteResult but add no attempt of their own.
        await oOutboxMessage.RecordAttempt(oExecuteResult.Success, oExecuteResult.StatusMessage);


        if (oExecuteResult.Success)
        {
          // A tow job status in the context leads to a new Violation_TowJobStatusUpdated message
          // in the background outbox. Its context is built from the original message and given the
          // same TowJobStatusID.
          if (oViolationOutboxContext.TowJobStatusID != null)
          {
            OutboxMessage oNewOutboxMessage = new OutboxMessage(OutboxMessageType.Violation_TowJobStatusUpdated);
            ViolationOutboxContext oNewViolationOutboxContext = new ViolationOutboxContext(oOutboxMessage as ViolationOutboxMessage);
            oNewViolationOutboxContext.TowJobStatusID = oViolationOutboxContext.TowJobStatusID;

            using (OutboxBackgroundModel oOutboxBackgroundModel = new OutboxBackgroundModel())
            {
              Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
              await oOutboxBackgroundModel.InsertOutboxMessageInBackground(oNewOutboxMessage, false, new Task(() => { }));
            }
    }

          Logger.Debug("oViolation.ViolationID = " + oViolation.ViolationID);

          using (var oViolationModel = new ViolationDataModel())
          {
            // ViolationRenameDocuments receives both the server ViolationID and the OfflineID. It
            // runs before the reload below, so the document list that is uploaded is the one
            // stored after the rename.
            oExecuteResult = await oViolationModel.ViolationRenameDocuments(oViolation.ViolationID, oViolation.OfflineID);
          }

          using (var oViolationModel = new ViolationDataModel())
          {
            // A fresh token is read for the document upload. The update further down still uses
            // the token read at the start.
            string sDeviceToken1 = await oDeviceModel.GetDeviceToken();
            // The violation is read again after the rename, so ViolationDocuments reflects the
            // stored state.
            oViolation = await oViolationModel.RetrieveViolation(oViolation.ViolationID);

            oExecuteResult = await this.PPViolationDocumentsCreate(
              sDeviceToken1,
              oViolation.ViolationID,
              oViolation.ViolationDocuments
              );
          }


          //Update Violation's client token to match offline id.
          ViolationWebService oViolationWebService = new ViolationWebService();
          // This update repeats the fields that OutboxViolationUpdated sends, and its result
          // becomes the value that is returned.
          oExecuteResult = await oViolationWebService.PPViolationUpdate(
            sDeviceToken,
            oViolation.ViolationID,
            oViolation.OfflineID,
            oViolation.ViolationTypeID,
            oViolation.PatrolJobID,
            oViolation.StatusID,
            oViolation.StatusTime.GetValueOrDefault().ToUniversalTime(),
            oViolation.DriverNotes,
            oViolation.WarningTagRequiredFlag,
            oViolation.WarningTagTime.ToUniversalTime(),
            oViolation.Latitude.GetValueOrDefault(),
            oViolation.Longitude.GetValueOrDefault(),
            oViolation.GPSTime.GetValueOrDefault().ToUniversalTime(),
            oOutboxMessage.OutboxMessageAttempts.Count + 1);
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
        }




        // On the success path the return value is the update's success, not the create's. So a
        // successful create followed by a failed update returns false, while the recorded attempt
        // says success. The next call for this message then returns AlreadyDone.
        return (OutboxResult.NoRetry(oExecuteResult.Success));
      }
      catch (WebServiceResponseErrorException oException)
      {
        // The server's InnerMessage is stored with the failed attempt. An invalid token is
        // reported as SessionNotClosed, and any other server error ends this message without a
        // retry.
        await oOutboxMessage.RecordAttempt(false, oException.InnerMessage);

        if (oException.Response == WebServiceResponse.Error_InvalidToken)
        {
          return (OutboxResult.SessionNotClosed("Invalid Token"));
        }

        return (OutboxResult.NoRetry(false));
      }
      catch (ModelNotFoundException)
      {
        await oOutboxMessage.RecordAttempt(false, "Violation Not Found in model");
        return (OutboxResult.NoRetry(false));
      }
      catch (Exception oException)
      {
        // Any other exception is recorded, logged and rethrown. SendMessage then skips
        // RecordOutboxResult and passes the exception on to its caller.
        await oOutboxMessage.RecordAttempt(false, oException.Message);
        Logger.LogException(oException);
        throw;
      }
    }

    protected async Task<OutboxResult> OutboxViolationUpdated(OutboxMessage oOutboxMessage)
    {
      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:OutboxViolationUpdated] oOutboxMessage=" + oOutboxMessage.ToString());

      if (oOutboxMessage.OutboxMessageAttempts.Success == true)
      {
        return (OutboxResult.AlreadyDone());
      }



      // The message must be a ViolationUpdatedOutboxMessage. Because this line is outside the try
      // block, a cast that gives null throws without an attempt being recorded.
      ViolationUpdatedOutboxMessage oViolationUpdatedOutboxMessage = oOutboxMessage as ViolationUpdatedOutboxMessage;
      ViolationOutboxContext oViolationOutboxContext = oViolationUpdatedOutboxMessage.MessageContext;

      Logger.Trace(oOutboxMessage.Outbox.OutboxMessageID.ToString());

      try
      {
        Violation oViolation = await this.RetrieveViolation(oViolationUpdatedOutboxMessage.ViolationID);

        DeviceModel oDeviceModel = new DeviceModel();
        string sDeviceToken = await oDeviceModel.GetDeviceToken();

        ViolationWebService oViolationWebService = new ViolationWebService();
        // The update is built from the stored violation, not from the message, so it sends
        // whatever the local record holds when the outbox runs.
        ExecuteResult oExecuteResult = await oViolationWebService.PPViolationUpdate(
          sDeviceToken,
          oViolation.ViolationID,
          oViolation.OfflineID,
          oViolation.ViolationTypeID,
          oViolation.PatrolJobID,
          oViolation.StatusID,
          oViolation.StatusTime.GetValueOrDefault().ToUniversalTime(),
          oViolation.DriverNotes,
          oViolation.WarningTagRequiredFlag,
          oViolation.WarningTagTime.ToUniversalTime(),
          oViolation.Latitude.GetValueOrDefault(),
          oViolation.Longitude.GetValueOrDefault(),
          oViolation.GPSTime.GetValueOrDefault().ToUniversalTime(),
          oOutboxMessage.OutboxMessageAttempts.Count + 1);

        await oOutboxMessage.RecordAttempt(oExecuteResult.Success, oExecuteResult.StatusMessage);
        return (OutboxResult.NoRetry(oExecuteResult.Success));
      }
      catch (WebServiceResponseErrorException oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.InnerMessage);

        if (oException.Response == WebServiceResponse.Error_InvalidToken)
        {
          return (OutboxResult.SessionNotClosed("Invalid Token"));
        }

        return (OutboxResult.NoRetry(false));
      }
      catch (ModelNotFoundException)
      {
        await oOutboxMessage.RecordAttempt(false, "Violation Not Found in model");
        return (OutboxResult.NoRetry(false));
      }
      catch (Exception oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.Message);
        Logger.LogException(oException);
        throw;
      }
    }

    protected async Task<OutboxResult> OutboxViolationSaveDocumentReference(OutboxMessage oOutboxMessage)
    {
      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] oOutboxMessage=" + oOutboxMessage.ToString());

      if (oOutboxMessage.OutboxMessageAttempts.Success == true)
      {
        return (OutboxResult.AlreadyDone());
      }

      ViolationDocumentReferenceCreatedOutboxMessage oViolationDocumentReferenceCreatedOutboxMessage = oOutboxMessage as ViolationDocumentReferenceCreatedOutboxMessage;
      ViolationOutboxContext oViolationOutboxContext = oViolationDocumentReferenceCreatedOutboxMessage.MessageContext;
      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);

      try
      {
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
        // The file name of the message's path, extension included, is sent as the document type
        // name.
        string sDocumentTypeName = Path.GetFileName(oViolationDocumentReferenceCreatedOutboxMessage.Path);
        // The whole file is read into memory and encoded as base64, which grows it by about a
        // third; for example, 3 MB of bytes becomes about 4 MB of text. A missing file throws here
        // and is handled by the general catch, which records a failed attempt without text and
        // rethrows without logging.
        string sDocumentData = Convert.ToBase64String(File.ReadAllBytes(oViolationDocumentReferenceCreatedOutboxMessage.Path));
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);

        DeviceModel oDeviceModel = new DeviceModel();
        string sDeviceToken = await oDeviceModel.GetDeviceToken();
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);

        ViolationWebService oViolationWebService = new ViolationWebService();
        // The violation ID and document ID come from the message itself, and no local violation is
        // loaded for this request.
        ExecuteResult oExecuteResult = await oViolationWebService.ViolationSaveDocumentReference(
          sDeviceToken,
          oViolationDocumentReferenceCreatedOutboxMessage.ViolationID,
          oViolationDocumentReferenceCreatedOutboxMessage.ViolationDocumentID,
          sDocumentTypeName, 
          sDocumentData,   
          oOutboxMessage.OutboxMessageAttempts.Count + 1);

        await oOutboxMessage.RecordAttempt(oExecuteResult.Success, oExecuteResult.StatusMessage);
        Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
        return (OutboxResult.NoRetry(oExecuteResult.Success));
      }
      catch (WebServiceResponseErrorException oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.InnerMessage);

        if (oException.Response == WebServiceResponse.Error_InvalidToken)
        {
          return (OutboxResult.SessionNotClosed("Invalid Token"));
        }

        return (OutboxResult.NoRetry(false));
      }
      catch (ModelNotFoundException)
      {
        await oOutboxMessage.RecordAttempt(false, "Violation Not Found in model");
        return (OutboxResult.NoRetry(false));
      }
      catch (Exception)
      {
        await oOutboxMessage.RecordAttempt(false);
        throw;
      }
    }

    protected async Task<OutboxResult> OutboxViolationTowJobStatusUpdate(OutboxMessage oOutboxMessage)
    {
      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] oOutboxMessage=" + oOutboxMessage.ToString());

      if (oOutboxMessage.OutboxMessageAttempts.Success == true)
      {
        return (OutboxResult.AlreadyDone());
      }

      ViolationTowJobStatusUpdatedOutboxMessage oViolationTowJobStatusUpdatedOutboxMessage = oOutboxMessage as ViolationTowJobStatusUpdatedOutboxMessage;
      ViolationOutboxContext oViolationOutboxContext = oViolationTowJobStatusUpdatedOutboxMessage.MessageContext;

      try
      {
        Violation oViolation = await this.RetrieveViolation(oViolationTowJobStatusUpdatedOutboxMessage.ViolationID);

        // Only a violation in ReadyToTow status is sent. Any other status returns a failed result
        // that is not retried, and no attempt is recorded.
        if (oViolation.Status != Violation.ViolationStatus.ReadyToTow)
        {
          Logger.Warning("[ViolationModel:OutboxViolationTowJobStatusUpdate] Violation invalid for tow status update: " + oViolation.ToString());
          return (OutboxResult.NoRetry(false));
        }

        // A null, zero or negative host status ID is refused in the same way, again without
        // recording an attempt.
        if (oViolation.TowJobHostStatusID == null || oViolation.TowJobHostStatusID <= 0)
        {
          Logger.Warning("[ViolationModel:OutboxViolationTowJobStatusUpdate] Tow is status invalid: " + oViolation.TowJobHostStatusID);
          return (OutboxResult.NoRetry(false));
        }

        DeviceModel oDeviceModel = new DeviceModel();
        string sDeviceToken = await oDeviceModel.GetDeviceToken();

        ViolationWebService oViolationWebService = new ViolationWebService();
        // The int cast cannot meet null here, because the check above has already returned for a
        // null value.
        ExecuteResult oExecuteResult = await oViolationWebService.ViolationTowJobStatusUpdate(
          sDeviceToken,
          oViolation.ViolationID,
          (int)oViolation.TowJobHostStatusID,
          oOutboxMessage.OutboxMessageAttempts.Count + 1);

        await oOutboxMessage.RecordAttempt(oExecuteResult.Success, oExecuteResult.StatusMessage);
        return (OutboxResult.NoRetry(oExecuteResult.Success));
      }
      catch (WebServiceResponseErrorException oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.InnerMessage);

        if (oException.Response == WebServiceResponse.Error_InvalidToken)
        {
          return (OutboxResult.SessionNotClosed("Invalid Token"));
        }

        return (OutboxResult.NoRetry(false));
      }
      catch (ModelNotFoundException)
      {
        await oOutboxMessage.RecordAttempt(false, "Violation Not Found in model");
        return (OutboxResult.NoRetry(false));
      }
      catch (Exception oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.Message);
        Logger.LogException(oException);
        throw;
      }
    }

    protected async Task<OutboxResult> OutboxViolationDetailUpdate(OutboxMessage oOutboxMessage)
    {
      Logger.Trace("__________________________________________" + oOutboxMessage.OutboxResultCode);
      Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate] oOutboxMessage=" + oOutboxMessage.ToString());

      if (oOutboxMessage.OutboxMessageAttempts.Success == true)
      {
        return (OutboxResult.AlreadyDone());
      }

      // The message must be a ViolationDetailUpdatedOutboxMessage. The request sent below has the
      // same fields as the one in OutboxViolationUpdated.
      ViolationDetailUpdatedOutboxMessage oViolationDetailUpdatedOutboxMessage = oOutboxMessage as ViolationDetailUpdatedOutboxMessage;
      ViolationOutboxContext oViolationOutboxContext = oViolationDetailUpdatedOutboxMessage.MessageContext;

      try
      {
        Violation oViolation = await this.RetrieveViolation(oViolationDetailUpdatedOutboxMessage.ViolationID);
        // The ID that is logged is taken from the message, not from the loaded violation.
        Logger.Debug("oViolation.ViolationID = " + oViolationDetailUpdatedOutboxMessage.ViolationID);

        DeviceModel oDeviceModel = new DeviceModel();
        string sDeviceToken = await oDeviceModel.GetDeviceToken();

        ViolationWebService oViolationWebService = new ViolationWebService();

        ExecuteResult oExecuteResult = await oViolationWebService.PPViolationUpdate(
          sDeviceToken,
          oViolation.ViolationID,
          oViolation.OfflineID,
          oViolation.ViolationTypeID,
          oViolation.PatrolJobID,
          oViolation.StatusID,
          oViolation.StatusTime.GetValueOrDefault().ToUniversalTime(),
          oViolation.DriverNotes,
          oViolation.WarningTagRequiredFlag,
          oViolation.WarningTagTime.ToUniversalTime(),
          oViolation.Latitude.GetValueOrDefault(),
          oViolation.Longitude.GetValueOrDefault(),
          oViolation.GPSTime.GetValueOrDefault().ToUniversalTime(),
          oOutboxMessage.OutboxMessageAttempts.Count + 1);

        await oOutboxMessage.RecordAttempt(oExecuteResult.Success, oExecuteResult.StatusMessage);
        return (OutboxResult.NoRetry(oExecuteResult.Success));
      }
      catch (WebServiceResponseErrorException oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.InnerMessage);

        if (oException.Response == WebServiceResponse.Error_InvalidToken)
        {
          return (OutboxResult.SessionNotClosed("Invalid Token"));
        }

        return (OutboxResult.NoRetry(false));
      }
      catch (ModelNotFoundException)
      {
        await oOutboxMessage.RecordAttempt(false, "Violation Not Found in model");
        return (OutboxResult.NoRetry(false));
      }
      catch (Exception oException)
      {
        await oOutboxMessage.RecordAttempt(false, oException.Message);
        Logger.LogException(oException);
        throw;
      }
    }

    /// <summary>
    /// Used to update selected violation state when the app session is closes.
    /// </summary>
    /// <returns></returns>
    public async Task<bool> SessionClosed()
    {
      bool result = false;

      // The method returns whatever ClearSelectedViolation reports.
      result = await this.ClearSelectedViolation();

      return result;
    }


    private async Task<ExecuteResult<SaveResponsePayload>> ExecuteSave(SaveRequestPayload oRequestPayload)
    {
      // The invoker is given this same oResult object, and after the call is awaited that object
      // is returned to the caller.
      ExecuteResult<SaveResponsePayload> oResult = new ExecuteResult<SaveResponsePayload>();

      ServiceInvoker oServiceInvoker = new ServiceInvoker();
      // The callback receives the response payload. It does nothing when the payload is null.
      await oServiceInvoker.InvokeWebServiceMethod<SaveRequest, SaveRequestPayload, SaveResponse, SaveResponsePayload,
          SaveService, SaveResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
          {
            Logger.Trace("[ViolationModel:ExecuteSave:Success] Success");

            if (oResponsePayload != null)
            {
              // A positive BeatID is treated as a saved citation. A status message shows the
              // violation type description, and a background model is resolved from TinyIoC.
              if (oResponsePayload.BeatID > 0)
              {
                long lBeatID = oResponsePayload.BeatID;

                Logger.Trace("[CitySpotter:btnSend_Click] lBeatID=" + lBeatID);

                MessageHelper.ShowStatus("Your citation has been issued for: " + oResponsePayload.ViolationTypeDescription);

                DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

                if (oDropboxModel != null)
                {
                  Logger.Trace("[ViolationModel:ExecuteSave:Success] oResponsePayload=" + oResponsePayload.ForceString());

                  // The response is converted to a Violation so that its HistoricalOfflineID and
                  // ViolationID can be handed to the file recovery and thumbnail refresh.
                  Violation oViolation = ViolationConverter(oResponsePayload);

                  Logger.Trace("[ViolationModel:ExecuteSave:Success] oViolation=" + oViolation.ForceString());

                  // That work runs on the thread pool, and it is awaited before the callback
                  // finishes.
                  await Task.Run(() =>
                      oDropboxModel.RecoverFilesThenRefreshThumbnails(oViolation.HistoricalOfflineID, oViolation.ViolationID));
                }
              }
              else
              {
                // A zero or negative BeatID logs a warning and shows this fixed status text, and
                // no file recovery is started.
                Logger.Warn("[ViolationModel:ExecuteSave:Success] Unable to save the citation - error 534 (iPelidExtensionID)");
                MessageHelper.ShowStatus("Unable to save the citation - error 534 (iPelidExtensionID)");
              }
            }
          });

      return oResult;
    }
  }
}

/*
 * Wraps the lot-manager inventory-check web services: it lists checks, creates a check after
 * closing the ones already listed, saves a check or a vehicle sighting, and lists a check's
 * vehicles. Each service method reads SessionID from the ConfigurationDataModel resolved through
 * TinyIoC, builds a request payload, awaits ExecuteAsync, and turns the response's ErrorInfo into
 * an ExecuteResult. Exceptions are caught and traced rather than thrown, so callers see only the
 * returned result. The selected check is stored in configuration under "InvCheckSelected" by the
 * UI selection handler and read back when a vehicle is saved, so a selection should exist before
 * ExecuteSaveInventoryCheckVehicle runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TinyIoC;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks;
using QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck;
using QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle;
using QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles;

namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
  public class InventoryCheckModel : RangerModel
  {
    public InventoryCheckModel()
    {
    }

    /// <summary>
    /// Fetches the inventory checks for the current session and wraps each returned
    /// InventoryCheckDataObject in a SearchResult, keeping the server's order. Result and Success
    /// are set only when ErrorInfo reports success. A server error leaves the details copied by
    /// SetErrorDetails with Success unset, and a missing response gets the "Communication Failure"
    /// message.
    /// </summary>
    public async Task<ExecuteResult<List<SearchResult>>> ExecuteSearch()
    {
      var oResult = new ExecuteResult<List<SearchResult>>();

      try
      {
        Logger.Trace("[InventoryCheckModel:ExecuteSearch]");

        // Get SessionID.

        var oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        // SessionID is read from configuration on every call instead of being cached, so a session
        // that changed since the last call is picked up.
        var lSessionID = await oConfigurationModel.Get<long>("SessionID");

        Logger.Trace("[InventoryCheckModel:ExecuteSearch] lSessionID=" + lSessionID);

        // Create the request payload.

        var oRequestPayload = new ListInventoryChecksRequestPayload();

        oRequestPayload.SessionID = lSessionID;
        // ExecuteCloseAllInventoryChecks closes every check this search returns, so this flag
        // decides which checks get closed when a new one is created.
        oRequestPayload.IncludeHistory = false;

        // Invoke the service.

        var oService = new ListInventoryChecksService(new ListInventoryChecksRequest() { Payload = oRequestPayload });

        var oResponse = await oService.ExecuteAsync<ListInventoryChecksResponse>();

        // A null response, payload or ErrorInfo is treated as a transport failure. In that case no
        // ErrorCode is set, only the message below.
        if ((oResponse != null) &&
            (oResponse.Payload != null) &&
            (oResponse.Payload.ErrorInfo != null))
        {
          var oResponsePayload = oResponse.Payload;

          // Get the error details.

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Determine if the response is valid.

          if (oResponsePayload.ErrorInfo.IsSuccess())
          {
            Logger.Trace("[InventoryCheckModel:ExecuteSearch] Successful");
            Logger.Trace("[InventoryCheckModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);

            List<SearchResult> oList = new List<SearchResult>();

            // The list is rebuilt on each call, so a caller holding an earlier result keeps its
            // own copy.
            foreach (InventoryCheckDataObject oCheck in oResponsePayload.InventoryChecks)
            {
              oList.Add(new SearchResult(oCheck));
            }

            oResult.Result = oList;
            oResult.Success = true;
          }
          else
          {
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:ExecuteSearch] EXEPTION E=" + E);
      }

      Logger.Trace("[InventoryCheckModel:ExecuteSearch] oResult=" + oResult);

      return oResult;
    }

    /// <summary>
    /// Creating a check is a two-step sequence: every listed check is closed first, then the new
    /// check is saved. The new check is only saved if closing succeeded. Whichever step fails
    /// passes its ErrorCode and ErrorMessage on to the returned result.
    /// </summary>
    public async Task<ExecuteResult> ExecuteCreateInventoryCheck(CreateCheckRequest oCreateCheckRequest)
    {
      var oResult = new ExecuteResult();

      try
      {
        Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck]");

        // First close any open checks.

        var oCloseResult = await ExecuteCloseAllInventoryChecks();

        if (oCloseResult.Success == true)
        {
          // An ID of -1 tells ExecuteSaveInventoryCheck to send a null ID, which makes this a new
          // check. It is created now with an empty closed date and the requested lots.
          var oCreateResult = await ExecuteSaveInventoryCheck(-1,
                                                              oCreateCheckRequest.Description.ForceString(),
                                                              DateTime.Now.ToOTADate(),
                                                              string.Empty,
                                                              oCreateCheckRequest.Lots);

          if (oCreateResult.Success == true)
          {
            oResult.Success = true;
          }
          else
          {
            Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck] Create failed");

            oResult.ErrorCode = oCreateResult.ErrorCode;
            oResult.ErrorMessage = oCreateResult.ErrorMessage;
          }
        }
        else
        {
          Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck] Close failed");

          oResult.ErrorCode = oCloseResult.ErrorCode;
          oResult.ErrorMessage = oCloseResult.ErrorMessage;
        }
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck] EXEPTION E=" + E);
      }

      Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck] oResult=" + oResult);

      return oResult;
    }

    /// <summary>
    /// Closes each check returned by ExecuteSearch by saving it again with its own ID, description
    /// and created date, plus a closed date of now. Lots are passed as null, so each close request
    /// carries an empty lot list.
    /// </summary>
    public async Task<ExecuteResult> ExecuteCloseAllInventoryChecks()
    {
      var oResult = new ExecuteResult();

      try
      {
        Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]");

        var oChecksResult = await ExecuteSearch();

        if (oChecksResult.Success)
        {
          // Success is set before the loop, so a search that returns zero checks still reports
          // success and lets creation go ahead.
          oResult.Success = true;

          // Loop through all of them and close them.

          foreach (SearchResult oSearchResult in oChecksResult.Result)
          {
            // oResult is replaced on every pass, so the returned result reflects only the last
            // save. For example, if three checks are saved and the second fails while the third
            // succeeds, the method reports success. If the search itself fails, Success stays
            // unset and no error details are copied.
            oResult = await ExecuteSaveInventoryCheck(oSearchResult.InventoryCheckID,
                                                      oSearchResult.Description,
                                                      oSearchResult.CreatedDate.ToOTADate(),
                                                      DateTime.Now.ToOTADate(),
                                                      null);
          }
        }
        else
        {
        }
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks] EXEPTION E=" + E);
      }

      Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks] oResult=" + oResult);

      return oResult;
    }

    /// <summary>
    /// Sends one inventory check to the save service, either to insert it or to update it. The
    /// dates are passed as strings already formatted by the caller.
    /// </summary>
    public async Task<ExecuteResult> ExecuteSaveInventoryCheck(long lInventoryCheckId,
                                                               string sDescription,
                                                               string sCreatedDate,
                                                               string sClosedDate,
                                                               List<long> oLots)
    {
      var oResult = new ExecuteResult();

      try
      {
        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]");

        // Get SessionID.

        var oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        var lSessionID = await oConfigurationModel.Get<long>("SessionID");

        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck] lSessionID=" + lSessionID);

        // Create the request payload.

        var oRequestPayload = new SaveInventoryCheckRequestPayload();

        oRequestPayload.SessionID = lSessionID;

        // Any negative ID becomes a null ID, which marks the check as new. For example, -1 is sent
        // as null and 42 is sent as 42.
        if (lInventoryCheckId < 0)
        {
          oRequestPayload.ID = null;
        }
        else
        {
          oRequestPayload.ID = lInventoryCheckId;
        }

        oRequestPayload.Description = sDescription;
        oRequestPayload.CreatedDate = sCreatedDate;
        oRequestPayload.ClosedDate = sClosedDate;
        // This method never sets the deleted flag, so it cannot be used to delete a check.
        oRequestPayload.IsDeleted = false;

        // The lot list is always sent as non-null. A null oLots argument produces an empty list,
        // and each lot ID is wrapped in a LotDataObject that carries only its ID.
        oRequestPayload.Lots = new List<LotDataObject>();
        if (oLots != null)
        {
          foreach(long lLotID in oLots)
          {
            oRequestPayload.Lots.Add(new LotDataObject() { ID = lLotID });
          }
        }

        // Invoke the service.

        var oService = new SaveInventoryCheckService(new SaveInventoryCheckRequest() { Payload = oRequestPayload });

        var oResponse = await oService.ExecuteAsync<SaveInventoryCheckResponse>();

        if ((oResponse != null) &&
            (oResponse.Payload != null) &&
            (oResponse.Payload.ErrorInfo != null))
        {
          var oResponsePayload = oResponse.Payload;

          // Get the error details.

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Determine if the response is valid.

          if (oResponsePayload.ErrorInfo.IsSuccess())
          {
            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck] Successful");
            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck] oResponsePayload=" + oResponsePayload);

            oResult.Success = true;
          }
          else
          {
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck] EXEPTION E=" + E);
      }

      Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck] oResult=" + oResult);

      return oResult;
    }

    /// <summary>
    /// Records a vehicle's lot, row and slot against the currently selected check, along with a
    /// timestamp and the last known GPS position. If oVehicleRequest is null, no request is sent
    /// and the default result is returned.
    /// </summary>
    public async Task<ExecuteResult> ExecuteSaveInventoryCheckVehicle(SaveVehicleRequest oVehicleRequest)
    {
      var oResult = new ExecuteResult();

      // This stays -1 when no check is selected. Unlike ExecuteSaveInventoryCheck, this method
      // sends the value exactly as it is rather than mapping it to null.
      long lInventoryCheckId = -1;

      try
      {
        if (oVehicleRequest != null)
        {
          Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]");

          // Get SessionID and GPS positions.

          var oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

          var lSessionID = await oConfigurationModel.Get<long>("SessionID");

          Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] lSessionID=" + lSessionID);

          BririDex.Shared.Core.Geolocation.IGeolocationPosition oPosition = null;

          // The position lookup has its own try block, so a missing or failing geolocation manager
          // still lets the vehicle be saved without coordinates.
          try
          {
            BririDex.Shared.Core.Geolocation.IGeolocationManager oManager = TinyIoCContainer.Current.Resolve<BririDex.Shared.Core.Geolocation.IGeolocationManager>();

            if (oManager != null)
            {
              oPosition = oManager.LastPosition;
            }
          }
          catch (Exception E)
          {
            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] EXCEPTION E=" + E);
          }

          Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] oPosition=" + oPosition.ForceString());

          var oCheck = await GetSelectedInventoryCheck();
          if (oCheck != null)
          {
            lInventoryCheckId = oCheck.InventoryCheckID;
          }

          Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] lInventoryCheckId=" + lInventoryCheckId);

          // Create the request payload.

          var oRequestPayload = new SaveInventoryCheckVehicleRequestPayload();

          oRequestPayload.SessionID = lSessionID;
          oRequestPayload.InventoryCheckID = lInventoryCheckId;
          oRequestPayload.JobID = oVehicleRequest.JobID;
          oRequestPayload.LotID = oVehicleRequest.LotID;
          oRequestPayload.LotRow = oVehicleRequest.LotRow;
          oRequestPayload.LotSlot = oVehicleRequest.LotSlot;
          oRequestPayload.CreatedDate = DateTime.Now.ToOTADate();
          // When there is no position, latitude, longitude and GPS time are all sent as empty
          // strings rather than omitted.
          oRequestPayload.Latitude = (oPosition != null) ? oPosition.ToOTALatitude() : string.Empty;
          oRequestPayload.Longitude = (oPosition != null) ? oPosition.ToOTALongitude() : string.Empty;
          oRequestPayload.GpsTime = (oPosition != null) ? oPosition.Timestamp.DateTime.ToOTADate() : string.Empty;

          // Invoke the service.

          var oService = new SaveInventoryCheckVehicleService(new SaveInventoryCheckVehicleRequest() { Payload = oRequestPayload });

          var oResponse = await oService.ExecuteAsync<SaveInventoryCheckVehicleResponse>();

          if ((oResponse != null) &&
              (oResponse.Payload != null) &&
              (oResponse.Payload.ErrorInfo != null))
          {
            var oResponsePayload = oResponse.Payload;

            // Get the error details.

            oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

            // Determine if the response is valid.

            if (oResponsePayload.ErrorInfo.IsSuccess())
            {
              Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] Successful");
              Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] oResponsePayload=" + oResponsePayload);

              oResult.Success = true;
            }
            else
            {
            }
          }
          else
          {
            oResult.ErrorMessage = "Communication Failure";
          }
        }
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] EXEPTION E=" + E);
      }

      Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle] oResult=" + oResult);

      return oResult;
    }

    /// <summary>
    /// Calls the list-vehicles service for the given check. The returned vehicles are only traced,
    /// so the ExecuteResult carries success or error information but no vehicle data.
    /// </summary>
    public async Task<ExecuteResult> ExecuteListInventoryCheckVehicles(long lInventoryCheckId)
    {
      var oResult = new ExecuteResult();

      try
      {
        Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]");

        // Get SessionID.

        var oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        var lSessionID = await oConfigurationModel.Get<long>("SessionID");

        Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles] lSessionID=" + lSessionID);

        // Create the request payload.

        var oRequestPayload = new ListInventoryCheckVehiclesRequestPayload();

        oRequestPayload.SessionID = lSessionID;
        oRequestPayload.InventoryCheckID = lInventoryCheckId;

        // Invoke the service.

        var oService = new ListInventoryCheckVehiclesService(new ListInventoryCheckVehiclesRequest() { Payload = oRequestPayload });

        var oResponse = await oService.ExecuteAsync<ListInventoryCheckVehiclesResponse>();

        if ((oResponse != null) &&
            (oResponse.Payload != null) &&
            (oResponse.Payload.ErrorInfo != null))
        {
          var oResponsePayload = oResponse.Payload;

          // Get the error details.

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Determine if the response is valid.

          if (oResponsePayload.ErrorInfo.IsSuccess())
          {
            Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles] Successful");
            Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles] oResponsePayload=" + oResponsePayload);

            // A null vehicle list on a successful response is tolerated and still counts as
            // success.
            if (oResponsePayload.InventoryCheckVehicles != null)
            {
              foreach (InventoryCheckVehicleDataObject oVehicle in oResponsePayload.InventoryCheckVehicles)
              {
                Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles] oVehicle=" + oVehicle);
              }
            }

            oResult.Success = true;
          }
          else
          {
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles] EXEPTION E=" + E);
      }

      Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles] oResult=" + oResult);

      return oResult;
    }

    /// <summary>
    /// Reads the selection saved by SetSelectedInventoryCheck. It returns null when the
    /// configuration model cannot be resolved or nothing has been stored under "InvCheckSelected".
    /// </summary>
    public async Task<SearchResult> GetSelectedInventoryCheck()
    {
      SearchResult oResult = null;

      // Get the selected inventory check.

      var oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
      if (oConfigurationModel != null)
      {
        oResult = await oConfigurationModel.Get<SearchResult>("InvCheckSelected");
      }

      Logger.Trace("[InventoryCheckModel:GetSelectedInventoryCheck] oResult=" + oResult.ForceString());

      return oResult;
    }

    /// <summary>
    /// Stores the given SearchResult under the same key that GetSelectedInventoryCheck and
    /// ExecuteSaveInventoryCheckVehicle read. It returns false if the configuration model is not
    /// resolved, and otherwise returns whatever Set reports.
    /// </summary>
    protected async Task<bool> SetSelectedInventoryCheck(SearchResult oResult)
    {
      bool bSuccess = false;

      // Set the selected inventory check.

      var oConfigurationModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
      if (oConfigurationModel != null)
      {
        bSuccess = await oConfigurationModel.Set<SearchResult>("InvCheckSelected", oResult);
      }

      Logger.Trace("[InventoryCheckModel:SetSelectedInventoryCheck] bSuccess=" + bSuccess);

      return bSuccess;
    }

    /// <summary>
    /// Entry point for the UI when the user picks a check. It stores the choice as the selected
    /// check, and any exception from storing it results in false.
    /// </summary>
    public async Task<bool> UISearchResultSelectedHandler(SearchResult oSearchResult)
    {
      bool bResult = false;

      try
      {
        Logger.Trace("[InventoryCheckModel:UISearchResultSelectedHandler]");

        bResult = await SetSelectedInventoryCheck(oSearchResult);
      }
      catch (Exception E)
      {
        Logger.Trace("[InventoryCheckModel:UISearchResultSelectedHandler] E=" + E.ForceString());
      }

      return bResult;
    }
  }
}

/*
 * Runs inventory searches against the ListInventory web service and keeps the currently selected
 * storage job in the shared ConfigurationDataModel resolved from TinyIoC. ExecuteSearch builds a
 * request from the configured company and session IDs plus optional query filters, then turns the
 * pending and active jobs returned into StorageJobSummary objects. ExecuteRefresh searches again
 * by the selected job's ID and stores the single match back as the selection. Selecting a result
 * from the UI stores it, publishes a Selected job event and records its three job IDs. A separate
 * per-instance flag lets callers mark the selection stale, then read and clear that mark.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.LotManager.ListInventory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;

using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager
{
  public class SearchModel : RangerModel
  {
    #region Constructor

    public SearchModel()
      : base()
    {

    }
    #endregion

    #region Properties
    /// <summary>
    /// Read only by the parameterless ExecuteSearch and by subclasses, since its getter is
    /// protected.
    /// </summary>
    public SearchQuery SearchQuery { protected get; set; }
    /// <summary>
    /// Kept on this instance, not in configuration; set by InvalidateSelectedVehicle and read or
    /// cleared by IsSelectedVehicleInvalidated.
    /// </summary>
    protected bool SelectedVehicleInvalidated { get; set; }
    #endregion

    #region Public Methods

    #region ExecuteSearch
    /// <summary>
    /// If SearchQuery was never set, the request carries only the company and session IDs.
    /// </summary>
    public virtual async Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch()
    {
      return await ExecuteSearch(SearchQuery);
    }
    #endregion

    #region ExecuteSearch
    /// <summary>
    /// Success becomes true only when the response carries ErrorInfo that reports IsSuccess. Any
    /// exception is logged and swallowed, so the caller gets Success false and no ErrorMessage from
    /// this method.
    /// </summary>
    public virtual async Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch(SearchQuery oQuery)
    {
      var oResult = new ExecuteResult<List<StorageJobSummary>>();

      try
      {
        Logger.Trace("[SearchModel:ExecuteSearch]");

        ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        // Both IDs are read from configuration and sent to the service as strings.
        int iCompanyID = await oConfiguration.Get<int>("CompanyID");
        long lSessionID = await oConfiguration.Get<long>("SessionID");

        Logger.Trace("[SearchModel:ExecuteSearch] iCompanyID=" + iCompanyID);
        Logger.Trace("[SearchModel:ExecuteSearch] lSessionID=" + lSessionID);

        ListInventoryRequestPayload oRequestPayload = new ListInventoryRequestPayload();
        oRequestPayload.CompanyID = iCompanyID.ToString();
        oRequestPayload.SessionID = lSessionID.ToString();
        // With a null query every filter field keeps the payload's default value.
        if (oQuery != null)
        {
          oRequestPayload.ShowPending = oQuery.ShowPending;
          oRequestPayload.ShowActive = oQuery.ShowActive;
          oRequestPayload.ShowDischargeableOnly = oQuery.ShowDischargeableOnly;
          oRequestPayload.Barcode = oQuery.VehicleBarcode;
          oRequestPayload.VehicleDescription = oQuery.VehicleDescription;
          oRequestPayload.VehicleLicense = oQuery.VehicleLicense;
          oRequestPayload.VehicleVINLast4 = oQuery.VehicleVINLast4;
          oRequestPayload.VehicleVIN = oQuery.VehicleVIN;
          oRequestPayload.JobID = oQuery.JobID;
        }

        ListInventoryRequest oRequest = new ListInventoryRequest();
        oRequest.Payload = oRequestPayload;

        ListInventoryService oService = new ListInventoryService(oRequest);
        ListInventoryResponse oResponse = await oService.ExecuteAsync<ListInventoryResponse>();

        // A missing response, payload or ErrorInfo is reported as a communication failure. When
        // ErrorInfo is present, its details are copied even if the call failed, so the caller sees
        // the service's own error.
        if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
        {
          ListInventoryResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess())
          {
            Logger.Trace("[SearchModel:ExecuteSearch] Successful");
            Logger.Trace("[SearchModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);

            // The lot list is handed to every StorageJobSummary constructor, once per returned
            // job.
            Lots oLotList = await oConfiguration.Get<Lots>("LotList");

            List<StorageJobSummary> oSearchResults = new List<StorageJobSummary>();

            // Pending jobs are added before active ones, so the result lists all pending jobs
            // first. A null job collection would throw here, and the catch below would return a
            // failed result.
            foreach (StorageJobDataObject oStorageJob in oResponsePayload.PendingJobs)
            {
              oSearchResults.Add(new StorageJobSummary(oStorageJob, oLotList));
            }

            foreach (StorageJobDataObject oStorageJob in oResponsePayload.ActiveJobs)
            {
              oSearchResults.Add(new StorageJobSummary(oStorageJob, oLotList));
            }

            oResult.Result = oSearchResults;
            oResult.Success = true;
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception e)
      {
        Logger.Trace("[SearchModel:ExecuteSearch] EXEPTION E=" + e);
      }

      Logger.Trace("[SearchModel:ExecuteSearch] oResult=" + oResult);

      return oResult;
    }
    #endregion

    #region ExecuteRefresh
    public async Task<ExecuteResult<bool>> ExecuteRefresh()
    {
      var oResult = new ExecuteResult<bool>();

      Logger.Trace("[SearchModel:ExecuteRefresh]");

      StorageJobSummary oSelectedVehicle = await GetSelectedVehicle();

      // A JobID of zero passes this check; only negative IDs or no selection are rejected.
      if ((oSelectedVehicle != null) && (oSelectedVehicle.JobID >= 0))
      {
        // Both pending and active are requested so the job is found whichever state it is now in.
        SearchQuery oQuery = new SearchQuery();
        oQuery.ShowPending = true;
        oQuery.ShowActive = true;
        oQuery.JobID = oSelectedVehicle.JobID.ToString();

        Logger.Trace("[SearchModel:ExecuteRefresh] oQuery=" + oQuery);

        ExecuteResult<List<StorageJobSummary>> oSearchResult = await this.ExecuteSearch(oQuery);

        // Exactly one match is required. For example, two matches or none count as a failed
        // search, and the stored selection is left unchanged.
        if ((oSearchResult != null) && (oSearchResult.Success == true) && (oSearchResult.Result != null) && (oSearchResult.Result.Count == 1))
        {
          Logger.Trace("[SearchModel:ExecuteRefresh] oSearchResult.Result[0]=" + oSearchResult.Result[0]);

          // The fresh copy replaces the stored selection, but unlike UISearchResultSelectedHandler
          // no job event is published and the separate job ID keys are not updated.
          if (await SetSelectedVehicle(oSearchResult.Result[0]) == true)
          {
            oResult.Success = true;
          }
          else
          {
            oResult.ErrorMessage = "Refresh Failed. New Job Not Selected.";
          }
        }
        else
        {
          oResult.ErrorMessage = "Refresh Failed. Job Search Failed.";
        }
      }
      else
      {
        oResult.ErrorMessage = "Refresh Failed. No Job Selected.";
      }

      Logger.Trace("[SearchModel:ExecuteRefresh] bSuccess=" + oResult);

      return oResult;
    }
    #endregion

    #region GetSelectedVehicle
    public async Task<StorageJobSummary> GetSelectedVehicle()
    {
      StorageJobSummary oResult = null;

      // If the container yields no configuration, the method returns null instead of a stored
      // selection.
      ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

      if (oConfiguration != null)
      {
        oResult = await oConfiguration.Get<StorageJobSummary>("InvVehicleSelected");
      }

      Logger.Trace("[SearchModel:GetSelectedVehicle] oResult=" + oResult.ForceString());

      return oResult;

    }
    #endregion

    #region SetSelectedVehicle
    /// <summary>
    /// Returns false when configuration cannot be resolved or its Set call reports failure.
    /// </summary>
    protected async Task<bool> SetSelectedVehicle(StorageJobSummary oResult)
    {
      var bSuccess = false;

      ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

      if (oConfiguration != null)
      {
        bSuccess = await oConfiguration.Set<StorageJobSummary>("InvVehicleSelected", oResult);
      }

      Logger.Trace("[SearchModel:SetSelectedVehicle] bSuccess=" + bSuccess);

     
      return bSuccess;
    }
    #endregion

    #region InvalidateSelectedVehicle
    public void InvalidateSelectedVehicle()
    {
      SelectedVehicleInvalidated = true;
    }
    #endregion

    #region IsSelectedVehicleInvalidated
    /// <summary>
    /// By default this reads and clears the flag. For example, after InvalidateSelectedVehicle the
    /// first call returns true and a second returns false; passing false only peeks.
    /// </summary>
    public bool IsSelectedVehicleInvalidated(bool bReset = true)
    {
      var bSelectedVehicleInvalidated = SelectedVehicleInvalidated;

      if (bReset == true)
      {
        SelectedVehicleInvalidated = false;
      }

      return bSelectedVehicleInvalidated;
    }
    #endregion

    #region UISearchResultSelectedHandler
    public async Task UISearchResultSelectedHandler(StorageJobSummary oSearchResult)
    {
      Logger.Trace("[SearchModel:UISearchResultSelectedHandler]");

      // The result is stored before the null check, so a null is also passed on to
      // SetSelectedVehicle.
      await SetSelectedVehicle(oSearchResult);

      if (oSearchResult != null)
      {
        // Only a non-null selection raises the Selected event and records the IDs.
        var oJobEventMessage = new JobEventMessage() { JobEvent = JobEvent.Selected };

        oJobEventMessage.StorageJobID = oSearchResult.JobID;
        oJobEventMessage.MasterJobID = oSearchResult.MasterJobID;
        oJobEventMessage.TowJobID = oSearchResult.TowJobID;

        // Publish the message
        oJobEventMessage.PublishAsync();

        ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        // The three IDs are also stored under their own keys, beside the full summary kept under
        // InvVehicleSelected.
        await oConfiguration.Set<long>("StorageJobID", oSearchResult.JobID);
        await oConfiguration.Set<long>("MasterJobID", oSearchResult.MasterJobID);
        await oConfiguration.Set<long>("TowJobID", oSearchResult.TowJobID);
      }

    }
    #endregion

    #endregion

  }
}

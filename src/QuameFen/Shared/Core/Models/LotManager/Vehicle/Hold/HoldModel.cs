/*
 * Loads the holds recorded against the vehicle job whose ID is kept in configuration, and returns
 * them as HoldResult objects. HoldModel.Execute pulls the session ID and StorageJobID from the
 * configuration store resolved through TinyIoC, wraps them in a GetHoldRequest and awaits
 * GetHoldService. A reply with ErrorInfo sets the result's error details, and only a successful
 * reply produces the list. A missing reply becomes a communication failure, and an exception is
 * traced and absorbed. HoldResult mirrors each HoldDataObject field for field.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.GetHold;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Hold
{
    public class HoldModel : RangerModel
    {
        public HoldModel()
            : base()
        {
        }

        public virtual async Task<ExecuteResult<List<HoldResult>>> Execute()
        {
            Logger.Trace("[HoldModel:ExecuteSearch]");
            // Resolving on every call means the container must already hold a
            // ConfigurationDataModel. A resolution failure here happens before the try block, so
            // it reaches the caller instead of being absorbed.
            ConfigurationDataModel oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

            long lSessionID = await oConfigurationDataModel.Get<long>("SessionID");
            // Uses the same StorageJobID key as the history lookup, so holds and history are
            // fetched for the same stored job.
            long lJobID = await oConfigurationDataModel.Get<long>("StorageJobID");
            Logger.Trace("[HoldModel:ExecuteSearch] lSessionID=" + lSessionID);
            Logger.Trace("[HoldModel:ExecuteSearch] lJobID=" + lJobID);

            GetHoldRequestPayload oRequestPayload = new GetHoldRequestPayload();
            oRequestPayload.SessionID = lSessionID;
            oRequestPayload.JobID = lJobID;
            
            GetHoldRequest oRequest = new GetHoldRequest();
            oRequest.Payload = oRequestPayload;
            GetHoldService oGetHoldService = new GetHoldService(oRequest);

            ExecuteResult<List<HoldResult>> oResult = new ExecuteResult<List<HoldResult>>();
            try
            {
                GetHoldResponse oResponse = await oGetHoldService.ExecuteAsync<GetHoldResponse>();
                // Only a reply whose payload and ErrorInfo both exist is inspected further;
                // anything less is reported as a communication failure.
                if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    GetHoldResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    // ErrorInfo is already copied into the result before this test. A
                    // server-reported failure therefore leaves its details on oResult, while
                    // Success and Result stay unset.
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[HoldModel:ExecuteSearch] Successful");
                        Logger.Trace("[HoldModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);
                        oResult.Result = new List<HoldResult>();
                        // Produces one HoldResult per item, in the order the service returns them.
                        // No filtering by Status or Type happens here, and a null Items would
                        // throw into the catch below.
                        foreach (HoldDataObject oHoldDataObject in oResponsePayload.Items)
                        {
                            oResult.Result.Add(new HoldResult(oHoldDataObject));
                        }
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
                // The exception is only traced. Success stays unraised, and Result holds either
                // nothing or a partly filled list.
                Logger.Trace("[HoldModel:ExecuteSearch] EXEPTION E=" + e);
            }
            Logger.Trace("[HoldModel:ExecuteSearch] bSuccess=" + oResult);
            return oResult;
        }

    }

    public class HoldResult
    {
        public HoldResult()
        {
            // ID and JobID default to -1, and every text field, including the date-like ones,
            // defaults to an empty string.
            this.ID = -1L;
            this.JobID = -1L;
            this.AccountCode = string.Empty;
            this.Type = string.Empty;
            this.Status = string.Empty;
            this.CreateName = string.Empty;
            this.CreateBadgeNumber = string.Empty;
            this.CreateComments = string.Empty;
            this.ReleaseName = string.Empty;
            this.ReleaseBadgeNumber = string.Empty;
            this.ReleaseComments = string.Empty;
            this.LastModifiedBy = string.Empty;
            this.LastModifiedDate = string.Empty;
            this.CreateUsername = string.Empty;
            this.CreateTimestamp = string.Empty;
            this.ReleaseUsername = string.Empty;
            this.ReleaseTimestamp = string.Empty;
            this.CreateTimestampTzAdjusted = string.Empty;
            this.ReleaseTimestampTzAdjusted = string.Empty;
       }

        /// <summary>
        /// Copies every field straight from the service record, so null values are kept as null
        /// rather than replaced by the defaults above. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public HoldResult(HoldDataObject oHoldDataObject)
        {
            this.ID = oHoldDataObject.ID;
            this.JobID = oHoldDataObject.JobID;
            this.AccountCode = oHoldDataObject.AccountCode;
            this.Type = oHoldDataObject.Type;
            this.Status = oHoldDataObject.Status;
            this.CreateName = oHoldDataObject.CreateName;
            this.CreateBadgeNumber = oHoldDataObject.CreateBadgeNumber;
            this.CreateComments = oHoldDataObject.CreateComments;
            this.ReleaseName = oHoldDataObject.ReleaseName;
            this.ReleaseBadgeNumber = oHoldDataObject.ReleaseBadgeNumber;
            this.ReleaseComments = oHoldDataObject.ReleaseComments;
            this.LastModifiedBy = oHoldDataObject.LastModifiedBy;
            this.LastModifiedDate = oHoldDataObject.LastModifiedDate;
            this.CreateUsername = oHoldDataObject.CreateUsername;
            this.CreateTimestamp = oHoldDataObject.CreateTimestamp;
            this.ReleaseUsername = oHoldDataObject.ReleaseUsername;
            this.ReleaseTimestamp = oHoldDataObject.ReleaseTimestamp;
            this.CreateTimestampTzAdjusted = oHoldDataObject.CreateTimestampTzAdjusted;
            this.ReleaseTimestampTzAdjusted = oHoldDataObject.ReleaseTimestampTzAdjusted;
        }

        public long ID { get; set; }
        public long JobID { get; set; }
        public string AccountCode { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string CreateName { get; set; }
        public string CreateBadgeNumber { get; set; }
        public string CreateComments { get; set; }
        public string ReleaseName { get; set; }
        public string ReleaseBadgeNumber { get; set; }
        public string ReleaseComments { get; set; }
        public string LastModifiedBy { get; set; }
        public string LastModifiedDate { get; set; }
        public string CreateUsername { get; set; }
        /// <summary>
        /// Unlike HistoryResult.Timestamp, every hold time is a string, so ordering or date
        /// arithmetic on them needs parsing first.
        /// </summary>
        public string CreateTimestamp { get; set; }
        public string ReleaseUsername { get; set; }
        public string ReleaseTimestamp { get; set; }
        public string CreateTimestampTzAdjusted { get; set; }
        public string ReleaseTimestampTzAdjusted { get; set; }


        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }

}

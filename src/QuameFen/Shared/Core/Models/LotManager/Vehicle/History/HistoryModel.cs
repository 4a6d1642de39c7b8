/*
 * Fetches the transaction history of the vehicle job whose ID is kept in configuration, and turns
 * it into a list of HistoryResult objects. HistoryModel.Execute reads the session ID and
 * StorageJobID from the configuration store and sends them through GetTransactionHistoryService.
 * On a successful reply it maps each HistoryDataObject to a HistoryResult. The outcome is carried
 * back in one ExecuteResult: service error details, a communication failure message, or on success
 * the filled Result list. HistoryResult is a plain field-by-field copy of the service record, plus
 * a constructor with its own default values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.History
{
    public class HistoryModel : RangerModel
    {
        public HistoryModel()
            : base()
        {
        }

        /// <summary>
        /// Takes no parameters: the job queried is whatever StorageJobID the configuration store
        /// holds when the call starts, so querying another job means changing that stored value
        /// first.
        /// </summary>
        public virtual async Task<ExecuteResult<List<HistoryResult>>> Execute()
        {
            Logger.Trace("[HistoryModel:ExecuteSearch]");
            ConfigurationDataModel oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

            long lSessionID = await oConfigurationDataModel.Get<long>("SessionID");
            // StorageJobID is read after SessionID, and both awaits finish before the request
            // payload is built.
            long lJobID = await oConfigurationDataModel.Get<long>("StorageJobID");
            Logger.Trace("[HistoryModel:ExecuteSearch] lSessionID=" + lSessionID);
            Logger.Trace("[HistoryModel:ExecuteSearch] lJobID=" + lJobID);

            GetTransactionHistoryRequestPayload oRequestPayload = new GetTransactionHistoryRequestPayload();
            oRequestPayload.SessionID = lSessionID;
            oRequestPayload.JobID = lJobID;
            
            GetTransactionHistoryRequest oRequest = new GetTransactionHistoryRequest();
            oRequest.Payload = oRequestPayload;
            GetTransactionHistoryService oGetTransactionHistoryService = new GetTransactionHistoryService(oRequest);

            ExecuteResult<List<HistoryResult>> oResult = new ExecuteResult<List<HistoryResult>>();
            try
            {
                GetTransactionHistoryResponse oResponse = await oGetTransactionHistoryService.ExecuteAsync<GetTransactionHistoryResponse>();
                // The reply, its payload and its ErrorInfo must all exist before the outcome can
                // be judged. Any null among them falls to the communication-failure branch below.
                if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    GetTransactionHistoryResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[HistoryModel:ExecuteSearch] Successful");
                        Logger.Trace("[HistoryModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);
                        // The list is created only after IsSuccess passes, so on any failure
                        // Result keeps whatever ExecuteResult gives it by default. An empty Items
                        // list yields an empty list with Success raised.
                        oResult.Result = new List<HistoryResult>();
                        // A null Items would throw here. The catch below traces it, Success is not
                        // raised, and Result keeps the list created just above.
                        foreach (HistoryDataObject oHistoryDataObject in oResponsePayload.Items)
                        {
                            oResult.Result.Add(new HistoryResult(oHistoryDataObject));
                        }
                        oResult.Success = true;
                    }
                }
                else
                {
                    // Reached when the reply, its payload or its ErrorInfo is null. No error
                    // details are copied in this case, only this fixed message.
                    oResult.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced and not rethrown, so the caller receives the result in
                // whatever state it had reached.
                Logger.Trace("[HistoryModel:ExecuteSearch] EXEPTION E=" + e);
            }
            Logger.Trace("[HistoryModel:ExecuteSearch] oResult=" + oResult);
            return oResult;
        }

    }

    public class HistoryResult
    {
        /// <summary>
        /// Numeric IDs and mileage values default to -1, Timestamp to DateTime.MinValue and text to
        /// empty strings. Execute does not use this constructor; it builds every item from a
        /// service record.
        /// </summary>
        public HistoryResult()
        {
            this.MessageID = -1L;
            this.KeyVal = string.Empty;
            this.Username = string.Empty;
            this.Fullname = string.Empty;
            this.Timestamp = DateTime.MinValue;
            this.TransactionSessionID = -1L;
            this.TruckNumber = string.Empty;
            this.DriverName = string.Empty;
            this.DriverNumber = string.Empty;
            this.VIN = string.Empty;
            this.DriverID = -1L;
            this.CurrentMileage = -1L;
            this.Odometer = -1L;
            this.Status = string.Empty;
            this.TransactionDescription = string.Empty;
            this.StatusTime = string.Empty;
            this.StatusTimeFormatted = string.Empty;
            this.TimestampFormatted = string.Empty;
            this.TimestampFormattedTzAdjusted = string.Empty;
        }

        /// <summary>
        /// Copies each field one to one with no conversion, so null strings in oHistoryDataObject
        /// stay null here and the empty-string defaults of the other constructor do not apply. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public HistoryResult(HistoryDataObject oHistoryDataObject)
        {
            this.MessageID = oHistoryDataObject.MessageID;
            this.KeyVal = oHistoryDataObject.KeyVal;
            this.Username = oHistoryDataObject.Username;
            this.Fullname = oHistoryDataObject.Fullname;
            this.Timestamp = oHistoryDataObject.Timestamp;
            this.TransactionSessionID = oHistoryDataObject.TransactionSessionID;
            this.TruckNumber = oHistoryDataObject.TruckNumber;
            this.DriverName = oHistoryDataObject.DriverName;
            this.DriverNumber = oHistoryDataObject.DriverNumber;
            this.VIN = oHistoryDataObject.VIN;
            this.DriverID = oHistoryDataObject.DriverID;
            this.CurrentMileage = oHistoryDataObject.CurrentMileage;
            this.Odometer = oHistoryDataObject.Odometer;
            this.Status = oHistoryDataObject.Status;
            this.TransactionDescription = oHistoryDataObject.TransactionDescription;
            this.StatusTime = oHistoryDataObject.StatusTime;
            this.StatusTimeFormatted = oHistoryDataObject.StatusTimeFormatted;
            this.TimestampFormatted = oHistoryDataObject.TimestampFormatted;
            this.TimestampFormattedTzAdjusted = oHistoryDataObject.TimestampFormattedTzAdjusted;
        }

        public long MessageID { get; set; }
        public string KeyVal { get; set; }
        public string Username { get; set; }
        public string Fullname { get; set; }
        /// <summary>
        /// Timestamp is the only field typed as DateTime; the formatted and time-zone adjusted
        /// versions arrive as ready-made strings from the service.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public long TransactionSessionID { get; set; }
        public string TruckNumber { get; set; }
        public string DriverName { get; set; }
        public string DriverNumber { get; set; }
        public string VIN { get; set; }
        public long DriverID { get; set; }
        public long CurrentMileage { get; set; }
        public long Odometer { get; set; }
        public string Status { get; set; }
        public string TransactionDescription { get; set; }
        public string StatusTime { get; set; }
        public string StatusTimeFormatted { get; set; }
        public string TimestampFormatted { get; set; }
        public string TimestampFormattedTzAdjusted { get; set; }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }

}

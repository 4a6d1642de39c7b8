/*
 * Sends an edited vehicle description to the lot-management save-job web service and reports the
 * outcome. A caller fills an UpdateDescriptionRequest and passes it to
 * DescriptionModel.ExecuteSave. The request's constructor gives every field a placeholder.
 * ExecuteSave adds the session ID held in the configuration store, copies the fields into a
 * SaveJobRequestPayload and awaits SaveJobService. The service reply, a missing reply or an
 * exception thrown by the service call all end up in one ExecuteResult, which is returned rather
 * than thrown.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.SaveJob;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Description
{
	public class DescriptionModel : RangerModel
	{
        public DescriptionModel()
            : base()
        {
        }

        public virtual async Task<ExecuteResult> ExecuteSave(UpdateDescriptionRequest oDescription)
        {
            Logger.Trace("[DescriptionModel:ExecuteSave]");
            // The configuration model is resolved from the global TinyIoC container on every call,
            // so it must be registered before ExecuteSave runs. The awaited SessionID is the only
            // payload value not taken from oDescription.
            ConfigurationDataModel oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
            long lSessionID = await oConfigurationDataModel.Get<long>("SessionID");
            Logger.Trace("[DescriptionModel:ExecuteSave] lSessionID=" + lSessionID);

            SaveJobRequestPayload oRequestPayload = new SaveJobRequestPayload();
            oRequestPayload.SessionID = lSessionID;
            // The service payload carries JobID as text, so the long is converted here; for
            // example 42 becomes "42" and an untouched default of -1 becomes "-1".
            oRequestPayload.JobID = oDescription.JobID.ToString();
            oRequestPayload.LotID = oDescription.LotID;
            oRequestPayload.Barcode = oDescription.Barcode;
            // Notes has no counterpart in UpdateDescriptionRequest, so this save always sends it
            // empty.
            oRequestPayload.Notes = string.Empty;
            oRequestPayload.Year = oDescription.Year;
            oRequestPayload.Color = oDescription.Color;
            oRequestPayload.Make = oDescription.Make;
            oRequestPayload.Model = oDescription.Model;
            oRequestPayload.VIN = oDescription.VIN;
            oRequestPayload.LicensePlate = oDescription.LicensePlate;
            oRequestPayload.LicensePlateState = oDescription.LicensePlateState;

            SaveJobRequest oRequest = new SaveJobRequest();
            oRequest.Payload = oRequestPayload;
            SaveJobService oSaveJobService = new SaveJobService(oRequest);

            ExecuteResult oResult = new ExecuteResult();
            try
            {
                SaveJobResponse oResponse = await oSaveJobService.ExecuteAsync<SaveJobResponse>();
                // All three levels must be non-null before ErrorInfo can be read. If any of them
                // is null, the reply is treated as a communication failure rather than a
                // server-reported error.
                if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    SaveJobResponsePayload oResponsePayload = oResponse.Payload;
                    // Error details are copied even when the call succeeds, so the result carries
                    // whatever ErrorInfo reported. Success is raised only when IsSuccess agrees.
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[DescriptionModel:ExecuteSave] Successful");
                        Logger.Trace("[DescriptionModel:ExecuteSave] oResponsePayload=" + oResponsePayload);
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
                // Any exception from the service call is only traced. The result is returned
                // without a message set here and without Success raised.
                Logger.Trace("[DescriptionModel:ExecuteSave] EXEPTION E=" + e);
            }
            Logger.Trace("[DescriptionModel:ExecuteSave] oResult=" + oResult);
            return oResult;
        }

    }

    public class UpdateDescriptionRequest
    {
        public UpdateDescriptionRequest()
        {
            Logger.Trace("[UpdateDescriptionRequest:UpdateDescriptionRequest]");
            // JobID starts at -1, which Validate rejects, so a request built with this constructor
            // must have JobID set before it passes validation. The text fields start as empty
            // strings rather than null.
            this.JobID = -1L;
            this.LotID = string.Empty;
            this.Barcode = string.Empty;
            this.Year = string.Empty;
            this.Color = string.Empty;
            this.Make = string.Empty;
            this.Model = string.Empty;
            this.VIN = string.Empty;
            this.LicensePlate = string.Empty;
            this.LicensePlateState = string.Empty;
        }

        public long JobID { get; set; }
        public string LotID { get; set; }
        public string Barcode { get; set; }
        public string Year { get; set; }
        public string Color { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string VIN { get; set; }
        public string LicensePlate { get; set; }
        public string LicensePlateState { get; set; }

        /// <summary>
        /// Validate either throws ArgumentException or returns; since a non-null message is always
        /// thrown, the returned string is always null. Example: JobID -1 throws "Invalid JobID",
        /// while JobID 0 returns null.
        /// </summary>
        public string Validate()
        {
            string strMessage = null;
            if (this.JobID < 0)
                strMessage = "Invalid JobID";
            if (strMessage != null)
                throw new ArgumentException(strMessage);

            return strMessage;
        }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

    }
}

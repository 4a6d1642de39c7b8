/*
 * Saves a lot, row, slot and barcode position for a job through the save-location web service.
 * ExecuteSave combines the caller's UpdateLocationRequest with the session ID and user name read
 * from the ConfigurationDataModel in the TinyIoC container, sends one request, and turns the
 * service's ErrorInfo into an ExecuteResult<bool>. Success is set only when the server reports
 * success; a missing reply gives a communication-failure message, and any exception is logged and
 * swallowed.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.SaveLocation;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Location
{
    public class LocationModel : RangerModel
    {
        #region Constructors and Destructor

        public LocationModel()
        {
        }

        #endregion

        #region Methods

        #region Data Services Action Methods

        #region ExecuteSave

        public virtual async Task<ExecuteResult<bool>> ExecuteSave(UpdateLocationRequest oLocation)
        {
            // The bool Result is not assigned anywhere in this method, so callers read Success and
            // the error details instead.
            var result = new ExecuteResult<bool>();
            try
            {
                Logger.Trace("[LocationModel:ExecuteSave]");

                var data = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                var lSessionID = await data.Get<long>("SessionID");
                var userName = await data.Get<string>("UserName");

                Logger.Trace("[LocationModel:ExecuteSave] lSessionID=" + lSessionID);

                var payload = new SaveLocationRequestPayload();
                payload.SessionID = lSessionID;
                // oLocation is not validated here, so a default JobID of -1 is sent unchanged; a
                // null oLocation throws at this line and ends in the catch block with Success
                // unset.
                payload.JobID = oLocation.JobID;
                // The payload takes the lot as text: LotID 42 becomes "42", and the default -1
                // becomes "-1".
                payload.LotID = oLocation.LotID.ToString();
                payload.Row = oLocation.Row;
                payload.Slot = oLocation.Slot;
                payload.Barcode = oLocation.Barcode;
                payload.Username = userName;
                payload.Comment = "Location updated by mobile user";

                var request = new SaveLocationRequest();
                request.Payload = payload;

                var requestService = new SaveLocationService(request);
                var response = await requestService.ExecuteAsync<SaveLocationResponse>();

                if (response != null && response.Payload != null && response.Payload.ErrorInfo != null)
                {
                    var responsePayload = response.Payload;
                    result.SetErrorDetails(responsePayload.ErrorInfo);
                    if (responsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[LocationModel:ExecuteSave] Successful");
                        Logger.Trace("[LocationModel:ExecuteSave] oResponsePayload=" + responsePayload);

                        result.Success = true;
                    }
                }
                else
                {
                    result.ErrorMessage = "Communication Failure";
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[LocationModel:ExecuteSave] EXEPTION E=" + e);
            }

            Logger.Trace("[LocationModel:ExecuteSave] oResult=" + result);
            return result;
        }

        #endregion

        #endregion

        #endregion
    }
}

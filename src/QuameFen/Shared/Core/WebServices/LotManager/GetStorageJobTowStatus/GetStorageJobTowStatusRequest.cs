/*
 * Request envelope for the getStorageJobTowStatus operation, typed on RangerRequest with a
 * GetStorageJobTowStatusRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus
{
    public class GetStorageJobTowStatusRequest : RangerRequest<GetStorageJobTowStatusRequestPayload>
    {
        public GetStorageJobTowStatusRequest() : base()
        {
            Logger.Trace("[GetStorageJobTowStatusRequest:GetStorageJobTowStatusRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload, so changes made through either name are shared.
        /// </summary>
        public GetStorageJobTowStatusRequestPayload getStorageJobTowStatusRequest
        {
            get { return this.Payload; }
        }
    }
}

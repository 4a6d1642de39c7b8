/*
 * Response envelope for getStorageJobTowStatus; its payload is a
 * GetStorageJobTowStatusResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetStorageJobTowStatus
{
    public class GetStorageJobTowStatusResponse : RangerResponse<GetStorageJobTowStatusResponsePayload>
    {
        public GetStorageJobTowStatusResponse() : base()
        {
            Logger.Trace("[GetStorageJobTowStatusResponse:GetStorageJobTowStatusResponse]");
        }
    }
}

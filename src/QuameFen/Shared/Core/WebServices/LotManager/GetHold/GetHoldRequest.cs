/*
 * Request envelope for the getHolds operation, typed on RangerRequest with a
 * GetHoldRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    public class GetHoldRequest : RangerRequest<GetHoldRequestPayload>
    {
        public GetHoldRequest() : base()
        {
            Logger.Trace("[GetHoldRequest:GetHoldRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload, so changes made through either name are shared.
        /// </summary>
        public GetHoldRequestPayload getHoldsRequest
        {
            get { return this.Payload; }
        }
    }
}

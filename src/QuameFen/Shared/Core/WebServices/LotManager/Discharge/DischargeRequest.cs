/*
 * Request envelope for the handleDischargeFromLot operation, typed on RangerRequest with a
 * DischargeRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    public class DischargeRequest : RangerRequest<DischargeRequestPayload>
    {
        public DischargeRequest() : base()
        {
            Logger.Trace("[DischargeRequest:DischargeRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload, so changes made through either name are shared.
        /// </summary>
        public DischargeRequestPayload dischargeRequest
        {
            get { return this.Payload; }
        }
    }
}

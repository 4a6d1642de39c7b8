/*
 * Request envelope for transaction history, typed on RangerRequest with a
 * GetTransactionHistoryRequestPayload; the constructor only writes a trace.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    public class GetTransactionHistoryRequest : RangerRequest<GetTransactionHistoryRequestPayload>
    {
        public GetTransactionHistoryRequest() : base()
        {
            Logger.Trace("[GetTransactionHistoryRequest:GetTransactionHistoryRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload under the name getTransactionHistoryRequest, so
        /// changes made through either name are shared.
        /// </summary>
        public GetTransactionHistoryRequestPayload getTransactionHistoryRequest
        {
            get { return this.Payload; }
        }
    }
}

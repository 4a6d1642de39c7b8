/*
 * Wraps a HandleTowJobStatusRequestPayload in the shared request type for the handleTowJobStatus
 * call.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class HandleTowJobStatusRequest : RangerRequest<HandleTowJobStatusRequestPayload>
    {
        #region Properties

        /// <summary>
        /// Read-only view of the inherited Payload under the name req; it has no setter of its own.
        /// </summary>
        public HandleTowJobStatusRequestPayload req { get { return base.Payload; } }

        #endregion

        #region Construction

        public HandleTowJobStatusRequest()
        {
            Logger.Trace("[HandleTowJobStatusRequest:HandleTowJobStatusRequest]");
        }

        #endregion
    }
}

/*
 * Typed response for the handleTowJobStatus call, whose payload is a
 * HandleTowJobStatusResponsePayload.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

    #endregion

    public class HandleTowJobStatusResponse : RangerResponse<HandleTowJobStatusResponsePayload>
    {
        #region Construction

        public HandleTowJobStatusResponse()
        {
            Logger.Trace("[HandleTowJobStatusResponse:HandleTowJobStatusResponse]");
        }

        #endregion
    }
}

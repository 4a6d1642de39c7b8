/*
 * Typed response for the violation update call, whose payload is an UpdateResponsePayload.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class UpdateResponse : RangerResponse<UpdateResponsePayload>
    {
        #region Construction

        public UpdateResponse()
        {
            Logger.Trace("[UpdateResponse:UpdateResponse]");
        }

        #endregion
    }
}

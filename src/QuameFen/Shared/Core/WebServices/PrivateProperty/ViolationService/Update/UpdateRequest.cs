/*
 * Wraps an UpdateRequestPayload in the shared request type for the violation update call.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class UpdateRequest : RangerRequest<UpdateRequestPayload>
    {
        #region Properties

        /// <summary>
        /// Read-only view of the inherited Payload under the name req; it has no setter of its own.
        /// </summary>
        public UpdateRequestPayload req { get { return base.Payload; } }

        #endregion

        #region Construction

        public UpdateRequest()
        {
            Logger.Trace("[UpdateRequest:UpdateRequest]");
        }

        #endregion
    }
}

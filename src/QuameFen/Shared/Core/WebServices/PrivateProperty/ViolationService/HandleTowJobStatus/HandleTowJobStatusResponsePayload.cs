/*
 * Response body for handleTowJobStatus, pairing a context of thread and session ids with the
 * status id and time.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

    #endregion

    public class HandleTowJobStatusResponsePayload : RangerResponsePayload
    {
        #region Properties

        /// <summary>
        /// Context and Status are not initialised by the constructor, so both stay null when the
        /// reply leaves them out.
        /// </summary>
        public TowJobStatusContextDataObject         Context         { get; set; } 
        public TowJobStatusStatusDataObject          Status          { get; set; } 
        
        #endregion

        #region Construction

        public HandleTowJobStatusResponsePayload()
        {
            Logger.Trace("[HandleTowJobStatusResponsePayload:HandleTowJobStatusResponsePayload]");
        }

        #endregion
    }
}

/*
 * Holds the thread id and session id that come back in a tow job status response.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using System;
    using BririDex.Shared.Core.WebServices;

    #endregion

    public class TowJobStatusContextDataObject : BaseJsonObject
    {
        #region Properties

        public Int64 ThreadID           { get; set; } 
        public Int64 SessionID          { get; set; } 

        #endregion

        #region Construction

        /// <summary>
        /// Both ids stay 0 until they are filled in.
        /// </summary>
        public TowJobStatusContextDataObject()
        {
        }

        #endregion
    }
}

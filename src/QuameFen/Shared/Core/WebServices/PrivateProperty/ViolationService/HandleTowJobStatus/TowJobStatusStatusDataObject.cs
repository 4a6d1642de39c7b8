/*
 * Holds the status id and status time returned for a tow job.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using System;
    using BririDex.Shared.Core.WebServices;

    #endregion

    public class TowJobStatusStatusDataObject : BaseJsonObject
    {
        #region Properties

        public Int64                 StatusID { get; set; } 
        public DateTime              StatusTime { get; set; } 

        #endregion

        #region Construction

        /// <summary>
        /// StatusTime stays DateTime.MinValue and StatusID stays 0 until they are filled in.
        /// </summary>
        public TowJobStatusStatusDataObject()
        {
        }

        #endregion
    }
}

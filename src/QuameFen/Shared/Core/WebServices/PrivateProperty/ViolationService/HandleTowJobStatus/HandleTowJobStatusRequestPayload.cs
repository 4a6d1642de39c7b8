/*
 * Request body that reports a tow job status for a violation: session, violation, status id and
 * time, an optional lot, driver notes and GPS data.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    #region Using Directives

    using System;
    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class HandleTowJobStatusRequestPayload : RangerRequestPayload
    {
        #region Properties

        public Int64 sessionID { get; set; } 
        public Int64 violationID { get; set; } 
        public Int64 towJobStatusID { get; set; }
        public DateTime towJobStatusTime { get; set; }
        /// <summary>
        /// Nullable, so a status can be sent without any lot id.
        /// </summary>
        public Int64? towJobLotID { get; set; }
        public String DriverNotes { get; set; } 
        public GPSDataObject GPS { get; set; } 

        #endregion

        #region Construction

        public HandleTowJobStatusRequestPayload()
        {
            Logger.Trace("[HandleTowJobStatusRequestPayload:HandleTowJobStatusRequestPayload]"); 

            // GPS is created here, so it is never null on a new payload; the meaning of the true
            // argument is set by GPSDataObject.
            GPS = new GPSDataObject(true);
        }

        #endregion
    }
}

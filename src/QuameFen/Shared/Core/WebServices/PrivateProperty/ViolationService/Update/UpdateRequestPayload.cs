/*
 * Request body for updating a violation's details: vehicle year, color, make, model, VIN, license
 * and state, space, driver notes, case number and GPS.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    #region Using Directives

    using System;
    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;

    #endregion

    public class UpdateRequestPayload : RangerRequestPayload
    {
        #region Properties

        public Int64 violationID { get; set; } 
        /// <summary>
        /// Vehicle year is a string like the other details, so no numeric form is enforced here.
        /// </summary>
        public String vehicleYear { get; set; } 
        public String vehicleColor { get; set; } 
        public String vehicleMake { get; set; } 
        public String vehicleModel { get; set; } 
        public String vin { get; set; } 
        public String license { get; set; } 
        public String licenseState { get; set; } 
        public String space { get; set; } 
        public String driverNotes { get; set; }
        public String caseNumber { get; set; }
        public GPSDataObject GPS { get; set; } 

        #endregion

        #region Construction

        public UpdateRequestPayload()
        {
            Logger.Trace("[UpdateRequestPayload:UpdateRequestPayload]"); 

            // GPS is created here, so it is never null on a new payload; the meaning of the true
            // argument is set by GPSDataObject.
            GPS = new GPSDataObject(true);
        }

        #endregion
    }
}

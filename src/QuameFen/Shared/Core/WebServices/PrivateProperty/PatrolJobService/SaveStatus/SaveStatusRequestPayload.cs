/*
 * Payload for saveStatus. The constructor builds the context, status and GPS objects, so none
 * starts null and a caller only fills in their fields.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    // class SaveStatusRequestPayload
    public class SaveStatusRequestPayload : RangerRequestPayload
    {
        // ctor()
        public SaveStatusRequestPayload()
        {
            Logger.Trace("[SaveStatusRequestPayload:SaveStatusRequestPayload]");

            Context = new ContextDataObject();
            // StatusDataObject stamps statusTime at construction, so a payload sent later still
            // carries the time it was built.
            Status = new StatusDataObject();
            GPS = new GPSDataObject(true); // auto-get
        }

        // properties
        public ContextDataObject Context { get; set; }
        public StatusDataObject Status { get; set; }
        public GPSDataObject GPS { get; set; }

    } // SaveStatusRequestPayload
}

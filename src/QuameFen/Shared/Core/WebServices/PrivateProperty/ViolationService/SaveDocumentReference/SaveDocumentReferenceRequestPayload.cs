/*
 * Request body that links a stored file to a violation. The constructor sets location to 1,
 * description to "Violation photo", label to empty and GPS to the last known position.
 * violationID, sessionID and path are left for the caller.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference {
    public class SaveDocumentReferenceRequestPayload : RangerRequestPayload {
        public SaveDocumentReferenceRequestPayload() {
            Logger.Trace("[SaveDocumentReferenceRequestPayload:SaveDocumentReferenceRequestPayload]");

            this.location = 1;
            this.description = "Violation photo";
            this.label = string.Empty;
            GPS = new GPSDataObject(true);
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public long violationID { get; set; }
        public long sessionID { get; set; }
        public long location { get; set; }
        /// <summary>
        /// path is not set in the constructor, so it stays null until the caller assigns it.
        /// </summary>
        public string path { get; set; }
        public string description { get; set; }
        public string label { get; set; }
        public GPSDataObject GPS { get; set; }
    }
}

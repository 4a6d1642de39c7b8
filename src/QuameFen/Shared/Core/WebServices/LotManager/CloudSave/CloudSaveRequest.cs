/*
 * Request envelope for the saveCloudDocumentReference operation, typed on RangerRequest with a
 * CloudSaveRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.CloudSave
{
    public class CloudSaveRequest : RangerRequest<CloudSaveRequestPayload>
    {
        public CloudSaveRequest() : base()
        {
            Logger.Trace("[CloudSaveRequestPayloadRequest:CloudSaveRequestPayloadRequest]");
        }

        /// <summary>
        /// Returns the same object as Payload, so changes made through either name are shared.
        /// </summary>
        public CloudSaveRequestPayload saveCloudDocumentReferenceRequest
        {
            get { return this.Payload; }
        }
    }
}

/*
 * Response envelope for saveCloudDocumentReference; the generic argument makes its payload a
 * CloudSaveResponsePayload.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.CloudSave
{
    public class CloudSaveResponse : RangerResponse<CloudSaveResponsePayload>
    {
        public CloudSaveResponse() : base()
        {
            Logger.Trace("[CloudSaveResponse:CloudSaveResponse]");
        }
    }
}

/*
 * Response envelope for saveStatus. It binds RangerResponse to SaveStatusResponsePayload and adds
 * only a construction trace.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    // class SaveStatusResponse
    public class SaveStatusResponse : RangerResponse<SaveStatusResponsePayload>
    {
        // ctor()
        public SaveStatusResponse() 
        {
            Logger.Trace("[SaveStatusResponse:SaveStatusResponse]");
        }

    } // SaveStatusResponse
}

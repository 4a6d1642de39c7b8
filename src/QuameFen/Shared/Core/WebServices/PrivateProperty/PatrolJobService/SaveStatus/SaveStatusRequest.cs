/*
 * Request envelope for saveStatus, typed to SaveStatusRequestPayload. The read-only req property
 * returns the base Payload instance.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    // class SaveStatusRequest
    public class SaveStatusRequest : RangerRequest<SaveStatusRequestPayload>
    {
        // ctor()
        public SaveStatusRequest()
        {
            Logger.Trace("[SaveStatusRequest:SaveStatusRequest]");
        }

        // req - public accessor for Payload
        public SaveStatusRequestPayload req
        {
            get
            {
                // The same instance as Payload, so edits through req reach the request.
                return (Payload);
            }
        }



    } // SaveStatusRequest
}

/*
 * Wraps a HandleGPSRequestPayload in the shared Ranger request envelope. It exposes that payload
 * again under the short, getter-only name req, which returns the inherited Payload.
 */
using QuameFen.Shared.Core.WebServices.Common;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    public class HandleGPSRequest : RangerRequest<HandleGPSRequestPayload>
    {
        #region Constructors

        public HandleGPSRequest()
        {
            Logger.Trace("[HandleGPSRequest:HandleGPSRequest]");
        }

        #endregion Constructors

        #region Properties

        public HandleGPSRequestPayload req
        {
            get
            {
                return this.Payload;
            }
        }

        #endregion Properties
    }
}

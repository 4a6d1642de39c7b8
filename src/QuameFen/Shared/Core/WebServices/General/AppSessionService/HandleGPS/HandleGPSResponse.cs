/*
 * Binds the Ranger response envelope to the GPS response payload type. It adds no members beyond a
 * trace on construction.
 */
using QuameFen.Shared.Core.WebServices.Common;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    public class HandleGPSResponse : RangerResponse<HandleGPSResponsePayload>
    {
        #region Constructors

        public HandleGPSResponse()
        {
            Logger.Trace("[HandleGPSResponse:HandleGPSResponse]");
        }

        #endregion Constructors
    }
}

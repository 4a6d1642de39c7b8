/*
 * Declares the GPS response payload. It adds nothing to the Ranger response payload base except a
 * trace when constructed.
 */
using QuameFen.Shared.Core.WebServices.Common;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    public class HandleGPSResponsePayload : RangerResponsePayload
    {
        #region Constructors

        public HandleGPSResponsePayload()
        {
            Logger.Trace("[HandleGPSResponsePayload:HandleGPSResponsePayload]");
        }

        #endregion Constructors
    }
}

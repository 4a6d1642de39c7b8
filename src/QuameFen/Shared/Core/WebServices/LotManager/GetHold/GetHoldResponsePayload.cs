/*
 * Response body for getHolds. Items holds HoldDataObject records and stays null unless it is
 * assigned.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    public class GetHoldResponsePayload : RangerResponsePayload
    {
        public GetHoldResponsePayload() : base()
        {
            Logger.Trace("[GetHoldResponsePayload:GetHoldResponsePayload]");
        }

        public List<HoldDataObject> Items { get; set; }
    }
}

/*
 * Shape of the saveStatus reply, holding the list of patrol jobs it returns. PatrolJobs has no
 * initializer, so it stays null when the reply carries no such field.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    // class SaveStatusResponsePayload
    public class SaveStatusResponsePayload : RangerResponsePayload
    {
        // ctor()
        public SaveStatusResponsePayload()
        {
            Logger.Trace("[SaveStatusResponsePayload:SaveStatusResponsePayload]");
        }

        // properties
        public List<PatrolDataObject> PatrolJobs { get; set; }

    } // SaveStatusResponsePayload

}

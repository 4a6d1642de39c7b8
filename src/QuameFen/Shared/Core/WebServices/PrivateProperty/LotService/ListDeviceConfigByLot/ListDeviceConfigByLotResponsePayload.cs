/*
 * Shape of the listDeviceConfigByLot reply: lists of violation types, violations and
 * opportunities. ViolationTypeDataObject describes one type. The lists have no initializers, so
 * any left unset stays null. Newtonsoft.Json matches these property names as written unless told
 * otherwise.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigByLot
{
    // class ListDeviceConfigByLotResponsePayload
    public class ListDeviceConfigByLotResponsePayload : RangerResponsePayload
    {
        // ctor()
        public ListDeviceConfigByLotResponsePayload()
        {
            Logger.Trace("[ListDeviceConfigByLotResponsePayload:ListDeviceConfigByLotResponsePayload]");
        }

        // properties
        public List<ViolationTypeDataObject> ViolationTypes { get; set; }
        public List<ViolationDataObject> Violations { get; set; }
        /// <summary>
        /// Uses the same ViolationDataObject type as Violations, so both lists share one shape.
        /// </summary>
        public List<ViolationDataObject> Opportunities { get; set; }

    } // ListDeviceConfigByLotResponsePayload

    // class ViolationTypeDataObject
    public class ViolationTypeDataObject : BririDex.Shared.Core.WebServices.BaseJsonObject
    {
        // ctor()
        public ViolationTypeDataObject()
        {
        }

        // properties
        public long violationTypeID { get; set; }
        /// <summary>
        /// Declared int here but long in ViolationType.CompanyID.
        /// </summary>
        public int companyID { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Nullable, so a missing or null order in the reply stays null instead of becoming 0.
        /// </summary>
        public int? order { get; set; }
        public string category { get; set; }
        /// <summary>
        /// Kept as strings, so any arithmetic on these counts needs parsing first.
        /// </summary>
        public string rulesCount { get; set; }
        public string lotCount { get; set; }
        public bool warningTagRequiredPossibly { get; set; }
        public bool isDeleted { get; set; }

    } // ViolationTypeDataObject

}
